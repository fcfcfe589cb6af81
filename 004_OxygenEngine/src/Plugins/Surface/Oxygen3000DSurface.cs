/*
 * Drives a control surface over the packet protocol inherited from AbstractOxygenSurface. It
 * colors button and fader LEDs, picks which VU meters are sampled, reacts to incoming encoder,
 * board-status and hardware-fail events, and dims the surface after a period without user input.
 * Packets sent through the SendPacket override are dropped when they target a board marked
 * disabled in enabledBoards, and write packets are counted in two-second windows. Board status
 * events switch entries in enabledBoards and, on recovery, ask the observer to refresh the
 * affected channels. ExecuteDoWork polls EnergySavingTimer about once a second and UserInteraction
 * restarts the idle clock, with energySavingLastReset doubling as the energy-saving state marker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OxygenEngine.Plugins.Communication;
using OxygenProxy.Logger;
using GalvoRo;
using OxygenEngine.Model;
using System.Diagnostics;
using OxygenEngine.Model.Sources;
using System.Threading.Tasks;
using OxygenEngine.Model.Settings;
using GalvoRo.Colors;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Packets that go through the SendPacket override below are gated per board by enabledBoards,
    /// so a board in error receives no traffic until it reports ok again.
    /// </summary>
    public class Oxygen3000DSurface : AbstractOxygenSurface, IMenuNavigatorSurface, IInputSurface, IGainChangerSurface, IMultifunctionVuMeterSurface, ITestModeSurface, IDimmerSurface, IHwFailRestoreSurface
    {
        /// <summary>
        /// Idle time before energy saving starts, read as the enum's integer value in hours;
        /// EnergySavingValue.never turns the timer off.
        /// </summary>
        private EnergySavingValue energySavingValue;

        /// <summary>
        /// Last display level requested outside energy saving; SetEnergySavingMode(false) sends it
        /// again when the surface wakes.
        /// </summary>
        private double lastReceivedDisplayDimmerValue;
        protected double lastReceivedTFTDimmerValue;
        /// <summary>
        /// Per-board send gate read by CheckBoardEnabled and written by ManageBoardStatus;
        /// CheckBoardEnabled reads it through the indexer, which throws on a missing key, so
        /// AddBaseBoards must add every board it checks.
        /// </summary>
        protected Dictionary<OxygenSurfaceBoard, Boolean> enabledBoards = new Dictionary<OxygenSurfaceBoard, bool>();

        /// <summary>
        /// True while the SetChrstmasLights animation task should keep running; clearing it makes
        /// the task leave its loop.
        /// </summary>
        private Boolean christmasLights = false;
        private DateTime energySavingLastCheck = DateTime.MinValue;
        /// <summary>
        /// Start of the current idle period. DateTime.MaxValue marks energy saving as active, which
        /// makes the elapsed time negative so the timer cannot fire again; DateTime.MinValue makes
        /// the next timer check fire at once.
        /// </summary>
        private DateTime energySavingLastReset = MonotonicClock.UtcNow;
        /// <summary>
        /// Levels applied while energy saving is active; the setters below only store them, so a
        /// change takes effect at the next activation.
        /// </summary>
        private double energySavingDisplayValue = 30;
        private double energySavingTftValue = 30;
        private double energySavingFaderValue = -20;
        private double energySavingButtonDimmerValue = -20;

        /// <summary>
        /// Start of the current two-second window for lastSendCounter, which only feeds the
        /// write-packet log line.
        /// </summary>
        private DateTime lastSendCounterReset = DateTime.MinValue;
        private Int32 lastSendCounter = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="Oxygen3000DSurface"/> class.
        /// </summary>
        /// <param name="udp">The UDP.</param>
        public Oxygen3000DSurface(IOxygenCommunication udp) : base(udp)
        {
            // AddBaseBoards runs in the constructor so enabledBoards holds its keys before any
            // packet is checked.
            this.ThreadName = "Oxygen3000DSurface";

            this.AddBaseBoards();
        }

        // SET LED
        public virtual void SetOutputLed(Boolean enabled)
        {
            // Each menu LED setter sends the menu color with on or off as the LED state, so
            // turning an LED off still carries the color in the request.
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(ENUM_LogType.debug, this.GetType().Name + " Set OUTPUT led " + (enabled ? "on" : "off"));
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_out, 0, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }

        public virtual void SetHomeLed(Boolean enabled)
        {
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(ENUM_LogType.debug, this.GetType().Name + " Set MENU HOME led " + (enabled ? "on" : "off"));
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_menu_home, 0, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }

        public virtual void SetLeftLed(Boolean enabled)
        {
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(ENUM_LogType.debug, this.GetType().Name + " Set MENU LEFT led " + (enabled ? "on" : "off"));
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_menu_left, 0, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }

        public virtual void SetRightLed(Boolean enabled)
        {
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(ENUM_LogType.debug, this.GetType().Name + " Set MENU RIGHT led " + (enabled ? "on" : "off"));
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_menu_right, 0, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }

        public virtual void SetEscLed(Boolean enabled)
        {
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(ENUM_LogType.debug, this.GetType().Name + " Set MENU ESC led " + (enabled ? "on" : "off"));
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_menu_esc, 0, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }

        public virtual void SetSetLed(Int32 index, Source src, ButtonLedState ledState)
        {
            // Falls back to white when no source is assigned to the channel; otherwise the
            // source's button color is used.
            Color color = this.colorSettings.GetColor(this, MixerColor.white);
            if (src != null) color = this.colorSettings.GetColor(this, src.ColorButton);

            EngineLogger.AddLog(ENUM_LogType.debug, this.GetType().Name + " Set SET led idx: " + index + " " + ledState);

            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)(OxygenChannelComponents.button_set), index, color, ledState);
        }

        public void FlashMenuButtons()
        {
        }

        public void ClearMenuButtons()
        {
        }

        public void ToggleChristmasLights(Boolean on)
        {
            this.SetChrstmasLights(on);
        }

        public void SetDisplayDimmerValue(Double dimValue)
        {
            // Stored before sending, so leaving energy saving can restore this level.
            this.lastReceivedDisplayDimmerValue = dimValue;
            this.SendDimmerLevel(OxygenProtocolOtherSubFunction.pwn_lcd, dimValue);
        }

        public void SetDisplayTFTDimmerValue(Double dimValue)
        {
            this.lastReceivedTFTDimmerValue = dimValue;
            this.SendTFTDimmerLevel(dimValue);
        }

        public void SetEnergySavingValue(EnergySavingValue energySavingValue)
        {
            // Changing the timeout restarts the idle period, so the new value counts from now.
            this.energySavingLastReset = MonotonicClock.UtcNow;
            this.energySavingValue = energySavingValue;
        }

        public void SetEnergySavingButtonValue(Double valuePerc)
        {
            this.energySavingButtonDimmerValue = valuePerc;
        }

        public void SetEnergySavingDisplayValue(Double valuePerc)
        {
            this.energySavingDisplayValue = valuePerc;
        }

        public void SetEnergySavingTFTValue(Double valuePerc)
        {
            this.energySavingTftValue = valuePerc;
        }

        public void SetEnergySavingFaderValue(Double valuePerc)
        {
            this.energySavingFaderValue = valuePerc;
        }

        public void EnergySavingTest()
        {
            // After 500 ms on a background task, the idle start is pushed to DateTime.MinValue.
            // The next EnergySavingTimer check, about a second later at most, then enters energy
            // saving unless the value is never.
            Task.Run(() =>
            {
                SystemHelper.Sleep(500);
                this.energySavingLastReset = DateTime.MinValue;
            }).ConfigureAwait(false);
        }

        public virtual void SetMultifunctionVumeterBus(IMultifunctionVuMeterMixerEntity multifunctionVuMeterBus)
        {
            if (multifunctionVuMeterBus != null)
                this.multifunctionVumeterEntity = multifunctionVuMeterBus;
            else
                this.multifunctionVumeterEntity = null;

            EngineLogger.AddLog(ENUM_LogType.debug, this.GetType().Name + " Set Multifunction vumeter with " +
                (this.multifunctionVumeterEntity == null ? "null" : this.multifunctionVumeterEntity.Name));

            // The selection LED and the VU routing are both refreshed for the new bus; null is
            // accepted and leaves no multifunction meter set.
            this.SendOutputVumeterSelectionLed(multifunctionVuMeterBus);

            this.RefreshVumeterRouting();
        }

        public override List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode()
        {
            // Builds the list in order: each assigned channel that has a post-gain meter, at low
            // sampling, then the PGM meter and the multifunction meter at high sampling when they
            // exist. Entities without a post-gain meter are skipped.
            List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> vumeterPostGainEngine = new List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>>();
            foreach (var c in this.channelSourceAssignment.Values)
            {
                if (c.VuMeterPostGain == null)
                    continue;
                vumeterPostGainEngine.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(c.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));
            }

            if (this.pgmVumeterEntity != null && this.pgmVumeterEntity.VuMeterPostGain != null)
                vumeterPostGainEngine.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(this.pgmVumeterEntity.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.high));

            if (this.multifunctionVumeterEntity != null && this.multifunctionVumeterEntity.VuMeterPostGain != null)
                vumeterPostGainEngine.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(this.multifunctionVumeterEntity.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.high));

            return vumeterPostGainEngine;
        }

        public override void SetFaderlevel(IGainChangerSurface sender, Int32 channelIndex, Double value)
        {
            // The incoming value is only used by the refresh check; the LED shows the cached color
            // and engine gain for the channel. Nothing is sent for an index above channelCount,
            // for an uncached channel, or when CheckFaderLedRefreshNeeded reports no refresh is
            // due.
            if (channelIndex > this.channelCount)
                return;

            FaderLevelCacheEntry c;
            if (!this.channelsEngineGain.TryGetValue(channelIndex, out c))
                return;

            if (!this.CheckFaderLedRefreshNeeded(sender, channelIndex, value))
                return;

            this.SendFaderLedCommand(channelIndex, c.Color, c.EngineGainValue, false);
        }

        public override void ResetLeds()
        {
            // LEDs are blanked first; then the assignments and meter entities are cleared, and the
            // routing and selection LED are refreshed with nothing selected.
            this.SetAllLeds(Color.Black);

            this.channelSourceAssignment.Clear();
            this.multifunctionVumeterEntity = null;
            this.pgmVumeterEntity = null;

            this.RefreshVumeterRouting();

            this.SendOutputVumeterSelectionLed(null);
        }

        // SET ALL LEDS
        public override void SetAllLeds(Color c, Boolean slow = false)
        {
            // With slow set, each send is followed by a 500 ms pause. With 10 channels that is 10
            // channel steps plus 27 master sends, so 37 pauses or about 18.5 s in all; with slow
            // off the pauses are zero.
            var delay = 0;
            if (slow)
                delay = 500;

            // channel state
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Channels are numbered from 1 to channelCount inclusive.
            for (Int32 i = 1; i <= this.channelCount; i++)
            {
                this.SetAllChannelLeds(c, i);
                SystemHelper.Sleep(delay);
            }
            EngineLogger.AddLog(ENUM_LogType.statistics, string.Format("SetAllLeds channels duration: {0}", sw.Elapsed.TotalMilliseconds));

            // main surface
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_menu_home, 0, c);
            SystemHelper.Sleep(delay);

            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_menu_left, 0, c);
            SystemHelper.Sleep(delay);

            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_menu_right, 0, c);
            SystemHelper.Sleep(delay);

            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_menu_esc, 0, c);
            SystemHelper.Sleep(delay);

            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_input, (Byte)OxygenSurfaceComponents.button_traffic, 1, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_input, (Byte)OxygenSurfaceComponents.button_shift, 1, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_in, 0, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)OxygenSurfaceComponents.button_out, 0, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_red, 2, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_red, 1, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_live, 1, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_blu, 1, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_live, 2, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_green, 2, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_yellow, 2, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_blue, 2, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_blu, 2, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_white, 1, c);
            SystemHelper.Sleep(delay);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (Byte)OxygenOutputComponents.button_black, 1, c);
            SystemHelper.Sleep(delay);
            // Raw component ids 1 to 8 in surface_other, all at index 0.
            for (Int32 i = 1; i <= 8; i++)
            {
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (Byte)i, 0, c);
                SystemHelper.Sleep(delay);
            }
            EngineLogger.AddLog(ENUM_LogType.statistics, string.Format("SetAllLeds total duration: {0}", sw.Elapsed.TotalMilliseconds));
        }

        public virtual void SetAllChannelLeds(Color c, Int32 i)
        {
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_set, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_source, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_displ, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_allocA, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_allocB, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_allocC, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_PGM, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_PST, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_cue, i, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (Byte)OxygenChannelComponents.button_open, i, c);

            // The fader bar gets c reduced by factor 0.15 through EngineHelper.GetColor, at gain
            // 0.0 and as a color-only change; it is skipped while colorSettings is null.
            if (this.colorSettings != null)
                this.SendFaderLedCommand(i, EngineHelper.GetColor(c, 0.15), 0.0, true);
        }

        public void SetChannelHwFailRestoreSpeed(ChannelHwFailRestoreSpeed speed)
        {
            // Writes a single multi_data word holding the speed's integer value, with logging on.
            OxygenPacket packet = new OxygenPacket();
            packet.Command = OxygenProtocolCommand.write;
            packet.Category = OxygenProtocolCategory.multi_data;
            packet.Index = 0;
            packet.Function = (Int32)OxygenProtocolMultiDataMessageFw.channels_data_fail_damage;
            packet.Subfunction = 0;
            packet.PacketType = OxygenProtocolType.none;
            packet.Data = new List<Int32>() { (Int32)speed };

            this.SendPacket(packet, true);
        }

        // SEND
        protected virtual void AddBaseBoards()
        {
            // Every board starts enabled: any, the five channel boards and master.
            this.enabledBoards.Add(OxygenSurfaceBoard.any, true);
            this.enabledBoards.Add(OxygenSurfaceBoard.channelBoard_1, true);
            this.enabledBoards.Add(OxygenSurfaceBoard.channelBoard_2, true);
            this.enabledBoards.Add(OxygenSurfaceBoard.channelBoard_3, true);
            this.enabledBoards.Add(OxygenSurfaceBoard.channelBoard_4, true);
            this.enabledBoards.Add(OxygenSurfaceBoard.channelBoard_5, true);
            this.enabledBoards.Add(OxygenSurfaceBoard.master, true);
        }

        protected override Int32 GetFaderHysteresisValue(Boolean setFromThisSurface)
        {
            // Returns 5 while either input-disabled flag is set, the base value when this surface
            // moved the fader, and 10 when the change came from elsewhere.
            if (inputDisabledAndFaderRefresh || faderInputDisabledButLedRefresh)
                return 5;
            else if (setFromThisSurface)
                return base.GetFaderHysteresisValue(setFromThisSurface);

            return 10;
        }

        public override void SendFaderLedCommand(Int32 channelIndex, Color c, Double gainValue, Boolean justColorChange)
        {
            Int32 faderLedValue = -1;
            Double valueToRender = gainValue;
            ButtonLedState ledState = ButtonLedState.on;
            Boolean internalCommand = true;

            FaderLevelCacheEntry e;
            // A fader level set by another source makes the bar blink and marks the command
            // external, which sets the mask bit in SendFaderLedLevelCommand. An uncached channel
            // stays steady on and internal.
            if (this.channelsEngineGain.TryGetValue(channelIndex, out e) &&
                !e.SetFromThisSurface)
            {
                // show fader level blinking if setFader comes from other sources
                ledState = ButtonLedState.blink;
                internalCommand = false;
            }

            // The dB-to-LED conversion uses headroom 11, or 20 when the product value has any bit
            // of 1984 set; the same test later picks the mask bit and switches empty bars off.
            Int32 headroom = 11;
            if (((Int32)SystemHelper.MixerVersion.Product & 1984) > 0)
                headroom = 20;

            faderLedValue = EngineHelper.GetFaderLedValueFromdB(valueToRender, headroom);

            this.SendFaderLedLevelCommand(channelIndex, c, ledState, faderLedValue, internalCommand, justColorChange);
        }

        private void SendFaderLedLevelCommand(Int32 channel, Color color, ButtonLedState ledState, Int32 faderLedValue, Boolean internalCommand, Boolean justColorChange)
        {
            // Nothing is sent while there is no socket.
            if (this.socket == null)
                return;

            Byte colorByte1 = color.R;
            Byte colorByte2 = color.G;
            Byte colorByte3 = color.B;
            Byte blinkByte = 0x00;
            Int32 maskBit = 6;

            if (((Int32)SystemHelper.MixerVersion.Product & 1984) > 0)
            {
                // On those products a bar value of zero or less turns the LED off, which also
                // blanks the color below.
                if (!(faderLedValue > 0))
                    ledState = ButtonLedState.off;

                maskBit = 7;
            }

            // External commands set bit 6, or bit 7 on those products; internal commands send no
            // flag.
            Byte mask = (Byte)(internalCommand ? 0x00 : 1 << maskBit);
            // The bar value sits two bits up in the flag byte, so faderLedValue 5 becomes 20
            // (0x14). Values must stay below 64 to keep every bit after the byte cast; a negative
            // value sends 0.
            Byte ledValue = (Byte)(faderLedValue < 0 ? 0x00 : (((Byte)faderLedValue) << 2));
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = (Int16)channel,
                Function = (Int32)OxygenProtocolChannelFunction.led_fader,
                Subfunction = 0x00,
                PacketType = OxygenProtocolType.led_bar,
                Data = new List<Int32>(),
            };

            // on and on_dim send the same bytes, off zeroes the color, and blink and blink_fast
            // put 1 and 2 in the low bits. Any state not listed returns without sending.
            if (ledState == ButtonLedState.on || ledState == ButtonLedState.on_dim)
            {
                blinkByte = 0x00;
            }
            else if (ledState == ButtonLedState.off)
            {
                colorByte1 = 0x00;
                colorByte2 = 0x00;
                colorByte3 = 0x00;
                blinkByte = 0x00;
            }
            else if (ledState == ButtonLedState.blink)
                blinkByte = 0x01;
            else if (ledState == ButtonLedState.blink_fast)
                blinkByte = 0x02;
            else if (ledState == ButtonLedState.blink_fast_3sec_on || ledState == ButtonLedState.blink_fast_3sec_off)
            {
                // The 3-second states run on a background task and return at once. The task sends
                // a word with 0x02 in the top byte and B, G, R below it, waits 3 s, then
                // overwrites that word with 0 for blink_fast_3sec_off or with the plain color for
                // blink_fast_3sec_on. These packets carry neither the bar value, the mask, nor the
                // justColorChange word.
                Action action = () =>
                {
                    blinkByte = 0x02;
                    packet.Data.Add(((blinkByte << 24) + (colorByte3 << 16) + (colorByte2 << 8) + colorByte1));
                    this.SendPacket(packet, false);

                    SystemHelper.Sleep(3000);

                    if (ledState == ButtonLedState.blink_fast_3sec_off)
                        packet.Data[0] = 0;
                    else
                        packet.Data[0] = (colorByte3 << 16) + (colorByte2 << 8) + colorByte1;

                    this.SendPacket(packet, false);
                };
                Task.Run(action);
                return;
            }
            else
                return;

            // Merges mask, bar value and blink code into one byte. An external blink at bar value
            // 5 with bit 6 gives 0x40 | 0x14 | 0x01 = 0x55.
            blinkByte |= ledValue |= mask;

            // The first word holds B, G and R in its upper three bytes and the flag byte at the
            // bottom; the second word is 1 for a color-only change and 0 otherwise.
            packet.Data.Add((colorByte3 << 24) + (colorByte2 << 16) + (colorByte1 << 8) + blinkByte);
            Int32 justColorChangeData = justColorChange ? 1 : 0;
            packet.Data.Add(justColorChangeData);
            // force log
            this.SendPacket(packet, true);
        }

        protected override void SendPacket(OxygenPacket packet, Boolean log)
        {
            // The counter restarts once two seconds have passed since the last reset. The check
            // runs before the board gate, so dropped packets still roll the window.
            if ((MonotonicClock.UtcNow - this.lastSendCounterReset).TotalSeconds >= 2)
            {
                this.lastSendCounterReset = MonotonicClock.UtcNow;
                this.lastSendCounter = 0;
            }

            // Packets for a disabled board are dropped here and are neither sent nor counted.
            if (!this.CheckBoardEnabled(packet))
                return;

            base.SendPacket(packet, log);

            // Only writes are counted, and TFT timer and date packets are left out of both the
            // count and the log.
            if (packet.Command == OxygenProtocolCommand.write && 
                packet.PacketType != OxygenProtocolType.tft_timer1 &&
                packet.PacketType != OxygenProtocolType.tft_timer2 && 
                packet.PacketType != OxygenProtocolType.tft_time_date)
            {
                this.lastSendCounter += 1;
                EngineLogger.AddLog(ENUM_LogType.debug, String.Format("{0}: sent write packet Count={1} {2}", this.GetType().Name, this.lastSendCounter, packet));
            }
        }

        protected virtual Boolean CheckBoardEnabled(OxygenPacket packet)
        {
            // Channel packets map by index pairs to channel boards, 1-2 to board 1 up to 9-10 to
            // board 5; index 7, for example, is blocked while channelBoard_4 is false. Other
            // channel indices pass, surface_output and surface_other depend on master, and every
            // other category passes.
            if (packet.Category == OxygenProtocolCategory.surface_channel)
            {
                if (packet.Index == 1 || packet.Index == 2)
                {
                    if (!this.enabledBoards[OxygenSurfaceBoard.channelBoard_1])
                        return false;
                }
                else if (packet.Index == 3 || packet.Index == 4)
                {
                    if (!this.enabledBoards[OxygenSurfaceBoard.channelBoard_2])
                        return false;
                }
                else if (packet.Index == 5 || packet.Index == 6)
                {
                    if (!this.enabledBoards[OxygenSurfaceBoard.channelBoard_3])
                        return false;
                }
                else if (packet.Index == 7 || packet.Index == 8)
                {
                    if (!this.enabledBoards[OxygenSurfaceBoard.channelBoard_4])
                        return false;
                }
                else if (packet.Index == 9 || packet.Index == 10)
                {
                    if (!this.enabledBoards[OxygenSurfaceBoard.channelBoard_5])
                        return false;
                }
            }
            else if (packet.Category == OxygenProtocolCategory.surface_output || packet.Category == OxygenProtocolCategory.surface_other)
            {
                if (!this.enabledBoards[OxygenSurfaceBoard.master])
                    return false;
            }

            return true;
        }

        // RECEIVE
        protected override void ManageBoardStatus(Int32 boardIndex, Int32 status)
        {
            // boardIndex is read as a single OxygenSurfaceBoard value.
            var board = (OxygenSurfaceBoard)boardIndex;

            // error and unrecoverable both close the gate for the board; only the log text
            // differs. Any other status that is not ok changes nothing.
            if (status == (Int32)HardwareCommunicationStatus.error || status == (Int32)HardwareCommunicationStatus.unrecoverable)
            {
                if (status == (Int32)HardwareCommunicationStatus.error)
                    EngineLogger.AddLog(ENUM_LogType.error, this.GetType().Name + " Detected problem on " + board.GetDescription() + ": block output traffic towards it and wait for recovery");
                else
                    EngineLogger.AddLog(ENUM_LogType.error, this.GetType().Name + " Detected problem on " + board.GetDescription() + ": recovery failed");

                this.enabledBoards[board] = false;
            }
            else if (status == (Int32)HardwareCommunicationStatus.ok)
            {
                // The pause between refresh steps scales with LoadDelayMultiplier; a multiplier of
                // 1.5 gives 300 ms.
                Int32 sleepTime = (Int32)(200.0 * SystemHelper.LoadDelayMultiplier);
                EngineLogger.AddLog(ENUM_LogType.error, this.GetType().Name + " Recovered problem on " + board.GetDescription() + ": refreshing status");
                // The board is re-enabled before refreshing, so packets the refresh sends through
                // SendPacket are not dropped by CheckBoardEnabled.
                this.enabledBoards[board] = true;

                SystemHelper.Sleep(sleepTime);

                // Each channel board refreshes its two channels, master refreshes the master
                // section, and any refreshes channels 1 to 10 and then the master, pausing between
                // steps. The observer is cast to SurfaceObserver for each call.
                if (board == OxygenSurfaceBoard.channelBoard_1)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 1);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 2);
                }
                else if (board == OxygenSurfaceBoard.channelBoard_2)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 3);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 4);
                }
                else if (board == OxygenSurfaceBoard.channelBoard_3)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 5);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 6);
                }
                else if (board == OxygenSurfaceBoard.channelBoard_4)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 7);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 8);
                }
                else if (board == OxygenSurfaceBoard.channelBoard_5)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 9);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 10);
                }
                else if (board == OxygenSurfaceBoard.master)
                {
                    (this.observer as SurfaceObserver).RefreshMaster(this);
                }
                else if (board == OxygenSurfaceBoard.any)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 1);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 2);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 3);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 4);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 5);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 6);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 7);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 8);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 9);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 10);
                    SystemHelper.Sleep(sleepTime);
                    (this.observer as SurfaceObserver).RefreshMaster(this);
                }
            }
        }

        protected override void ManageChannelEncoderEvent(Int32 chIndex, OxygenProtocolChannelFunction function, Int32 dataValue, OxygenProtocolButtonEvent buttonEvent)
        {
            // True when this channel is the one currently selecting a source; the rotation
            // handlers receive it.
            Boolean isSelectingSource = this.selectingSourceChannelIndex == chIndex;
            if (function == OxygenProtocolChannelFunction.enc_gain_rot_l)
                (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainLeft(this, chIndex, isSelectingSource);
            else if (function == OxygenProtocolChannelFunction.enc_gain_rot_r)
                (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainRight(this, chIndex, isSelectingSource);
            else if (function == OxygenProtocolChannelFunction.enc_gain_press)
            {
                // For the gain encoder, only the press event is forwarded; other events are
                // ignored. Functions other than the three gain encoder ones go to the base
                // handler.
                if (buttonEvent == OxygenProtocolButtonEvent.press)
                    (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainPress(chIndex);
            }
            else
                base.ManageChannelEncoderEvent(chIndex, function, dataValue, buttonEvent);
        }

        protected override void ManageHardwareFailCommand(Int32 status, Int32 boardIdx)
        {
            // Board index 127 is handled apart. Hardware errors are ignored while a background
            // task reports status 0 and, 3 s later, status 1 to the engine under that board's
            // description; the task then clears the flag.
            if (boardIdx == 127)
            {
                this.ignoreHardwareErrors = true;
                Task.Run(new Action(() =>
                {
                    var engine = AbstractEngine.Instance as IOxygenEngine;
                    if (engine != null)
                    {
                        engine.ManageHardwareStatus(0, ((OxygenSurfaceBoard)boardIdx).GetDescription());
                        SystemHelper.Sleep(3000);
                        engine.ManageHardwareStatus(1, ((OxygenSurfaceBoard)boardIdx).GetDescription());
                    }

                    this.ignoreHardwareErrors = false;
                }));
            }
            else if ((boardIdx & (Int32)OxygenSurfaceBoard.extender) > 0)
            {
                // Indices with the extender bit set go straight to the engine and leave
                // enabledBoards unchanged.
                var engine = AbstractEngine.Instance as IOxygenEngine;
                if (engine != null)
                    engine.ManageHardwareStatus(status, ((OxygenSurfaceBoard)boardIdx).GetDescription());
            }
            else
            {
                // Index 0 goes to ManageBoardStatus as it is. Any other index is read as a bit
                // set, and each enum value sharing a bit with it is handled, so one event can
                // change several boards.
                if (boardIdx == 0)
                    this.ManageBoardStatus(boardIdx, status);
                else
                {
                    foreach (Object v in Enum.GetValues(typeof(OxygenSurfaceBoard)))
                    {
                        if ((boardIdx & (Int32)v) > 0)
                            this.ManageBoardStatus((Int32)v, status);
                    }
                }
            }

            // The diagnostic report is logged for error or unrecoverable status, whichever branch
            // above ran.
            if (status == (Int32)HardwareCommunicationStatus.error || status == (Int32)HardwareCommunicationStatus.unrecoverable)
                EngineLogger.AddLog(ENUM_LogType.debug, "Diagnostic report: " + Environment.NewLine + MixerInterfaceDiagnosticReport.Instance.ToString(), true);
        }

        // PARTICULAR
        private void SetChrstmasLights(Boolean on)
        {
            // A call with the current state does nothing, so a second on call does not start
            // another animation task.
            if (on == this.christmasLights)
                return;

            if (on)
            {
                this.christmasLights = true;

                Action action = () =>
                {
                    // colorindex moves in steps of 2 between 0 and 256, turning around at the
                    // ends, and serves as the hue.
                    var colorindex = 0;
                    var flag1 = true;

                    this.SetAllLeds(Color.White);
                    while (true)
                    {
                        SystemHelper.Sleep(300);
                        if (colorindex >= 255)
                            flag1 = false;
                        else if (colorindex <= 0)
                            flag1 = true;

                        if (flag1)
                            colorindex = colorindex + 2;
                        else
                            colorindex = colorindex - 2;

                        Color color;
                        // Lightness is 0.5·|sin(2π·colorindex/255)| + 0.4, so it ranges from 0.4
                        // to 0.9. colorindex 64 gives about 0.9, and colorindex 128 about 0.41.
                        double sine = Math.Abs(Math.Sin((Math.PI * 2 * colorindex) / 255.0));
                        HSL rgbColor = new HSL(colorindex, 1, 0.5 * sine + 0.4);
                        color = ColorSpaceHelper.HSLtoColor(rgbColor);

                        // SET ALL LEDS
                        this.SetAllLeds(color);

                        // The flag is read after each full repaint, so switching off takes effect
                        // after up to one more 300 ms pause and one SetAllLeds pass.
                        if (!this.christmasLights)
                            break;
                    }
                };
                Task.Run(action);
            }
            else
                this.christmasLights = false;
        }

        protected override void UserInteraction()
        {
            // The marker is read before the reset overwrites it. If energy saving was active,
            // marked by DateTime.MaxValue, normal levels are restored after the idle clock
            // restarts.
            Boolean changeEnergySavingMode = false;
            if (this.energySavingLastReset == DateTime.MaxValue)
                changeEnergySavingMode = true;

            this.energySavingLastReset = MonotonicClock.UtcNow;

            if (changeEnergySavingMode)
                this.SetEnergySavingMode(false);
        }

        protected override void ExecuteDoWork(Object o)
        {
            base.ExecuteDoWork(o);

            // Limits EnergySavingTimer to about once a second on each DoWork cycle.
            if ((MonotonicClock.UtcNow - this.energySavingLastCheck).TotalMilliseconds > 1000)
            {
                this.energySavingLastCheck = MonotonicClock.UtcNow;
                this.EnergySavingTimer();
            }
        }

        private void EnergySavingTimer()
        {
            if (this.energySavingValue == EnergySavingValue.never)
                return;

            // The enum's integer value is read as hours: a value of 2 enters energy saving after 2
            // idle hours. MaxValue is stored first so the timer stays quiet until UserInteraction
            // resets it.
            if ((MonotonicClock.UtcNow - this.energySavingLastReset).TotalHours >= (Int32)this.energySavingValue)
            {
                this.energySavingLastReset = DateTime.MaxValue;
                this.SetEnergySavingMode(true);
            }
        }

        private void SetEnergySavingMode(Boolean active)
        {
            if (active)
            {
                // Entering sends the stored energy-saving display and TFT levels and sets the
                // button and fader save-energy values, then requests a full surface refresh so the
                // new values reach the LEDs.
                this.SendDimmerLevel(OxygenProtocolOtherSubFunction.pwn_lcd, this.energySavingDisplayValue);
                this.SendTFTDimmerLevel(this.energySavingTftValue);

                if (this.colorSettings != null)
                {
                    this.colorSettings.ButtonDimmerValueSaveEnergy = this.energySavingButtonDimmerValue;
                    this.colorSettings.FaderDimmerValueSaveEnergy = this.energySavingFaderValue;
                    this.colorSettings.FullSurfaceRefresh();
                }
            }
            else
            {
                // Leaving restores the last levels received through SetDisplayDimmerValue and
                // SetDisplayTFTDimmerValue and sets both save-energy values back to 0.
                this.SendDimmerLevel(OxygenProtocolOtherSubFunction.pwn_lcd, this.lastReceivedDisplayDimmerValue);
                this.SendTFTDimmerLevel(this.lastReceivedTFTDimmerValue);

                if (this.colorSettings != null)
                {
                    this.colorSettings.ButtonDimmerValueSaveEnergy = 0;
                    this.colorSettings.FaderDimmerValueSaveEnergy = 0;
                    this.colorSettings.FullSurfaceRefresh();
                }
            }
        }

        protected override Boolean TestModeBreakCommand(OxygenPacket packet)
        {
            // Only a read of a button packet in surface_other with function FXD breaks test mode;
            // every other packet returns false.
            if (packet.Command != OxygenProtocolCommand.read)
                return false;
            else if (packet.PacketType != OxygenProtocolType.button)
                return false;
            else if (packet.Category != OxygenProtocolCategory.surface_other)
                return false;
            else if (packet.Function != (Int32)OxygenProtocolOtherFunction.FXD)
                return false;
            return true;
        }
    }
}
