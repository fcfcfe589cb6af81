/*
 * Drives an HDMI home page that shows which fader channels are virtual and lets the channel knobs
 * pick a fader channel's source from a popup wheel. A knob press on a channel other than the one
 * being edited broadcasts "ChannelSourceSelecting" with true through SurfaceManager; the matching
 * public method here builds the wheel in ShowSourceSelector. Knob turns on the edited channel move
 * the wheel and restart a one-shot 10-second timer. A second press commits the value through
 * SetSelectedSource and broadcasts the close, and the timer broadcasts the same close if it
 * expires. The fields editingChannel and sourceWheel carry this state between calls.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Channel;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    public class AbstractChannelHdmiPage : AbstractHomePageHdmi, ILogoDisplaySurface, IGainChangerSurface, IChannelKnobActionSurface,
        IChannelKnobSourceSelectSurface, IVirtualChannelsStatusSurface, IChannelSurface, IDisplayAwarePage
    {
        public bool VirtualChannels { get; private set; }        
        public IDisplay Display { get; set; }

        /// <summary>
        /// Exists only while a selection is open; ShowSourceSelector replaces it and
        /// HideSourceSelector or Dispose disposes and clears it.
        /// </summary>
        private PopupWheelWidgetController sourceWheel;
        private Timer timerWheel;
        /// <summary>
        /// Id of the channel whose wheel is open, or 0 when none is; channel ids on this page start
        /// at 1.
        /// </summary>
        private int editingChannel = 0;

        protected int pageChannelCount;

        public AbstractChannelHdmiPage(int chCount, bool virtualChannels)
        {
            pageChannelCount = chCount;
            VirtualChannels = virtualChannels;

            // AutoReset false makes this a single timeout; the knob handlers restart it by calling
            // Stop then Start, so the countdown always measures 10 seconds from the last knob
            // action.
            this.timerWheel = new Timer(10000);
            this.timerWheel.AutoReset = false;
            this.timerWheel.Elapsed += TimerWheel_Elapsed;
        }

        public override void Refresh()
        {
            base.Refresh();
            // Pushes the current virtual-channel labels, the virtual-channels text and the
            // connected-client state to the display whenever the page is refreshed.
            SetFaderChannelStatus(Mixer.FaderChannels);
            SetVirtualChannels(Mixer.AudioSettings.VirtualChannelsEnabled);
            Mixer.SystemState.RefreshConnectedClients();
        }

        public void ChannelKnobLeft(int index)
        {
            // Turns are ignored unless they come from the channel whose wheel is open.
            if (editingChannel != index)
                return;
            if (sourceWheel == null)
                return;
            sourceWheel.Decrease();
            this.timerWheel.Stop();
            timerWheel.Start();
        }

        public void ChannelKnobRight(int index)
        {
            if (editingChannel != index)
                return;
            if (sourceWheel == null)
                return;
            sourceWheel.Increase();
            this.timerWheel.Stop();
            timerWheel.Start();
        }

        public void ChannelKnobPress(int index)
        {
            // A missing Display does not block the press; only a Display that exists and is
            // inactive does.
            if (this.Display != null && !this.Display.Active)
                return;

            if (editingChannel != index)
            {
                // Opening goes through the surface-wide broadcast rather than a direct call, and
                // the timer starts at once so an untouched wheel still closes.
                SurfaceManager.Instance.InvokeMethod("ChannelSourceSelecting", true, index);
                this.timerWheel.Stop();
                timerWheel.Start();
            }
            else
            {
                if (sourceWheel == null)
                    return;
                // Commits the highlighted entry through SetIntValueDelegate, which reaches
                // SetSelectedSource, before the broadcast closes the wheel.
                sourceWheel.SetValue();
                this.timerWheel.Stop();
                SurfaceManager.Instance.InvokeMethod("ChannelSourceSelecting", false, 0);
            }
        }

        public void ChannelSourceSelecting(bool selecting, int channelId)
        {
            if (selecting)
                ShowSourceSelector(channelId);
            else
                HideSourceSelector();
        }

        public void RefreshLogo()
        {
            if (this.DisplayObserver != null)
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imageLogo", "refreshFS", 0));
        }

        public void SetFaderChannelStatus(SortedDictionary<int, FaderChannel> faderChannels)
        {
            if (DisplayObserver == null)
                return;

            if (faderChannels == null)
                return;

            JArray arr = new JArray();

            try
            {
                // Latches on the first virtual channel, so channels numbered before it get no
                // update. With channels 1 and 2 real, 3 virtual, 4 real and pageChannelCount 4: 1
                // and 2 are skipped, 3 gets status 1 and refreshes itself, and 4 gets status 0
                // with both source labels hidden.
                bool found = false;

                for (int i = 1; i <= pageChannelCount; i++)
                {
                    FaderChannel fc;
                    faderChannels.TryGetValue(i, out fc);

                    if (fc != null)
                    {
                        if (fc.IsVirtual)
                        {
                            found = true;
                        }
                    }

                    if (!found)
                    {
                        continue;
                    }

                    if ((fc != null)&&(fc.IsVirtual))
                    {
                        arr.Add(DisplayHelper.GetPropertyUpdate("lbCh" + i, "status", 1));
                        fc.Refresh(this);
                    }
                    else
                    {
                        arr.Add(DisplayHelper.GetPropertyUpdate("lbCh" + i, "status", 0));
                        arr.Add(DisplayHelper.GetPropertyUpdate(GetSourceLabelName(i, false), "status", false));
                        arr.Add(DisplayHelper.GetPropertyUpdate(GetSourceLabelName(i, true), "status", false));
                    }                        
                }
            }
            catch {
            }
            // When no channel is virtual the array stays empty and nothing is sent.
            if (arr.Count > 0)
                DisplayObserver.PageUpdateRequest(arr);
        }

        public void SetVirtualChannels(bool enable)
        {
            if (this.DisplayObserver != null)
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lbVirtualChannelsEnabled", "textPrimary", $"VIRTUAL CHANNELS {(enable ? "ON" : "OFF")}"));
        }

        public void SetRemoteClientsStatus(bool connected)
        {
            if (this.DisplayObserver != null)
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lbRemoterConnected", "visible", connected ? 1 : 0));
        }
        public override void Dispose()
        {
            base.Dispose();
            if (this.sourceWheel != null)
            {
                this.sourceWheel.Dispose();
                this.sourceWheel = null;
            }
        }
        public void RefreshChannels(int channelCount)
        {
        }

        public void RefreshChannel(int channelId)
        {
        }

        public void RemoveChannel(int channelId)
        {
        }
        private void TimerWheel_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so this close broadcast can come in alongside
            // knob events on other threads.
            SurfaceManager.Instance.InvokeMethod("ChannelSourceSelecting", false, 0);
        }
        private void ShowSourceSelector(int channelId)
        {
            editingChannel = channelId;

            // Disposes any wheel left open before a new one is built for a different channel.
            if (this.sourceWheel != null)
                this.sourceWheel.Dispose();

            this.sourceWheel = new PopupWheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection);
            // Runs when the wheel's value is committed and turns the wheel index into a source
            // assignment for editingChannel.
            this.sourceWheel.SetIntValueDelegate = (int v) =>
            {
                SetSelectedSource(v);
            };

            this.sourceWheel.Description = $"Channel {channelId}";

            List<string> values = new List<string>();
            List<int> disabled = new List<int>();

            foreach (Source source in Mixer.Sources)
            {
                values.Add(source.DisplayName);
                if (!source.Enabled)
                    disabled.Add(values.Count - 1);
            }

            sourceWheel.WheelValues = values;
            sourceWheel.DisabledValues = disabled;
            // Requires channelId to be a key in Mixer.FaderChannels. The wheel starts on the
            // channel's active source, found by its position in Mixer.Sources.
            sourceWheel.Initialize(Mixer.Sources.IndexOf(Mixer.FaderChannels[channelId].ActiveSource));
        }

        private void HideSourceSelector()
        {
            // Setting this back to 0 makes later knob turns and presses on any channel act as a
            // fresh start.
            editingChannel = 0;
            if (this.sourceWheel != null)
            {
                this.sourceWheel.Dispose();
                this.sourceWheel = null;
            }
        }

        private void SetSelectedSource(int v)
        {
            // The channel may no longer exist by the time the value is committed, so the
            // assignment is dropped in that case.
            if (!Mixer.FaderChannels.ContainsKey(editingChannel))
                return;

            FaderChannel fc = Mixer.FaderChannels[editingChannel];
            // Wheel indexes past the end of the source list are ignored.
            if (v >= Mixer.Sources.Count)
                return;

            Source selectedSource = Mixer.Sources[v];
            CheckAssignedSource(selectedSource);

            // The source goes to slot B or slot A depending on which one the channel's ChB flag
            // selects.
            if (fc.ChB)
                fc.SelectedSourceB = selectedSource;
            else
                fc.SelectedSourceA = selectedSource;
        }

        private void CheckAssignedSource(Source s)
        {
            if (s is SourceUsb)
            {
                // Only warns and does not block the choice; the message is shown for 10000 and
                // logged.
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.OK, "USB source selected: please verify that a device is connected", 10000);
            }
        }
    }
}
