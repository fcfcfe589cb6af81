/*
 * Reads and writes the mixer's current date and time as text at
 * s.Mixer.DateTimeSettings.CurrentTimeSet. The constructor always puts that one model path in Keys
 * and marks the command invalid when any argument is given. TryFormatValue formats a change only
 * at that path. Get returns the stored string under an empty key, and Set assigns Value to it
 * unchanged.
 */
namespace OxygenEngine.Plugins.Communication
{
    using GalvoRo.Protocols.Easy;
    using OxygenEngine.Plugins.Engine.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [Description("TIMESTAMP [? | + | - | ={value}]")]
    public class TimeStampCommand : IEasyMixerCommand
    {
        public string Name
        {
            get { return "TIMESTAMP"; }
        }

        public string Command { get; set; }

        public EasyAction Action { get; set; }

        public List<string> Keys { get; }

        public bool IsInvalid { get; private set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return string.Format("{0} > return the datetime of the device.", Name);
        }

        public TimeStampCommand(params string[] parms)
        {
            Keys = new List<string>();
            // The path is added before the arguments are checked, so even an invalid instance
            // carries the key.
            Keys.Add(".DateTimeSettings.CurrentTimeSet");
            if(parms != null && parms.Length != 0)
            {
                IsInvalid = true;
            }
        }

        public TimeStampCommand() : this(null) { }

        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result)
        {
            result = new KeyValuePair<string, string>();
            if (value == null) return false;
            if (string.IsNullOrEmpty(name)) return false;
            // Changes at any other path are rejected, so only this path reaches the reply
            // formatting.
            if (string.Compare(".DateTimeSettings.CurrentTimeSet", name) != 0) return false;

            result = new KeyValuePair<string, string>(string.Empty, value.ToString());
            return true;
        }

        public bool Get(SurfaceObserver s, out Dictionary<string, string> reply)
        {
            reply = new Dictionary<string, string>();
            bool ret = false;
            if (s == null || s.Mixer == null || s.Mixer.DateTimeSettings == null) return ret;
            // The stored text is returned as is, without parsing or reformatting.
            reply.Add(string.Empty, s.Mixer.DateTimeSettings.CurrentTimeSet);
            ret = true;
            return ret;
        }

        public bool Set(SurfaceObserver s)
        {
            bool ret = false;
            if (s == null || s.Mixer == null || s.Mixer.DateTimeSettings == null) return ret;
            try
            {
                // Value is assigned without any parsing here. Any exception from the setter is
                // logged, and Set then returns false.
                s.Mixer.DateTimeSettings.CurrentTimeSet = this.Value;
                ret = true;
            }
            catch (Exception ex)
            {
                OxygenProxy.Logger.EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR,
                    "OxygenEasyCommunication set timestamp command error: " + ex.Message);
            }
            return ret;
        }

        public IEasyCommand Clone(params string[] parms)
        {
            // Because the constructor rejects arguments, a clone built from any arguments is
            // invalid; Action and Value are copied either way.
            TimeStampCommand newOne = new TimeStampCommand(parms);
            newOne.Action = this.Action;
            newOne.Value = this.Value;
            return newOne;
        }
    }
}
