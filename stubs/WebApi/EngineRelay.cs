// Stand-in for the web API server's link to the engine (the server itself is not part of this project).
// It speaks to the engine's OxygenProxy (005_OxygenProxy/src/OxygenProxy.cs) the way that class expects:
// UTF-16 JSON ProxyMessages over UDP, received on port 25002 and sent to the engine's port 25003.
// A Get is answered by the engine with the same message (same Id) carrying the values; a Set is not
// answered, and a message holding a key the engine does not know is not answered either.
using Newtonsoft.Json;
using OxygenProxy;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WebApi
{
    public class EngineRelay : IDisposable
    {
        #region Fields

        private readonly UdpClient udp;
        private readonly IPEndPoint engineEndPoint;
        private readonly ConcurrentDictionary<string, TaskCompletionSource<ProxyMessage>> pending = new ConcurrentDictionary<string, TaskCompletionSource<ProxyMessage>>();
        private readonly Thread receiver;
        private volatile bool disposed;

        #endregion

        #region Constructor

        /// <summary>
        /// Binds local (the engine sends to it, 25002) and sends to engine (the engine binds it, 25003).
        /// </summary>
        public EngineRelay(IPEndPoint local, IPEndPoint engine, int timeoutMsec)
        {
            this.engineEndPoint = engine;
            this.TimeoutMsec = timeoutMsec;
            this.udp = new UdpClient(local);
            this.receiver = new Thread(this.Receive) { IsBackground = true, Name = "EngineRelay" };
            this.receiver.Start();
        }

        #endregion

        #region Properties

        public int TimeoutMsec { get; set; }

        #endregion

        #region Public

        /// <summary>
        /// Reads one property of the engine by key; false when the engine does not answer (unknown key,
        /// property not readable, engine not running).
        /// </summary>
        public bool TryGet(string key, out object value)
        {
            value = null;
            ProxyMessage request = new ProxyMessage(Guid.NewGuid().ToString(), ProxyCommand.Get);
            request.Body.Add(new ProxyBody(key, null));

            ProxyMessage reply = this.Request(request, true);
            if (reply == null || reply.Body == null || reply.Body.Count == 0)
                return false;

            value = reply.Body[0].Value;
            return true;
        }

        /// <summary>
        /// Writes one property of the engine by key; the engine gives no answer to a Set.
        /// </summary>
        public void Set(string key, object value)
        {
            ProxyMessage request = new ProxyMessage(Guid.NewGuid().ToString(), ProxyCommand.Set);
            request.Body.Add(new ProxyBody(key, value));
            this.Request(request, false);
        }

        public void Dispose()
        {
            this.disposed = true;
            try { this.udp.Close(); } catch { }
        }

        #endregion

        #region Private

        private ProxyMessage Request(ProxyMessage request, bool waitReply)
        {
            TaskCompletionSource<ProxyMessage> tcs = null;
            if (waitReply)
            {
                tcs = new TaskCompletionSource<ProxyMessage>();
                this.pending[request.Id] = tcs;
            }

            try
            {
                // ProxyBody.Equals compares with its Value, which the loop check would take for a loop.
                byte[] data = Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(request, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Serialize }));
                this.udp.Send(data, data.Length, this.engineEndPoint);

                if (!waitReply)
                    return null;

                return tcs.Task.Wait(this.TimeoutMsec) ? tcs.Task.Result : null;
            }
            finally
            {
                if (waitReply)
                    this.pending.TryRemove(request.Id, out tcs);
            }
        }

        private void Receive()
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (!this.disposed)
            {
                ProxyMessage message;
                try
                {
                    byte[] data = this.udp.Receive(ref from);
                    message = JsonConvert.DeserializeObject<ProxyMessage>(Encoding.Unicode.GetString(data), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (JsonException ex)
                {
                    Console.WriteLine("Unreadable message from the engine: " + ex.Message);
                    continue;
                }

                if (message == null || string.IsNullOrEmpty(message.Id))
                    continue;

                // Messages with other ids are the engine's change notifications, which no route uses.
                TaskCompletionSource<ProxyMessage> tcs;
                if (this.pending.TryGetValue(message.Id, out tcs))
                    tcs.TrySetResult(message);
            }
        }

        #endregion
    }
}
