/*
 * Connects the 3000D engine's sources to the GPIO controller, turns the GPIO, telephone and
 * Bluetooth status packet into source flags, and sends bus-speed polling settings to the bridge.
 * InitGPIOController is where mic2 to mic5 get their gate and a link to the controller.
 * SetGpioTelBtDataPackage later writes those same four mics' GPI1 and GPI2 flags from incoming
 * data. It passes the other GPI values to the observer as one list and the telephone and Bluetooth
 * status to SetTelBtStatus. SetBusSpeed packs its two arguments into one linear-data write packet
 * and logs it before sending.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Logger;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public partial class TaltavioDSPEngine3000D : AbstractTaltavioDSPEngine, IOxygen3000Engine
    {
        #region engine interface

        public override void InitGPIOController(GPIOController GPIOController)
        {
            // Assigning a new GPIOSettings first replaces any earlier configuration, and then
            // every source is added to it again.
            GPIOController.GPIOSettings = new GPIOSettings();
            GPIOController.AddSource(this.mic1, GPIMode.mic1, GPOMode.mic1);
            GPIOController.AddSource(this.mic2, GPIMode.mic2, GPOMode.mic2);
            GPIOController.AddSource(this.mic3, GPIMode.mic3, GPOMode.mic3);
            GPIOController.AddSource(this.mic4, GPIMode.mic4, GPOMode.mic4);
            GPIOController.AddSource(this.mic5, GPIMode.mic5, GPOMode.mic5);
            // Mono, line, aux, digital and USB sources use the long overload. It takes
            // GPOMode.none as the second GPO, an "_on" GPI and a list of "_off" GPIs.
            GPIOController.AddSource(this.mono1, GPIMode.mono1, GPOMode.mono1, GPOMode.none, GPIMode.mono1_on,
                    new List<GPIMode> { GPIMode.mono1_off });
            GPIOController.AddSource(this.mono2, GPIMode.mono2, GPOMode.mono2, GPOMode.none, GPIMode.mono2_on,
                    new List<GPIMode> { GPIMode.mono2_off });
            GPIOController.AddSource(this.mono3, GPIMode.mono3, GPOMode.mono3, GPOMode.none, GPIMode.mono3_on,
                    new List<GPIMode> { GPIMode.mono3_off });
            GPIOController.AddSource(this.mono4, GPIMode.mono4, GPOMode.mono4, GPOMode.none, GPIMode.mono4_on,
                    new List<GPIMode> { GPIMode.mono4_off });
            GPIOController.AddSource(this.mono5, GPIMode.mono5, GPOMode.mono5, GPOMode.none, GPIMode.mono5_on,
                    new List<GPIMode> { GPIMode.mono5_off });
            GPIOController.AddSource(this.mono6, GPIMode.mono6, GPOMode.mono6, GPOMode.none, GPIMode.mono6_on,
                    new List<GPIMode> { GPIMode.mono6_off });
            // Telco sources use GPOMode.none in the first GPO slot and put their hook GPO in the
            // second. Their GPI is the ring mode.
            GPIOController.AddSource(this.telco1, GPIMode.ring1, GPOMode.none, GPOMode.hook1);
            GPIOController.AddSource(this.telco2, GPIMode.ring2, GPOMode.none, GPOMode.hook2);
            GPIOController.AddSource(this.telco3, GPIMode.ring3, GPOMode.none, GPOMode.hook3);
            GPIOController.AddSource(this.telco4, GPIMode.ring4, GPOMode.none, GPOMode.hook4);
            GPIOController.AddSource(this.telco5, GPIMode.ring5, GPOMode.none, GPOMode.hook5);
            // stereo1, stereo2 and stereo3 each list line1_2_3_off as well as their own off GPI,
            // so that one GPI mode is attached to all three. stereo4 to stereo7 list only their
            // own.
            GPIOController.AddSource(this.stereo1, GPIMode.line1, GPOMode.line1, GPOMode.none, GPIMode.line1_on,
                    new List<GPIMode> { GPIMode.line1_off, GPIMode.line1_2_3_off });
            GPIOController.AddSource(this.stereo2, GPIMode.line2, GPOMode.line2, GPOMode.none, GPIMode.line2_on,
                    new List<GPIMode> { GPIMode.line2_off, GPIMode.line1_2_3_off });
            GPIOController.AddSource(this.stereo3, GPIMode.line3, GPOMode.line3, GPOMode.none, GPIMode.line3_on,
                    new List<GPIMode> { GPIMode.line3_off, GPIMode.line1_2_3_off });
            GPIOController.AddSource(this.stereo4, GPIMode.line4, GPOMode.line4, GPOMode.none, GPIMode.line4_on,
                    new List<GPIMode> { GPIMode.line4_off });
            GPIOController.AddSource(this.stereo5, GPIMode.line5, GPOMode.line5, GPOMode.none, GPIMode.line5_on,
                    new List<GPIMode> { GPIMode.line5_off });
            GPIOController.AddSource(this.stereo6, GPIMode.line6, GPOMode.line6, GPOMode.none, GPIMode.line6_on,
                    new List<GPIMode> { GPIMode.line6_off });
            GPIOController.AddSource(this.stereo7, GPIMode.line7, GPOMode.line7, GPOMode.none, GPIMode.line7_on,
                    new List<GPIMode> { GPIMode.line7_off });
            GPIOController.AddSource(this.aux_in, GPIMode.aux_in, GPOMode.aux_in, GPOMode.none, GPIMode.aux_in_on,
                    new List<GPIMode> { GPIMode.aux_in_off });
            GPIOController.AddSource(this.telephone, GPIMode.telephone, GPOMode.telephone, GPOMode.telephoneHook);
            GPIOController.AddSource(this.bluetooth, GPIMode.bluetooth, GPOMode.bluetooth);
            GPIOController.AddSource(this.digital, GPIMode.digital, GPOMode.digital, GPOMode.none, GPIMode.digital_on,
                    new List<GPIMode> { GPIMode.digital_off });
            GPIOController.AddSource(this.usb1, GPIMode.usb1, GPOMode.usb1, GPOMode.none, GPIMode.usb1_on,
                    new List<GPIMode> { GPIMode.usb1_off });
            GPIOController.AddSource(this.usb2, GPIMode.usb2, GPOMode.usb2, GPOMode.none, GPIMode.usb2_on,
                    new List<GPIMode> { GPIMode.usb2_off });
            GPIOController.AddSource(this.a20AnalogIn_dante1, GPIMode.dante1, GPOMode.dante1);
            GPIOController.AddSource(this.aux_in_dante2, GPIMode.dante2, GPOMode.dante2);
            // Each of mic2 to mic5 gets its gate and a back reference to this controller before it
            // is registered with AddMicSource. These are the same four mics whose GPI1 and GPI2
            // are filled by SetGpioTelBtDataPackage.
            this.mic2.GPOGate = GPOGate.mic2;
            this.mic2.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic2, GPOGate.mic2);
            this.mic3.GPOGate = GPOGate.mic3;
            this.mic3.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic3, GPOGate.mic3);
            this.mic4.GPOGate = GPOGate.mic4;
            this.mic4.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic4, GPOGate.mic4);
            this.mic5.GPOGate = GPOGate.mic5;
            this.mic5.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic5, GPOGate.mic5);
        }

        /// <summary>
        /// Has an empty body, so calling it changes nothing for this engine.
        /// </summary>
        public override void InitTelBtSources(Mixer mixer)
        {
        }

        /// <summary>
        /// Set the GPIO-TEL-BT data package into local objects (mic GPIs, GPIs, telephone, bluetooth)
        /// </summary>
        /// <param name="data">Packet data in int format</param>
        protected override void SetGpioTelBtDataPackage(List<int> data)
        {
            // The GPI part is read only when the packet holds at least 14 values. Indexes 0-7 are
            // the GPI1/GPI2 pairs of mic2 to mic5, and indexes 8, 10, 11 and 12 form the GPI list;
            // a value counts as true only when it is above zero. For example, data[2]=1 and
            // data[3]=0 set mic3.GPI1 true and mic3.GPI2 false.
            List<bool> booleans = new List<bool>();
            if (data.Count > 13)
            {
                this.mic2.GPI1 = data[0] > 0;
                this.mic2.GPI2 = data[1] > 0;
                this.mic3.GPI1 = data[2] > 0;
                this.mic3.GPI2 = data[3] > 0;
                this.mic4.GPI1 = data[4] > 0;
                this.mic4.GPI2 = data[5] > 0;
                this.mic5.GPI1 = data[6] > 0;
                this.mic5.GPI2 = data[7] > 0;
                booleans.Add(data[8] > 0);
                booleans.Add(data[10] > 0);
                booleans.Add(data[11] > 0);
                booleans.Add(data[12] > 0);
            }
            // SetTelBtStatus receives the whole packet whatever its length, so shorter packets
            // still update telephone and Bluetooth status.
            SetTelBtStatus(this.telephone, this.bluetooth, data);
            // The observer is called only when the GPI part was read, so a short packet never
            // sends an empty list.
            if (booleans.Count > 0)
                observer.GPIStatusUpdate(booleans);
        }

        /// <summary>
        /// The 3000D bridge version sets only the product and its channel count (done by the base engine)
        /// </summary>
        /// <param name="version">New bridge version</param>
        protected override void ManageBridgeVersionUpdate(TaltavioDSPBridgeVersion version)
        {
        }

        #endregion

        #region IOxygen3000Engine

        /// <summary>
        /// Set the surface bus polling mode and delay (ms) of the bridge
        /// </summary>
        public void SetBusSpeed(BusSpeedPollingMode mode, double delay)
        {
            // The mode is sent as its enum integer. The delay is cast to int, which drops any
            // fraction, so a delay of 12.7 goes out as 12.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_internal,
                Index = 0,
                Function = 1,
                Subfunction = 0,
                PacketType = OxygenProtocolType.dsp_linear_data,
                Data = new List<int>() { (int)mode, (int)delay }
            };

            // The log entry is written before SendPacket, so it exists even if sending throws.
            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set bus speed " + mode + " delay " + delay);
            SendPacket(packet);
        }

        #endregion
    }
}
