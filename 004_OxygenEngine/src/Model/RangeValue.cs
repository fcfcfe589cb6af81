/*
 * Holds a numeric setting with a saved value and a temporary instant override, its bounds and
 * step, and lists the allowed values as text. Setting InstantValue makes ApplyedValue return it
 * until SavedValue is set again. Only SavedValue, MinValue, MaxValue and Step are serialized to
 * JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace OxygenEngine.Model
{
    public class RangeValue
    {
        private double value = 0.0;
        private double instantValue = 0.0;

        public RangeValue() { }

        public double SavedValue
        {
            get { return value; }
            // Any assignment clears the instant override, so ApplyedValue falls back to this
            // value.
            set
            {
                InstantSet = false;
                this.value = value;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double InstantValue
        {
            get { return instantValue; }
            set
            {
                InstantSet = true;
                instantValue = value;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double ApplyedValue
        {
            get
            {
                if (InstantSet)
                    return InstantValue;
                else
                    return SavedValue;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public bool InstantSet
        {
            get;
            set;
        }

        [Browsable(false)]
        public double MinValue
        {
            get;
            set;
        }

        [Browsable(false)]
        public double MaxValue
        {
            get;
            set;
        }

        [Browsable(false)]
        public double Step
        {
            get;
            set;
        }

        public RangeValue Clone()
        {
            RangeValue rv = new RangeValue();

            // InstantSet is copied after both values because the setters change it: InstantValue's
            // setter sets it true, so it must be restored to the source's flag last.
            rv.SavedValue = this.SavedValue;
            rv.InstantValue = this.InstantValue;
            rv.InstantSet = this.InstantSet;
            rv.MinValue = this.MinValue;
            rv.MaxValue = this.MaxValue;
            rv.Step = this.Step;

            return rv;
        }

        /// <summary>
        /// Copy of this range as another range kind
        /// </summary>
        public T Clone<T>() where T : RangeValue, new()
        {
            T rv = new T();

            rv.SavedValue = this.SavedValue;
            rv.InstantValue = this.InstantValue;
            rv.InstantSet = this.InstantSet;
            rv.MinValue = this.MinValue;
            rv.MaxValue = this.MaxValue;
            rv.Step = this.Step;

            return rv;
        }

        /// <summary>
        /// Works in hundredths: bounds and step are multiplied by 100 and cast to int, so parts
        /// below 0.01 are cut off. A step under 0.01 becomes 0 and yields an empty list.
        /// </summary>
        public List<string> GetValues()
        {
            int iMin = (int)(MinValue * 100);
            int iMax = (int)(MaxValue * 100);
            int iStep = (int)(Step * 100);

            List<string> values = new List<string>();

            if (iStep <= 0)
                return values;

            // With Min 0, Max 1 and Step 0.5 this yields 0, 50 and 100, giving "0.0", "0.5" and
            // "1.0"; Max is included only when a step lands on it exactly.
            for (int i = iMin; i <= iMax; i += iStep)
                values.Add((i * 1.0 / 100.0).ToString("0.0", CultureInfo.InvariantCulture));

            return values;
        }
    }
}
