/*
 * Adds two GPI input flags and an on-air GPO output to a microphone source. GPI1 drives start
 * control: in gpiToggle mode every change requests a start state opposite to the flag, and in
 * other modes only a change to true fires a start toggle request. GPI2 is the talkback input that
 * RefreshFButtonStatus reads for the talkback LED. Each flag setter notifies property change, then
 * the GPIO controller, then all surfaces, while RefreshSourceData pushes both flags and the GPO
 * state to a single surface.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenProxy.Models;
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public class SourceMicGPI : SourceMicrophone
    {
        private bool gpi1 = false;
        private bool gpi2 = false;

        public SourceMicGPI(string name) : base(name)
        {
        }

        public override void RefreshSourceData(Plugins.ISurface surface)
        {
            base.RefreshSourceData(surface);
            SurfaceManager.Instance.InvokeMethod(surface, "SetMicGPIStatus", this, 1, gpi1);
            SurfaceManager.Instance.InvokeMethod(surface, "SetMicGPIStatus", this, 2, gpi2);
            SurfaceManager.Instance.InvokeMethod(surface, "SetMicGPOStatus", this, OnAir);
        }

        [Browsable(false)]
        public bool GPI1
        {
            get => gpi1;
            set
            {
                // The equality shortcut only applies once engine state is loaded; before that,
                // writing the same value still runs the start request and all notifications.
                if (gpi1 == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded) return;
                gpi1 = value;

                //Manages the start toggle
                if (this.OnModuleMode == SourceOnModuleMode.gpiToggle)
                    FireOnStartChangeRequest(!gpi1, true);
                else
                if (this.gpi1)
                    FireOnStartToggleRequestReceived();

                NotifyPropertyChanged(nameof(GPI1));
                GPIOController?.GPIMicStatusUpdate(this, 1, gpi1);
                SurfaceManager.Instance.InvokeMethod("SetMicGPIStatus", this, 1, gpi1);
            }
        }

        [Browsable(false)]
        public bool GPI2
        {
            get => gpi2;
            set
            {
                if (gpi2 == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded) return;
                gpi2 = value;

                // GPI2 feeds the talkback LED logic in RefreshFButtonStatus, so every F button is
                // refreshed before observers are notified.
                this.RefreshFButtonsStatus();

                NotifyPropertyChanged(nameof(GPI2));
                GPIOController?.GPIMicStatusUpdate(this, 2, gpi2);
                SurfaceManager.Instance.InvokeMethod("SetMicGPIStatus", this, 2, gpi2);
            }
        }

        [JsonIgnore]
        public GPIOController GPIOController { get; internal set; }

        [Browsable(false)]
        [JsonIgnore]
        public GPOGate GPOGate { get; internal set; }


        protected override void EvaluateOnairStatusChange(bool onAir)
        {
            base.EvaluateOnairStatusChange(onAir);

            // On-air state is mirrored to GPO 1 of this source's gate; with no controller assigned
            // nothing is sent.
            GPIOController?.SetEngineGpoValue(GPOGate, 1, onAir);
        }

        /// <summary>
        /// When talkback is not off, a talkback request carrying GPI2 or the remote command is
        /// fired on every refresh, whatever the button mode. In mode 1 the LED is on while either
        /// is active and selected otherwise; in other modes the base logic decides.
        /// </summary>
        protected override void RefreshFButtonStatus(int buttonIndex, int fMode)
        {
            //Tb button
            if (this.TbMic != MicTBModeValue.off)
                FireTbRequestReceived(this.gpi2 || this.TbRemoteCommand);

            //FButton
            if (fMode == 1 && this.TbMic != MicTBModeValue.off)
            {
                FireFButtonStatusChange(buttonIndex, this.gpi2 || this.TbRemoteCommand ? ButtonLedState.on : ButtonLedState.selected, FModesButton.tb);
            }
            else
                base.RefreshFButtonStatus(buttonIndex, fMode);
        }
    }
}
