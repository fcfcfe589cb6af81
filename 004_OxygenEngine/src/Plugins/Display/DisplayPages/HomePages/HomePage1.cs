/*
 * Builds the mixer's home display page. It picks a layout template from the mixer's product and
 * channel count. It also sends date/time, GPIO and Bluetooth identifier state to the display as
 * JSON property updates through DisplayObserver. Refresh passes the page itself to the date/time
 * settings and GPIO controller. The setter methods do nothing when no DisplayObserver is attached.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using OxygenUpdater;

namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    internal class MicStatus
    {
        public bool OnAir { get; set; }
        public bool P48 { get; set; }
    }
    public class HomePage1 : AbstractChannelsStatusPage, ICodeBypassablePage, IDateTimeConfigSurface, IGainChangerSurface, IHomePage, IGPIOStatusSurface, ILogoDisplaySurface
    {
        public HomePage1()
        {
            // Stored as the base template name, which the getter returns under the QML GUI or when
            // no product rule matches.
            TemplateName = "home3";
        }

        public override string TemplateName
        {
            get
            {
                if (SystemHelper.QmlGUI)
                    return base.TemplateName;
                // The rules are checked in order and the first match wins. A product that matches
                // several masks gets the earlier mask's template.
                if (SystemHelper.MixerVersion.Product == (Product)2)
                {
                    return "home3-3000";
                }
                else if (((int)SystemHelper.MixerVersion.Product & 12) > 0)
                {
                    return "home3-1000";
                }
                else if (((int)SystemHelper.MixerVersion.Product & 48) > 0)
                {
                    return "home3-2000";
                }
                else if (((int)SystemHelper.MixerVersion.Product & 1984) > 0)
                {
                    // Within the last mask, the channel count picks the variant: 8 gives p8, 16
                    // gives p16, and any other count falls back to the home3-2000 layout.
                    if (SystemHelper.MixerVersion.ChannelCount == 8)
                        return "home3-3000p8";
                    else if (SystemHelper.MixerVersion.ChannelCount == 16)
                        return "home3-3000p16";
                    else
                        return "home3-2000";
                }

                return base.TemplateName;

            }

            set
            {
                // Only the base value changes, so the getter may still return a product-specific
                // name instead of what was set.
                base.TemplateName = value;
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            Mixer.DateTimeSettings.Refresh(this);

            Mixer.GPIOController.Refresh(this);

            // Bluetooth labels are sent only for an IOxygenEngine with a non-empty BluetoothID.
            // Both label updates go together in one JArray request.
            if (AbstractEngine.Instance is IOxygenEngine ox)
            {
                if (!string.IsNullOrEmpty(ox.DSPVersion.BluetoothID))
                {
                    JArray ar = new JArray();
                    string v = ox.DSPVersion.BluetoothIDShort;
                    ar.Add(DisplayHelper.GetPropertyUpdate("lb_bluetooth_id", "textPrimary", v));
                    v = ox.DSPVersion.BluetoothID2Short;
                    // The second label is added only when its short ID is non-empty; otherwise it
                    // is left as it was.
                    if (!string.IsNullOrEmpty(v))
                        ar.Add(DisplayHelper.GetPropertyUpdate("lb_bluetooth_id_2", "textPrimary", v));
                    DisplayObserver.PageUpdateRequest(ar);
                }
            }
        }

        public void SetDateTimeNTP(bool value)
        {
            if (DisplayObserver == null)
                return;
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblNTP", "status", value ? 1 : 0));
        }

        public void SetDateTimeNTPsync(bool visible, bool value)
        {
            if (DisplayObserver == null)
                return;
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblNTP_sync", "visible", visible ? 1 : 0));
            // The sync status is sent only while the label is visible, so a hidden label keeps its
            // last status.
            if (visible) 
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblNTP_sync", "status", value ? 1 : 0));
        }

        public void SetDateTimeTimeFormat(TimeFormat value)
        {
            if (DisplayObserver == null)
                return;
            // Sends 1 for 12-hour time and 0 for any other format.
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("onairclockWidget", "time12h", value == TimeFormat.h12 ? 1 : 0));
        }

        public void SetDateTimeDateFormat(DateFormat value)
        {
            if (DisplayObserver == null)
                return;
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("onairclockWidget", "dateMMDD", value == DateFormat.mm_dd_yyyy ? 1 : 0));
        }

        public void RefreshLogo()
        {
            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("multiImage", "refreshFS", 0));
        }
    }
}
