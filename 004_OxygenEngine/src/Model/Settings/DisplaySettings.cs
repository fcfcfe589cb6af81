/*
 * Display settings: the home pages offered on the LCD and on the HDMI output (filled by the
 * displays), the selected LCD home page and HDMI home page (kept by name; a change is announced to the
 * HDMI display) and the display dimmers.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Display.DisplayPages;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model.Settings
{
    public class DisplaySettings
    {
        public delegate void HdmiHomePageChangedHandler(IDisplayPage page);
        public event HdmiHomePageChangedHandler HdmiHomePageChanged;

        private string hdmiHomePageName = string.Empty;
        private int lcdHomePageIndex;

        public DisplaySettings()
        {
            // Both page lists start empty and are filled by the displays; they are not saved, only
            // the LCD index and the HDMI name are.
            this.LCDHomePages = new List<IDisplayPage>();
            this.HdmiHomePages = new List<IDisplayPage>();
            // Dimmers range from 0 to 100 in steps of 1 and start at full level; these objects are
            // what gets saved, and the *Value properties only front them.
            this.DisplayDimmer = new RangeValue() { MinValue = 0, MaxValue = 100, Step = 1, SavedValue = 100 };
            this.DisplayTFTDimmer = new RangeValue() { MinValue = 0, MaxValue = 100, Step = 1, SavedValue = 100 };
        }

        [JsonIgnore]
        [Browsable(false)]
        public List<IDisplayPage> LCDHomePages { get; private set; }

        [JsonIgnore]
        [Browsable(false)]
        public List<IDisplayPage> HdmiHomePages { get; private set; }

        /// <summary>
        /// Home page shown on the LCD (null while the displays have offered none)
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public IDisplayPage LCDHomePage
        {
            // An index past the end falls back to the first page, e.g. index 4 with 2 pages gives
            // page 0; an empty list gives null.
            get { return this.lcdHomePageIndex < this.LCDHomePages.Count ? this.LCDHomePages[this.lcdHomePageIndex] : this.LCDHomePages.FirstOrDefault(); }
        }

        [Browsable(false)]
        public int LCDHomePageIndex
        {
            get { return this.lcdHomePageIndex; }
            set
            {
                // Negative values are ignored; there is no upper bound, because LCDHomePage
                // handles an index past the end.
                if (value >= 0)
                    this.lcdHomePageIndex = value;
            }
        }

        [Browsable(false)]
        public string HDMIHomePageName
        {
            get { return this.hdmiHomePageName; }
            set
            {
                // Null counts as empty, so setting null while the name is already empty raises
                // nothing.
                if (this.hdmiHomePageName == (value ?? string.Empty))
                    return;

                this.hdmiHomePageName = value ?? string.Empty;
                // Listeners get the resolved page, which is the first page, or null, when no
                // offered page has this name.
                this.HdmiHomePageChanged?.Invoke(this.HdmiHomePage);
            }
        }

        /// <summary>
        /// Home page shown on the HDMI output (the first one while none is chosen)
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public IDisplayPage HdmiHomePage
        {
            // Resolved by name on every read; a name not in the list (index -1) gives the first
            // page, or null when the list is empty.
            get { return this.HdmiHomePageIndex >= 0 ? this.HdmiHomePages[this.HdmiHomePageIndex] : this.HdmiHomePages.FirstOrDefault(); }
        }

        [JsonIgnore]
        [Browsable(false)]
        public int HdmiHomePageIndex
        {
            // Position of the first page whose PageName matches, or -1; it is recomputed on each
            // read, so it follows changes to the list.
            get { return this.HdmiHomePages.FindIndex(p => p.PageName == this.hdmiHomePageName); }
            set
            {
                // Out of range values are ignored; values in range go through HDMIHomePageName, so
                // the change event fires.
                if (value >= 0 && value < this.HdmiHomePages.Count)
                    this.HDMIHomePageName = this.HdmiHomePages[value].PageName;
            }
        }

        [Browsable(false)]
        public RangeValue DisplayDimmer { get; set; }

        [Browsable(false)]
        public RangeValue DisplayTFTDimmer { get; set; }

        [JsonIgnore]
        [DisplayName("Display dimmer")]
        public double DisplayDimmerValue
        {
            get { return this.DisplayDimmer.SavedValue; }
            set
            {
                this.DisplayDimmer.SavedValue = value;
                // Every set is sent to the surfaces; no clamping to the range happens here.
                SurfaceManager.Instance.InvokeMethod("SetDisplayDimmerValue", value);
            }
        }

        [JsonIgnore]
        [DisplayName("TFT dimmer")]
        public double DisplayTFTDimmerValue
        {
            get { return this.DisplayTFTDimmer.SavedValue; }
            set
            {
                this.DisplayTFTDimmer.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetDisplayTFTDimmerValue", value);
            }
        }

        public void CopyFrom(DisplaySettings settings)
        {
            if (settings == null)
                return;

            // Goes through the setters, so the HDMI change event fires and both dimmer values are
            // pushed to the surfaces.
            this.HDMIHomePageName = settings.HDMIHomePageName;
            this.LCDHomePageIndex = settings.LCDHomePageIndex;
            this.DisplayDimmerValue = settings.DisplayDimmer.SavedValue;
            this.DisplayTFTDimmerValue = settings.DisplayTFTDimmer.SavedValue;
        }
    }
}
