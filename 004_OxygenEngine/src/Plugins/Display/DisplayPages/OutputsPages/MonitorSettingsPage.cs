/*
 * Builds the monitor settings page with up to four wheels: PFL mode, PFL reset by fader, and one
 * source picker for each external monitor bus that exists. Each picker lists the bus's selectable
 * sources and greys out disabled ones. It starts on the currently selected source and writes the
 * chosen one back by index through SetExtInput or SetExt2Input. After the generic refresh, only
 * the wheels that were built are registered by slot and initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Model.Settings;

namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
   public  class MonitorSettingsPage : AbstractChannelsStatusPage
    {
        public override void Refresh()
        {

            // The PFL mode wheel casts its index straight to PflModeEnum and starts from the
            // current setting.
            WheelWidgetController wctrl2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                Mixer.AudioSettings.MonitorSettings.PflMode = (PflModeEnum)v;
            }, Mixer.AudioSettings.MonitorSettings.PflMode, "wheelPfl");
            wctrl2.UpdateValueInternally = true;
            wctrl2.Description = "PFL MODE";


            WheelWidgetController wctrl3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelReleaseType");
            // Two-position wheel for a boolean: index 0 is OFF and index 1 is ON. The delegate
            // sets true only for 1. The start position is derived the same way, so true shows as
            // 1.
            wctrl3.WheelValues = new List<string>() { "OFF", "ON" };
            wctrl3.SetIntValueDelegate = (v) =>
            {
                Mixer.AudioSettings.MonitorSettings.PflResetByFader = v == 1;
            };
            wctrl3.UpdateValueInternally = true;
            wctrl3.Description = "PFL RESET BY FADER";
            wctrl3.UpdateValue(false, Mixer.AudioSettings.MonitorSettings.PflResetByFader ? 1 : 0);


            WheelWidgetController wctrl4 = null;
            // The external input wheel exists only when BusExt is set. Otherwise slot 3 stays null
            // and is not registered below.
            if (Mixer.AudioSettings.MonitorSettings.BusExt != null)
            {
                List<string> wheelLabels = new List<string>();
                List<int> wheelDisabled = new List<int>();


                // i counts every entry, whether or not it is a Source, so each disabled index
                // lines up with its label position. Entries that are not a Source keep their Name
                // and are never disabled.
                int i = 0;
                foreach (IBusInputEntity src in Mixer.AudioSettings.MonitorSettings.BusExt.SelectableSources)
                {
                    string name = src.Name;
                    if (src is Model.Sources.Source)
                    {
                        Model.Sources.Source select = src as Model.Sources.Source;
                        name = select.DisplayName;
                        if (!select.Enabled) wheelDisabled.Add(i); //disabilita la rotellina per la source disabilitata
                    }
                    wheelLabels.Add(name);
                    i++;
                }

                wctrl4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelExt");
                wctrl4.WheelValues = wheelLabels;
                wctrl4.DisabledValues = wheelDisabled;
                wctrl4.SetIntValueDelegate = (v) => { SetExtInput(v); };
                // Starts on the position of the selected source in the list. If that source is
                // absent, IndexOf gives -1.
                wctrl4.UpdateValue(false, Mixer.AudioSettings.MonitorSettings.BusExt.SelectableSources.ToList().IndexOf(Mixer.AudioSettings.MonitorSettings.BusExt.SelectedSource));
                wctrl4.UpdateValueInternally = true;
                wctrl4.Description = "EXT INPUT";
            }

            //BOZZA DI LOGICA DEGLI INGRESSI ESTERNI ALTERNATIVI
            WheelWidgetController wctrl5 = null;
            if (Mixer.AudioSettings.MonitorSettings.BusExt2 != null)
            {
                List<string> wheelLabels = new List<string>();
                List<int> wheelDisabled = new List<int>();


                int i = 0;
                foreach (IBusInputEntity src in Mixer.AudioSettings.MonitorSettings.BusExt2.SelectableSources)
                {
                    string name = src.Name;
                    if (src is Model.Sources.Source)
                    {
                        Model.Sources.Source select = src as Model.Sources.Source;
                        name = select.DisplayName;
                        if (!select.Enabled) wheelDisabled.Add(i); //disabilita la rotellina per la source disabilitata
                    }
                    wheelLabels.Add(name);
                    i++;
                }

                wctrl5 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelExt");
                wctrl5.WheelValues = wheelLabels;
                wctrl5.DisabledValues = wheelDisabled;
                wctrl5.SetIntValueDelegate = (v) => { SetExt2Input(v); };
                wctrl5.UpdateValue(false, Mixer.AudioSettings.MonitorSettings.BusExt2.SelectableSources.ToList().IndexOf(Mixer.AudioSettings.MonitorSettings.BusExt2.SelectedSource));
                wctrl5.UpdateValueInternally = true;
                // When both external buses are present, the two wheels are relabelled EXT 1 and
                // EXT 2. When only BusExt exists, its wheel keeps the plain EXT INPUT label.
                if (wctrl4 != null) wctrl4.Description = "EXT 1 INPUT";
                wctrl5.Description = "EXT 2 INPUT";
            }


            // Slots 3 and 4 stay null when their bus is missing.
            ctrlSlot1 = wctrl2;
            ctrlSlot2 = wctrl3;
            ctrlSlot3 = wctrl4;
            ctrlSlot4 = wctrl5;


            //4.Eseguo logica generica di refresh
            base.Refresh();
            //Inserisco tutti i controllers, eseguibili nella lista
            controllers.Clear();
            // Cleared and rebuilt on each refresh, skipping null slots, so a missing bus leaves
            // its wheel unregistered.
            if (ctrlSlot1 != null) controllers.Add((int)WheelSlot.wheel1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add((int)WheelSlot.wheel2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add((int)WheelSlot.wheel3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add((int)WheelSlot.wheel4, ctrlSlot4);

            foreach (IWidgetController c in controllers.Values) c.Initialize();

        }

        /// <summary>
        /// Turns a wheel index into the bus's selected source, re-reading the list on each call. An
        /// index of -1 or past the end is ignored. For example, with 3 sources only 0 to 2 change
        /// the selection.
        /// </summary>
        private void SetExtInput(int v)
        {

            if (Mixer.AudioSettings.MonitorSettings.BusExt == null) return;
            if (v > -1 && Mixer.AudioSettings.MonitorSettings.BusExt.SelectableSources.ToList().Count > v)
            {
                Mixer.AudioSettings.MonitorSettings.BusExt.SelectedSource = Mixer.AudioSettings.MonitorSettings.BusExt.SelectableSources.ToList()[v];
            }

        }

        /// <summary>
        /// Same as SetExtInput, for the second external bus.
        /// </summary>
        private void SetExt2Input(int v)
        {
            if (Mixer.AudioSettings.MonitorSettings.BusExt2 == null) return;
            if (v > -1 && Mixer.AudioSettings.MonitorSettings.BusExt2.SelectableSources.ToList().Count > v)
            {
                Mixer.AudioSettings.MonitorSettings.BusExt2.SelectedSource = Mixer.AudioSettings.MonitorSettings.BusExt2.SelectableSources.ToList()[v];
            }


        }
    }
}
