/*
 * Descriptive data of the mixer and the refresh policy of the web surface (data mode, polling
 * interval, chosen from a list or set from the CPU load).
 */
using OxygenProxy.Models;
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    public class MixerInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private WebSurfaceMode webSurfaceDataMode;
        private int webSurfacePollingInterval = (int)RefreshInterval._100;

        public string Description { get; set; } = string.Empty;

        public string MixerSerialNumber { get; set; } = string.Empty;

        public WebSurfaceMode WebSurfaceDataMode
        {
            get { return this.webSurfaceDataMode; }
            set
            {
                if (this.webSurfaceDataMode == value)
                    return;

                this.webSurfaceDataMode = value;
                this.NotifyPropertyChanged(nameof(this.WebSurfaceDataMode));
            }
        }

        /// <summary>
        /// Polling interval of the web surface (ms)
        /// </summary>
        public int WebSurfacePollingInterval
        {
            get { return this.webSurfacePollingInterval; }
            set
            {
                if (this.webSurfacePollingInterval == value)
                    return;

                this.webSurfacePollingInterval = value;
                this.NotifyPropertyChanged(nameof(this.WebSurfacePollingInterval));
            }
        }

        [Browsable(false)]
        public RefreshInterval WebSurfacePollingIntervalEnum
        {
            get { return (RefreshInterval)this.webSurfacePollingInterval; }
            set { this.WebSurfacePollingInterval = (int)value; }
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
