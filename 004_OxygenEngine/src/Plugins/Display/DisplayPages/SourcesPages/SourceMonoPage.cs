/*
 * Builds one of several settings pages for a mono microphone source, choosing by the page index
 * given at construction which knob and wheel controllers Refresh creates. Each controller is
 * seeded with the source's current value. A delegate writes the user's choice back to the source,
 * casting a wheel index to the property's type or passing a knob value through. The filled slots
 * are copied into the numbered controllers dictionary, initialized, and then handed to the source
 * through Source.Refresh(this). Incoming gain, pan and custom-name updates are pushed into the
 * live controllers only when they target the page's current source.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Models.Interfaces;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    /// <summary>
    /// The same instance both builds the controllers and receives value updates through the surface
    /// interfaces, so the fields below hold the controllers those update methods must reach.
    /// </summary>
    public class SourceMonoPage : AbstractGraphSourcePage, ISourceConfigPage, ISourceMicMonoSurface
    {
        #region Fields

        /// <summary>
        /// Kept as a field, not only in a slot, so the gain update methods can reach the knob after
        /// Refresh; it stays null until page 1 is built, and those methods return early while it is
        /// null.
        /// </summary>
        private KnobWidgetController gainController;

        /// <summary>
        /// Set only on page 1; LeavePage reads it and SetCustomName writes it.
        /// </summary>
        private WheelWidgetController nameController;
        /// <summary>
        /// Created on page 4; the bal/pan update methods ignore updates while it is null.
        /// </summary>
        private KnobWidgetController balPanController;
        private WheelWidgetController spkCutController;
        private WheelWidgetController privateMicController;
        private WheelWidgetController onairLightController;
        private WheelWidgetController tbMicController;
        private WheelWidgetController aux1Controller;
        private WheelWidgetController aux2Controller;
        private WheelWidgetController f1Controller;
        private WheelWidgetController buttonLightController;
        private WheelWidgetController faderLightController;
        private WheelWidgetController onModuleController;
        #endregion
        #region Constructor

        /// <summary>
        /// pageIndex selects which group of controls Refresh builds: 1 to 5 each give a different
        /// set, and any other value leaves all four slots empty.
        /// </summary>
        public SourceMonoPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
            TemplateName = "menu-inputs-main";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.mono);
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// If the name wheel was left empty, the source's custom name is reset to empty on exit;
        /// the name delegate never writes an empty string, so on this page this is the only way the
        /// name gets cleared.
        /// </summary>
        public override void LeavePage()
        {
            if (Source != null && nameController != null && string.IsNullOrEmpty(nameController.BuiltString))
                Source.CustomName = string.Empty;
            base.LeavePage();
        }
        /// <summary>
        /// Set once by the constructor and read by every Refresh.
        /// </summary>
        int pageIndex = 0;
        public override void Refresh()
        {

            // All four slots are cleared first so controllers from an earlier Refresh never reach
            // the dictionary built below.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            // Null when the source is not a SourceMicMono; pages 2 to 5 then return before
            // base.Refresh, leaving the controllers dictionary as it was.
            var srcMicMono = Source as SourceMicMono;
            if (pageIndex == 1)
            {
                // The knob takes two setters: one commits the final value to GainValue, the other
                // streams GainInstantValue while the knob turns, matching the confirmed/instant
                // pair of gain update methods below.
                gainController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Source.Gain,
                    (value) => { Source.GainValue = value; }, (value) => { Source.GainInstantValue = value; }, "knob3")
                { Units = "dB", Description = "GAIN" };

                // Empty wheel input is ignored so that editing cannot blank the name mid-way;
                // clearing happens only in LeavePage.
                nameController = new WheelWidgetController(DisplayObserver, (value) =>
                {
                    if (!string.IsNullOrEmpty(value))
                        Source.CustomName = value;
                }, Source.CustomName, "wheel1") { Description = "NAME" };


                // The Set helper casts the selected wheel index straight to the property's enum
                // type, so index 0 becomes the enum value 0.
                spkCutController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                  (v) => { SetSpkCut(srcMicMono, v); }, srcMicMono.SpkCut, "wheel4") { UpdateValueInternally = true, Description = "SPK CUT" };

                onairLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                  (v) => { SetOnairLight(srcMicMono, v); }, srcMicMono.OnairLight, "wheel1") { UpdateValueInternally = true, Description = "ON AIR LIGHT" };

                ctrlSlot1 = nameController;
                ctrlSlot2 = gainController;
                ctrlSlot3 = spkCutController;
                ctrlSlot4 = onairLightController;
            }
            else if (pageIndex == 2)
            {
                if (srcMicMono == null)
                    return;

                // The boolean has no enum to list, so the wheel gets explicit OFF/ON entries and
                // is seeded with index 1 for true and 0 for false.
                privateMicController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2") { UpdateValueInternally = true };
                privateMicController.WheelValues = new List<string>() { "OFF", "ON" };
                privateMicController.UpdateValue(false, srcMicMono.PrivateMic ? 1 : 0);
                privateMicController.SetIntValueDelegate = (v) => { SetPrivateMic(srcMicMono, v); };
                privateMicController.Description = "PRIVATE MIC";
                tbMicController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                  (v) => { SetTbMic(srcMicMono, v); }, srcMicMono.TbMic, "wheel3") { UpdateValueInternally = true, Description = "TB MIC" };
                // Routed through SetOnModule, which takes the base Source type because
                // OnModuleMode is a property of Source.
                onModuleController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                 (v) => { SetOnModule(srcMicMono, v); }, srcMicMono.OnModuleMode, "wheel3") { UpdateValueInternally = true, Description = "ON MODULE" };
                // Slot 4 stays null here, so this group shows three controls.
                ctrlSlot1 = privateMicController;
                ctrlSlot2 = tbMicController;
                ctrlSlot3 = onModuleController;
            }
            else if (pageIndex == 3)
            {
                // Page 3 builds no controllers; with a mono source it still runs the common steps
                // below and ends with an empty controllers dictionary.
                if (srcMicMono == null)
                    return;

            }
            else if (pageIndex == 4)
            {
                if (srcMicMono == null)
                    return;
                // Like the gain knob, it has a confirmed setter and an instant setter, here for
                // BalPanValue and BalPanInstantValue.
                balPanController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Source.BalPan,
                    (value) => { Source.BalPanValue = value; }, (value) => { Source.BalPanInstantValue = value; }, "knob1")
                { RightLabel = "R", LeftLabel = "L", MinValueLabel = "R OFF", MaxValueLabel = "L OFF", Units = "dB", Description = "PAN" };
                // Real F1 choices are offered only when ducking settings exist; otherwise the
                // wheel shows a single NONE entry and no setter is attached here.
                if (srcMicMono.DuckingSettings != null)
                {
                    f1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, null, srcMicMono.F1Mode, "wheel4") { UpdateValueInternally = true };
                    f1Controller.SetIntValueDelegate = (v) => { srcMicMono.F1Mode = (F1ModesMicMono)v; };
                }
                else
                    f1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel4")
                    {
                        WheelValues = new List<string>() { "NONE" }
                    };
                f1Controller.Description = "F1 BUTTON";
                // The F2 wheel follows the same ducking-settings rule as F1 but writes to F2Mode.
                if (srcMicMono.DuckingSettings != null)
                {

                    f2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, null, srcMicMono.F2Mode, "wheel4") { UpdateValueInternally = true };
                    f2Controller.SetIntValueDelegate = (v) => { srcMicMono.F2Mode = (F1ModesMicMono)v; };
                }
                else
                    f2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel4")
                    {
                        WheelValues = new List<string>() { "NONE" }
                    };
                f2Controller.Description = "F2 BUTTON";
                aux1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                  (v) => { SetAux1(srcMicMono, v); }, srcMicMono.AUXOutputMode1, "wheel4") { UpdateValueInternally = true, Description = "AUX1" };

                // Page 4 fills all four slots: pan, F1, F2 and AUX1.
                ctrlSlot1 = balPanController;
                ctrlSlot2 = f1Controller;

                ctrlSlot3 = f2Controller;
                ctrlSlot4 = aux1Controller;
            }
            else if (pageIndex == 5)
            {
                if (srcMicMono == null)
                    return;
                // Page 5 fills three slots, with the AUX2 output and the two light colors.
                aux2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                 (v) => { SetAux2(srcMicMono, v); }, srcMicMono.AUXOutputMode2, "wheel1") { UpdateValueInternally = true, Description = "AUX2" };


                buttonLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                 (v) => { SetButtonLight(srcMicMono, v); }, srcMicMono.ColorButton, "wheel1") { UpdateValueInternally = true, Description = "BUTTON LIGHT" };

                faderLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                  (v) => { SetFaderLight(srcMicMono, v); }, srcMicMono.ColorFaderBar, "wheel2") { UpdateValueInternally = true, Description = "FADER BAR LIGHT" };



                ctrlSlot1 = aux2Controller;
                ctrlSlot2 = buttonLightController;
                ctrlSlot3 = faderLightController;
            }
            // base.Refresh runs after the slots are filled; the dictionary is then rebuilt with
            // keys 1 to 4 matching the slot numbers, and empty slots are skipped, so page 2 yields
            // keys 1 to 3 only.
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

            // Controllers are initialized only after all of them are in the dictionary.
            foreach (var crt in controllers.Values)
                crt.Initialize();
            Source.Refresh(this);
        }
        /// <summary>
        /// Created only on page 4, like balPanController.
        /// </summary>
        WheelWidgetController f2Controller = null;
        /// <summary>
        /// Each Set helper returns on a null source and otherwise casts the wheel index to the
        /// target property's type; this one writes the fader bar color.
        /// </summary>
        private void SetFaderLight(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null)
                return;
            srcMicMono.ColorFaderBar = (MixerColor)v;
        }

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
            // Any positive index counts as ON, so index 1 from the OFF/ON wheel gives true and 0
            // gives false.
            srcMicMono.PrivateMic = v > 0 ? true : false;
        }

        private void SetSpkCut(SourceMicMono srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.SpkCut = (StudioControlRoomValue)v;
        }
        #endregion
        #region ISourceConfigSurface

        /// <summary>
        /// Confirmed updates pass false and instant updates pass true to UpdateValue; both are
        /// dropped when the pan knob has not been built or the update is for a different source
        /// than the one shown.
        /// </summary>
        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        {
            if (balPanController == null)
                return;
            if (Source != source)
                return;
            balPanController.UpdateValue(false, value);
        }
        public void SetSourceConfigBalPanInstant(Source source, double value)
        {
            if (balPanController == null)
                return;
            if (Source != source)
                return;
            balPanController.UpdateValue(true, value);
        }


        /// <summary>
        /// Same pattern as the pan methods: the gain knob is updated only if it exists and the
        /// update concerns the current source.
        /// </summary>
        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
            if (gainController == null)
                return;
            if (Source != source)
                return;
            if (gainController != null)
                gainController.UpdateValue(false, value);
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
            if (gainController == null)
                return;
            if (Source != source)
                return;
            if (gainController != null)
                gainController.UpdateValue(true, value);
        }

       
        /// <summary>
        /// The base handling always runs first; the name wheel is then updated only for this page's
        /// source, with an observer present and a non-empty name, so an empty name never overwrites
        /// what the wheel shows.
        /// </summary>
        public override void SetCustomName(ICustomNameEntity entity)
        {
            base.SetCustomName(entity);
            if (nameController == null)
                return;
            if (Source != entity)
                return;
            if (DisplayObserver == null)
                return;
            if (string.IsNullOrEmpty(entity.CustomName))
                return;
            nameController.BuiltString = entity.CustomName;
        }

        public void SetSourceConfigPhase(SourceMicMono source, PhaseValue value)
        {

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
        #endregion
        #region ISourceConfigInternalSurface
        public void SetSourceConfigPreampConfirmed(SourceMicMono source, double value)
        {
        }

        public void SetSourceConfigPreampInstant(SourceMicMono source, double value)
        {
        }

        public void SetSourceConfigPlus48Enable(SourceMicMono source, bool value)
        {
        }
        #endregion
    }
}
