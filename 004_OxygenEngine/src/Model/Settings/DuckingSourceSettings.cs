/*
 * Ducking role of one source: as master (off, on, on with F1) it ducks the slave sources while it is
 * on air over the threshold; as slave it is ducked. Status is set by the DuckingController and shown
 * on the surfaces.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    public class DuckingSourceSettings
    {
        public delegate void DuckingStatusChangedDelegate(DuckingStatus status);

        public event DuckingStatusChangedDelegate DuckingStatusChanged;

        /// <summary>
        /// Starts idle and is not saved; it only changes at run time.
        /// </summary>
        private DuckingStatus status = DuckingStatus.idle;

        public DuckingSourceSettings()
        {
        }

        [JsonIgnore]
        [Browsable(false)]
        public Source Parent { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public DuckingGlobalSettings GlobalSettings { get; set; }

        [DisplayName("Master")]
        [TypeConverter(typeof(EnumDescConverter))]
        public DuckingMasterModeValue MasterMode { get; set; } = DuckingMasterModeValue.off;

        [DisplayName("Slave")]
        [TypeConverter(typeof(EnumDescConverter))]
        public DuckingSlaveModeValue SlaveMode { get; set; } = DuckingSlaveModeValue.off;

        [JsonIgnore]
        [Browsable(false)]
        public DuckingStatus Status
        {
            get { return this.status; }
            set
            {
                // An unchanged value is ignored, so listeners and surfaces hear only real changes.
                if (this.status == value)
                    return;

                this.status = value;
                // Event listeners run before the surfaces are updated; the surfaces receive these
                // settings together with their source.
                this.DuckingStatusChanged?.Invoke(value);
                SurfaceManager.Instance.InvokeMethod("SetDuckingStatus", this, this.Parent);
            }
        }

        public void Refresh(ISurface surface)
        {
            // Sends the current status of this source to one surface only.
            SurfaceManager.Instance.InvokeMethod(surface, "SetDuckingStatus", this, this.Parent);
        }

        public void CopyFrom(DuckingSourceSettings settings)
        {
            if (settings == null)
                return;

            // Only the two modes are copied; Status, Parent and GlobalSettings are left as they
            // are.
            this.MasterMode = settings.MasterMode;
            this.SlaveMode = settings.SlaveMode;
        }

        public bool CompareTo(DuckingSourceSettings settings)
        {
            // An equality test, not an ordering: it is true only when both modes match, and null
            // gives false.
            return settings != null && settings.MasterMode == this.MasterMode && settings.SlaveMode == this.SlaveMode;
        }
    }
}
