/*
 * Models a telephone/Bluetooth mixer source with a transmit gain held in a RangeValue from -20 to
 * 20 in steps of 0.1, saved at 0, and the converter that edits that gain. GainTXValue writes the
 * saved value and GainTXInstantValue the instant value. Each setter raises GainTxChanged and calls
 * a surface method, "SetSourceConfigGainTXConfirmed" or "SetSourceConfigGainTXInstant".
 * RefreshSourceData sends the saved gain to one given surface, and CopyFrom and CompareTo carry it
 * between sources. The converter reads GainTX from the edited source for its value list and
 * Min/Max/Step hints.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Common;
using System;
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    [PathAttribute(new string[] { "TEL/BT" })]
    public class SourceTelBt : Source
    {
        // Handlers receive the new saved or instant gain, depending on which setter raised the
        // event.
        public delegate void GainTxChangeDelegate(double value);
        public event GainTxChangeDelegate GainTxChanged;

        public SourceTelBt(string name)
            : base(name)
        {
            // The same range object is read by the converter for its list and for its Min/Max/Step
            // entries.
            GainTX = new RangeValue() { MinValue = -20, MaxValue = 20, SavedValue = 0, Step = 0.1 };
            colorFaderBar = MixerColor.yellow;
            ConnectionState = SourceConnectionState.online;
        }

        public override void RefreshSourceData(ISurface surface)
        {
            base.RefreshSourceData(surface);
            // After the base refresh, sends the saved TX gain to this one surface only; the
            // GainTXValue setter calls without a surface argument.
            SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigGainTXConfirmed", this, GainTX.SavedValue);
        }

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);
            var src = source as SourceTelBt;
            if (src == null) return;
            // Assigns through the setter, so GainTxChanged and the surface call fire for the
            // copied value.
            GainTXValue = src.GainTXValue;
        }

        public override bool CompareTo(Source source)
        {
            if (!base.CompareTo(source)) return false;
            var src = source as SourceTelBt;
            if (src == null) return false;
            // Compares the saved gains with exact double equality.
            if (GainTXValue != src.GainTXValue) return false;
            return true;
        }

        // Hidden from browsing; editing goes through GainTXValue, which has the converter.
        [Browsable(false)]
        public RangeValue GainTX { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [TypeConverter(typeof(SourceTelBtGainTxConverter))]
        [DisplayName("Gain TX")]
        public double GainTXValue
        {
            get { return GainTX.SavedValue; }
            set
            {
                // An equal value is skipped only when no instant value is set and the engine state
                // is loaded; with InstantSet true the same value is still written and announced.
                if (!GainTX.InstantSet && GainTX.SavedValue == value && AbstractEngine.InstanceStateLoaded) return;
                GainTX.SavedValue = value;
                if (GainTxChanged != null) GainTxChanged((double)GainTX.SavedValue);
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigGainTXConfirmed", this, GainTX.SavedValue);
            }
        }

        [Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public double GainTXInstantValue
        {
            get { return GainTX.InstantValue; }
            set
            {
                // Mirrors the saved setter the other way: an equal value is skipped only while
                // InstantSet is true.
                if (GainTX.InstantSet && GainTX.InstantValue == value) return;
                GainTX.InstantValue = value;
                if (GainTxChanged != null) GainTxChanged((double)GainTX.InstantValue);
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigGainTXInstant", this, GainTX.InstantValue);
            }
        }

        // Hidden from browsing and JSON; get and set forward unchanged to the base.
        [Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public override PhaseValue Phase
        {
            get => base.Phase;
            set => base.Phase = value;
        }
    }

    /// <summary>
    /// Same pattern as the other range converters, but gains are shown with one decimal, so 1.26
    /// becomes "1.3".
    /// </summary>
    public class SourceTelBtGainTxConverter : StringConverter, IRangeValueConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is double && destinationType == typeof(string))
            {
                return ((double)value).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (value is string && destinationType == typeof(string))
            {
                return (string)value;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Invariant-culture parse, so "-3.5" is read the same under any locale; a
                // non-numeric string throws.
                return double.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (value is double)
            {
                return (double)value;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null) return base.GetStandardValues(context);
            DynamicTypeDescriptor dtd = context.Instance as DynamicTypeDescriptor;
            if (dtd == null || dtd.Component == null) return base.GetStandardValues(context);
            var entity = dtd.Component as SourceTelBt;
            if (entity == null || entity.GainTX == null) return base.GetStandardValues(context);
            dtd = null;
            // The dropdown list is built from GainTX.GetValues on the source being edited.
            return new TypeConverter.StandardValuesCollection(entity.GainTX.GetValues());
        }

        public bool GetRange(System.Reflection.PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            var entity = component as SourceTelBt;
            if (entity == null || entity.GainTX == null) return false;
            // The holder is keyed by this property and the source's Guid; a null or empty holder
            // leaves the method returning false.
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty())
                return false;
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = entity.GainTX.MinValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = entity.GainTX.MaxValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = entity.GainTX.Step });
            return true;
        }
    }
}
