/*
 * Adjusts the mixer's web surface polling interval from the reported CPU load. The constructor
 * forces single-device mode and subscribes to the diagnostic report's CPU updates, and each update
 * picks a slower interval as load rises.
 */
using OxygenEngine.Plugins.Communication;
using OxygenProxy.Models;

namespace OxygenEngine.Model.Controllers
{
    public class CPULoadController
    {
        private Settings.MixerInfo mixerInfo;

        public CPULoadController(Settings.MixerInfo mixerInfo)
        {
            this.mixerInfo = mixerInfo;

            if (mixerInfo == null) return;
            mixerInfo.WebSurfaceDataMode = WebSurfaceMode.SingleDevice;
            MixerInterfaceDiagnosticReport.Instance.OnDiagnosticReportCPUValueUpdated += Instance_OnDiagnosticReportCPUValueUpdated;            
        }

        private void Instance_OnDiagnosticReportCPUValueUpdated(object sender, int cpuLoad)
        {
            // Each band's upper bound is inclusive, so a load of 65 gives 500 and a load of 91 or
            // more keeps 1500.
            int pollingInterval = 1500;
            if (cpuLoad <= 50) pollingInterval = 300;
            else
            if (cpuLoad <= 70) pollingInterval = 500;
            else if (cpuLoad <= 90) pollingInterval = 750;

            mixerInfo.WebSurfacePollingInterval = pollingInterval;
        }
    }
}
