/*
 * Wires this engine's audio sources into a GPIO controller and pushes automix settings to the DSP
 * as protocol packets. InitGPIOController installs a new settings object, registers each fixed
 * source with its input and output modes, adds Dante sources only when the mixer product checks
 * pass, and then marks four microphones as gated mic sources. SetAutomixSource and
 * SetAutomixFinalCompressor each build OxygenPacket writes in the audio_matrix_other category and
 * hand them to SendPacket, one per DSP function or subfunction. SetAutomixSource depends on
 * sourceAutomixIndexes holding a command for each source, and it ignores any source that has no
 * command there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using OxygenEngine.Model;
using OxygenUpdater;
using OxygenEngine.Model.Sources;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Model.Settings;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public partial class TaltavioDSPEngine3500D : AbstractTaltavioDSPEngine, IOxygen3500Engine, IAutomixEngine
    {
        /// <summary>
        /// Pairs each source with the GPI mode that drives it and the GPO mode that reports it.
        /// Calls use either the short form, which passes the source, a GPI mode, a GPO mode and,
        /// for telco and telephone sources, a second GPO mode, or the long form, which also passes
        /// an on mode, a list of off modes and, for some mics, one more GPI mode.
        /// </summary>
        public override void InitGPIOController(GPIOController GPIOController)
        {
            // The settings object is replaced before any source is added, so registration always
            // runs against a new GPIOSettings3000plus instance.
            GPIOController.GPIOSettings = new GPIOSettings3000plus();
            GPIOController.AddSource(this.mic1, GPIMode.mic1, GPOMode.mic1);
            GPIOController.AddSource(this.mic2, GPIMode.mic2, GPOMode.mic2);
            GPIOController.AddSource(this.mic3, GPIMode.mic3, GPOMode.mic3);
            // Mic 4 and 5 use the long form with no second GPO, no on mode and an off list holding
            // only GPIMode.none, so their one extra input is the trailing mode (mic4_tb here).
            // Their GPO modes are the _1000 variants.
            GPIOController.AddSource(this.mic4, GPIMode.mic4_on, GPOMode.mic4_1000, GPOMode.none, GPIMode.none,
                    new List<GPIMode> { GPIMode.none }, GPIMode.mic4_tb);
            GPIOController.AddSource(this.mic5, GPIMode.mic5_on, GPOMode.mic5_1000, GPOMode.none, GPIMode.none,
                    new List<GPIMode> { GPIMode.none }, GPIMode.mic5_tb);
            GPIOController.AddSource(this.mic6, GPIMode.mic6, GPOMode.mic6);
            GPIOController.AddSource(this.mic7, GPIMode.mic7, GPOMode.mic7);
            GPIOController.AddSource(this.mic8, GPIMode.mic8, GPOMode.mic8);
            // Mic 9 and 10 follow the same long form as mic 4 and 5, but they use the plain mic9
            // and mic10 GPO modes.
            GPIOController.AddSource(this.mic9, GPIMode.mic9_on, GPOMode.mic9, GPOMode.none, GPIMode.none,
                    new List<GPIMode> { GPIMode.none }, GPIMode.mic9_tb);
            GPIOController.AddSource(this.mic10, GPIMode.mic10_on, GPOMode.mic10, GPOMode.none, GPIMode.none,
                    new List<GPIMode> { GPIMode.none }, GPIMode.mic10_tb);
            GPIOController.AddSource(this.micAutoMix, GPIMode.micAutoMix, GPOMode.micAutoMix);
            // Mono, stereo, USB and digital sources each pass their own on mode and a list of off
            // modes in addition to their main GPI mode.
            GPIOController.AddSource(this.mono1, GPIMode.mono1, GPOMode.mono1, GPOMode.none, GPIMode.mono1_on,
                     new List<GPIMode> { GPIMode.mono1_off });
            GPIOController.AddSource(this.mono2, GPIMode.mono2, GPOMode.mono2, GPOMode.none, GPIMode.mono2_on,
                    new List<GPIMode> { GPIMode.mono2_off });
            GPIOController.AddSource(this.mono3, GPIMode.mono3, GPOMode.mono3, GPOMode.none, GPIMode.mono3_on,
                     new List<GPIMode> { GPIMode.mono3_off });
            GPIOController.AddSource(this.mono4, GPIMode.mono4, GPOMode.mono4, GPOMode.none, GPIMode.mono4_on,
                     new List<GPIMode> { GPIMode.mono4_off });
            // Telco sources pass GPOMode.none as their main GPO and put their hook mode in the
            // second GPO slot, with the matching ring mode as their GPI.
            GPIOController.AddSource(this.telco1, GPIMode.ring1, GPOMode.none, GPOMode.hook1);
            GPIOController.AddSource(this.telco2, GPIMode.ring2, GPOMode.none, GPOMode.hook2);
            GPIOController.AddSource(this.telco3, GPIMode.ring3, GPOMode.none, GPOMode.hook3);
            GPIOController.AddSource(this.telco4, GPIMode.ring4, GPOMode.none, GPOMode.hook4);
            GPIOController.AddSource(this.telco5, GPIMode.ring5, GPOMode.none, GPOMode.hook5);
            GPIOController.AddSource(this.telco6, GPIMode.ring6, GPOMode.none, GPOMode.hook6);
            GPIOController.AddSource(this.telco7, GPIMode.ring7, GPOMode.none, GPOMode.hook7);
            GPIOController.AddSource(this.telco8, GPIMode.ring8, GPOMode.none, GPOMode.hook8);
            GPIOController.AddSource(this.telco9, GPIMode.ring9, GPOMode.none, GPOMode.hook9);
            GPIOController.AddSource(this.telco10, GPIMode.ring10, GPOMode.none, GPOMode.hook10);
            // Stereo 1 to 3 each list line1_2_3_off beside their own off mode, so that single GPI
            // mode appears in three sources' off lists. Stereo 4 to 8 list only their own off
            // mode.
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
            GPIOController.AddSource(this.stereo8, GPIMode.line8, GPOMode.line8, GPOMode.none, GPIMode.line8_on,
                            new List<GPIMode> { GPIMode.line8_off });
            // Telephone sources keep a real GPO mode and add a hook mode as the second GPO, which
            // telco sources do not. They have no on or off modes.
            GPIOController.AddSource(this.telephone1, GPIMode.telephone_1, GPOMode.telephone_1,
                    GPOMode.telephoneHook_1);
            GPIOController.AddSource(this.telephone2, GPIMode.telephone_2, GPOMode.telephone_2,
                    GPOMode.telephoneHook_2);
            GPIOController.AddSource(this.bluetooth1, GPIMode.bluetooth_1, GPOMode.bluetooth_1);
            GPIOController.AddSource(this.bluetooth2, GPIMode.bluetooth_2, GPOMode.bluetooth_2);
            GPIOController.AddSource(this.usb1, GPIMode.usb1, GPOMode.usb1, GPOMode.none, GPIMode.usb1_on,
                    new List<GPIMode> { GPIMode.usb1_off });
            GPIOController.AddSource(this.usb2, GPIMode.usb2, GPOMode.usb2, GPOMode.none, GPIMode.usb2_on,
                             new List<GPIMode> { GPIMode.usb2_off });
            GPIOController.AddSource(this.usb3, GPIMode.usb3, GPOMode.usb3, GPOMode.none, GPIMode.usb3_on,
                            new List<GPIMode> { GPIMode.usb3_off });
            GPIOController.AddSource(this.usb4, GPIMode.usb4, GPOMode.usb4, GPOMode.none, GPIMode.usb4_on,
                            new List<GPIMode> { GPIMode.usb4_off });
            GPIOController.AddSource(this.digital1, GPIMode.digital_1, GPOMode.digital_1, GPOMode.none, GPIMode.digital_1_on,
                   new List<GPIMode> { GPIMode.digital_1_off });
            GPIOController.AddSource(this.digital2, GPIMode.digital_2, GPOMode.digital_2, GPOMode.none, GPIMode.digital_2_on,
                   new List<GPIMode> { GPIMode.digital_2_off });
            // Dante sources are registered only when the running mixer version reports
            // compatibility with Product.PCBB. On other products, none of the dante, danteMono or
            // danteTelco sources get GPIO modes.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.PCBB))
            {
                GPIOController.AddSource(dante1, GPIMode.dante1, GPOMode.dante1);
                GPIOController.AddSource(dante2, GPIMode.dante2, GPOMode.dante2);
                GPIOController.AddSource(dante3, GPIMode.dante3, GPOMode.dante3);
                GPIOController.AddSource(dante4, GPIMode.dante4, GPOMode.dante4);
                GPIOController.AddSource(dante5, GPIMode.dante5, GPOMode.dante5);
                GPIOController.AddSource(dante6, GPIMode.dante6, GPOMode.dante6);
                GPIOController.AddSource(dante7, GPIMode.dante7, GPOMode.dante7);
                GPIOController.AddSource(dante8, GPIMode.dante8, GPOMode.dante8);
                // Dante 9 to 16 also need the BCB check. Because that check is nested, a product
                // that is BCB-compatible but not PCBB-compatible still gets no Dante sources. A
                // PCBB product without BCB gets dante1 to 8 plus all 16 mono and 16 telco Dante
                // sources.
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.BCB))
                {
                    GPIOController.AddSource(dante9, GPIMode.dante9, GPOMode.dante9);
                    GPIOController.AddSource(dante10, GPIMode.dante10, GPOMode.dante10);
                    GPIOController.AddSource(dante11, GPIMode.dante11, GPOMode.dante11);
                    GPIOController.AddSource(dante12, GPIMode.dante12, GPOMode.dante12);
                    GPIOController.AddSource(dante13, GPIMode.dante13, GPOMode.dante13);
                    GPIOController.AddSource(dante14, GPIMode.dante14, GPOMode.dante14);
                    GPIOController.AddSource(dante15, GPIMode.dante15, GPOMode.dante15);
                    GPIOController.AddSource(dante16, GPIMode.dante16, GPOMode.dante16);
                }
                GPIOController.AddSource(danteMono1, GPIMode.danteMono1, GPOMode.danteMono1);
                GPIOController.AddSource(danteMono2, GPIMode.danteMono2, GPOMode.danteMono2);
                GPIOController.AddSource(danteMono3, GPIMode.danteMono3, GPOMode.danteMono3);
                GPIOController.AddSource(danteMono4, GPIMode.danteMono4, GPOMode.danteMono4);
                GPIOController.AddSource(danteMono5, GPIMode.danteMono5, GPOMode.danteMono5);
                GPIOController.AddSource(danteMono6, GPIMode.danteMono6, GPOMode.danteMono6);
                GPIOController.AddSource(danteMono7, GPIMode.danteMono7, GPOMode.danteMono7);
                GPIOController.AddSource(danteMono8, GPIMode.danteMono8, GPOMode.danteMono8);
                GPIOController.AddSource(danteMono9, GPIMode.danteMono9, GPOMode.danteMono9);
                GPIOController.AddSource(danteMono10, GPIMode.danteMono10, GPOMode.danteMono10);
                GPIOController.AddSource(danteMono11, GPIMode.danteMono11, GPOMode.danteMono11);
                GPIOController.AddSource(danteMono12, GPIMode.danteMono12, GPOMode.danteMono12);
                GPIOController.AddSource(danteMono13, GPIMode.danteMono13, GPOMode.danteMono13);
                GPIOController.AddSource(danteMono14, GPIMode.danteMono14, GPOMode.danteMono14);
                GPIOController.AddSource(danteMono15, GPIMode.danteMono15, GPOMode.danteMono15);
                GPIOController.AddSource(danteMono16, GPIMode.danteMono16, GPOMode.danteMono16);
                GPIOController.AddSource(danteTelco1, GPIMode.danteTelco1, GPOMode.danteTelco1);
                GPIOController.AddSource(danteTelco2, GPIMode.danteTelco2, GPOMode.danteTelco2);
                GPIOController.AddSource(danteTelco3, GPIMode.danteTelco3, GPOMode.danteTelco3);
                GPIOController.AddSource(danteTelco4, GPIMode.danteTelco4, GPOMode.danteTelco4);
                GPIOController.AddSource(danteTelco5, GPIMode.danteTelco5, GPOMode.danteTelco5);
                GPIOController.AddSource(danteTelco6, GPIMode.danteTelco6, GPOMode.danteTelco6);
                GPIOController.AddSource(danteTelco7, GPIMode.danteTelco7, GPOMode.danteTelco7);
                GPIOController.AddSource(danteTelco8, GPIMode.danteTelco8, GPOMode.danteTelco8);
                GPIOController.AddSource(danteTelco9, GPIMode.danteTelco9, GPOMode.danteTelco9);
                GPIOController.AddSource(danteTelco10, GPIMode.danteTelco10, GPOMode.danteTelco10);
                GPIOController.AddSource(danteTelco11, GPIMode.danteTelco11, GPOMode.danteTelco11);
                GPIOController.AddSource(danteTelco12, GPIMode.danteTelco12, GPOMode.danteTelco12);
                GPIOController.AddSource(danteTelco13, GPIMode.danteTelco13, GPOMode.danteTelco13);
                GPIOController.AddSource(danteTelco14, GPIMode.danteTelco14, GPOMode.danteTelco14);
                GPIOController.AddSource(danteTelco15, GPIMode.danteTelco15, GPOMode.danteTelco15);
                GPIOController.AddSource(danteTelco16, GPIMode.danteTelco16, GPOMode.danteTelco16);
            }
            // The streamer sits outside both product checks, so it is registered on every product.
            GPIOController.AddSource(streamer1, GPIMode.streaner1, GPOMode.streamer1);
            // Mic 2, 3, 7 and 8 are also registered as gated mic sources. Each one gets its
            // GPOGate and a reference to this controller before AddMicSource is called, so the
            // source already carries both values when the controller receives it.
            this.mic2.GPOGate = GPOGate.mic2;
            this.mic2.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic2, GPOGate.mic2);
            this.mic3.GPOGate = GPOGate.mic3;
            this.mic3.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic3, GPOGate.mic3);
            this.mic7.GPOGate = GPOGate.mic7;
            this.mic7.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic7, GPOGate.mic7);
            this.mic8.GPOGate = GPOGate.mic8;
            this.mic8.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic8, GPOGate.mic8);
        }

        /// <summary>
        /// The body is empty, so calling this on this engine changes nothing.
        /// </summary>
        public override void InitTelBtSources(Mixer mixer)
        {
        }
        /// <summary>
        /// Sets one automix input's level in every DSP function listed in that source's command. On
        /// writes 0. Off writes EngineHelper.MutedBLevel times 1000, truncated to int, so a muted
        /// level of -90.5 would be sent as -90500.
        /// </summary>
        public void SetAutomixSource(ISourceAutoMixInput s, bool on)
        {
            MixerCommand command;
            // A source with no entry in sourceAutomixIndexes is skipped: nothing is sent and no
            // error is raised.
            if (!this.sourceAutomixIndexes.TryGetValue(s, out command))
            {
                return;
            }
            // One packet is sent per function, in list order, and a command with no functions
            // sends nothing. Only the function and subfunction indexes vary from packet to packet,
            // and they are cast to short, so they must fit in 16 bits to arrive unchanged.
            foreach (MixerFunction mixerFunction in command.Functions)
            {
                OxygenPacket p = new OxygenPacket
                {
                    Command = OxygenProtocolCommand.write,
                    Category = OxygenProtocolCategory.audio_matrix_other,
                    Index = 0,
                    Function = (short)mixerFunction.FunctionIndex,
                    Subfunction = (short)mixerFunction.SubfunctionIndex,
                    PacketType = OxygenProtocolType.dsp_log_data,
                    Data=new List<int> { on ? 0: (int)(EngineHelper.MutedBLevel*1000.0) }
                };
                this.SendPacket(p);
            }
        }
        /// <summary>
        /// Computes the automix final compressor coefficients from the source's ratio, threshold,
        /// attack and release settings. It writes them to DSP function 11 as four packets: the
        /// coefficient block, then width, scaling and time control. A null source sends nothing.
        /// </summary>
        public void SetAutomixFinalCompressor(SourceMicAutoMix s)
        {
            if (s == null)
            {
                return;
            }
            // The coefficient routine fills this 54-element buffer in place and returns width,
            // time control and scaling through the ref variables, which start at 0.
            int[] comp_data = new int[54];
            int bass = 0;
            int width = 0;
            int comp_timecontrol = 0;
            int comp_scaling = 0;
            // Ratio and threshold are converted from their range values to ints. Attack and
            // release speeds are passed as their applied values cast to int, which drops any
            // fraction.
            int compRatio2 = this.GetIntValueFromRangeValue(s.CompRatio);
            int compadj_Thr2 = this.GetIntValueFromRangeValue(s.CompThreshold);
            int attackTimeT = 180;
            CompressorController.ElabAutoMixerCompressorCoeff(true, compRatio2, compadj_Thr2, attackTimeT, 0, 0, (int)s.CompAttackSpeed.ApplyedValue, (int)s.CompReleaseSpeed.ApplyedValue, 5, comp_data, ref bass, ref width, ref comp_timecontrol, ref comp_scaling);
            List<int> iOutputList = new List<int>(comp_data);


            // One packet object is built once and reused for all four sends, with Subfunction,
            // Data and PacketType overwritten as needed before each send. The initial Data of a
            // single zero is replaced before the first send.
            OxygenPacket destinationPacket = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.audio_matrix_other,
                Index = 0,
                Function = 11,
                Subfunction = 1,
                PacketType = OxygenProtocolType.dsp_comp_block_data,
                Data = new List<int> { 0 },
            };


            //First packet with block 1 data
            destinationPacket.Subfunction = 1;
            destinationPacket.Data = iOutputList;
            SendPacket(destinationPacket);

            // From subfunction 2 onward the packet type is dsp_linear_data. It stays that way for
            // subfunctions 3 and 4 because nothing sets it back.
            destinationPacket.Subfunction = 2;
            destinationPacket.Data = new List<int> { width };
            destinationPacket.PacketType = OxygenProtocolType.dsp_linear_data;
            SendPacket(destinationPacket);

            destinationPacket.Subfunction = 3;
            destinationPacket.Data = new List<int> { comp_scaling };
            SendPacket(destinationPacket);

            destinationPacket.Subfunction = 4;
            destinationPacket.Data = new List<int> { comp_timecontrol };
            SendPacket(destinationPacket);
        }

    }

}
