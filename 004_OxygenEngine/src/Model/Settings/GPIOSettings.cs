/*
 * Assignment of the general purpose inputs (GPI) and outputs (GPO) to their modes. GPO changes are
 * announced before (GpoValueChanging) and after (GpoValueChanged) they apply, so the GPIO
 * controller can release the old mode. Display names of the modes come with the source each one
 * is bound to, which the GPIO controller answers through the source query requests. The status
 * strings are written by the GPIO controller for the web API.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Sources;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace OxygenEngine.Model.Settings
{
    public class GPIOSettings : IGPIOSettings, INotifyPropertyChanged
    {
        #region delegates and events

        public delegate void GpoValueChangeDelegate(GPOMode oldValue, GPOMode newValue);
        public delegate Source GpoSourceQueryDelegate(GPOMode gpo, out GPIOModeCategory category);
        public delegate Source GpiSourceQueryDelegate(GPIMode gpi, out GPIOModeCategory category);

        public event PropertyChangedEventHandler PropertyChanged;
        public event GpoValueChangeDelegate GpoValueChanging;
        public event GpoValueChangeDelegate GpoValueChanged;
        public event GpoSourceQueryDelegate GpoSourceQueryRequest;
        public event GpiSourceQueryDelegate GpiSourceQueryRequest;

        #endregion

        #region members

        private GPIMode gpi1_a = GPIMode.none, gpi1_b = GPIMode.none, gpi2_a = GPIMode.none, gpi2_b = GPIMode.none;
        private GPOMode gpo1_a = GPOMode.none, gpo1_b = GPOMode.none, gpo2_a = GPOMode.none, gpo2_b = GPOMode.none;
        private GPOMode gpoStudio = GPOMode.none, gpoGuest = GPOMode.none;

        #endregion

        public GPIOSettings()
        {
        }

        #region properties

        [DisplayName("GPI 1A")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI1_a { get { return gpi1_a; } set { SetGpi(ref gpi1_a, value); } }

        [DisplayName("GPI 1B")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI1_b { get { return gpi1_b; } set { SetGpi(ref gpi1_b, value); } }

        [DisplayName("GPI 2A")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI2_a { get { return gpi2_a; } set { SetGpi(ref gpi2_a, value); } }

        [DisplayName("GPI 2B")]
        [TypeConverter(typeof(GPIEnumDescConverter))]
        public GPIMode GPI2_b { get { return gpi2_b; } set { SetGpi(ref gpi2_b, value); } }

        [DisplayName("GPO 1A")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO1_a { get { return gpo1_a; } set { SetGpo(ref gpo1_a, value); } }

        [DisplayName("GPO 1B")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO1_b { get { return gpo1_b; } set { SetGpo(ref gpo1_b, value); } }

        [DisplayName("GPO 2A")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO2_a { get { return gpo2_a; } set { SetGpo(ref gpo2_a, value); } }

        [DisplayName("GPO 2B")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPO2_b { get { return gpo2_b; } set { SetGpo(ref gpo2_b, value); } }

        [DisplayName("GPO STUDIO")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPOStudio { get { return gpoStudio; } set { SetGpo(ref gpoStudio, value); } }

        [DisplayName("GPO GUEST")]
        [TypeConverter(typeof(GPOEnumDescConverter))]
        public GPOMode GPOGuest { get { return gpoGuest; } set { SetGpo(ref gpoGuest, value); } }

        /// <summary>
        /// GPIO values of the mixer (JSON), written by the GPIO controller
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public string GPIOStatusAPI { get; set; } = string.Empty;

        /// <summary>
        /// GPI values as bit field, written by the GPIO controller
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public int GPIStatusAPI { get; set; }

        /// <summary>
        /// GPO values as bit field, written by the GPIO controller
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public int GPOStatusAPI { get; set; }

        #endregion

        #region methods

        protected void SetGpi(ref GPIMode field, GPIMode value, [CallerMemberName] string propertyName = "")
        {
            if (field == value)
                return;

            field = value;
            this.NotifyPropertyChanged(propertyName);
        }

        protected void SetGpo(ref GPOMode field, GPOMode value, [CallerMemberName] string propertyName = "")
        {
            if (field == value)
                return;

            GPOMode oldValue = field;
            this.GpoValueChanging?.Invoke(oldValue, value);
            field = value;
            this.GpoValueChanged?.Invoke(oldValue, value);
            this.NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Name of a GPI mode with the source it is bound to
        /// </summary>
        public string GetGPIDisplayName(GPIMode mode, out string name, out string extra, out bool assigned)
        {
            GPIOModeCategory category = GPIOModeCategory.on_off;
            Source source = this.GpiSourceQueryRequest?.Invoke(mode, out category);
            return this.GetDisplayName(EnumHelper.GetDescription(mode), source, category, out name, out extra, out assigned);
        }

        /// <summary>
        /// Name of a GPO mode with the source it is bound to
        /// </summary>
        public string GetGPODisplayName(GPOMode mode, out string name, out string extra, out bool assigned)
        {
            GPIOModeCategory category = GPIOModeCategory.onair;
            Source source = this.GpoSourceQueryRequest?.Invoke(mode, out category);
            return this.GetDisplayName(EnumHelper.GetDescription(mode), source, category, out name, out extra, out assigned);
        }

        private string GetDisplayName(string description, Source source, GPIOModeCategory category, out string name, out string extra, out bool assigned)
        {
            assigned = source != null;
            name = assigned ? source.DisplayName : string.Empty;
            extra = assigned ? EnumHelper.GetDescription(category) : string.Empty;
            return assigned ? description + " " + name : description;
        }

        /// <summary>
        /// Copy every GPI / GPO mode and flag that both settings have
        /// </summary>
        public void CopyFrom(IGPIOSettings settings)
        {
            if (settings == null)
                return;

            foreach (PropertyInfo pi in this.GetType().GetProperties().Where(p => p.CanWrite && (p.PropertyType == typeof(GPIMode) || p.PropertyType == typeof(GPOMode) || p.PropertyType == typeof(bool))))
            {
                PropertyInfo source = settings.GetType().GetProperty(pi.Name);
                if (source != null && source.PropertyType == pi.PropertyType)
                    pi.SetValue(this, source.GetValue(settings));
            }
        }

        /// <summary>
        /// Announce every GPI / GPO mode as changed
        /// </summary>
        public void NotifyPropertyChanged()
        {
            foreach (PropertyInfo pi in this.GetType().GetProperties().Where(p => p.PropertyType == typeof(GPIMode) || p.PropertyType == typeof(GPOMode)))
                this.NotifyPropertyChanged(pi.Name);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
