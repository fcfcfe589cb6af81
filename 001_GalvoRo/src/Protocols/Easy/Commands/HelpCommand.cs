/*
 * Represents the HELP command of the Easy protocol. It takes no arguments, and any argument
 * supplied marks the instance invalid. When EasyClient.Process meets this type, it replies with
 * the protocol's help text instead of asking the subclass for a value.
 */
using System;
using System.ComponentModel;

namespace GalvoRo.Protocols.Easy.Commands
{
    /// <summary>
    /// Returns the easy commands list
    /// </summary>
    [Description("HELP [?]")]
    public class HelpCommand : IEasyCommand
    {
        #region Constructor
        public override string ToString()
        {
            return string.Format("{0} > returns the easy commands list.", this.Name);
        }
        #endregion
        public HelpCommand(params string[] parms)
        {
            // For example, "HELP X" yields one argument and sets IsInvalid, which makes
            // EasyClient.Process answer with an invalid-argument error.
            if(parms != null && parms.Length > 0)
            {
                IsInvalid = true;
            }
        }
        public HelpCommand():this(null){}
        #region IEasyCommand implementation
        public IEasyCommand Clone(params string[] parms)
        {
            // The clone copies Action and Value from this instance but not Command, and the new
            // arguments decide its validity.
            return new HelpCommand(parms) {Action = this.Action, Value = this.Value};
        }
        #endregion

        #region Public properties
        public string Name {get{return COMMAND;}}
        public string Command {get;set;}
        public EasyAction Action {get;set;}
        public bool IsInvalid {get; private set;} = false;      
        public string Value {get; set;}
        #endregion
        #region Private members
        private const string COMMAND = "HELP";       
        #endregion
    }
}
