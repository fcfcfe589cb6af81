/*
 * Advanced settings page for one output. Two wheels choose its direct-out source and its N-1
 * source from the engine's available sources. Two more wheels set the talkback signal and
 * activation. A source choice is looked up by wheel index and stored on the output as that
 * source's Guid. Registration, the generic refresh and initialization happen only when at least
 * one source is available. After that, both source wheels are moved to the output's current
 * choices.
 */
using System;
using System.Collections.Generic;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
    public class OutputConfigAdvPage : AbstractChannelsStatusPage
    {
        private List<Model.Sources.Source> availableSources = new List<Model.Sources.Source>();

        /// <summary>
        /// Sets the menu image and page name at construction.
        /// </summary>
        public OutputConfigAdvPage() : base()
        {
            ImagePath = EnumHelper.GetDescription(MainMenuImage.adv_settings);
            PageName = "ADV. SETTINGS";
        }

        public Model.Outputs.Output Output { get; set; }

        public override void Refresh()
        {
            // Without an Output nothing is built and the previous controllers remain.
            if (Output == null) return;
            List<string> wheelLabels = new List<string>();
            List<int> wheelDisabled = new List<int>();
            // Labels and disabled indices follow the engine's source order, so a wheel index maps
            // straight back to AvailableSources[index].
            int i = 0;
            foreach (Model.Sources.Source src in AbstractEngine.Instance.AvailableSources)
            {
                if (!src.Enabled) wheelDisabled.Add(i); //disabilita la rotellina per la source disabilitata
                wheelLabels.Add(src.DisplayName);
                i++;
            }

            WheelWidgetController wctrl1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, string.Empty);
            wctrl1.UpdateValueInternally = true;
            wctrl1.WheelValues = wheelLabels;
            wctrl1.DisabledValues = wheelDisabled;

            wctrl1.SetIntValueDelegate = (v) => { SetDirectOutSource(v); };
            wctrl1.Description = "DIRECT SOURCE";

            ctrlSlot1 = wctrl1;

            WheelWidgetController wctrl2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, string.Empty);
            wctrl2.UpdateValueInternally = true;
            // Both source wheels share the same label and disabled lists.
            wctrl2.WheelValues = wheelLabels;
            wctrl2.DisabledValues = wheelDisabled;
            wctrl2.SetIntValueDelegate = (v) => { SetSourceMinus(v); };
            wctrl2.Description = "N-1 SOURCE";
            ctrlSlot2 = wctrl2;

            WheelWidgetController wctrl3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                Output.TbSignal = (Model.Sources.OutputTBModeValue)v;
            }, Output.TbSignal, string.Empty);
            wctrl3.UpdateValueInternally = true;
            wctrl3.Description = "TB SIGNAL";
            ctrlSlot3 = wctrl3;

            WheelWidgetController wctrl4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                Output.TbMode = (StTalkBackMode)v;
            }, Output.TbMode, string.Empty);
            wctrl4.UpdateValueInternally = true;
            wctrl4.Description = "TB ACTIVATION";
            ctrlSlot4 = wctrl4;

            //CTRL-OVERRIDE: inizializza solo se serve
            if (AbstractEngine.Instance.AvailableSources.Count == 0) return;

            // Reached only when sources exist. With none, the slots are assigned but nothing is
            // registered, refreshed or initialized.
            controllers.Clear();
            controllers.Add((int)WheelSlot.wheel1, wctrl1);
            controllers.Add((int)WheelSlot.wheel2, wctrl2);
            controllers.Add((int)WheelSlot.wheel3, wctrl3);
            controllers.Add((int)WheelSlot.wheel4, wctrl4);


            // The base refresh and Initialize run before the start positions below are applied, so
            // moving the wheels to the current sources comes last.
            base.Refresh();
            foreach (IWidgetController c in controllers.Values) c.Initialize();

            Model.Sources.Source selectedDirect;
            // The direct-out wheel is positioned only when the bus exists and its selection is a
            // Source. A source that is not in the list gives index -1.
            if (Output.BusDirectOut != null && (selectedDirect = Output.BusDirectOut.SelectedSource as Model.Sources.Source) != null)
                wctrl1.UpdateValue(false, AbstractEngine.Instance.AvailableSources.IndexOf(selectedDirect));
            if (Output.SourceMinus != null) wctrl2.UpdateValue(false, AbstractEngine.Instance.AvailableSources.IndexOf(Output.SourceMinus));
        }

        /// <summary>
        /// An index of -1 or past the end leaves the setting unchanged. For example, with 4 sources
        /// only 0 to 3 store a Guid.
        /// </summary>
        private void SetSourceMinus(int v)
        {
            // wheel values
            if (v > -1 && AbstractEngine.Instance.AvailableSources.Count > v) 
            {
                Output.SelectedSourceMinus_guid = AbstractEngine.Instance.AvailableSources[v].Guid;
            }
        }



        /// <summary>
        /// Same bounds rule as SetSourceMinus, storing the Guid as the direct-out choice.
        /// </summary>
        private void SetDirectOutSource(int v)
        {
            // wheel values
            if (v > -1 && AbstractEngine.Instance.AvailableSources.Count > v)
            {
                Output.SelectedSourceDirectOut_guid = AbstractEngine.Instance.AvailableSources[v].Guid;
            }
        }
    }
}
