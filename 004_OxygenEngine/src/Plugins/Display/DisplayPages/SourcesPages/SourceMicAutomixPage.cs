/*
 * Edits the settings of an automix microphone source on a display page split into sub-pages, and
 * the page number given at construction picks which controls appear. Each Refresh empties four
 * control slots and builds widget controllers for the current sub-page, wired by delegates to the
 * source's properties. It then registers the filled slots under keys 1 to 4, initializes them and
 * passes the page to the source's own Refresh. Small setters turn wheel indices into the source's
 * enum and bool values. LeavePage and SetCustomName keep the name wheel and the source's custom
 * name in step.
 */
using OxygenEngine.Model;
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
    /// Implements ISourceMicMonoSurface so the page itself can be handed to Source.Refresh as the
    /// surface that receives updates.
    /// </summary>
    public class SourceMicAutomixPage : AbstractGraphSourcePage, ISourceMicMonoSurface
    {
  
        /// <summary>
        /// Kept as a field because LeavePage and SetCustomName read it after Refresh; it stays null
        /// unless this page was built with index 1.
        /// </summary>
        private WheelWidgetController nameController;
        /// <summary>
        /// Each controller field is rebuilt on every Refresh of the sub-page that uses it and is
        /// never set by the other sub-pages.
        /// </summary>
        private KnobWidgetController gainController;
        private WheelWidgetController spkCutController;
        private WheelWidgetController onairLightController;
        private WheelWidgetController privateMicController;
        private WheelWidgetController aux1Controller;
        private WheelWidgetController aux2Controller;
        private WheelWidgetController f1Controller;
        private WheelWidgetController f2Controller = null;
        private WheelWidgetController buttonLightController;
        private WheelWidgetController faderLightController;
        private WheelWidgetController onModuleController;
        private KnobWidgetController balPanController;
        /// <summary>
        /// Picks the group of controls Refresh builds: 1 is name, gain, speaker cut and on-air
        /// light; 2 is private mic and on-module mode; 3 is pan; 4 is F1, F2, AUX-1 and AUX-2; 5 is
        /// button and fader lights; any other value builds no controls.
        /// </summary>
        private int pageIndex = 0;

        public SourceMicAutomixPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
            // Template and image are the same for every sub-page; only pageIndex tells them apart.
            this.TemplateName = "menu-inputs-main";
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.mic);
        }

        public override void LeavePage()
        {
            // The name delegate ignores empty text, so clearing the name wheel never reaches the
            // source while editing; on leaving, an empty built string is written through here as
            // an empty CustomName.
            if (Source != null && this.nameController != null)
                if (string.IsNullOrEmpty(this.nameController.BuiltString))
                    Source.CustomName = string.Empty;
            
            base.LeavePage();
        }

        public override void Refresh()
        {
            // Slots are reset first so the ones a sub-page leaves unset stay null and are skipped
            // below: page 2 fills only slots 1 and 2, and page 3 fills only slot 4.
            this.ctrlSlot1 = null;
            this.ctrlSlot2 = null;
            this.ctrlSlot3 = null;
            this.ctrlSlot4 = null;

            // The as cast gives null when Source is of another type.
            SourceMicAutoMix srcAutomix = Source as SourceMicAutoMix;

            if (this.pageIndex == 1)
            {
                // Non-empty text is written to CustomName at once, while a blank name is applied
                // only in LeavePage.
                nameController = new WheelWidgetController(DisplayObserver, (string value) => {
                    if (!string.IsNullOrEmpty(value))
                        Source.CustomName = value;
                }, Source.CustomName, "wheel1");
                nameController.Description = "NAME";

                // The knob takes two setters: the first writes GainValue and the second writes
                // GainInstantValue.
                gainController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Source.Gain, (double v) => { Source.GainValue = v; }, (double v) => { Source.GainInstantValue = v; }, "knob2");
                gainController.Units = "dB";
                gainController.Description = "GAIN";

                 spkCutController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => SetSpkCut(srcAutomix,v), srcAutomix.SpkCut, "wheel4");
                spkCutController.UpdateValueInternally = true;
                spkCutController.Description = "SPK-CUT";
  
                onairLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => SetOnairLight(srcAutomix, v), srcAutomix.OnairLight, "wheel1");
                onairLightController.UpdateValueInternally = true;
                onairLightController.Description = "ONAIR LIGHT";
 

                this.ctrlSlot1 = nameController;
                this.ctrlSlot2 = gainController;
                this.ctrlSlot3 = spkCutController;
                this.ctrlSlot4 = onairLightController;
            }
            else if(this.pageIndex == 2)
            {
                // Unlike the other wheels, this one gets its OFF/ON list and starting index set
                // directly: true maps to index 1 and false to index 0. The setter delegate is
                // attached after that initial UpdateValue.
                privateMicController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
                privateMicController.UpdateValueInternally = true;
                privateMicController.WheelValues = new List<string>() { "OFF", "ON" };
                privateMicController.UpdateValue(false, srcAutomix.PrivateMic ? 1 : 0);
                privateMicController.SetIntValueDelegate = (int v) => SetPrivateMic(srcAutomix,v);
                privateMicController.Description = "PRIVATE MIC";
         
                onModuleController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => SetOnModule(srcAutomix, v), srcAutomix.OnModuleMode, "wheel3");
                onModuleController.UpdateValueInternally = true;
                onModuleController.Description = "ON MODULE";

                this.ctrlSlot1 = privateMicController;
                this.ctrlSlot2 = onModuleController;
            }
            else if (this.pageIndex == 3)
            {
                // Pan has the same two-setter pattern as gain, writing BalPanValue and
                // BalPanInstantValue, and takes slot 4 alone on this sub-page.
                balPanController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Source.BalPan, (double v) => { Source.BalPanValue = v; }, (double v) => { Source.BalPanInstantValue = v; }, "knob1");
                balPanController.RightLabel = "R";
                balPanController.LeftLabel = "L";
                balPanController.MinValueLabel = "R OFF";
                balPanController.MaxValueLabel = "L OFF";
                balPanController.Units = "dB";
                balPanController.Description = "PAN";
 
                this.ctrlSlot4 = balPanController;
            }
            else if (this.pageIndex == 4)
            {
                f1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => { srcAutomix.F1ModeAutomix = (F1ModesAutomix)v; }, srcAutomix.F1ModeAutomix, "");
                f1Controller.UpdateValueInternally = true;
                f1Controller.Description = "F1 MODE";
   
                // F2 writes its wheel index to F2ModeAutomix through a cast to the same
                // F1ModesAutomix type that F1 uses.
                f2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => { srcAutomix.F2ModeAutomix = (F1ModesAutomix)v; }, srcAutomix.F2ModeAutomix, "");
                f2Controller.UpdateValueInternally = true;
                f2Controller.Description = "F2 MODE";
        
                aux1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => SetAux1(srcAutomix,v), srcAutomix.AUXOutputMode1, "wheel4");
                aux1Controller.UpdateValueInternally = true;
                aux1Controller.Description = "AUX-1";
          
                aux2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => SetAux2(srcAutomix, v), srcAutomix.AUXOutputMode2, "wheel1");
                aux2Controller.UpdateValueInternally = true;
                aux2Controller.Description = "AUX-2";

                this.ctrlSlot1 = f1Controller;
                this.ctrlSlot2 = f2Controller;
                this.ctrlSlot3 = aux1Controller;
                this.ctrlSlot4 = aux2Controller;
            }
            else if (this.pageIndex == 5)
            {
                buttonLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => SetButtonLight(srcAutomix, v), srcAutomix.ColorButton, "wheel1");
                buttonLightController.UpdateValueInternally = true;
                buttonLightController.Description = "BUTTON LIGHT";

                faderLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) => SetFaderLight(srcAutomix, v), srcAutomix.ColorFaderBar, "wheel2");
                faderLightController.UpdateValueInternally = true;
                faderLightController.Description = "FADER BAR LIGHT";

                this.ctrlSlot1 = buttonLightController;
                this.ctrlSlot2 = faderLightController;
            }

            base.Refresh();

            // The collection is cleared after base.Refresh and filled again from the slots, so
            // controllers from an earlier refresh don't remain.
            this.controllers.Clear();

            // Keys are slot numbers rather than positions, so page 3 yields a single entry under
            // key 4.
            if (ctrlSlot1 != null)
                this.controllers.Add(1, this.ctrlSlot1);

            if (ctrlSlot2 != null)
                this.controllers.Add(2, this.ctrlSlot2);

            if (ctrlSlot3 != null)
                this.controllers.Add(3, this.ctrlSlot3);

            if (ctrlSlot4 != null)
                this.controllers.Add(4, this.ctrlSlot4);

            // Initialization runs only after every slot is registered, and only for the
            // controllers of this sub-page.
            foreach (IWidgetController ctrl in this.controllers.Values)
                ctrl.Initialize();

            // Passing this page as the surface lets the source call back into it, for example
            // through SetCustomName.
            Source.Refresh(this);
        }

        /// <summary>
        /// The wheel index is cast straight to MixerColor, so the wheel order must match the enum's
        /// numbering; index 2 becomes (MixerColor)2. A null source is ignored.
        /// </summary>
        private void SetFaderLight(SourceMicAutoMix srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.ColorFaderBar = (MixerColor)v;
        }

        /// <summary>
        /// Takes the base Source type because OnModuleMode is set on Source, and the index is cast
        /// to SourceOnModuleMode.
        /// </summary>
        private void SetOnModule(Source src, int v)
        {
            if (src == null) return;
            src.OnModuleMode = (SourceOnModuleMode)v;
        }

        private void SetButtonLight(SourceMicAutoMix srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.ColorButton = (MixerColor)v;
        }

        /// <summary>
        /// AUX-1 and AUX-2 cast the wheel index to OutputMode in the same way, each writing its own
        /// property.
        /// </summary>
        private void SetAux1(SourceMicAutoMix srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.AUXOutputMode1 = (OutputMode)v;
        }

        private void SetAux2(SourceMicAutoMix srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.AUXOutputMode2 = (OutputMode)v;
        }

        /// <summary>
        /// On-air light and speaker cut share the StudioControlRoomValue enum, so both wheels must
        /// list that enum in its numeric order.
        /// </summary>
        private void SetOnairLight(SourceMicAutoMix srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.OnairLight = (StudioControlRoomValue)v;
        }

        /// <summary>
        /// Any index above 0 turns the private mic on, and 0 or a negative index turns it off; with
        /// the OFF/ON list, index 1 means true.
        /// </summary>
        private void SetPrivateMic(SourceMicAutoMix srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.PrivateMic = v > 0 ? true : false;
        }

        private void SetSpkCut(SourceMicAutoMix srcMicMono, int v)
        {
            if (srcMicMono == null) return;
            srcMicMono.SpkCut = (StudioControlRoomValue)v;
        }

        #region "Source Surface"
        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        {
 
        }

        public void SetSourceConfigBalPanInstant(Source source, double value)
        {
 
        }

        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
 
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
 
        }

        public void SetSourceConfigPreampConfirmed(SourceMicMono source, double value)
        {
 
        }

        public void SetSourceConfigPreampInstant(SourceMicMono source, double value)
        {
 
        }

        public override void SetCustomName(ICustomNameEntity entity)
        {
            // After the base handling, the name wheel text is replaced only when page 1 was built,
            // the entity is this page's own source, an observer is present and the name is
            // non-empty. An empty name therefore leaves the wheel text unchanged.
            base.SetCustomName(entity);
            if (this.nameController == null) return;
            if (this.Source != entity) return;
            if (this.DisplayObserver == null) return;
            if (string.IsNullOrEmpty(entity.CustomName)) return;
            this.nameController.BuiltString = entity.CustomName;
        }

        public void SetSourceConfigPhase(SourceMicMono source, PhaseValue value)
        {
 
        }

        public void SetSourceConfigPlus48Enable(SourceMicMono source, bool value)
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
    }
}
