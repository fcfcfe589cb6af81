/*
 * Internal hook that sets the bus polling speed mode together with a delay value.
 */
using OxygenEngine.Model.Settings;

namespace OxygenEngine.Plugins.Engine.Interfaces
{
    internal interface IOxygen3000Engine
    {
        void SetBusSpeed(BusSpeedPollingMode mode, double delay);
    }
}
