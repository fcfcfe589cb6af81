/*
 * Connects Easy-protocol clients to the mixer. The server's CreateClient builds a new
 * OxygenEasyClient on each call and passes every one the same surface observer and mixer property
 * map. Subscribe commands register each known key with that client's own PropertyChangedManager.
 * When the manager raises PropertyChangedMessage, matching packets are formatted through the
 * subscribing command and sent back through Parent. Set and Get commands go straight to the
 * surface observer, and Unsubscribe removes keys from the manager.
 */
using GalvoRo.Protocols.Easy;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Communication
{
    internal class OxygenEasyClient : EasyClient
    {
        /// <summary>
        /// Belongs to this client alone. It is null after Dispose, and then Timer, Subscribe and
        /// Unsubscribe do nothing.
        /// </summary>
        PropertyChangedManager manager = null;
        IMixerPropertyInstance propsMixer = null;
        /// <summary>
        /// Dispose sets this before tearing the manager down, so a change notification that arrives
        /// during teardown returns without sending.
        /// </summary>
        bool disposing = false;
        SurfaceObserver surface = null;
        public OxygenEasyClient(SurfaceObserver s, IMixerPropertyInstance mInstance) : base()
        {
            surface = s;
            propsMixer = mInstance;
            InitializeManager();
        }

        public override void Timer()
        {
            if (manager == null) return;

            manager.Timer();
        }

        public override void Dispose()
        {
            disposing = true;
            DeInitializeManager();
        }

        protected override bool ExecuteUnsubscribe(IEasyCommand command)
        {
            var cmd = command as IEasyMixerCommand;
            if (cmd == null) return false;
            if (manager == null) return false;

            // Keys that were never added are passed to Remove as well. The result is true whenever
            // both the command and the manager exist.
            foreach (var key in cmd.Keys) manager.Remove(key);
            return true;
        }

        protected override bool ExecuteSubscribe(IEasyCommand command)
        {
            var cmd = command as IEasyMixerCommand;
            if (cmd == null) return false;
            if (manager == null) return false;

            foreach (var key in cmd.Keys)
            {
                // Keys missing from the mixer map, or with no property info, are skipped without
                // notice. A subscribe whose keys are all unknown still reports success.
                if (!propsMixer.ContainsKey(key)) continue;
                var pi = propsMixer.Get(key);
                if (pi == null) continue;

                manager.Add(key, key, pi.Instance, pi.Property);
            }

            return true;
        }

        protected override bool ExecuteSet(IEasyCommand command)
        {
            var cmd = command as IEasyMixerCommand;
            if (cmd == null) return false;
            if (surface == null) return false;

            return cmd.Set(surface);
        }

        protected override bool ExecuteGet(IEasyCommand command, out Dictionary<string, string> value)
        {
            // This is assigned before the checks, so every early false return hands back an empty
            // dictionary rather than null.
            value = new Dictionary<string, string>();

            var cmd = command as IEasyMixerCommand;
            if (cmd == null) return false;
            if (surface == null) return false;

            return cmd.Get(surface, out value);
        }

        protected override bool IsValidCommand(IEasyCommand command)
        {
            var cmd = command as IEasyMixerCommand;
            if (cmd == null) return false;
            if (surface == null) return false;

            // Besides non-mixer commands and a missing surface, a command with a null or empty key
            // list is rejected.
            if (cmd.Keys == null || cmd.Keys.Count <= 0) return false;
            return true;
        }

        protected override bool IsClosePending(List<IEasyCommand> cmds)
        {
            bool close = false;

            try
            {
                // The |= operator keeps scanning after a match, so any IQuitMixerCommand in the
                // batch makes the result true. A null list throws here, is logged, and gives
                // false.
                foreach (var c in cmds) close |= c is IQuitMixerCommand;
            }
            catch (System.Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"OxygenEasyServerCommunication error: {ex.Message}");
            }

            return close;
        }

        protected override void Log(GalvoRo.ENUM_LogType log, string message, bool persistent)
        {
            EngineLogger.AddLog(log, message, persistent);
        }



        private void InitializeManager()
        {
            // Any earlier manager is detached and disposed first so its events stop reaching this
            // client.
            if (manager != null) DeInitializeManager();

            manager = new PropertyChangedManager();
            manager.PropertyChangedMessage += Manager_PropertyChangedMessage;
        }

        private void DeInitializeManager()
        {
            if (manager == null) return;

            // Unhooking before Dispose keeps the disposed manager from calling back into this
            // client.
            manager.PropertyChangedMessage -= Manager_PropertyChangedMessage;

            manager.Dispose();
            manager = null;
        }

        private void Manager_PropertyChangedMessage(object sender, ProxyMessage message)
        {
            if (disposing) return;
            if (message == null || message.Body == null) return;
            if (Subscribed == null) return;
            if (Parent == null) return;

            try
            {
                foreach (var s in Subscribed)
                {
                    // Disposal and Parent are checked again inside both loops, so a Dispose or a
                    // cleared Parent stops sending partway through a message.
                    if (disposing) break;
                    if (Parent == null) break;

                    var subscribeCommand = s as IEasyMixerCommand;
                    // Only SUBSCRIBE commands that have keys receive updates; other entries in
                    // Subscribed are ignored.
                    if (subscribeCommand == null || subscribeCommand.Keys == null || subscribeCommand.Action != EasyAction.SUBSCRIBE) continue;

                    for (int i = 0; i < message.Body.Count; ++i)
                    {
                        if (disposing) break;
                        if (Parent == null) break;

                        var packet = message.Body[i];
                        if (packet == null) continue;

                        if (!subscribeCommand.Keys.Contains(packet.Command)) continue;

                        // If the command cannot format a packet, that packet is skipped and the
                        // next packet in the body is tried.
                        if (!subscribeCommand.TryFormatValue(packet.Command, packet.Value, out KeyValuePair<string, string> reply)) continue;


                        // The reply carries a single key/value pair. A null Protocol gives a null
                        // answer, which the next check drops.
                        var answer = Parent.Protocol?.GetReplyMessage(subscribeCommand.Command, new Dictionary<string, string>
                        {
                            { reply.Key, reply.Value }
                        });

                        if (string.IsNullOrEmpty(answer)) continue;

                        this.Parent.SendPacketAsync(this, answer);

                        // The loop stops at the first packet sent, so each subscription gets at
                        // most one reply per message. For example, with a body of [A, B] and both
                        // keys held by one command, only A is sent.
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"OxygenEasyServerCommunication property changed error: {ex.Message}");
            }
        }
    }





    public class OxygenEasyServerCommunication : EasyServerCommunication
    {
        IMixerPropertyInstance propsMixer = null;

        SurfaceObserver surface = null;
        public OxygenEasyServerCommunication(SurfaceObserver s, IMixerPropertyInstance mInstance) : base()
        {
            surface = s;
            propsMixer = mInstance;
            ReceiveDelay = 1;
        }

        protected override void Log(GalvoRo.ENUM_LogType log, string message)
        {
            EngineLogger.AddLog(log, message);
        }

        /// <summary>
        /// Every client built here shares this server's surface and property map, but each one gets
        /// its own PropertyChangedManager.
        /// </summary>
        protected override IEasyClient CreateClient()
        {
            return new OxygenEasyClient(surface, propsMixer);
        }
    }
}
