/*
 * Builds the Newtonsoft JSON messages sent to the display, in two shapes. Property updates carry
 * "id", "property" and "value", with an optional "index". Command messages carry a "key" naming
 * the action. The equaliser, compressor and noise-gate builders turn settings objects into graph
 * payloads. Every method is static and keeps no state, and each call returns a newly created
 * JObject, so callers can extend or send it freely.
 */
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;

namespace OxygenEngine.Plugins.Display
{
    public class DisplayHelper
    {
        /// <summary>
        /// Base string update with the three common fields; the indexed overload below builds on
        /// this result.
        /// </summary>
        internal static JObject GetPropertyUpdate(string id, string property, string stringValue)
        {
            JObject msgUpdate = new JObject();
            msgUpdate["id"] = id;
            msgUpdate["property"] = property;
            msgUpdate["value"] = stringValue;
            return msgUpdate;
        }

        /// <summary>
        /// Builds the plain update first and then adds "index". For example, id "a", index 2 and
        /// property "p" give {"id":"a","property":"p","value":...,"index":2}.
        /// </summary>
        internal static JObject GetPropertyUpdate(string id, int index, string property, string stringValue)
        {
            JObject msgUpdate = GetPropertyUpdate(id, property, stringValue);
            msgUpdate["index"] = index;
            return msgUpdate;
        }

        /// <summary>
        /// Booleans are written as numbers: true becomes value 1 and false becomes 0, not JSON true
        /// or false.
        /// </summary>
        internal static JObject GetPropertyUpdate(string id, string property, bool boolValue)
        {
            JObject msgUpdate = new JObject();
            msgUpdate["id"] = id;
            msgUpdate["property"] = property;
            msgUpdate["value"] = boolValue ? 1 : 0;
            return msgUpdate;
        }

        /// <summary>
        /// Same pattern as the string version: the bool update plus an "index" field.
        /// </summary>
        internal static JObject GetPropertyUpdate(string id, int index, string property, bool boolValue)
        {
            JObject msgUpdate = GetPropertyUpdate(id, property, boolValue);
            msgUpdate["index"] = index;
            return msgUpdate;
        }

        internal static JObject GetPropertyUpdate(string id, string property, int intValue)
        {
            JObject msgUpdate = new JObject();
            msgUpdate["id"] = id;
            msgUpdate["property"] = property;
            msgUpdate["value"] = intValue;
            return msgUpdate;
        }

        internal static JObject GetPropertyUpdate(string id, int index, string property, int intValue)
        {
            JObject msgUpdate = GetPropertyUpdate(id, property, intValue);
            msgUpdate["index"] = index;
            return msgUpdate;
        }

        internal static JObject GetPropertyUpdate(string id, string property, double doubleValue)
        {
            JObject msgUpdate = new JObject();
            msgUpdate["id"] = id;
            msgUpdate["property"] = property;
            msgUpdate["value"] = doubleValue;
            return msgUpdate;
        }

        internal static JObject GetPropertyUpdate(string id, int index, string property, double doubleValue)
        {
            JObject msgUpdate = GetPropertyUpdate(id, property, doubleValue);
            msgUpdate["index"] = index;
            return msgUpdate;
        }

        /// <summary>
        /// Each array element becomes one JArray item, and "value" holds the whole array rather
        /// than a single scalar.
        /// </summary>
        internal static JObject GetPropertyUpdate(string id, string property, string[] stringArray)
        {
            JObject msgUpdate = new JObject();
            msgUpdate["id"] = id;
            msgUpdate["property"] = property;
            var array = new JArray(stringArray);
            msgUpdate["value"] = array;
            return msgUpdate;
        }

        internal static JObject GetPropertyUpdate(string id, string property, int[] intArray)
        {
            JObject msgUpdate = new JObject();
            msgUpdate["id"] = id;
            msgUpdate["property"] = property;
            JArray array = new JArray(intArray);
            msgUpdate["value"] = array;
            return msgUpdate;
        }

        /// <summary>
        /// A null eq returns an empty object with no id or property, so the receiver must accept
        /// such a message. Otherwise "value" is an array with one band object per entry of
        /// BandSettings.Values, in that collection's enumeration order.
        /// </summary>
        internal static JObject GetEqGraphUpdate(string id, EqSettings eq)
        {
            JObject msgUpdate = new JObject();
            if (eq == null)
                return msgUpdate;
            msgUpdate["id"] = id;
            msgUpdate["property"] = "graphs";
            JArray array = new JArray();
            foreach(var band in eq.BandSettings.Values)
            {
                JObject eqBand = GetEqBandSettings(band);
                array.Add(eqBand);
            }
            msgUpdate["value"] = array;
            return msgUpdate;
        }

        /// <summary>
        /// The locals are defaults passed by ref to EngineHelper.SetEqFilter along with the filter.
        /// The JSON reports whatever that call leaves in them, or gain 0, type lp, frequency 0 and
        /// selected true if it leaves them untouched.
        /// </summary>
        static JObject GetEqBandSettings(IEqBiQuadSettings band)
        {
            EqBiquadFilter filter = new EqBiquadFilter();
            double gain = 0;
            BiQuadFilterType type = BiQuadFilterType.lp;
            double freq = 0;
            bool selected = true;

            EngineHelper.SetEqFilter(true, band, filter, ref gain, ref type, ref freq, ref selected);
            JObject obj = new JObject();
            // The filter type is sent as its integer enum value. The sample rate is the fixed
            // literal 48000 for every band, whatever the band's settings hold.
            obj["filtertype"] = (int)type;
            obj["samplerate"] = 48000;
            obj["gain"] = gain;
            obj["frequency"] = freq;
            obj["selected"] = selected;
            // The coefficients are read from the filter after SetEqFilter has run, so they reflect
            // what that call wrote into it.
            obj["A0"] = filter.A0;
            obj["A1"] = filter.A1;
            obj["A2"] = filter.A2;
            obj["B1"] = filter.B1;
            obj["B2"] = filter.B2;
            return obj;
        }

        /// <summary>
        /// Like the EQ graph, a null argument returns an empty object. Otherwise "value" is a
        /// nested object holding the applied compression threshold, compression ratio and limiting
        /// threshold.
        /// </summary>
        internal static JObject GetComp3kPlusGraphUpdate(string id, CompressorSettings3kPlusCompressor comp)
        {
            JObject msgUpdate = new JObject();
            if (comp == null)
                return msgUpdate;

            msgUpdate["id"] = id;
            msgUpdate["property"] = "graphComp";

            JObject data = new JObject();
            data["compThreshold"] = comp.CompressionThreshold.ApplyedValue;
            data["compRatio"] = comp.CompressionRatio.ApplyedValue;
            data["limitThreshold"] = comp.LimitingThreshold.ApplyedValue;
      
            msgUpdate["value"] = data;
            return msgUpdate;
        }

        /// <summary>
        /// A null expander gives an empty object. Otherwise it sends the applied expansion
        /// threshold and ratio under "graphNG".
        /// </summary>
        internal static JObject GetNoiseGate3kPlusGraphUpdate(string id, CompressorSettings3kPlusExpander ng)
        {
            JObject msgUpdate = new JObject();
            if (ng == null)
                return msgUpdate;

            msgUpdate["id"] = id;
            msgUpdate["property"] = "graphNG";

            JObject data = new JObject();
            data["threshold"] = ng.ExpansionThreshold.ApplyedValue;
            data["ratio"] = ng.ExpansionRatio.ApplyedValue;

            msgUpdate["value"] = data;
            return msgUpdate;
        }


        /// <summary>
        /// Command-style message: "key" replaces "id" and "property", and the box type is sent as
        /// its integer enum value.
        /// </summary>
        public static JObject GetMessageBox(MessageBoxType type, string message, int timeout)
        {
            JObject obj = new JObject();
            obj["key"] = "SHOW_MSGBOX";
            obj["text"] = message;
            obj["type"] = (int)type;
            obj["timeout"] = timeout;
            return obj;
        }


        /// <summary>
        /// The type becomes MultiKnob whenever preGain is non-null, even when gain is null. Each
        /// range adds its value, max and min fields only when present, so a null gain leaves
        /// "value", "maxValue" and "minValue" out.
        /// </summary>
        public static JObject GetKnobBox(string label, RangeValue gain, RangeValue preGain, int timeout)
        {
            MessageBoxType type = MessageBoxType.Knob;
            if (preGain != null)
                type = MessageBoxType.MultiKnob;

            JObject obj = new JObject();
            obj["key"] = "SHOW_MSGBOX";
            obj["text"] = label;
            obj["type"] = (int)type;
            if(gain != null)
            {
                obj["value"] = gain.ApplyedValue;
                obj["maxValue"] = gain.MaxValue;
                obj["minValue"] = gain.MinValue;
            }

            if (preGain != null)
            {
                obj["preValue"] = preGain.ApplyedValue;
                obj["preMaxValue"] = preGain.MaxValue;
                obj["preMinValue"] = preGain.MinValue;
            }

            obj["timeout"] = timeout;
            return obj;
        }

        public static JObject GetWheelInit(string label, string[] values, int[] disabledIndexes, int currentValue, int timeout)
        {
            JObject obj = new JObject();
            obj["key"] = "SHOW_WHEEL";
            obj["text"] = label;

            obj["timeout"] = timeout;
            obj["values"] = new JArray(values);

            // When disabledIndexes is null, "disabledValues" is omitted entirely instead of being
            // sent as an empty array.
            if(disabledIndexes != null)
                obj["disabledValues"] = new JArray(disabledIndexes);


            obj["currentValue"] = currentValue;
            return obj;
        }

        /// <summary>
        /// Uses the same SHOW_WHEEL key as GetWheelInit, but sends only a timeout of 0 and no
        /// label, values or currentValue.
        /// </summary>
        public static JObject GetWheelHide()
        {
            JObject obj = new JObject();
            obj["key"] = "SHOW_WHEEL";
            obj["timeout"] = 0;
            return obj;
        }

        /// <summary>
        /// Also uses the SHOW_WHEEL key, carrying only "instantValue" with no label, values or
        /// timeout.
        /// </summary>
        public static JObject GetWheelvalueChange(int instantValue)
        {
            JObject obj = new JObject();
            obj["key"] = "SHOW_WHEEL";

            obj["instantValue"] = instantValue;
            return obj;
        }

        /// <summary>
        /// Widget id and x/y coordinates are passed through unchanged under MOVE_WIDGET.
        /// </summary>
        public static JObject GetWidgetMoveCommand(string widgetId, int x, int y)
        {
            JObject obj = new JObject();
            obj["key"] = "MOVE_WIDGET";

            obj["widgetId"] = widgetId;
            obj["x"] = x;
            obj["y"] = y;
            return obj;
        }

        /// <summary>
        /// The interval is passed through as given under SET_REFRESH_INTERVAL.
        /// </summary>
        public static JObject GetRefreshIntervalCommand(int intervalMsec)
        {
            JObject obj = new JObject();
            obj["key"] = "SET_REFRESH_INTERVAL";

            obj["intervalMsec"] = intervalMsec;
            return obj;
        }

        /// <summary>
        /// Sends only the filename under the SCREEN_GRAB key.
        /// </summary>
        public static JObject GetScreenGrabCommand(string filename)
        {
            JObject obj = new JObject();
            obj["key"] = "SCREEN_GRAB";

            obj["filename"] = filename;
            return obj;
        }
    }
}
