/*
 * Builds one of several configuration pages for a telephone or Bluetooth source on the display;
 * the page number given at construction decides which controls appear. Refresh creates knob and
 * wheel controllers for the current Source and puts them in four slots. It then registers the
 * filled slots by position, initialises them and calls Source.Refresh with this page. Through the
 * surface interfaces, gain, TX gain and pan changes reach the matching knob only when that knob
 * exists and belongs to the same source. LeavePage clears the custom name when the name editor was
 * left empty.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceTelBtPage : AbstractGraphSourcePage, ISourceTelBtConfigSurface, IGainChangerSurface, ISourceConfigPage, ISourcePage
    {
        /// <summary>
        /// Each controller is rebuilt only when its own page is refreshed; controllers for other
        /// pages keep their last instance or stay null.
        /// </summary>
        WheelWidgetController nameController;
        KnobWidgetController gainRxController;
        KnobWidgetController gainTxController;
        KnobWidgetController balPanController;
        WheelWidgetController aux1Controller;
        WheelWidgetController aux2Controller;
        WheelWidgetController f1Controller;
        WheelWidgetController f2Controller;
        WheelWidgetController buttonLightController;
        WheelWidgetController faderLightController;
        WheelWidgetController onModuleController;

        /// <summary>
        /// Selects the layout in Refresh: 1 is name, gains and on-module; 3 is pan; 4 is function
        /// keys and aux outputs; 5 is lights. Any other number gets no controls.
        /// </summary>
        int pageIndex = 0;

        public SourceTelBtPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
            ImagePath = MainMenuImage.tel_bt.GetDescription();
        }

        public override void LeavePage()
        {
            // The name wheel's setter ignores empty strings, so an emptied name reaches the source
            // only here, as an empty custom name, when the page is left.
            if (Source != null && nameController != null)
                if (string.IsNullOrEmpty(nameController.BuiltString))
                    Source.CustomName = string.Empty;

            base.LeavePage();
        }
        public override void Refresh()
        {
            // Slots are cleared first so a layout that fills fewer slots does not register
            // controllers left over from an earlier refresh.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            // Each cast yields null unless Source is of that type. Page 1 needs the combined type,
            // and page 4 picks its wheels by whichever of the other three matches.
            SourceTelBt srctelBt = Source as SourceTelBt;
            SourceBluetooth srcBluetooth = Source as SourceBluetooth;
            SourceTelephone srcTelephone = Source as SourceTelephone;
            SourceTelco srcTelco = Source as SourceTelco;

            if (pageIndex == 1)
            {
                // Without a combined telephone/Bluetooth source the method returns before
                // base.Refresh and before any controllers are registered.
                if (srctelBt == null)
                    return;

                // Starts from the current custom name; the callback writes only non-empty values.
                nameController = new WheelWidgetController(
                    DisplayObserver,
                    (value) => { if (!string.IsNullOrEmpty(value)) Source.CustomName = value; },
                    Source.CustomName,
                    "wheel1");
                nameController.Description = "NAME";

                // The knob's two callbacks feed the source's GainValue and its GainInstantValue
                // separately, and the knob gets a Clone of the gain range.
                gainRxController = new KnobWidgetController(
                   DisplayObserver,
                   KnobWidgetMode.instantValue,
                   Source.Gain.Clone(),
                   (v) => { Source.GainValue = v; },
                   (v) => { Source.GainInstantValue = v; },
                   "knob2");
                gainRxController.Description = "GAIN RX";

                // Transmit gain exists only on the combined type, so it is bound through srctelBt
                // rather than Source.
                gainTxController = new KnobWidgetController(
                   DisplayObserver,
                   KnobWidgetMode.instantValue,
                   srctelBt.GainTX.Clone(),
                   (v) => { srctelBt.GainTXValue = v; },
                   (v) => { srctelBt.GainTXInstantValue = v; },
                   "knob3");
                gainTxController.Description = "GAIN TX";

                onModuleController = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => SetOnModule(Source, v),
                    Source.OnModuleMode,
                    "wheel3");
                onModuleController.UpdateValueInternally = true;
                onModuleController.Description = "ON MODULE";

                ctrlSlot1 = nameController;
                ctrlSlot2 = gainRxController;
                ctrlSlot3 = gainTxController;
                ctrlSlot4 = onModuleController;
            }
            else if (pageIndex == 3)
            {
                // The end labels say which side is cut at the range limits: the minimum shows R
                // OFF and the maximum shows L OFF.
                balPanController = new KnobWidgetController(
                   DisplayObserver,
                   KnobWidgetMode.instantValue,
                   Source.BalPan,
                   (v) => { Source.BalPanValue = v; },
                   (v) => { Source.BalPanInstantValue = v; },
                   "knob1");
                balPanController.RightLabel = "R";
                balPanController.LeftLabel = "L";
                balPanController.MinValueLabel = "R OFF";
                balPanController.MaxValueLabel = "L OFF";
                balPanController.Description = "PAN";

                // Pan sits in the fourth slot, so slots 1 to 3 stay empty on this page.
                ctrlSlot4 = balPanController;
            }
            else if (pageIndex == 4)
            {
                // The F1 wheel binds to the mode enum of the first matching source type. For any
                // other source it is a fixed one-item wheel showing NONE, with no setter.
                if (srcBluetooth != null)
                    f1Controller = new WheelWidgetController(
                        DisplayObserver,
                        WheelWidgetMode.singleSelection,
                        (v) => { srcBluetooth.F1Mode = (F1ModesBluetooth)v; },
                        srcBluetooth.F1Mode,
                        "");
                else if (srcTelephone != null)
                    f1Controller = new WheelWidgetController(
                       DisplayObserver,
                       WheelWidgetMode.singleSelection,
                       (v) => { srcTelephone.F1Mode = (F1ModesTel)v; },
                       srcTelephone.F1Mode,
                       "");
                else if (srcTelco != null)
                    f1Controller = new WheelWidgetController(
                       DisplayObserver,
                       WheelWidgetMode.singleSelection,
                       (v) => { srcTelco.F1Mode = (F1ModesTelco)v; },
                       srcTelco.F1Mode,
                       "");
                else
                    f1Controller = new WheelWidgetController(
                        DisplayObserver,
                        WheelWidgetMode.singleSelection,
                        "wheel1")
                    { WheelValues = new List<string> { "NONE" } };

                f1Controller.UpdateValueInternally = true;
                f1Controller.Description = "F1 MODE";

                // The F2 wheel uses the same type order and the same NONE fallback as F1.
                if (srcBluetooth != null)
                    f2Controller = new WheelWidgetController(
                        DisplayObserver,
                        WheelWidgetMode.singleSelection,
                        (v) => { srcBluetooth.F2Mode = (F1ModesBluetooth)v; },
                        srcBluetooth.F2Mode,
                        "");
                else if (srcTelephone != null)
                    f2Controller = new WheelWidgetController(
                       DisplayObserver,
                       WheelWidgetMode.singleSelection,
                       (v) => { srcTelephone.F2Mode = (F1ModesTel)v; },
                       srcTelephone.F2Mode,
                       "");
                else if (srcTelco != null)
                    f2Controller = new WheelWidgetController(
                       DisplayObserver,
                       WheelWidgetMode.singleSelection,
                       (v) => { srcTelco.F2Mode = (F1ModesTelco)v; },
                       srcTelco.F2Mode,
                       "");
                else
                    f2Controller = new WheelWidgetController(
                        DisplayObserver,
                        WheelWidgetMode.singleSelection,
                        "wheel1")
                    { WheelValues = new List<string> { "NONE" } };

                f2Controller.UpdateValueInternally = true;
                f2Controller.Description = "F2 MODE";

                // The aux wheels start at the source's current output modes and write back through
                // SetAux1 and SetAux2.
                aux1Controller = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => SetAux1(Source, v),
                    Source.AUXOutputMode1,
                    "wheel2");
                aux1Controller.UpdateValueInternally = true;
                aux1Controller.Description = "AUX-1";

                aux2Controller = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => SetAux2(Source, v),
                    Source.AUXOutputMode2,
                    "wheel3");
                aux2Controller.UpdateValueInternally = true;
                aux2Controller.Description = "AUX-2";

                ctrlSlot1 = f1Controller;
                ctrlSlot2 = f2Controller;
                ctrlSlot3 = aux1Controller;
                ctrlSlot4 = aux2Controller;
            }

            // This is a separate if rather than else-if, but the page values are exclusive, so at
            // most one layout branch runs.
            if (pageIndex == 5)
            {
                buttonLightController = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => SetButtonLight(Source, v),
                    Source.ColorButton,
                    "wheel2");
                buttonLightController.UpdateValueInternally = true;
                buttonLightController.Description = "BUTTON LIGHT";

                faderLightController = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => SetFaderLight(Source, v),
                    Source.ColorFaderBar,
                    "wheel3");
                faderLightController.UpdateValueInternally = true;
                faderLightController.Description = "FADER BAR LIGHT";

                ctrlSlot1 = buttonLightController;
                ctrlSlot2 = faderLightController;
            }

            // Base refresh runs before registration. Whatever controllers holds afterwards is
            // cleared and replaced by the filled slots, keyed 1 to 4 by position, so an empty slot
            // leaves a gap in the keys.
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

            // Only the controllers registered just above are initialised; controllers kept in
            // fields for other pages are not.
            foreach (var c in controllers.Values)
                c.Initialize();

            Source.Refresh(this);
        }

        /// <summary>
        /// This setter and the three below cast the wheel index to the matching enum and ignore a
        /// null source.
        /// </summary>
        void SetFaderLight(Source src, int v)
        {
            if (src == null)
                return;

            src.ColorFaderBar = (MixerColor)v;
        }

        void SetButtonLight(Source src, int v)
        {
            if (src == null)
                return;

            src.ColorButton = (MixerColor)v;
        }
        void SetAux1(Source src, int v)
        {
            if (src == null)
                return;

            src.AUXOutputMode1 = (OutputMode)v;
        }

        void SetAux2(Source src, int v)
        {
            if (src == null)
                return;

            src.AUXOutputMode2 = (OutputMode)v;
        }

        /// <summary>
        /// Each surface handler ignores the call when its knob has not been built or the value
        /// belongs to another source. Otherwise it updates the knob, passing false for a confirmed
        /// value and true for an instant one.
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

        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
            if (gainRxController == null)
                return;

            if (Source != source)
                return;

            gainRxController.UpdateValue(false, value);
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
            if (gainRxController == null)
                return;

            if (Source != source)
                return;

            gainRxController.UpdateValue(true, value);
        }

        /// <summary>
        /// TX gain updates only ever reach gainTxController, which exists only after page 1 has
        /// been refreshed with a combined source.
        /// </summary>
        public void SetSourceConfigGainTXConfirmed(SourceTelBt source, double value)
        {
            if (gainTxController == null)
                return;

            if (Source != source)
                return;

            gainTxController.UpdateValue(false, value);
        }

        public void SetSourceConfigGainTXInstant(SourceTelBt source, double value)
        {
            if (gainTxController == null)
                return;

            if (Source != source)
                return;

            gainTxController.UpdateValue(true, value);
        }

        /// <summary>
        /// Base handling runs first. The name wheel is then updated only when it exists, the entity
        /// is this page's source, a display observer is set and the new name is non-empty, so
        /// clearing a name elsewhere does not blank the wheel.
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

        /// <summary>
        /// Casts the wheel index to SourceOnModuleMode; a null source is ignored.
        /// </summary>
        void SetOnModule(Source src, int v)
        {
            if (src == null)
                return;

            src.OnModuleMode = (SourceOnModuleMode)v;
        }
    }
}
