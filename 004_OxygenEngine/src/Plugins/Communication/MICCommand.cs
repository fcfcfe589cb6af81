/*
 * Reads and sets the on-air and phantom-power flags of one microphone, numbered 0 to 10. The
 * constructor parses the index and an optional ONAIR or PHANTOM selector. It fills Keys with the
 * matching model paths (".SourcesMicrophone.{index}.OnAir" and/or ".Plus48Enable"): one path for a
 * named flag, both when no flag is given. TryFormatValue turns a changed bool at one of those
 * paths into "1" or "0". Get reads the flags from s.Mixer.SourcesMicrophone, and Set writes only
 * phantom power from Value. Clone carries Action and Value over to a freshly parsed instance.
 */
namespace OxygenEngine.Plugins.Communication
{
    using GalvoRo.Protocols.Easy;
    using OxygenEngine.Model.Sources;
    using OxygenEngine.Plugins.Engine.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [Description("MIC [0..10] [PHANTOM | ONAIR] [? | + | -]")]
    public class MICCommand : IEasyMixerCommand
    {
        /// <summary>
        /// Stays -1 only when no arguments are given; a failed TryParse leaves it 0, but the
        /// command is then already invalid.
        /// </summary>
        private int index = -1;
        private string prop = string.Empty;

        public string Name
        {
            get { return "MIC"; }
        }

        public string Command { get; set; }

        public EasyAction Action { get; set; }

        public List<string> Keys { get; }

        public bool IsInvalid { get; private set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return string.Format("{0} > return the MIC values of the device.", Name);
        }

        public MICCommand(params string[] parms)
        {
            Keys = new List<string>();
            index = -1;
            if (parms == null || parms.Length == 0)
            {
                IsInvalid = true;          
            }
            else if (!int.TryParse(parms[0].Trim(), out index))
            {
                IsInvalid = true;
            }
            else if (index < 0 | index > 10)
            {
                IsInvalid = true;
            }
            else if (parms.Length == 2)
            {
                this.prop = parms[1].Trim().ToUpper();
                // An unknown selector is invalid and adds no key, so such a command subscribes to
                // nothing.
                IsInvalid = string.Compare(this.prop, "ONAIR") != 0 &
                            string.Compare(this.prop, "PHANTOM") != 0;
                if (string.Compare(this.prop, "ONAIR") == 0)
                    this.Keys.Add(string.Format(".SourcesMicrophone.{0}.OnAir", this.index));
                else if (string.Compare(this.prop, "PHANTOM") == 0)
                    this.Keys.Add(string.Format(".SourcesMicrophone.{0}.Plus48Enable", this.index));
            }
            else if (parms.Length > 2)
            {
                IsInvalid = true;
            }
            else
            {
                // Index only: both paths are subscribed, and Get and TryFormatValue label their
                // values ONAIR and PHANTOM.
                this.Keys.Add(string.Format(".SourcesMicrophone.{0}.OnAir", this.index));
                this.Keys.Add(string.Format(".SourcesMicrophone.{0}.Plus48Enable", this.index));
            }
        }

        public MICCommand() : this(null) { }

        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result)
        {
            result = new KeyValuePair<string, string>();
            if(value == null) return false;
            if (string.IsNullOrEmpty(name)) return false;

            // The label stays empty when a selector was given, because the reply then carries one
            // unnamed value. It is filled only when both flags are reported. The (bool) casts
            // require the value to be a bool.
            var key = string.Empty;
            if (string.Compare(string.Format(".SourcesMicrophone.{0}.OnAir", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) key = "ONAIR";
                result = new KeyValuePair<string, string>(key, (bool)value ? "1" : "0");
            }
            else if (string.Compare(string.Format(".SourcesMicrophone.{0}.Plus48Enable", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) key = "PHANTOM";
                result = new KeyValuePair<string, string>(key, (bool)value ? "1" : "0");
            }
            result = new KeyValuePair<string, string>(key, (bool)value ? "1" : "0");
            return true;
        }

        public bool Get(SurfaceObserver s, out Dictionary<string, string> reply)
        {
            reply = new Dictionary<string, string>();
            bool ret = false;
            if (s == null || s.Mixer == null || s.Mixer.SourcesMicrophone == null) return ret;

            if (string.Compare(this.prop, "ONAIR") == 0)
            {
                // The index is checked against the live list size, since the list can hold fewer
                // than 11 entries.
                if (this.index >= 0 & this.index < s.Mixer.SourcesMicrophone.Count)
                {
                    reply.Add(string.Empty, s.Mixer.SourcesMicrophone[index].OnAir ? "1" : "0");
                }
                else return ret;
            }
            else if (string.Compare(this.prop, "PHANTOM") == 0)
            {
                if (this.index >= 0 & this.index < s.Mixer.SourcesMicrophone.Count)
                {
                    // Plus48Enable exists only on SourceMicrophone, so an element of another type
                    // makes Get return false with an empty reply.
                    var obj = s.Mixer.SourcesMicrophone[index] as SourceMicrophone;
                    if (obj == null) return ret;
                    reply.Add(string.Empty, obj.Plus48Enable ? "1" : "0");
                    obj = null;
                }
                else return ret;
            }
            else
            {
                // No selector: both flags are returned, and this also requires a SourceMicrophone
                // element.
                if (this.index >= 0 & this.index < s.Mixer.SourcesMicrophone.Count)
                {
                    var obj = s.Mixer.SourcesMicrophone[index] as SourceMicrophone;
                    if (obj == null) return ret;
                    reply.Add("ONAIR", obj.OnAir ? "1" : "0");
                    reply.Add("PHANTOM", obj.Plus48Enable ? "1" : "0");
                    obj = null;
                }
                else return ret;
            }
            ret = true;
            return ret;
        }

        public bool Set(SurfaceObserver s)
        {
            bool ret = false;
            if (s == null || s.Mixer == null || s.Mixer.SourcesMicrophone == null) return ret;
            // Same bounds rule as Get; the | operator evaluates both comparisons.
            if (this.index < 0 | this.index >= s.Mixer.SourcesMicrophone.Count) return ret;
            // The constructor adds at most two keys, so this limit holds for any instance it
            // builds.
            if (this.Keys == null || this.Keys.Count > 2) return ret;

            try
            {
                // On-air state cannot be written through this command; Set reports failure.
                if (string.Compare(this.prop, "ONAIR") == 0)
                {
                    return ret;
                }
                else if (string.Compare(this.prop, "PHANTOM") == 0)
                {
                    var obj = s.Mixer.SourcesMicrophone[index] as SourceMicrophone;
                    if (obj == null) return ret;
                    // Only the exact string "1" enables phantom power; any other Value, including
                    // null, turns it off.
                    obj.Plus48Enable = this.Value == "1" ? true : false;
                    obj = null;
                }
                ret = true;
            }
            catch (Exception ex)
            {
                // Any exception while writing is logged, and Set then returns false.
                OxygenProxy.Logger.EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, 
                    "OxygenEasyCommunication set mic command error: " + ex.Message);
            }
            return ret;
        }

        public IEasyCommand Clone(params string[] parms)
        {
            MICCommand newOne = new MICCommand(parms);
            newOne.Action = this.Action;
            newOne.Value = this.Value;
            return newOne;
        }
    }
}
