/*
 * Reports mixer system information and lets some of it be changed. The constructor accepts one of
 * eight selectors or none, marking anything else invalid. Get reads the name, version, description
 * and serial from s.Mixer.SystemState, while the three counts come from the static
 * SystemHelper.MixerVersion. Reading APPLY_BOARDS_CONFIG makes the engine apply its board
 * configuration. Set writes the serial number, when Value starts with a fixed prefix, or one of
 * the three counts through AbstractEngine.Instance.
 */
namespace OxygenEngine.Plugins.Communication
{
    using GalvoRo.Protocols.Easy;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [Description("SYSINFO [NAME | VER | DESC | SERIAL | CHANNELS_COUNT | AUDIO_BOARDS | DANTE_COUNT | APPLY_BOARDS_CONFIG ] [?]")]
    public class SysInfoCommand : IEasyMixerCommand
    {
        private string prop = string.Empty;

        public string Name
        {
            get { return "SYSINFO"; }
        }

        public string Command { get; set; }

        public EasyAction Action { get; set; }

        public List<string> Keys { get; }

        public bool IsInvalid { get; private set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return string.Format("{0} > return the mixer system info.", Name);
        }

        public SysInfoCommand(params string[] parms)
        {
            Keys = new List<string>();
            prop = string.Empty;
            // No arguments leaves prop empty, so Get returns the full listing.
            if (parms == null || parms.Length == 0) return;
            if (parms.Length == 1)
            {
                this.prop = parms[0].Trim().ToUpper();
                // The & operators evaluate all eight comparisons, and the result is true only when
                // none of them matches the trimmed, upper-cased argument.
                IsInvalid = string.Compare(prop, "NAME") != 0 &
                            string.Compare(prop, "VER") != 0 &
                            string.Compare(prop, "DESC") != 0 &
                            string.Compare(prop, "SERIAL") != 0 &
                            string.Compare(prop, "CHANNELS_COUNT") != 0 &
                            string.Compare(prop, "AUDIO_BOARDS") != 0 &
                            string.Compare(prop, "DANTE_COUNT") != 0 &
                            string.Compare(prop, "APPLY_BOARDS_CONFIG") != 0;
            }
            else
            {
                IsInvalid = true;
            }
        }

        public SysInfoCommand() : this(null) { }

        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result)
        {
            result = new KeyValuePair<string, string>();
            if (value == null) return false;
            if (string.IsNullOrEmpty(name)) return false;

            result = new KeyValuePair<string, string>(string.Empty, value.ToString());
            return true;
        }

        public bool Get(SurfaceObserver s, out Dictionary<string, string> reply)
        {
            reply = new Dictionary<string, string>();
            bool ret = false;
            // All four state objects must exist even for the count branches, which read
            // SystemHelper rather than s.
            if (s == null || s.Mixer == null || s.Mixer.SystemState == null ||
                s.Mixer.SystemState.CurrentMixerVersion == null || s.Mixer.SystemState.MixerInfo == null) return ret;

            if (string.Compare(this.prop, "NAME") == 0)
            {
                reply.Add(string.Empty, s.Mixer.SystemState.CurrentMixerVersion.name);
            }
            else if (string.Compare(this.prop, "VER") == 0)
            {
                reply.Add(string.Empty, s.Mixer.SystemState.CurrentMixerVersion.ToString());
            }
            else if (string.Compare(this.prop, "DESC") == 0)
            {
                reply.Add(string.Empty, s.Mixer.SystemState.MixerInfo.Description);
            }
            else if (string.Compare(this.prop, "SERIAL") == 0)
            {
                reply.Add(string.Empty, s.Mixer.SystemState.MixerInfo.MixerSerialNumber);
            }
            else if (string.Compare(this.prop, "CHANNELS_COUNT") == 0)
            {
                reply.Add(string.Empty, SystemHelper.MixerVersion.ChannelCount.ToString());
            }
            else if (string.Compare(this.prop, "AUDIO_BOARDS") == 0)
            {
                reply.Add(string.Empty, SystemHelper.MixerVersion.AudioBoardsCount.ToString());
            }
            else if (string.Compare(this.prop, "DANTE_COUNT") == 0)
            {
                reply.Add(string.Empty, SystemHelper.MixerVersion.DanteBoardsCount.ToString());
            }
            else if (string.Compare(this.prop, "APPLY_BOARDS_CONFIG") == 0)
            {
                // Reading this selector has a side effect: the engine applies its board
                // configuration before the reply "OK". Exceptions from that call are not caught in
                // this method.
                AbstractEngine.Instance.ApplyBoardsConfig();
                reply.Add(string.Empty, "OK");
            }
            else
            {
                // The full listing has seven entries and leaves out APPLY_BOARDS_CONFIG, so a
                // plain SYSINFO never triggers the apply.
                reply.Add("NAME", s.Mixer.SystemState.CurrentMixerVersion.name);
                reply.Add("VER", s.Mixer.SystemState.CurrentMixerVersion.ToString());
                reply.Add("DESC", s.Mixer.SystemState.MixerInfo.Description);
                reply.Add("SERIAL", s.Mixer.SystemState.MixerInfo.MixerSerialNumber);
                reply.Add("CHANNELS_COUNT", SystemHelper.MixerVersion.ChannelCount.ToString());
                reply.Add("AUDIO_BOARDS", SystemHelper.MixerVersion.AudioBoardsCount.ToString());
                reply.Add("DANTE_COUNT", SystemHelper.MixerVersion.DanteBoardsCount.ToString());
            }
            ret = true;
            return ret;
        }

        public bool Set(SurfaceObserver s)
        {
            bool ret = false;
            if (s == null) return ret;
            try
            {
                // A serial write needs Value to start with this prefix; only the text after it
                // becomes the new serial number. A null Value throws here, and the catch below
                // logs it.
                var pwd = "SERIAL_UNLOCK_KEY_PLACEHOLDER";
                if (this.prop.Equals("SERIAL") && this.Value.StartsWith(pwd))
                {
                    var intTest = Value.Substring(pwd.Length);
                    // The serial number can only be set on an engine that implements
                    // IOxygenEngine; otherwise Set returns false.
                    var engine = AbstractEngine.Instance as OxygenEngine.Plugins.Engine.Interfaces.IOxygenEngine;
                    if (engine != null)
                    {
                        engine.SerialNumber = intTest;
                        ret = true;
                    }
                }
                else if (this.prop.Equals("CHANNELS_COUNT") || this.prop.Equals("AUDIO_BOARDS") || this.prop.Equals("DANTE_COUNT"))
                {
                    int intTest;
                    // NumberStyles.Any with the invariant culture accepts surrounding spaces,
                    // signs and thousands separators, so " 1,024 " parses to 1024. Unparsable text
                    // returns false before any engine call.
                    if (!Int32.TryParse(this.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out intTest)) return ret;
                    
                    // prop is one of the three count names here, so exactly one setter runs.
                    if(prop.Equals("CHANNELS_COUNT"))
                        AbstractEngine.Instance.SetAudioChannelsNumber(intTest);
                    else if(prop.Equals("AUDIO_BOARDS"))
                        AbstractEngine.Instance.SetAudioBoardsNumber(intTest);
                    else if (prop.Equals("DANTE_COUNT"))
                        AbstractEngine.Instance.SetDanteBoardsNumber(intTest);

                    ret = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the engine setters are logged, and Set then returns false.
                OxygenProxy.Logger.EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR,
                    "OxygenEasyCommunication set channel command error: " + ex.Message);
            }
            return ret;
        }

        public IEasyCommand Clone(params string[] parms)
        {
            SysInfoCommand newOne = new SysInfoCommand(parms);
            newOne.Action = this.Action;
            newOne.Value = this.Value;
            return newOne;
        }
    }
}
