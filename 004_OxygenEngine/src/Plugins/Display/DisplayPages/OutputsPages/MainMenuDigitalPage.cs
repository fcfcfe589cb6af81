/*
 * Main menu page for digital outputs. It hides its right-hand navigation and its fourth slot
 * (page, image and label) when a mixer is present and its audio settings are not in Dante mode.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{

    public class MainMenuDigitalPage : MainMenuPage
    {
        public override INavigablePage PageRight
        {
            get
            {
                // With no Mixer the base value is returned, so the slot is hidden only when a
                // mixer reports Dante mode off. The setters always pass through to the base.
                if (Mixer != null && !Mixer.AudioSettings.DanteMode) return null;
                else return base.PageRight;
            }
            set => base.PageRight = value;
        }

        public override IDisplayPage PageKnob4
        {
            get
            {
                if (Mixer != null && !Mixer.AudioSettings.DanteMode) return null;
                else return base.PageKnob4;
            }
            set => base.PageKnob4 = value;
        }


        public override string ImageSlot4
        {
            get
            {
                if (Mixer != null && !Mixer.AudioSettings.DanteMode) return string.Empty;
                else return base.ImageSlot4;
            }
            set => base.ImageSlot4 = value;
        }

        public override string LabelSlot4
        {
            get
            {
                if (Mixer != null && !Mixer.AudioSettings.DanteMode) return string.Empty;
                else return base.LabelSlot4;
            }
            set => base.LabelSlot4 = value;
        }


    }
}
