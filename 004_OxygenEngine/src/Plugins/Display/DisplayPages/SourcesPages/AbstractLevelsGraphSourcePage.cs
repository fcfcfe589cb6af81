/*
 * Adds gain and pan knobs and pre-gain and post-gain VU meters to the graph source page. Loading
 * source data and leaving the page both ask the engine, when it implements IOxygenEngine, to
 * update VU signal sampling. The engine can learn which meters this page needs from
 * GetVisibleVuMetersAndSamplingMode. Incoming meter levels are turned into percentages using a
 * different dB range for each meter.
 */
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Compressor;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public abstract class AbstractLevelsGraphSourcePage : AbstractGraphSourcePage, ISourceConfigSurface, IVuMeterSurface, IVuMeterManualRefreshSurface
    {
        public override void RefreshSourceData()
        {
            base.RefreshSourceData();
            // Sampling is updated after every source data refresh so the meter signals follow the
            // current source; leaving the page repeats it.
            if(AbstractEngine.Instance is IOxygenEngine) ((AbstractEngine.Instance) as IOxygenEngine).UpdateVuMeterSignalsSamplingAndMode();
        }

        public override void LeavePage()
        {
            base.LeavePage();
            if (AbstractEngine.Instance is IOxygenEngine) ((AbstractEngine.Instance) as IOxygenEngine).UpdateVuMeterSignalsSamplingAndMode();
        }

        public virtual void SetSourceConfigBalPanConfirmed(Source source, double value)
        {
            if (this.Source != source) return;
            // The pan knob is drawn from Source.BalPan rather than the value argument; the
            // controller is created, initialised to push the widget, and disposed straight away.
            KnobWidgetController paController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Source.BalPan, "knobUpperPan");
            paController.RightLabel = "R";
            paController.LeftLabel = "L";
            paController.MinValueLabel = "R OFF";
            paController.MaxValueLabel = "L OFF";
            paController.Units = "";
            paController.Initialize();
            paController.Dispose();
        }

        public virtual void SetSourceConfigBalPanInstant(Source source, double value)
        {
        }

        public virtual void SetSourceConfigGainConfirmed(Source source, double value)
        {
            if (this.Source != source) return;
            // The gain knob takes the confirmed value as passed in.
            JObject response = DisplayHelper.GetPropertyUpdate("knobUpperGain", "value", value);

            if (DisplayObserver != null)  DisplayObserver.PageUpdateRequest(response);
        }

        public virtual void SetSourceConfigGainInstant(Source source, double value)
        {
        }

        public void SetVuMeterLevels(VuMeter sender, double levelL, double levelR)
        {
            if (Source == null) return;

            string knob = string.Empty;
            double lvl = EngineHelper.MutedBLevel;
            double lvl2 = EngineHelper.MutedBLevel;

            // Pre-gain maps to vuMeter_1 over -65 to 25 dB, post-gain to vuMeter_2 over -20 to 20
            // dB; any other meter is ignored.
            if (Source.VuMeterPreGain == sender)
            {
                knob = "vuMeter_1";
                lvl = EngineHelper.GetGainPercentageFromdB(levelL, -65, 25);
                lvl2 = EngineHelper.GetGainPercentageFromdB(levelR, -65, 25);
            }
            else if (Source.VuMeterPostGain == sender)
            {
                knob = "vuMeter_2";
                lvl = EngineHelper.GetGainPercentageFromdB(levelL, -20, 20);
                lvl2 = EngineHelper.GetGainPercentageFromdB(levelR, -20, 20);
            }
            else return;

            JArray response = new JArray();

            // Left and right levels go to the A and B bars of the chosen meter in one request.
            response.Add(DisplayHelper.GetPropertyUpdate(knob, "valueAPerc", lvl));
            response.Add(DisplayHelper.GetPropertyUpdate(knob, "valueBPerc", lvl2));

            DisplayObserver.PageUpdateRequest(response);
        }

        public List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode()
        {
            List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> array = new List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>>();

            // With no source the list is empty; otherwise only enabled meters are listed, both at
            // high sampling, post-gain first.
            if (Source == null) return array;

            if (Source.VuMeterPostGain != null && Source.VuMeterPostGain.Enable)
                array.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(Source.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.high));
            if (Source.VuMeterPreGain != null && Source.VuMeterPreGain.Enable)
                array.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(Source.VuMeterPreGain, OxygenProtocolMultiFunctionSignalsSampleMode.high));

            return array;
        }
    }
}
