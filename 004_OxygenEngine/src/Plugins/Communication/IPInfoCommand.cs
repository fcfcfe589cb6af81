/*
 * Answers IPINFO requests from the mixer's IP settings. The constructor trims and upper-cases the
 * one optional argument into prop and marks the command invalid unless it names one of seven
 * fields. Get then returns that single field under an empty key, or all seven under their own
 * names when prop is empty. Set can only write the applied MAC from Value. Clone makes a fresh
 * instance from new arguments but carries over Action and Value. Keys stays empty, so no model
 * paths are tied to this command.
 */
namespace OxygenEngine.Plugins.Communication
{
    using GalvoRo.Protocols.Easy;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [Description("IPINFO [IP1 | MASK1 | IP2 | MASK2 | GATEWAY | DNS | MAC] [?]")]
    public class IPInfoCommand : IEasyMixerCommand
    {
        /// <summary>
        /// Upper-cased field selector set by the constructor; empty means every field is reported
        /// in Get.
        /// </summary>
        private string prop = string.Empty;

        public string Name
        {
            get { return "IPINFO"; }
        }

        public string Command { get; set; }

        public EasyAction Action { get; set; }

        public List<string> Keys { get; }

        public bool IsInvalid { get; private set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return string.Format("{0} > return the mixer ip addresses information.", Name);
        }

        public IPInfoCommand(params string[] parms)
        {
            Keys = new List<string>();
            prop = string.Empty;
            // No arguments is valid and leaves prop empty, which Get treats as a request for the
            // full listing.
            if (parms == null || parms.Length == 0) return;
            if (parms.Length == 1)
            {
                this.prop = parms[0].Trim().ToUpper();
                // The & operators evaluate all seven comparisons, and the result is true only when
                // none matches. For example, " mask1" trims and upper-cases to "MASK1" and stays
                // valid, while "IP3" is flagged invalid.
                IsInvalid = string.Compare(prop, "IP1") != 0 &
                            string.Compare(prop, "MASK1") != 0 &
                            string.Compare(prop, "IP2") != 0 &
                            string.Compare(prop, "MASK2") != 0 &
                            string.Compare(prop, "GATEWAY") != 0 &
                            string.Compare(prop, "DNS") != 0 &
                            string.Compare(prop, "MAC") != 0;
            }
            else
            {
                // Two or more arguments are always invalid.
                IsInvalid = true;
            }
        }

        public IPInfoCommand() : this(null) { }

        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result)
        {
            // Any non-null value with a non-empty name becomes its ToString text under an empty
            // key; the name itself is never compared.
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
            // Both address objects must exist before any branch runs, because the full listing
            // reads IP and Mask from each; the last check uses | so both sides are evaluated.
            if (s == null || s.Mixer == null || s.Mixer.IpSettings == null ||
                s.Mixer.IpSettings.Address1 == null | s.Mixer.IpSettings.Address2 == null) return ret;

            if (string.Compare(this.prop, "IP1") == 0)
            {
                reply.Add(string.Empty, s.Mixer.IpSettings.Address1.IP);
            }
            else if (string.Compare(this.prop, "MASK1") == 0)
            {
                reply.Add(string.Empty, s.Mixer.IpSettings.Address1.Mask);
            }
            else if (string.Compare(this.prop, "IP2") == 0)
            {
                reply.Add(string.Empty, s.Mixer.IpSettings.Address2.IP);
            }
            else if (string.Compare(this.prop, "MASK2") == 0)
            {
                reply.Add(string.Empty, s.Mixer.IpSettings.Address2.Mask);
            }
            else if (string.Compare(this.prop, "GATEWAY") == 0)
            {
                reply.Add(string.Empty, s.Mixer.IpSettings.Gateway);
            }
            else if (string.Compare(this.prop, "DNS") == 0)
            {
                reply.Add(string.Empty, s.Mixer.IpSettings.DNS);
            }
            else if (string.Compare(this.prop, "MAC") == 0)
            {
                reply.Add(string.Empty, s.Mixer.IpSettings.MAC_applied);
            }
            else
            {
                // Reached when prop is empty; the seven keys are distinct, so none of the Add
                // calls collides.
                reply.Add("IP1", s.Mixer.IpSettings.Address1.IP);
                reply.Add("MASK1", s.Mixer.IpSettings.Address1.Mask);
                reply.Add("IP2", s.Mixer.IpSettings.Address2.IP);
                reply.Add("MASK2", s.Mixer.IpSettings.Address2.Mask);
                reply.Add("GATEWAY", s.Mixer.IpSettings.Gateway);
                reply.Add("DNS", s.Mixer.IpSettings.DNS);
                reply.Add("MAC", s.Mixer.IpSettings.MAC_applied);
            }
            ret = true;
            return ret;
        }

        public bool Set(SurfaceObserver s)
        {
            bool ret = false;
            if (s == null) return ret;

            // An exact match works here because the constructor already upper-cased prop; any
            // other field leaves the settings untouched and returns false.
            if (this.prop == "MAC")
            {
                s.Mixer.IpSettings.MAC_applied = this.Value;
                ret = true;
            }
            return ret;
        }

        public IEasyCommand Clone(params string[] parms)
        {
            // Runs the constructor's validation on the new arguments, then copies Action and Value
            // from this instance.
            IPInfoCommand newOne = new IPInfoCommand(parms);
            newOne.Action = this.Action;
            newOne.Value = this.Value;
            return newOne;
        }
    }
}
