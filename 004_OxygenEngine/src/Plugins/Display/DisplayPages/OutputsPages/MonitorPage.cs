/*
 * Base for monitor output pages. Subclasses fill the protected fields with the level knob and
 * three wheels, then call this Refresh. It copies them into the four display slots and runs the
 * generic page refresh. It then registers the non-null ones by slot index and initializes them.
 * Last, it lets the monitoring controller refresh against this page.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Monitoring;

namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
    public abstract class MonitorPage : AbstractChannelsStatusPage, ISurface, IGainChangerSurface
    {

        #region Controllers
        protected KnobWidgetController levOutController;
        protected RangeValue levOutRange;
        protected WheelWidgetController modeController;
        protected WheelWidgetController ctrl3;
        protected WheelWidgetController ctrl4;


        public MonitorPage():base()
        {
            
        }
        #endregion

        #region Properties
        public MonitoringController Monitoring { get; set; }
        #endregion

        public override void Refresh()
        {
            //Operazioni preliminari

            ctrlSlot1 = levOutController;
            ctrlSlot2 = modeController;
            ctrlSlot3 = ctrl3;
            ctrlSlot4 = ctrl4;

            //Eseguo logica generica di refresh
            base.Refresh();


            //3. Inserisco tutti i controllers, eseguibili nella lista
            controllers.Clear();
            // The map is emptied first so that each refresh starts clean. Null controllers are
            // left out, so a slot with no control gets no entry.
            if (levOutController != null) controllers.Add((int)KnobSlot.knobMaxLev, levOutController);
            if (modeController != null) controllers.Add((int)WheelSlot.wheel2, modeController);
            if (ctrl3 != null) controllers.Add((int)WheelSlot.wheel3, ctrl3);
            if (ctrl4 != null) controllers.Add((int)WheelSlot.wheel4, ctrl4);

            foreach (IWidgetController c in controllers.Values) c.Initialize();
            Monitoring.Refresh(this);
        }

        /// <summary>
        /// Knob callback. It stores the shifted value on the bus, then echoes the value back to the
        /// knob. It does nothing until the knob exists.
        /// </summary>
        protected void SetGainMax(BusMonitoring bus, double v)
        {
            if (levOutController == null) return;
            bus.MaxLevOutValueShifted = v;
            levOutController.UpdateValue(false, v);
        }
    }
}
