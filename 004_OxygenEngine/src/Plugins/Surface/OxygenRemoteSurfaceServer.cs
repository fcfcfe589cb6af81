/*
 * Drives a remote control surface reached through a server connection, turning mixer state changes
 * into OxygenPacket writes and turning incoming surface events into observer calls. Most outgoing
 * methods build one or more packets with a category, index, function code and integer data, and
 * hand them to SendPacket from the base surface. Fader, meter, gain and volume values are scaled
 * by 1000 so they fit the integer data list. Incoming traffic takes two paths: connection and
 * packet events from the socket go straight to the observer, and monitoring button events arrive
 * through the ManageMonitoringButtonEvent override. The constructor subscribes to socket events
 * and Dispose removes the same subscriptions, so the two must be kept in step.
 */
namespace OxygenEngine.Plugins.Surface
{
    using OxygenEngine.Model;
    using OxygenEngine.Model.Buses;
    using OxygenEngine.Model.Sources;
    using OxygenEngine.Plugins.Communication;
    using OxygenEngine.Plugins.Surface.Interfaces;
    using OxygenEngine.Plugins.Surface.Interfaces.Channel;
    using OxygenEngine.Plugins.Surface.Interfaces.Monitoring;
    using OxygenEngine.Plugins.Surface.Interfaces.Snapshot;
    using OxygenProxy.Logger;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;

    /// <summary>
    /// Several members here have empty bodies (ResetLeds, SetAllLeds, SetMonitoringInput), so calls
    /// that reach them send nothing to this surface.
    /// </summary>
    public class OxygenRemoteSurfaceServer : AbstractOxygenSurface, IVuMeterManualRefreshSurface, IVuMeterSurface, IGainChangerSurface, ISourceChannelSurface, IMonitoringVolumeSurface, IMonitoringSourceSurface, IMultifunctionVuMeterSurface, ICounterSurface, ILogoDisplaySurface, IChannelSurface, ISnapshotSurface
    {
        /// <summary>
        /// Event handlers are attached only when the socket is an IOxygenServerCommunication; for
        /// any other socket the surface can still send packets but gets no connect or
        /// packet-received callbacks from this constructor.
        /// </summary>
        public OxygenRemoteSurfaceServer(IOxygenCommunication socket) : base(socket)
        {
            this.ThreadName = "Oxygen3000DSurface";

            if (socket is IOxygenServerCommunication)
            {
                IOxygenServerCommunication tmpSocket = socket as IOxygenServerCommunication;

                // Three handlers are attached here: connecting, connected and packet received;
                // Dispose detaches exactly these three.
                tmpSocket.ClientConnecting += new ClientConnectingDelegate(this.Oxygen3000DRemoteSurfaceServer_ClientConnecting);
                tmpSocket.ClientConnected += new ClientStateChangeDelegate(this.Oxygen3000DRemoteSurfaceServer_ClientConnected);

                tmpSocket.ClientPacketReceived += new ClientActivityDelegate(this.Oxygen3000DRemoteSurfaceServer_ClientPacketReceived);
            }
        }

        #region Surface commands

        /// <summary>
        /// Sends the fader position as a slider write with function 12; the value is multiplied by
        /// 1000 and truncated toward zero by the int cast, so 0.75 becomes 750 and 0.0009 becomes
        /// 0.
        /// </summary>
        public override void SetFaderlevel(IGainChangerSurface sender, int channelIndex, double value)
        {
            // channelCount is set by RefreshChannels, which ignores non-positive counts, so this
            // bound keeps the last positive count it was given.
            if (channelIndex > this.channelCount)
                return;

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = (short)channelIndex,
                Function = 12,
                Subfunction = 0,
                PacketType = OxygenProtocolType.slider,
                Data = new System.Collections.Generic.List<int>() { (int)(value * 1000) }
            };

            this.SendPacket(packet);
        }

        public override void ResetLeds()
        {
        }

        /// <summary>
        /// Both levels are scaled by 1000 and truncated, so levels 0.5 and 0.1234 give data 500 and
        /// 123. Meters routed to surface channels are sent once per routed channel; otherwise a
        /// meter whose name is a key of busVumeterEntities is sent to an output slot found from its
        /// name, and any other meter sends nothing.
        /// </summary>
        public void SetVuMeterLevels(VuMeter sender, double levelL, double levelR)
        {
            // Function and packet type are fixed here; Index and Category are filled in by
            // whichever path below is taken.
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Function = 0x0F,
                Subfunction = 0x0,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new System.Collections.Generic.List<int>() { (int)(levelL * 1000), (int)(levelR * 1000) }
            };

            List<int> channelIndexes;
            // The same packet instance is reused for each channel, with Index and Category set
            // before each SendPacket, so a meter routed to channels 2 and 5 yields two sends, with
            // Index 2 and then Index 5.
            if (this.vuMeterChannelsRouting.TryGetValue(sender, out channelIndexes))
                foreach (var item in channelIndexes)
                {
                    packet.Index = (short)item;
                    packet.Category = OxygenProtocolCategory.surface_channel;
                    this.SendPacket(packet);
                }
            else
            {
                if (this.busVumeterEntities.ContainsKey(sender.Name))
                {
                    try
                    {
                        // Only Category differs from the channel path; the function is the same
                        // 0x0F set in the initializer.
                        packet.Function = 0x0F;
                        packet.Category = OxygenProtocolCategory.surface_output;
                        // The meter name is matched against the descriptions of
                        // OxygenProtocolVumeterMultiSel and the matching member becomes the packet
                        // index; if the lookup or the send throws, the catch below discards the
                        // exception and nothing more happens.
                        OxygenProtocolVumeterMultiSel vumeterMultiSel = (OxygenProtocolVumeterMultiSel)EnumHelper.GetValueFromDescription(typeof(OxygenProtocolVumeterMultiSel), sender.Name);

                        packet.Index = (short)vumeterMultiSel;
                        this.SendPacket(packet);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Builds the list of meters to sample: the post-gain meter of each source in
        /// channelSourceAssignment, then the post-gain meter of each bus in busVumeterEntities, all
        /// with the low sample mode. Entries without a post-gain meter are skipped and a null
        /// busVumeterEntities adds nothing, so with no sources and no buses the result is an empty
        /// list.
        /// </summary>
        public override System.Collections.Generic.List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode()
        {
            List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> toRet = new List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>>();

            foreach (Source src in this.channelSourceAssignment.Values)
            {
                if (src.VuMeterPostGain == null) continue;

                toRet.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(src.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));
            }

            if (this.busVumeterEntities != null)
            {
                foreach (IVuMeteredMixerEntity bus in this.busVumeterEntities.Values)
                    if (bus.VuMeterPostGain != null)
                        toRet.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(bus.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));
            }

            return toRet;
        }

        /// <summary>
        /// The base class is updated before the refresh packet is sent, so the surface is told to
        /// refresh channelID only after the new A source has been passed to the base;
        /// SetChannelSourceB keeps the same order.
        /// </summary>
        public override void SetChannelSourceA(int channelID, Source source)
        {
            base.SetChannelSourceA(channelID, source);

            this.RefreshChannel(channelID);
        }

        /// <summary>
        /// After the base handles both states, only value is sent, as its integer enum value, with
        /// function 0xA2 on the channel; onByFaderValue reaches the base alone.
        /// </summary>
        public override void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        {
            base.SetOnStartLed(channelIndex, src, value, onByFaderValue);

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = (short)channelIndex,
                Function = 0xA2,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int>() { (int)value }
            };

            SendPacket(packet);
        }

        public override void SetChannelSourceB(int channelID, Source source)
        {
            base.SetChannelSourceB(channelID, source);

            this.RefreshChannel(channelID);
        }

        /// <summary>
        /// Sends a data-less channel write with function 0xA0 for one channel index;
        /// RefreshChannels uses the same function on the surface_input category with index 0.
        /// </summary>
        public void RefreshChannel(int channelID)
        {
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = (short)channelID,
                Function = 0xA0,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
            };

            SendPacket(packet);
        }

        /// <summary>
        /// Same packet shape as RefreshChannel, but with function 0xA3.
        /// </summary>
        public void RemoveChannel(int channelId)
        {
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = (short)channelId,
                Function = 0xA3,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
            };

            SendPacket(packet);
        }

        /// <summary>
        /// A positive count replaces channelCount, which SetFaderlevel uses as its upper bound;
        /// zero or a negative count keeps the previous value, but the refresh packet is still sent.
        /// </summary>
        public void RefreshChannels(int channelCount)
        {
            if (channelCount > 0)
                this.channelCount = channelCount;

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_input,
                Index = 0,
                Function = 0xA0,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
            };

            SendPacket(packet);
        }

        /// <summary>
        /// Gain is sent as an encoder value scaled by 1000 and truncated, so a gain of -3.5 becomes
        /// -3500 and 1.2345 becomes 1234.
        /// </summary>
        public void SetChannelSourceGain(int channelId, double gain)
        {
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = (short)channelId,
                Function = 0xA1,
                Subfunction = 0,
                PacketType = OxygenProtocolType.encoder,
                Data = new System.Collections.Generic.List<int>() { (int)(gain * 1000) }
            };

            SendPacket(packet);
        }

        /// <summary>
        /// The bus is turned into a monitoring output by GetMonitoringOutput and carried in
        /// Subfunction rather than Index; volume is already an integer, so 7 becomes 7000 with no
        /// rounding.
        /// </summary>
        public void SetMonitoringVolume(BusSingleSelection bus, int volume)
        {
            MonitoringOutput index;

            index = OxygenRemoteSurfaceServer.GetMonitoringOutput(bus);

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_output,
                Function = 0xA1,
                Subfunction = (short)index,
                PacketType = OxygenProtocolType.encoder,
                Data = new List<int> { volume * 1000 }
            };

            SendPacket(packet);
        }

        /// <summary>
        /// Mute and cut share function 165 on the same output: mute fills the first data slot and
        /// puts -1 in the second, while SetMonitoringCut puts -1 in the first, its flag in the
        /// second and the attenuation level as a third value.
        /// </summary>
        public void SetMonitoringMute(BusSingleSelection bus, bool mute)
        {
            MonitoringOutput index;

            index = OxygenRemoteSurfaceServer.GetMonitoringOutput(bus);

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_output,
                Function = 165,
                Subfunction = (short)index,
                PacketType = OxygenProtocolType.encoder,
                Data = new List<int> { mute ? 1 : 0, -1 }
            };
            SendPacket(packet);
        }

        public void SetMonitoringCut(BusMonitoring bus, bool value, CutAttLevel cutAttLevel)
        {
            MonitoringOutput index;

            index = OxygenRemoteSurfaceServer.GetMonitoringOutput(bus);

            // For cut on with a level whose integer value is 2, the data sent is -1, 1, 2.
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_output,
                Function = 165,
                Subfunction = (short)index,
                PacketType = OxygenProtocolType.encoder,
                Data = new List<int> { -1, value ? 1 : 0, (int)cutAttLevel }
            };
            SendPacket(packet);
        }

        /// <summary>
        /// Only st selects the studio index; every other StudioControlRoomValue selects
        /// control_room. The time is sent as its Minutes, Seconds and Milliseconds components, so 1
        /// h 02 min 03.456 s while running gives data 1, 2, 3, 456, with the hours dropped.
        /// </summary>
        public void SetCounterRunning(StudioControlRoomValue stcr, bool running, TimeSpan time)
        {
            OxygenProtocolIndexOutput index;

            index = stcr == StudioControlRoomValue.st ? OxygenProtocolIndexOutput.studio : OxygenProtocolIndexOutput.control_room;

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_other,
                Function = 0xF1,
                Index = (short)index,
                Data = new List<int> { Convert.ToInt32(running), time.Minutes, time.Seconds, time.Milliseconds }
            };
            SendPacket(packet);
        }

        public void SetMultifunctionVumeterBus(IMultifunctionVuMeterMixerEntity multifunctionVuMeterBus)
        {
            // Invia i led
            this.SendOutputVumeterSelectionLed(multifunctionVuMeterBus);
        }

        /// <summary>
        /// Sends a bare function 0xF2 on surface_other, with no index or data set.
        /// </summary>
        public void RefreshLogo()
        {
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_other,
                Function = 0xF2,
            };
            SendPacket(packet);
        }

        /// <summary>
        /// The cache key joins button and channel, for example F2_5 for button 2 on channel 5, and
        /// is checked together with the state as an integer; when CheckButtonCache returns false,
        /// nothing is logged or sent.
        /// </summary>
        public override void SetFButtonLed(int channelID, int buttonIndex, OxygenEngine.Model.Sources.Source src, ButtonLedState state, FModesButton buttonMode)
        {
            if (!CheckButtonCache($"F{buttonIndex}_{channelID}", (int)state))
                return;
            
            // White is the fallback when no source is given; with a source, the color depends on
            // the button mode, the LED state and the source's button color.
            Color srcColor = colorSettings.GetColor(this, MixerColor.white);

            if (src != null)
                srcColor = colorSettings.GetColor(this, buttonMode, state, src.ColorButton);

            // Button 1 maps to component 0x06 and button 2 to 0xA4; any other index sends nothing,
            // although the cache check above has already run for it.
            switch (buttonIndex)
            {
                case 1:
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.DEBUG_INFO, $"{GetType().Name} Set F1 led idx:{channelID} {state}");

                    SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, 0x06, channelID, srcColor, state);
                    break;
                case 2:
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.DEBUG_INFO, $"{GetType().Name} Set F2 led idx:{channelID} {state}");

                    SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, 0xA4, channelID, srcColor, state);
                    break;
            }
        }

        /// <summary>
        /// Talkback indexes 1 to 4 map to components 0x0D to 0x10 in order, and 0 sets all four to
        /// the same state; the log is written for any index, but other indexes send nothing. Every
        /// talkback LED uses the menu color.
        /// </summary>
        public override void SetMonitoringTbLed(int tbIndex, ButtonLedState ledState)
        {
            EngineLogger.AddLog(GalvoRo.ENUM_LogType.DEBUG_INFO, $"{GetType().Name} Set TB {tbIndex} led {ledState}");

            if (tbIndex == 1)
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0D, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 2)
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0E, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 3)
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0F, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 4)
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x10, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 0)
            {
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0D, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0E, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0F, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x10, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            }
        }

        public override void SetMonitoringBusLed(BusMonitoring bus, string monitoringId, IBusInputEntity inputBus, ButtonLedState ledState)
        {
            // The input bus name picks the button; EXT and EXT1 both map to button_ext1, and an
            // unmatched name returns before logging or sending.
            OxygenProtocolOutputFunction3000plusLed sendBtn = 0;

            if (inputBus.Name == "PGM")
                sendBtn = OxygenProtocolOutputFunction3000plusLed.button_pgm;
            else if (inputBus.Name == "SUB")
                sendBtn = OxygenProtocolOutputFunction3000plusLed.button_sub;
            else if (inputBus.Name == "AUX1")
                sendBtn = OxygenProtocolOutputFunction3000plusLed.button_aux1;
            else if (inputBus.Name == "AUX2")
                sendBtn = OxygenProtocolOutputFunction3000plusLed.button_aux2;
            else if (inputBus.Name == "EXT1" || inputBus.Name == "EXT")
                sendBtn = OxygenProtocolOutputFunction3000plusLed.button_ext1;
            else if (inputBus.Name == "EXT2")
                sendBtn = OxygenProtocolOutputFunction3000plusLed.button_ext2;
            else
                return;

            EngineLogger.AddLog(GalvoRo.ENUM_LogType.DEBUG_INFO, $"{GetType().Name} Set monitoring led {monitoringId} BUS {inputBus.Name} {ledState}");

            // Red stays the color unless the monitoring bus is a speaker or headphone bus, in
            // which case the color also depends on ledState.
            Color srcLedColor = Color.Red;
            if (bus is IBusMonitoringSpk)
                srcLedColor = colorSettings.GetColor(this, colorSettings.SpkColor, ledState);
            else if (bus is IBusMonitoringHdp)
                srcLedColor = colorSettings.GetColor(this, colorSettings.HdpColor, ledState);

            // ST is sent on output index 1 and CRM on index 2; any other monitoringId is logged
            // but sends nothing.
            if (monitoringId == "ST")
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)sendBtn, 1, srcLedColor, ledState);
            else if (monitoringId == "CRM")
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)sendBtn, 2, srcLedColor, ledState);
        }

        /// <summary>
        /// Exactly one of the four snapshot keys, components 0x09 to 0x0c, is set on and the rest
        /// on_fake; for a button whose integer value is 3, key 0x0b is on. A value outside 1 to 4
        /// leaves all four on_fake.
        /// </summary>
        public void SetLoadedSnapshot(string name, SnapShotButton button)
        {
            int targetButton = (int)button;

            EngineLogger.AddLog(GalvoRo.ENUM_LogType.DEBUG_INFO, $"{GetType().Name}Set SNAPSHOT KEY led {targetButton}");

            Color buttonLedColor = colorSettings.GetColor(this, colorSettings.MenuColor);

            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x09, 0, buttonLedColor, targetButton == 1 ? ButtonLedState.on : ButtonLedState.on_fake);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0a, 0, buttonLedColor, targetButton == 2 ? ButtonLedState.on : ButtonLedState.on_fake);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0b, 0, buttonLedColor, targetButton == 3 ? ButtonLedState.on : ButtonLedState.on_fake);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, 0x0c, 0, buttonLedColor, targetButton == 4 ? ButtonLedState.on : ButtonLedState.on_fake);
        }

        public override void SetMonitoringSpkLed(BusMonitoring bus, string monitoringId, bool cut, bool mute, bool speakerSelected)
        {
            EngineLogger.AddLog(GalvoRo.ENUM_LogType.DEBUG_INFO, $"{GetType().Name} Set monitoring SPK {monitoringId} cut={cut} speaker={speakerSelected}");

            Color srcLedColor = Color.Red;
            ButtonLedState speakerLedState = ButtonLedState.on;
            if (!speakerSelected)
                speakerLedState = ButtonLedState.off;

            // Mute wins over cut: mute gives blink_fast whatever cut is, cut alone gives blink,
            // and neither gives off.
            ButtonLedState cutLedState = ButtonLedState.off;
            if (mute)
                cutLedState = ButtonLedState.blink_fast;
            else if (cut)
                cutLedState = ButtonLedState.blink;

            if (bus is IBusMonitoringSpk)
                srcLedColor = colorSettings.GetColor(this, colorSettings.SpkColor, speakerLedState);
            else if (bus is IBusMonitoringHdp)
                srcLedColor = colorSettings.GetColor(this, colorSettings.HdpColor, speakerLedState);

            // An id other than ST or CRM leaves spkIndex at 0, and both packets are still sent
            // with that index.
            OxygenProtocolIndexOutput spkIndex = 0;
            if (monitoringId == "ST")
                spkIndex = OxygenProtocolIndexOutput.studio;
            else if (monitoringId == "CRM")
                spkIndex = OxygenProtocolIndexOutput.control_room;

            // The cut LED is sent in fixed red; only the selection LED takes the speaker or
            // headphone color.
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_cut, (int)spkIndex, Color.Red, cutLedState);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_sel, (int)spkIndex, srcLedColor, speakerLedState);
        }

        public override void SetAllLeds(Color c, bool slow)
        {
        }

        public void SetMonitoringInput(BusSingleSelection bus, IBusInputEntity input)
        {
        }

        #region Dispose
        /// <summary>
        /// Each removal builds a new delegate for the same method on this instance; C# delegate
        /// equality compares target and method, so this removes the handler the constructor added.
        /// </summary>
        public override void Dispose()
        {
            if (this.socket is IOxygenServerCommunication)
            {
                IOxygenServerCommunication tmpSocket = this.socket as IOxygenServerCommunication;

                tmpSocket.ClientConnected -= new ClientStateChangeDelegate(this.Oxygen3000DRemoteSurfaceServer_ClientConnected);
                tmpSocket.ClientConnecting -= new ClientConnectingDelegate(this.Oxygen3000DRemoteSurfaceServer_ClientConnecting);
                tmpSocket.ClientPacketReceived -= new ClientActivityDelegate(this.Oxygen3000DRemoteSurfaceServer_ClientPacketReceived);
            }
            // The base is disposed only after the socket handlers are detached.
            base.Dispose();
        }
        #endregion

        #endregion

        #region Event handling

        /// <summary>
        /// Forwards the socket's CancelEventArgs instance to the observer unchanged; with no
        /// observer set the event is ignored.
        /// </summary>
        private void Oxygen3000DRemoteSurfaceServer_ClientConnecting(EndPoint ep, int index, CancelEventArgs e)
        {
            if (this.observer == null)
                return;

            (this.observer as SurfaceObserver).RemoteSurfaceClientConnecting(ep, index, e);
        }

        /// <summary>
        /// On connect, the button cache is cleared before the observer refreshes the channels and
        /// then the master section for this surface; on disconnect, only the endpoint and index are
        /// reported.
        /// </summary>
        private void Oxygen3000DRemoteSurfaceServer_ClientConnected(EndPoint ep, int index, bool connect)
        {
            if (this.observer == null)
                return;

            if (connect)
            {
                this.buttonCache.Clear();

                (this.observer as SurfaceObserver).RefreshChannels(this);
                (this.observer as SurfaceObserver).RefreshMaster(this);
            }
            else
                (this.observer as SurfaceObserver).RemoteSurfaceClientDisconnect(ep, index);
        }

        /// <summary>
        /// Packet activity is passed on with the same endpoint, client index and CancelEventArgs
        /// instance the socket raised.
        /// </summary>
        private void Oxygen3000DRemoteSurfaceServer_ClientPacketReceived(EndPoint ep, int index, CancelEventArgs e)
        {
            if (this.observer == null)
                return;

            (this.observer as SurfaceObserver).RemoteSurfaceClientActivity(ep, index, e);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Hardware fail status and board index are ignored on this surface.
        /// </summary>
        protected override void ManageHardwareFailCommand(int status, int boardIdx)
        {
            // Do nothing
        }

        /// <summary>
        /// Returns the level unchanged, so no offset is applied to faders here.
        /// </summary>
        protected override double CheckFaderOffset(double faderLevel)
        {
            double level = faderLevel;
            
            return level;
        }

        #region Monioring events

        /// <summary>
        /// Only presses and the three release kinds are handled; any other event does nothing.
        /// Presses are split by output index into control room and studio handling, and the
        /// function is read both as an OxygenProtocolOutputFunction3000plusButton and, for
        /// talkback, as a raw number.
        /// </summary>
        protected override void ManageMonitoringButtonEvent(OxygenProtocolButtonEvent btnEvent, OxygenProtocolIndexOutput index, short packetFunction)
        {
            OxygenProtocolOutputFunction3000plusButton btn = (OxygenProtocolOutputFunction3000plusButton)packetFunction;
            if (btnEvent == OxygenProtocolButtonEvent.press)
            {
                if (index == OxygenProtocolIndexOutput.control_room)
                {
                    if (btn == OxygenProtocolOutputFunction3000plusButton.button_pgm)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmPgmPress();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_sub)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmSubPress();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_aux1)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmAux1Press();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_aux2)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmAux2Press();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_ext1)
                    {
                        // When the mixer is compatible with OxygenProIVulOption, the ext1 button
                        // reports the single EXT press; otherwise it reports EXT1.
                        if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.OxygenProIVulOption))
                            (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmExtPress();
                        else
                            (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmExt1Press();
                    }
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_ext2)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmExt2Press();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.enc_spk_press)
                        (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainPress(false);
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.enc_hdp_press)
                        (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainPress(false);
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_sel)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmSpkPress();
                }
                else if (index == OxygenProtocolIndexOutput.studio)
                {
                    if (btn == OxygenProtocolOutputFunction3000plusButton.button_pgm)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStPgmPress();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_sub)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStSubPress();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_aux1)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStAux1Press();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_aux2)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStAux2Press();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_ext1)
                    {
                        // Same product check as for the control room, choosing between the studio
                        // EXT and EXT1 handlers.
                        if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.OxygenProIVulOption))
                            (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStExtPress();
                        else
                            (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStExt1Press();
                    }
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_ext2)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStExt2Press();
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.enc_spk_press)
                        (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainPress(false);
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.enc_hdp_press)
                        (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainPress(false);
                    else if (btn == OxygenProtocolOutputFunction3000plusButton.button_sel)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStSpkPress();
                    else if (packetFunction == 19)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(1);
                    else if (packetFunction == 20)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(2);
                    else if (packetFunction == 21)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(3);
                    else if (packetFunction == 22)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(4);
                }
            }
            else
            {
                // Releases matter only for talkback: any of these three release kinds on the
                // studio index ends talkback 1 to 4 for functions 19 to 22, pairing with the press
                // calls above.
                if (btnEvent == OxygenProtocolButtonEvent.release || btnEvent == OxygenProtocolButtonEvent.release_very_long || btnEvent == OxygenProtocolButtonEvent.release_after_very_long)
                {

                    if (index == OxygenProtocolIndexOutput.studio)
                    {
                        if (packetFunction == 19)
                            (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(1);
                        else if (packetFunction == 20)
                            (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(2);
                        else if (packetFunction == 21)
                            (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(3);
                        else if (packetFunction == 22)
                            (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(4);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns false for every packet, so no packet is treated as a test mode break on this
        /// surface.
        /// </summary>
        protected override bool TestModeBreakCommand(OxygenPacket packet)
        {
            return false;
        }
        #endregion
    }
}
