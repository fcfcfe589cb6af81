/*
 * Holds protected fields for one DSP engine's input sources, grouped by type: microphones, mono,
 * stereo, telco, telephone, Bluetooth, digital, USB and Dante-named inputs. The constructor hands
 * its UDP communication object straight to AbstractTaltavioDSPEngine.
 */
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Engine.Interfaces;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public partial class TaltavioDSPEngine3000D : AbstractTaltavioDSPEngine, IOxygen3000Engine
    {
        /// <summary>
        /// The first microphone is a SourceMicrophone, while mic2 to mic5 are SourceMicGPI, so code
        /// using these fields sees two different types.
        /// </summary>
        protected SourceMicrophone mic1;
        protected SourceMicGPI mic2;
        protected SourceMicGPI mic3;
        protected SourceMicGPI mic4;
        protected SourceMicGPI mic5;

        protected SourceMicMono mono1;
        protected SourceMicMono mono2;
        protected SourceMicMono mono3;
        protected SourceMicMono mono4;
        protected SourceMicMono mono5;
        protected SourceMicMono mono6;
        
        protected SourceStereo stereo1;
        protected SourceStereo stereo2;
        protected SourceStereo stereo3;
        protected SourceStereo stereo4;
        protected SourceStereo stereo5;
        protected SourceStereo stereo6;
        protected SourceStereo stereo7;
        /// <summary>
        /// aux_in shares the SourceStereo type with the seven numbered stereo inputs.
        /// </summary>
        protected SourceStereo aux_in;

        protected SourceTelco telco1;
        protected SourceTelco telco2;
        protected SourceTelco telco3;
        protected SourceTelco telco4;
        protected SourceTelco telco5;

        protected SourceTelephone telephone;
        protected SourceBluetooth bluetooth;
        protected SourceDigital digital;

        protected SourceUsb usb1;
        protected SourceUsb usb2;

        protected SourceDigital a20AnalogIn_dante1;
        protected SourceDigital aux_in_dante2;
        /// <summary>
        /// a20i2sIn is declared with the general Source type rather than a specific subtype.
        /// </summary>
        protected Source a20i2sIn;
        

        /// <summary>
        /// The body is empty, so every field above keeps its default value after construction.
        /// </summary>
        public TaltavioDSPEngine3000D(OxygenEngine.Plugins.Communication.OxygenUpdCommunication udp) : base(udp)
        {

        }
    }
}
