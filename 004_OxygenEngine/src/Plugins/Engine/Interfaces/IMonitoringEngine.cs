/*
 * Extends IEngine with fixed monitoring buses: studio headphones and speakers, which share the
 * BusMonitoringStudio type, a separate guest headphone bus, and control-room headphones and
 * speakers. It adds four single-selection buses for TB and Ext.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;

namespace OxygenEngine.Plugins.Engine.Interfaces
{

    public interface IMonitoringEngine : IEngine
    {
        BusMonitoringStudio BusStudioHdp { get; }

        BusMonitoringGuest BusStudioHdpGuest { get; }

        BusMonitoringStudio BusStudioSpk { get; }

        BusMonitoringControlRoom BusControlRoomHdp { get; }

        BusMonitoringControlRoom BusControlRoomSpk { get; }

        BusSingleSelection BusTbControlRoom { get; }

        BusSingleSelection BusTbStudio { get; }

        BusSingleSelection BusExt { get; }

        BusSingleSelection BusExt2 { get; }
    }
}
