/*
 * Shows the diagnostic report as log text under a refresh prompt; the report is read only when
 * Refresh runs, so each knob press rebuilds the text.
 */
using GalvoRo;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Logger;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Diagnostics
{
    public class DiagnosticLogsPage : ViewLogsPage
    {
        public override void Refresh()
        {
            logContent = "PRESS ANY KNOB TO REFRESH" + Environment.NewLine + Environment.NewLine + MixerInterfaceDiagnosticReport.Instance.ToString();
            fontSize = 12;

            base.Refresh();
        }
        /// <summary>
        /// Every index, out-of-range ones included, does the same refresh.
        /// </summary>
        public override void KnobPress(int index)
        {
            Refresh();
        }
    }
}
