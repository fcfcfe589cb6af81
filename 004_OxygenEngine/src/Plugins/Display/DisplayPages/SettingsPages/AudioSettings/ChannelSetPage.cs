/*
 * A settings page tied to one fader channel index, titled from that channel's entry in the mixer's
 * fader channel map.
 */
using GalvoRo;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class ChannelSetPage : SourcesPages.SetPage
    {
        int chIndex;

        public ChannelSetPage(int chIndex)
        {
            this.chIndex = chIndex;

            ImagePath = EnumHelper.GetDescription(MainMenuImage.settings);
        }

        public void RefreshPageName()
        {
            if (Mixer != null && Mixer.FaderChannels != null)
            {
                // Leaves PageName untouched when the mixer, the map or the index is missing. For
                // example, index 5 on a virtual channel gives "VIRTUAL CHANNEL 5".
                if (Mixer.FaderChannels.ContainsKey(chIndex)) PageName = (Mixer.FaderChannels[chIndex].IsVirtual ? "VIRTUAL " : "") + $"CHANNEL {chIndex}";
            }
        }
    }
}
