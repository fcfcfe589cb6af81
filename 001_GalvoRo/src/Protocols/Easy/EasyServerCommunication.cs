/*
 * TCP server for the Easy protocol. Start opens a listener on all addresses and launches two
 * loops: one accepts sockets, and one periodically checks and ticks connected clients. Each
 * accepted socket gets a client object from CreateClient, which is stored in openSockets under its
 * remote endpoint text. The server then reads from that socket until it closes, parsing the bytes
 * into commands and handing them to the client's Process. Replies come back through
 * SendPacketAsync, which looks up the socket by the client's Guid. Dispose sets the flag that ends
 * both loops and releases every open client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GalvoRo.Helpers;

namespace GalvoRo.Protocols.Easy
{
    /// <summary>
    /// EasyServerCommunication 
    /// TCP server that accepts Easy clients and dispatches their commands
    /// </summary>
    public abstract class EasyServerCommunication : TaskManagerAsync, IEasyServer
    {
        #region Public properties
        /// <summary>
        /// Milliseconds the timer loop waits between passes, 500 by default; connection checks
        /// happen on a pass only after more than five seconds have elapsed.
        /// </summary>
        public int ReceiveDelay {get;set;} = 500;
        public Easy Protocol {get{return this.protocol;}}
        public string EndPoint {get {return this.listener?.ToString();}}
        #endregion
        #region Constructor
        /// <summary>
        /// Easy constructor
        /// </summary>
		public EasyServerCommunication()
        {
            this.Interval = 1;
            this.ThreadName = "EasyServerCommunication";
            this.protocol = new Easy();
            this.openSockets = new Dictionary<string, EasyServerCommunication.EasyTcpClient>();
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Disposes
        /// </summary>
        public override void Dispose()
        {
            // Guards against repeated disposal; setting the flag also stops the accept and timer
            // loops at their next check.
            if(this.disposed) 
                return;

            this.disposed = true;

            // Listener shutdown errors are ignored so the client cleanup below still runs.
            try
            {
                if(this.listener != null)
                {
                    if(this.listener.Server != null)
                        this.listener.Server.Close();

                    this.listener.Stop();
                }
            }catch
            {

            }
            // Keys are copied under the lock because DisposeClient removes entries from the
            // dictionary while it is being walked.
            List<string> remotes;
            lock(this.openSockets)
                remotes = new List<string>(this.openSockets.Keys);
            foreach(string remote in remotes)
                this.DisposeClient(remote);
            this.Stop();
        }

        /// <summary>
        /// Start process
        /// </summary> 
        /// <param name="o">Not used</param>   
        public override void Start(Object o)
        {    
            try
            {
                // Binds every local address on the port field. If binding fails, the error is
                // logged and neither background loop starts.
                this.listener = new TcpListener(IPAddress.Any, this.port);                           
                this.listener.Start();
            }
            catch(Exception e)
            {
                this.Log(ENUM_LogType.ERROR, "Error starting easy socket server: " + e.Message);
                return;
            }

            // The timer loop runs until disposal; an exception escaping it is logged once and the
            // loop does not restart.
            Task.Run(async () =>
            {
                try
                {
                    await TimerClients();
                }
                catch(Exception e)
                {
                    this.Log(ENUM_LogType.ERROR, "Error timers easy socket server: " + e.Message);
                }
                
            }).ConfigureAwait(false);

            // Accept loop: each pass waits for one connection and hands it off, so a slow client
            // never blocks new accepts.
            Task.Run(async () =>
            {
                while(!this.disposed)
                    await this.AcceptClient();
                
            }).ConfigureAwait(false);
            
        }

        /// <summary>
        /// Send packet 
        /// </summary>     
        public async Task SendPacketAsync(IEasyClient client, string message)
        {
            // Missing inputs or an empty message end the call quietly without a send.
            if(client == null) return;
            if(this.openSockets == null) return;
            if(this.protocol == null) return;
            if(string.IsNullOrWhiteSpace(message)) return;
            
            try
            {     
                // A client whose socket was already removed gets nothing sent, and no error is
                // raised.
                if(this.openSockets.ContainsKey(client.Guid))
                {      
                    NetworkStream s = this.openSockets[client.Guid].TcpClient?.GetStream() ;
                    if(s == null) return;

                    // The protocol turns the text into the wire bytes; a null packet is not
                    // written.
                    byte[] packet = this.protocol.GetMessage(message);
                    if(packet != null)
                        await s.WriteAsync(packet, 0, packet.Length);

                    packet = null;
                }
            }
            catch(Exception e)
            {
                this.Log(ENUM_LogType.ERROR, "OxygenEasyServerCommunication error: " +e.Message+ ". Command: " +message);
            } 
        }
        #endregion
        #region Abstract methods

        protected abstract void Log(ENUM_LogType log, string message);
        protected abstract IEasyClient CreateClient();

        #endregion
        #region Protected methods

        /// <summary>
        /// Waits for one more connection each time the base class invokes this hook, unless the
        /// server is disposed.
        /// </summary>
        protected override async Task ExecuteDoWork()
        {
            if(this.disposed) return;
            await this.AcceptClient();
        }
        #endregion
        #region Private members

        private TcpListener listener;
        /// <summary>
        /// Default listening port, used by Start.
        /// </summary>
        private int port = 93;
        /// <summary>
        /// Size of the per-connection read buffer, and the most bytes parsed from a single read.
        /// </summary>
        private const int BUFFER_SIZE = 8192;

        private Dictionary<string, EasyServerCommunication.EasyTcpClient> openSockets;
        private bool disposed = false;
        private Protocols.Easy.Easy protocol = null;
        #endregion

        #region Private classes
        /// <summary>
        /// Pairs a protocol client with its socket so both can be ticked and released together.
        /// </summary>
        private class EasyTcpClient
        {
            public IEasyClient Easy { get; set;}
			public TcpClient TcpClient { get; set; }
            public EasyTcpClient(IEasyClient e, TcpClient c)
            {
                this.Easy = e;
                this.TcpClient = c;
            }     
            public void Timer()
            {
                // Exceptions from the client's timer work are swallowed so one client cannot stop
                // the timer pass for the others.
                try
                {
                    if(this.Easy != null)
                        this.Easy.Timer();
                }
                catch
                {
                    
                }
            }
            
            /// <summary>
            /// Only checks that the client object is still present. After Dispose clears it, this
            /// returns false, and the timer loop then removes the entry.
            /// </summary>
            public bool IsConnected()
            {
                bool connected = false;

                try
                {
                    if(!this.CheckEasyClient())
                        return connected;

                    connected = true;
                }
                catch 
                {
                    connected = false;
                }

                return connected;
            }

            /// <summary>
            /// Releases the client object and the socket, then clears both references so later
            /// checks treat the entry as gone.
            /// </summary>
            public void Dispose()
            {
                if(Easy != null)
                    Easy.Dispose();
                this.Easy = null; 

                if(this.TcpClient != null)
                    this.TcpClient.Dispose();
                this.TcpClient = null; 
            }
            private bool CheckEasyClient()
            {
                return this.Easy != null;

            }
            private bool CheckTcpClient()
            {
                bool checked_ = false;
                if(this.TcpClient == null || !this.TcpClient.Connected)
                    return checked_;
                if(this.TcpClient.Client == null || !this.TcpClient.Client.Connected)
                    return checked_;

                // Looks up the operating system's TCP table for the entry with this socket's local
                // and remote endpoints, and reports true only if that entry is Established.
                TcpConnectionInformation[] tcpConnections = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections().Where(x => x.LocalEndPoint.Equals(this.TcpClient.Client.LocalEndPoint) && x.RemoteEndPoint.Equals(this.TcpClient.Client.RemoteEndPoint)).ToArray();
                if (tcpConnections == null || tcpConnections.Length == 0)
                    return checked_;

                checked_ = (tcpConnections[0].State == TcpState.Established);
                tcpConnections = null;

                return checked_;
            }
        }
        #endregion

        #region receive methods

        /// <summary>
        /// Check open connections
        /// </summary>
        private void CheckOpenedConnections()
        {            
            try
            {
                // No open sockets means there is nothing to compare, so the TCP table is not
                // fetched.
                if(!openSockets.Any())
                    return;

                TcpConnectionInformation[] tcpConnections = NetworkHelper.GetActiveTcpConnections();

                if(tcpConnections == null)
                    return;

                List<string> conns = new List<string>(this.openSockets.Keys);
                foreach(string remote in conns)
                {
                    // A socket is kept only when the system's active connections contain its exact
                    // endpoint pair in the Established state. Any other state, or no match at all,
                    // disposes it.
                    var connection = tcpConnections.Where(x => x.LocalEndPoint.Equals(openSockets[remote].TcpClient?.Client?.LocalEndPoint) && x.RemoteEndPoint.Equals(openSockets[remote].TcpClient?.Client?.RemoteEndPoint)).ToArray();

                    if(!(connection != null && connection.Length > 0 && connection[0].State == TcpState.Established))
                    {
                        DisposeClient(remote);
                    }
                }
                
            }
            catch(Exception e)
            {
                this.Log(ENUM_LogType.ERROR, "Error CheckOpenedConnections: " +e.Message);
            }
        }
        private async Task TimerClients()
        {
            // Connection checks are throttled: with the default 500 ms delay, roughly every
            // eleventh pass runs CheckOpenedConnections.
            DateTime dLastCheckConnectionDateTime = DateTime.UtcNow;    
            while (!this.disposed)
            {
                await Task.Delay(this.ReceiveDelay);

                if(DateTime.UtcNow.Subtract(dLastCheckConnectionDateTime).TotalSeconds > 5.0)
                {
                    this.CheckOpenedConnections();
                    dLastCheckConnectionDateTime = DateTime.UtcNow;
                }

                try
                {
                    if(this.openSockets.Count <= 0)
                        continue;

                    // Iterates over a snapshot, because TimerClient may dispose and remove
                    // entries.
                    List<string> remotes;
                    lock(this.openSockets)
                        remotes = new List<string>(this.openSockets.Keys);
                    foreach (string remote in remotes)
                        this.TimerClient(remote);
                }
                catch(Exception e)
                {
                    this.Log(ENUM_LogType.ERROR, "Error TimerClients: " +e.Message);
                }
                
            }
        }
        /// <summary>
        /// Manage Client
        /// </summary>
        /// <param name="remote">Remote adrress</param>
        private void DisposeClient(string remote)
        {
            // Quick exit before taking the lock for remotes that are already gone.
            if(!this.openSockets.ContainsKey(remote))
                return;

            EasyServerCommunication.EasyTcpClient oetc = null;
            // Waits at most one second for the lock. The same thread may already hold it, as when
            // ProcessTcpClientAsync replaces an entry, and Monitor lets it re-enter. If the lock
            // is not obtained, the entry stays in place.
            if(Monitor.TryEnter(this.openSockets, 1000))
            {
                if(this.openSockets.TryGetValue(remote, out oetc))
                    this.openSockets.Remove(remote);
                Monitor.Exit(this.openSockets);
            }

            try
            {     
                // Disposal happens outside the lock so closing the socket does not hold up other
                // users of the dictionary.
                if(oetc != null)
                    oetc.Dispose();            
                
                oetc = null;

                this.Log(ENUM_LogType.INFO, "Easy connection " + remote + " has been removed.");
            }
            catch(Exception e)
            {
                this.Log(ENUM_LogType.ERROR, string.Format("Failed to remote easy connection: {0}", e));
            }      
        }
        private void TimerClient(string remote)
        {       
            try
            {  
                // The entry can vanish between the snapshot and this call, so its presence is
                // checked again.
                if(!this.openSockets.ContainsKey(remote))
                    return;

                if(!this.openSockets[remote].IsConnected())
                    this.DisposeClient(remote);
                else
                    this.openSockets[remote].Timer();
            }
            catch(Exception e)
            {
                this.Log(ENUM_LogType.ERROR, string.Format("Failed to timer easy connection: {0}", e));
            }      
        }
        private async Task AcceptClient()
        {
            // Before Start succeeds there is no listener, so the accept loop just spins without
            // accepting.
            if(this.listener == null) return;

            try
            {
                TcpClient tcpClient = await this.listener.AcceptTcpClientAsync();  
                // Each connection is served on its own task, and the accept loop immediately waits
                // for the next socket.
                _ = Task.Run(() => this.ProcessTcpClientAsync(tcpClient));

            }catch (Exception e)
            {
                this.Log(ENUM_LogType.ERROR, "Error accepting incoming WebSocket connection: " + e.Message);
            }
        }
        private async Task ProcessTcpClientAsync(TcpClient tcpClient)
        {
            if(tcpClient == null) return;
            if(tcpClient.Client == null) return;

            EndPoint ep = tcpClient.Client.RemoteEndPoint;
            string remote = ep?.ToString();
            
            try
            {   
                if(disposed) 
                    return;

                this.Log(ENUM_LogType.INFO, "Easy connection opened from " + remote + ".");
                IEasyClient easy = this.CreateClient();
                if(easy == null)
                {
                    this.Log(ENUM_LogType.ERROR, "Easy connection failed to create easy client from " +remote+ ".");
                    return;
                }
                // These links let the client route replies back through SendPacketAsync to this
                // socket.
                easy.Guid = remote;
                easy.Parent = this;

                EasyServerCommunication.EasyTcpClient eTcp = new EasyServerCommunication.EasyTcpClient(easy, tcpClient);

                // A reconnect from the same endpoint text replaces the old entry: the old client
                // is disposed and removed, then the new one is stored under the same key.
                lock(this.openSockets)
                {
                    if(!this.openSockets.ContainsKey(remote))
                        this.openSockets.Add(remote, eTcp);
                    else
                    {
                        this.DisposeClient(remote);                    
                        this.openSockets[remote] = eTcp;
                    }
                }
                
                this.Log(ENUM_LogType.DEBUG, "Easy response sent. Stream ready.");

                // Runs until the peer closes, a close command arrives or an error is thrown.
                await ManageSocketRequests(eTcp);

                this.Log(ENUM_LogType.INFO, "Easy connection " + remote + " closed gracefully");
            }
            catch (ObjectDisposedException )
            {
                this.Log(ENUM_LogType.INFO, "Easy connection " + remote + " closed forcefully");
            }
            catch (NullReferenceException )
            {
                this.Log(ENUM_LogType.INFO, "Easy connection " + remote + " closed forcefully");
            }
            catch(IOException )
            {  
                this.Log(ENUM_LogType.INFO, "Easy connection " + remote + " closed forcefully");
            }
            catch (Exception e)
            {
                this.Log(ENUM_LogType.ERROR, "Easy connection " + remote + " exception: " + e.Message);
            }
            finally
            {
                // Cleanup runs on every exit path: the entry is removed, then the raw socket is
                // closed even if the entry was already replaced or removed.
                this.DisposeClient(remote);   
                try
                {
                    if(tcpClient != null)
                    {
                        if(tcpClient.Client != null)
                        {
                            tcpClient.Client.Close();
                        }
                        tcpClient.Close();
                    }
                }
                catch(Exception e)
                {
                    this.Log(ENUM_LogType.ERROR, string.Format("Failed to close easy connection: {0}", e));                    
                }                  
            }
        }
        /// <summary>
        /// Manage read request
        /// </summary>
        /// <param name="eTcp">Client connection</param>
        private async Task ManageSocketRequests(EasyServerCommunication.EasyTcpClient eTcp)
        {
            // One buffer is reused for every read on this connection.
            byte[] buffer = new byte[EasyServerCommunication.BUFFER_SIZE];

            while(true)
            {  
                if(eTcp == null || eTcp.TcpClient == null || !eTcp.TcpClient.Connected)
                {
                    break;
                }
                if(this.protocol == null)
                { 
                    break;
                }

                // Yields for a millisecond on each pass before the next read.
                await Task.Delay(1);
                    
                NetworkStream stream = eTcp?.TcpClient?.GetStream();
                if(stream == null)
                {                    
                    break; 
                }

                // A read returns as soon as any bytes arrive, up to the buffer size. The parser
                // receives len so it only uses the bytes just read.
                int len = await stream.ReadAsync(buffer, 0, EasyServerCommunication.BUFFER_SIZE);
                // Zero bytes means the peer closed its side, which ends the loop.
                if (len <= 0)
                    break;

                if(len > EasyServerCommunication.BUFFER_SIZE)
                {
                    this.Log(ENUM_LogType.INFO, string.Format("EasyServerCommunication client socket is closing: buffer {0} oversize ({1}).", len, EasyServerCommunication.BUFFER_SIZE));
                    eTcp.TcpClient.Close();
                    break;
                }

                byte[] data = buffer;
                    
                List<IEasyCommand> cmds = null;

                try
                {   
                    // Parsing is done by the protocol object; a failure logs the buffer as hex and
                    // the connection keeps reading.
                    cmds = this.protocol.GetCommands(data, len);
                }
                catch(Exception e)
                {
                    this.Log(ENUM_LogType.ERROR, "EasyServerCommunication error: " +e.Message+ ". Command: " +BitConverter.ToString(data));
                    continue;
                }  

                if(cmds == null)
                    continue;

                // Replies are sent while Process runs; afterwards the client's ClosePending
                // decides whether this connection ends.
                await eTcp.Easy.Process(cmds);
                if(eTcp.Easy.ClosePending)
                {
                    this.Log(ENUM_LogType.INFO, "EasyServerCommunication client socket is closing: command received.");
                    eTcp.TcpClient.Close();
                    break;
                }
                
                cmds = null;        
                
            }
        }
        #endregion
    }    
}
