/*
 * Base class for one connected Easy client. Process runs each parsed command: subscribe,
 * unsubscribe and set requests go to the subclass's Execute* hooks, and the subscription list is
 * kept in step with their results. When a request succeeds, a reply built from ExecuteGet, or the
 * help text, is sent through Parent. A failure sends the matching protocol error message instead.
 * After a batch, IsClosePending decides whether the server should close the socket. Parent must be
 * set before Process, or Process does nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using GalvoRo.Protocols.Easy.Commands;
using System.Linq;

namespace GalvoRo.Protocols.Easy
{
    /// <summary>
    /// EasyClient 
    /// Defines the virtual methods to subscribe and do actions in to/from an Easy Server protocol
    /// </summary>
    public abstract class EasyClient : IEasyClient
    {        

        #region Constructor
        /// <summary>
        /// Easy Client constructor
        /// </summary>
		public EasyClient()
        {
            // Holds the commands accepted by Subscribe; Process adds and removes entries, and
            // Subscribed exposes the list read-only.
            this.subscribed = new List<IEasyCommand>();
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Timer
        /// Override this method to implement timer tasks
        /// </summary>
        public virtual void Timer()
        {

        }
        /// <summary>
        /// Disposes
        /// </summary>
        public virtual void Dispose()
        {
            
        }
        /// <summary>
        /// Start Async process
        /// </summary> 
        /// <param name="cmds">Command list to be processed</param>
        /// 
        public async Task Process(List<IEasyCommand> cmds)
        {   
            // Replies travel through Parent, so without it there is nowhere to send anything.
            if(this.Parent == null) return;
            // A null or empty batch gets a single unknown-command error and no per-command
            // processing.
            if(cmds == null || cmds.Count <= 0)
            {
                await this.Parent.SendPacketAsync(this, this.Parent.Protocol?.GetErrorMessage(EasyCodes.UnknownCommandError));
                return;
            }
            foreach(IEasyCommand cmd in cmds)
            {
                // Invalid entries each get an invalid-argument error, and the rest of the batch
                // still runs.
                if(cmd == null || cmd.IsInvalid)
                {
                    await this.Parent.SendPacketAsync(this, this.Parent.Protocol?.GetErrorMessage(EasyCodes.InvalidArgumentError));
                    continue;
                }

                this.Log(ENUM_LogType.INFO, "EasyServer. Received command: " +cmd.Command+ ".", true);

                try{
                    // ClosePending is only assigned at the end of Process, so here it reflects an
                    // earlier batch that asked to close.
                    if(this.ClosePending) break;

                    string reply = string.Empty;
                    if(cmd.Action == EasyAction.Subscribe)
                    {
                        // The duplicate check compares the trimmed command with stored commands
                        // case-insensitively; a command is added only when it is new, valid and
                        // ExecuteSubscribe succeeds.
                        if(this.subscribed.Exists(x=>string.Compare(x.Command, cmd.Command.Trim(),true) == 0))
                            reply = this.Parent.Protocol?.GetErrorMessage(EasyCodes.SubscribeAlreadyExistsError, cmd.Command);
                        else if(!this.IsValidCommand(cmd))
                            reply = this.Parent.Protocol?.GetErrorMessage(EasyCodes.SubscribeError, cmd.Command);
                        else
                        {
                            if(!this.ExecuteSubscribe(cmd))
                                reply = this.Parent.Protocol?.GetErrorMessage(EasyCodes.SubscribeError, cmd.Command);
                            else
                                this.subscribed.Add(cmd);
                        }
                    }
                    else if(cmd.Action == EasyAction.Unsubscribe)
                    {
                        // Strips spaces and leading or trailing dashes. For example, " -TEMP "
                        // becomes "TEMP", which matches a stored "+TEMP" or "temp" once '+' is
                        // removed and case is ignored.
                        string unsubscribe = cmd.Command.Trim().Trim('-').Trim();
                        if(!this.subscribed.Exists(x=>string.Compare(x.Command.Replace("+","").Trim(), unsubscribe, true) == 0))
                            reply = this.Parent.Protocol?.GetErrorMessage(EasyCodes.UnsubscribeError, cmd.Command);
                        else
                        {
                            if(!this.ExecuteUnsubscribe(cmd))
                                reply = this.Parent.Protocol?.GetErrorMessage(EasyCodes.UnsubscribeError, cmd.Command);
                            else
                                this.subscribed.RemoveAll(x=>string.Compare(x.Command.Replace("+","").Trim(), unsubscribe, true) == 0);
                        }
                    }
                    else if(cmd.Action == EasyAction.Set)
                    {              
                        if(!this.ExecuteSet(cmd))
                            reply = this.Parent.Protocol?.GetErrorMessage(EasyCodes.SetError, cmd.Command);
                    }
                     
                    // An empty reply means no error so far; successful subscribe, unsubscribe and
                    // set commands still get the current value as their answer.
                    if(string.IsNullOrEmpty(reply))
                    {
                        await Task.Delay(10);

                        // Help needs no subclass data; every other command is answered through
                        // ExecuteGet.
                        if(cmd is HelpCommand)
                            reply = Easy.Help;
                        else
                        {
                            reply = GetReplyFromCommand(cmd);
                        }
                    }

                    // A null or blank reply, as when Protocol is null, is silently dropped by
                    // SendPacketAsync.
                    await this.Parent.SendPacketAsync(this, reply);
                }
                catch(Exception e)
                {
                    // An exception from a hook only skips this command; the client gets a process
                    // error carrying the exception message.
                    this.Log(ENUM_LogType.ERROR, "OxygenEasyServerCommunication error: " +e.Message+ ". Command: " +cmd.Name, false);
                    await this.Parent.SendPacketAsync(this, this.Parent.Protocol?.GetErrorMessage(EasyCodes.ProcessCommandError, e.Message));
                    continue;
                }
            }

            // Evaluated over the whole batch; the server closes the socket when this is true after
            // Process returns.
            this.ClosePending = this.IsClosePending(cmds);
        }
        #endregion
        #region Abstract methods

        protected abstract bool ExecuteUnsubscribe(IEasyCommand cmd);
        protected abstract bool ExecuteSubscribe(IEasyCommand cmd);
        protected abstract bool ExecuteSet(IEasyCommand cmd);
        protected abstract bool ExecuteGet(IEasyCommand cmd, out Dictionary<string,string> value);
        protected abstract bool IsValidCommand(IEasyCommand cmd);
        protected abstract bool IsClosePending(List<IEasyCommand> cmds);
        protected abstract void Log(ENUM_LogType log, string message, bool persistent); 


        #endregion
        #region Public properties
        /// <summary>
        /// Set by the server to the remote endpoint text, which is also the key SendPacketAsync
        /// uses to find the socket.
        /// </summary>
        public string Guid {get;set;}
        public bool ClosePending {get;private set;}
        public IEnumerable<IEasyCommand> Subscribed {get{return this.subscribed;}}
        public IEasyServer Parent {get; set;}
        #endregion
        #region Private members
        private List<IEasyCommand> subscribed = null;
        #endregion
        /// <summary>
        /// Builds the answer to a get: an invalid-argument error for null or invalid commands, a
        /// get error when ExecuteGet fails, or otherwise the protocol's reply message built from
        /// the command and the name/value pairs ExecuteGet filled.
        /// </summary>
        protected virtual string GetReplyFromCommand(IEasyCommand cmd)
        {
            string reply = string.Empty;

            if(cmd == null || cmd.IsInvalid)
            {
                reply = this.Parent.Protocol?.GetErrorMessage(EasyCodes.InvalidArgumentError);
            }
            else
            {   
                Dictionary<string, string> resultparm = new Dictionary<string, string>();
                // ExecuteGet replaces resultparm through its out parameter, so the dictionary
                // created above is only a default.
                if(!this.ExecuteGet(cmd, out resultparm))
                    reply = this.Parent.Protocol?.GetErrorMessage(EasyCodes.GetError, cmd.Command);
                else
                {                
                    reply = this.Parent.Protocol?.GetReplyMessage(cmd.Command, resultparm);              
                }
                
            }

            return reply;
        }
    }
}
