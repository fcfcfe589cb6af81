/*
 * Handles QUIT, the command that ends a session. It accepts no arguments, always answers Get with
 * "Bye" and always refuses Set. Besides IEasyMixerCommand it implements IQuitMixerCommand, and
 * Keys stays empty.
 */
namespace OxygenEngine.Plugins.Communication
{
    using GalvoRo.Protocols.Easy;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [Description("QUIT [?]")]
    public class QuitCommand : IEasyMixerCommand, IQuitMixerCommand
    {
        public string Name
        {
            get { return "QUIT"; }
        }

        public string Command { get; set; }

        public EasyAction Action { get; set; }

        public List<string> Keys { get; }

        public bool IsInvalid { get; private set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return string.Format("{0} > close the connection to the mixer.", Name);
        }

        public QuitCommand(params string[] parms)
        {
            Keys = new List<string>();
            // Null or empty arguments keep the command valid; any argument marks it invalid.
            if (parms != null && parms.Length != 0)
            {
                IsInvalid = true;
            }
        }

        public QuitCommand() : this(null) { }

        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result)
        {
            // There is nothing to format, so success is reported with an empty pair.
            result = new KeyValuePair<string, string>();
            return true;
        }

        public bool Get(SurfaceObserver s, out Dictionary<string, string> reply)
        {
            reply = new Dictionary<string, string>();
            // The fixed reply reads no mixer state, so it works even when s is null.
            reply.Add(string.Empty, "Bye");
            return true;
        }

        public bool Set(SurfaceObserver s)
        {
            // There is nothing to write, so Set always reports failure.
            return false;
        }

        public IEasyCommand Clone(params string[] parms)
        {
            QuitCommand newOne = new QuitCommand(parms);
            newOne.Action = this.Action;
            newOne.Value = this.Value;
            return newOne;
        }
    }
}
