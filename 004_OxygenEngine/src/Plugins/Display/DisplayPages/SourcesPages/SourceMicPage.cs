/*
 * Builds the settings display for a mono microphone source, one sub-page per pageIndex value from
 * 1 to 7. Refresh creates up to four knob or wheel controllers for the chosen sub-page and binds
 * each to the current value and a setter on Source, or on Source cast to SourceMicrophone. It
 * places them in ctrlSlot1 to ctrlSlot4, then rebuilds the controllers map from those slots and
 * initializes every entry. The surface callbacks push confirmed or instant values back into the
 * gain, pan and preamp controllers. They do so only when the reporting source is the one shown and
 * the matching controller field has been built by Refresh.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    /// <summary>
    /// One instance serves one sub-page, because pageIndex is fixed in the constructor; the
    /// controller fields that Refresh does not reach for that index keep their default null.
    /// </summary>
    public class SourceMicPage : AbstractGraphSourcePage, ISourceConfigPage, ISourceMicMonoSurface

    {
        private KnobWidgetController gainController;
        private WheelWidgetController nameController;
        private KnobWidgetController balPanController;
        private KnobWidgetController preampController;
        private WheelWidgetController p48Controller;
        private WheelWidgetController preGainWithGainController;
        private WheelWidgetController phaseController;
        private WheelWidgetController spkCutController;
        private WheelWidgetController onairLightController;
        private WheelWidgetController privateMicController;
        private WheelWidgetController tbMicController;
        private WheelWidgetController aux1Controller;
        private WheelWidgetController aux2Controller;
        private WheelWidgetController f1Controller;
        private WheelWidgetController f2Controller = null;
        private WheelWidgetController buttonLightController;
        private WheelWidgetController faderLightController;
        private WheelWidgetController onModuleController;
        private WheelWidgetController autoPreController;
        /// <summary>
        /// Chooses the branch Refresh takes; 1 to 7 are handled, and any other value builds no
        /// controllers, so the controllers map is left empty.
        /// </summary>
        private int pageIndex = 0;

        /// <summary>
        /// All sub-pages share the same template and menu image; only pageIndex tells them apart.
        /// </summary>
        public SourceMicPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
            TemplateName = "menu-inputs-main";
            ImagePath = MainMenuImage.mic.GetDescription();
        }

        /// <summary>
        /// The name wheel's setter ignores empty strings, so clearing the name on the wheel never
        /// reaches Source while the page is open. On leaving, an empty BuiltString clears
        /// CustomName, for example after the user deletes every character.
        /// </summary>
        public override void LeavePage()
        {
            if (nameController != null && string.IsNullOrEmpty(nameController.BuiltString))
                Source.CustomName = string.Empty;
            base.LeavePage();
        }

        public override void Refresh()
        {

            // Slots are cleared first so a slot this sub-page does not fill stays null and is
            // skipped when the controllers map is rebuilt; page 7, for instance, fills only slots
            // 1 and 2.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;
            // Null when Source is not a SourceMicrophone. Page 1 builds fallbacks for that case,
            // but pages 2 to 7 return at once, which also skips base.Refresh, controller
            // initialization and Source.Refresh.
            var srcMicrophone = Source as SourceMicrophone;

            if (pageIndex == 1)
            {
                // In instantValue mode the knob reports through two delegates: the first writes
                // the committed GainValue and the second writes GainInstantValue while the knob is
                // moving.
                gainController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    Source.Gain,
                    v => { Source.GainValue = v; },
                    v => { Source.GainInstantValue = v; }, "knob3")
                {
                    Units = "dB",
                    Description = "GAIN"
                };

                nameController = new WheelWidgetController(DisplayObserver,
                    value =>
                    {
                        // An empty entry is dropped here; LeavePage is the only place that clears
                        // the name.
                        if (!string.IsNullOrEmpty(value))
                            Source.CustomName = value;
                    },
                    Source.CustomName, "wheel1")
                { Description = "NAME" };
                // SourceMonoGPI1k is tested explicitly so that type gets the dip-switch image in
                // slot 2 instead of a live preamp knob, even when the cast to SourceMicrophone
                // succeeded.
                if (srcMicrophone != null && !(Source is SourceMonoGPI1k))
                {
                    preampController = new KnobWidgetController(DisplayObserver,
                        KnobWidgetMode.instantValue,
                        srcMicrophone.Preamp.Clone(),
                        v => { srcMicrophone.PreampValue = v; },
                        v => { srcMicrophone.PreampInstantValue = v; }, "knob2")
                    { ApplyValueDelayMsec = 200 };
                }
                else if (Source is SourceMonoGPI1k)
                {
                    ImageSlot2 = MainMenuImage.dip_preamp.GetDescription();
                    LabelSlot2 = "DIP SWITCH SETTINGS";
                }
                else
                    preampController = new KnobWidgetController(DisplayObserver,
                        KnobWidgetMode.instantValue,
                        new RangeValue { MinValue = 0, MaxValue = 57 }, "knob2");

                // The wheel is created before the source type is checked, and then configured,
                // replaced by null or disabled in the three branches below.
                p48Controller = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection, "wheel3")
                { Description = "PHANTOM 48V" };
                if (srcMicrophone != null && !(Source is SourceMonoGPI1k))
                {
                    p48Controller.UpdateValueInternally = true;
                    p48Controller.WheelValues = new List<string> { "OFF", "ON" };
                    // Index 1 selects "ON" and 0 selects "OFF", matching the order of WheelValues;
                    // SetP48 reverses this with v > 0.
                    p48Controller.UpdateValue(false, srcMicrophone.Plus48Enable ? 1 : 0);
                    p48Controller.SetIntValueDelegate = v =>
                    {
                        SetP48(srcMicrophone, v);
                    };
                }
                else if (Source is SourceMonoGPI1k)
                {
                    // Nulling the field leaves slot 4 empty, so it is not registered, and the
                    // dip-switch image and label take its place.
                    p48Controller = null;
                    ImageSlot4 = MainMenuImage.dip_phantom.GetDescription();
                    LabelSlot4 = "DIP SWITCH SETTINGS";
                }
                else
                {
                    // A single "OFF" entry with wheel3 disabled shows that phantom power is not
                    // available for this source.
                    p48Controller.WheelValues = new List<string> { "OFF" };
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("wheel3", "enabled", 0));
                }


                ctrlSlot1 = nameController;
                ctrlSlot2 = preampController;
                ctrlSlot3 = gainController;
                ctrlSlot4 = p48Controller;
                // The label is set after slotting because preampController can be null for
                // SourceMonoGPI1k.
                if (preampController != null)
                    preampController.Description = "PREAMP";
            }
            else if (pageIndex == 2)
            {
                if (srcMicrophone == null) return;
                // The stored SpkCut value is cast to StudioControlRoomValue to pick the starting
                // entry, and the setter casts the selected index back the same way.
                spkCutController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    v => { SetSpkCut(srcMicrophone, v); },
                    (StudioControlRoomValue)srcMicrophone.SpkCut, "wheel4") { UpdateValueInternally = true };
                spkCutController.Description = "SPK CUT";

                privateMicController = new WheelWidgetController(DisplayObserver,
                                    WheelWidgetMode.singleSelection, "wheel2") { UpdateValueInternally = true };
                privateMicController.WheelValues = new List<string> { "OFF", "ON" };
                // Same OFF/ON index mapping as the phantom wheel: true becomes 1, and
                // SetPrivateMic turns any index above 0 into true.
                privateMicController.UpdateValue(false, srcMicrophone.PrivateMic ? 1 : 0);
                privateMicController.SetIntValueDelegate = v =>
                {
                    SetPrivateMic(srcMicrophone, v);
                };
                privateMicController.Description = "PRIVATE MIC";


                // ON AIR LIGHT uses the same StudioControlRoomValue enum as SPK CUT, so both
                // wheels list the same choices.
                onairLightController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    v => { SetOnairLight(srcMicrophone, v); },
                    (StudioControlRoomValue)srcMicrophone.OnairLight, "wheel1") { UpdateValueInternally = true };
                onairLightController.Description = "ON AIR LIGHT";
                if (srcMicrophone == null)
                {
                    tbMicController = new WheelWidgetController(DisplayObserver,
                        WheelWidgetMode.singleSelection, "wheel3")
                    { WheelValues = new List<string> { MicTBModeValue.off.GetDescription() } };
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("wheel3", "enabled", 0));
                }
                else
                {
                    tbMicController = new WheelWidgetController(DisplayObserver,
                        WheelWidgetMode.singleSelection,
                        v => { SetTbMic(srcMicrophone, v); },
                        (MicTBModeValue)srcMicrophone.TbMic, "wheel3") { UpdateValueInternally = true };
                }
                tbMicController.Description = "TB MIC";

                // Slot order differs from build order: SPK CUT goes in slot 1, ON AIR LIGHT in
                // slot 2, PRIVATE MIC in slot 3 and TB MIC in slot 4.
                ctrlSlot1 = spkCutController;
                ctrlSlot2 = onairLightController;
                ctrlSlot3 = privateMicController;
                ctrlSlot4 = tbMicController;

            }
            else if (pageIndex == 3)
            {
                if (srcMicrophone == null) return;

                // The stored mode is cast to SourceOnModuleMode so the wheel shows its entries;
                // SetOnModule casts the chosen index back.
                var onMod = (SourceOnModuleMode)srcMicrophone.OnModuleMode;
                onModuleController = new WheelWidgetController(DisplayObserver,
                WheelWidgetMode.singleSelection,
                v => { SetOnModule(srcMicrophone, v); },
                onMod, "wheel3")
                {
                    UpdateValueInternally = true,
                    Description = "ON MODULE"
                };

                // Only slot 1 is filled here, so the controllers map ends up holding key 1 alone.
                ctrlSlot1 = onModuleController;
            }
            else if (pageIndex == 4)
            {
                // No controllers are built for this sub-page; after the check, base.Refresh runs
                // with all four slots empty.
                if (srcMicrophone == null) return;
            }
            else if (pageIndex == 5)
            {
                if (srcMicrophone == null) return;

                // SourceMonoGPI1k gets a fixed "OFF" wheel with no setter, and Slot4Enabled is
                // cleared; every other microphone gets a working OFF/ON wheel and Slot4Enabled is
                // set.
                if (srcMicrophone is SourceMonoGPI1k)
                {
                    preGainWithGainController = new WheelWidgetController(DisplayObserver,
                       WheelWidgetMode.singleSelection, "wheel4")
                    { WheelValues = new List<string> { "OFF" }, Description = "SET PREAMP WITH GAIN" };
                    Slot4Enabled = false;
                }
                else
                {
                    preGainWithGainController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection, "wheel2");
                    preGainWithGainController.UpdateValueInternally = true;
                    preGainWithGainController.WheelValues = new List<string> { "OFF", "ON" };

                    // AutoPreWithGain true shows index 1 ("ON"); SetPreWithGain stores index
                    // values above 0 as true.
                    preGainWithGainController.UpdateValue(false, srcMicrophone.AutoPreWithGain ? 1 : 0);
                    preGainWithGainController.SetIntValueDelegate = v =>
                    {
                        SetPreWithGain(srcMicrophone, v);
                    };
                    preGainWithGainController.Description = "SET PREAMP WITH GAIN";
                    Slot4Enabled = true;
                }

                phaseController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    v => { SetPhase(srcMicrophone, v); },
                    (PhaseValue)srcMicrophone.Phase, "wheel2") { UpdateValueInternally = true };
                phaseController.Description = "PHASE";

                // Pan knob labels: the minimum end reads "R OFF" and the maximum end reads "L
                // OFF", with L and R marking the sides.
                balPanController = new KnobWidgetController(DisplayObserver,
                KnobWidgetMode.instantValue,
                Source.BalPan,
                v => { Source.BalPanValue = v; },
                v => { Source.BalPanInstantValue = v; }, "knob1")
                {
                    RightLabel = "R",
                    LeftLabel = "L",
                    MinValueLabel = "R OFF",
                    MaxValueLabel = "L OFF",
                    Units = "dB",
                    Description = "PAN"
                };


                if (srcMicrophone.DuckingSettings != null && srcMicrophone.DuckingSettings.MasterMode == DuckingMasterModeValue.on_f1)
                {
                    f1Controller = new WheelWidgetController(DisplayObserver,
                                WheelWidgetMode.singleSelection, null, srcMicrophone.F1ModeMicrophone, "wheel4")
                    {
                        UpdateValueInternally = true,
                        SetIntValueDelegate = v =>
                        {
                            srcMicrophone.F1ModeMicrophone = (F1ModesMicrophone)v;
                        }
                    };
                }
                if (srcMicrophone != null)
                {
                    // The setter casts the wheel index straight to F1ModesMicrophone, so entry
                    // order must follow that enum.
                    f1Controller = new WheelWidgetController(DisplayObserver,
                                WheelWidgetMode.singleSelection,
                                v => { srcMicrophone.F1ModeMicrophone = (F1ModesMicrophone)v; },
                                srcMicrophone.F1ModeMicrophone, "")
                    { UpdateValueInternally = true };
                }
                else
                    f1Controller = new WheelWidgetController(DisplayObserver,
                                WheelWidgetMode.singleSelection, "wheel4")
                    { WheelValues = new List<string> { "NONE" } };
                // Slot 4 holds whichever controller was assigned to f1Controller last.
                f1Controller.Description = "F1 BUTTON";

                ctrlSlot1 = preGainWithGainController;
                ctrlSlot2 = phaseController;
                ctrlSlot3 = balPanController;
                ctrlSlot4 = f1Controller;
            }
            else if (pageIndex == 6)
            {
                if (srcMicrophone == null) return;

                if (srcMicrophone.DuckingSettings != null && srcMicrophone.DuckingSettings.MasterMode == DuckingMasterModeValue.on_f1)
                {
                    f2Controller = new WheelWidgetController(DisplayObserver,
                                WheelWidgetMode.singleSelection, null, srcMicrophone.F2ModeMicrophone, "wheel4")
                    {
                        UpdateValueInternally = true,
                        SetIntValueDelegate = v =>
                        {
                            // F2 reuses the F1ModesMicrophone enum, so both function buttons offer
                            // the same set of modes.
                            srcMicrophone.F2ModeMicrophone = (F1ModesMicrophone)v;
                        }
                    };
                }
                if (srcMicrophone != null)
                {
                    f2Controller = new WheelWidgetController(DisplayObserver,
                                WheelWidgetMode.singleSelection,
                                v => { srcMicrophone.F2ModeMicrophone = (F1ModesMicrophone)v; },
                                srcMicrophone.F2ModeMicrophone, "")
                    { UpdateValueInternally = true };
                }
                else
                    f2Controller = new WheelWidgetController(DisplayObserver,
                                WheelWidgetMode.singleSelection, "wheel4")
                    { WheelValues = new List<string> { "NONE" } };
                f2Controller.Description = "F2 BUTTON";

                // AUX1 and AUX2 both cast between the wheel index and OutputMode, writing
                // AUXOutputMode1 and AUXOutputMode2 respectively.
                aux1Controller = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    v => { SetAux1(srcMicrophone, v); },
                    (OutputMode)srcMicrophone.AUXOutputMode1, "wheel4") { UpdateValueInternally = true };
                aux1Controller.Description = "AUX1";

                aux2Controller = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    v => { SetAux2(srcMicrophone, v); },
                    (OutputMode)srcMicrophone.AUXOutputMode2, "wheel1") { UpdateValueInternally = true };
                aux2Controller.Description = "AUX2";

                // Button and fader light wheels both map indices to MixerColor, so their entry
                // order follows that enum.
                buttonLightController = new WheelWidgetController(DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    v => { SetButtonLight(srcMicrophone, v); },
                    (MixerColor)srcMicrophone.ColorButton, "wheel1") { UpdateValueInternally = true };
                buttonLightController.Description = "BUTTON LIGHT";

                ctrlSlot1 = f2Controller;
                ctrlSlot2 = aux1Controller;
                ctrlSlot3 = aux2Controller;
                ctrlSlot4 = buttonLightController;
            }
            else if (pageIndex == 7)
            {
                if (srcMicrophone == null) return;
                faderLightController = new WheelWidgetController(DisplayObserver,
                        WheelWidgetMode.singleSelection,
                        v => { SetFaderLight(srcMicrophone, v); },
                        (MixerColor)srcMicrophone.ColorFaderBar, "wheel2")
                {
                    UpdateValueInternally = true
                };
                faderLightController.Description = "FADER LIGHT";

                // The auto-preamp wheel exists only when the mixer version is compatible with
                // Onair2000; otherwise this code leaves autoPreController unset, so on a first
                // refresh slot 2 stays empty.
                if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.Onair2000))
                {
                    autoPreController = new WheelWidgetController(DisplayObserver,
                        WheelWidgetMode.singleSelection, "wheel1")
                    { UpdateValueInternally = true, WheelValues = new List<string> { "OFF", "ON" } };
                    // AutoPre true selects index 1 ("ON"); SetAutopre turns any index above 0 back
                    // into true.
                    autoPreController.UpdateValue(false, srcMicrophone.AutoPre ? 1 : 0);
                    autoPreController.SetIntValueDelegate = v =>
                    {
                        SetAutopre(srcMicrophone, v);
                    };
                    autoPreController.Description = "SET PREAMP WHEN ONAIR";
                }
                ctrlSlot1 = faderLightController;
                ctrlSlot2 = autoPreController;
            }
            // base.Refresh runs before registration. The map is then cleared and refilled so its
            // keys 1 to 4 always match the slot positions. Clearing first also prevents Add from
            // failing on a key left over from an earlier refresh.
            base.Refresh();
            controllers.Clear();
            if (ctrlSlot1 != null)
                controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null)
                controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null)
                controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null)
                controllers.Add(4, ctrlSlot4);


            // Each registered controller is initialized only after all of the page's slots are in
            // the map.
            foreach (var controller in controllers.Values)
            {
                controller.Initialize();
            }

            // Only page 1 needs this: for a source that is not a microphone, the range-only preamp
            // knob is disabled after it has been initialized.
            if (pageIndex == 1 && srcMicrophone == null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("knob2", "enabled", 0));
            // Called last with this page, which implements the surface interface whose callbacks
            // below update the knobs.
            Source.Refresh(this);

        }
        /// <summary>
        /// Each setter below has the same shape: return on a null source, otherwise cast the wheel
        /// index to the property's enum or compare it with 0 for a boolean, then assign.
        /// </summary>
        private void SetFaderLight(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.ColorFaderBar = (MixerColor)v;
        }
        /// <summary>
        /// Takes the base Source type because OnModuleMode is assigned through Source here; the
        /// enum is written out with its full namespace.
        /// </summary>
        private void SetOnModule(Source src, int v)
        {
            if (src == null) return;
            src.OnModuleMode = (OxygenProxy.Models.SourceOnModuleMode)v;
        }

        private void SetButtonLight(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.ColorButton = (MixerColor)v;
        }

        private void SetAux1(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.AUXOutputMode1 = (OutputMode)v;
        }

        private void SetAux2(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.AUXOutputMode2 = (OutputMode)v;
        }

        private void SetTbMic(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.TbMic = (MicTBModeValue)v;
        }

        private void SetOnairLight(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.OnairLight = (StudioControlRoomValue)v;
        }

        private void SetPrivateMic(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.PrivateMic = v > 0 ? true : false;
        }

        private void SetPreWithGain(SourceMicrophone srcMic, int v)
        {
            if (srcMic == null) return;
            srcMic.AutoPreWithGain = v > 0 ? true : false;
        }

        private void SetAutopre(SourceMicrophone srcMic, int v)
        {
            if (srcMic == null) return;
            srcMic.AutoPre = v > 0 ? true : false;
        }

        private void SetSpkCut(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.SpkCut = (StudioControlRoomValue)v;
        }

        /// <summary>
        /// Of all the setters, only this one and SetP48 also call RefreshSourceData after writing
        /// the value.
        /// </summary>
        private void SetPhase(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.Phase = (PhaseValue)v;
            RefreshSourceData();
        }

        private void SetP48(SourceMicrophone srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.Plus48Enable = v > 0 ? true : false;
            RefreshSourceData();
        }


        /// <summary>
        /// Confirmed updates pass false to UpdateValue, and the instant callback below passes true.
        /// The reference check drops updates meant for any source other than the one shown; the
        /// null check drops them on sub-pages that never build the pan knob, which only page 5
        /// does.
        /// </summary>
        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        {
            if (balPanController == null) return;
            if (Source == source)
                balPanController.UpdateValue(false, value);
        }

        public void SetSourceConfigBalPanInstant(Source source, double value)
        {
            if (balPanController == null) return;
            if (Source == source)
                balPanController.UpdateValue(true, value);
        }

        /// <summary>
        /// The gain knob exists only on page 1, so on other sub-pages the guard returns before the
        /// source is compared.
        /// </summary>
        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
            if (gainController == null) return;
            if (Source == source)
            {
                if (gainController != null) gainController.UpdateValue(false, value);
            }
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
            if (gainController == null) return;
            if (Source == source)
            {
                if (gainController != null) gainController.UpdateValue(true, value);
            }
        }

        /// <summary>
        /// The parameter is SourceMicMono, but the comparison is by reference with Source, so only
        /// the displayed source updates the knob.
        /// </summary>
        public void SetSourceConfigPreampConfirmed(SourceMicMono source, double value)
        {
            if (preampController == null) return;
            if (Source == source)
                preampController.UpdateValue(false, value);
        }

        public void SetSourceConfigPreampInstant(SourceMicMono source, double value)
        {
            if (preampController == null) return;
            if (Source == source)
            {

            }
        }

        /// <summary>
        /// The base handler runs first. The name wheel is then updated only when it exists, the
        /// entity is the displayed source, a display observer is set and the name is not empty. An
        /// empty name therefore leaves the wheel's current string in place.
        /// </summary>
        public override void SetCustomName(ICustomNameEntity entity)
        {
            base.SetCustomName(entity);
            if (nameController == null) return;
            if (Source != entity) return;
            if (DisplayObserver == null) return;
            if (string.IsNullOrEmpty(entity.CustomName)) return;
            nameController.BuiltString = entity.CustomName;
        }

        public void SetSourceConfigPhase(SourceMicMono source, PhaseValue value)
        {
        }
        public void SetSourceConfigPlus48Enable(SourceMicMono source, bool value)
        {
            if (p48Controller == null)
            {
            }
        }
        public void SetSourceConfigSpkCut(SourceMicMono source, StudioControlRoomValue value)
        {
        }
        public void SetSourceConfigOnairLight(SourceMicMono source, StudioControlRoomValue value)
        {
        }
        public void SetSourceConfigPrivateMic(SourceMicMono source, bool value)
        {
        }
        public void SetSourceConfigMicTbMode(SourceMicMono source, MicTBModeValue value)
        {
        }

        public void SetSourceEnabled(SourceMicMono source, bool enabled)
        {
        }

        public void SetAutoMixEnabled(SourceMicMono source, bool value)
        {
        }
    }
}
