using Newtonsoft.Json.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    /// <summary>
    /// Software and mixer interface versions of the mixer. A long press on a knob opens one of the hidden pages:
    /// knobs 1 to 4 the slot machine, pong, jukebox and piano; knob 4 while knob 1 is held doom, knob 3 while knob 2 is held etch-a-sketch.
    /// </summary>
    public class VersionPage : AbstractChannelsStatusPage
    {
        public VersionPage()
        {
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.version_info);
        }

        #region Hidden pages

        public IDisplayPage SlotPage { get; set; }

        public IDisplayPage PongPage { get; set; }

        public IDisplayPage JukeboxPage { get; set; }

        public IDisplayPage PianoPage { get; set; }

        public IDisplayPage DoomPage { get; set; }

        public IDisplayPage EtchASketchPage { get; set; }

        #endregion

        public override void Refresh()
        {
            base.Refresh();

            var version = this.Mixer.SystemState.CurrentMixerVersion;
            JArray update = new JArray();
            update.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "textPrimary", "SOFTWARE " + this.Mixer.ProductVersion));
            update.Add(DisplayHelper.GetPropertyUpdate("lblSelection2", "textPrimary", "INTERFACE " + (version == null ? string.Empty : version.MixerInterfaceVersion)));
            this.DisplayObserver.PageUpdateRequest(update);
        }

        public override void KnobLongPress(int index)
        {
            IDisplayPage page = null;
            if (index == 4 && this.pressedKnobs.Contains(1))
                page = this.DoomPage;
            else if (index == 3 && this.pressedKnobs.Contains(2))
                page = this.EtchASketchPage;
            else if (index == 1)
                page = this.SlotPage;
            else if (index == 2)
                page = this.PongPage;
            else if (index == 3)
                page = this.JukeboxPage;
            else if (index == 4)
                page = this.PianoPage;

            if (page != null && this.DisplayObserver != null)
                this.DisplayObserver.PageChangeRequest(page);
        }
    }
}
