/*
 * Wraps a TcpClient that connects when it is constructed and must then pass a token handshake.
 * ConnectAsync applies the socket options, writes the token as four bytes and waits for the server
 * to echo it back. If the echo does not match, the stream and client are released and the inner
 * client becomes null. After that, Connected reports false, Available reports 0 and GetStream
 * returns null.
 */
using OxygenProxy.Logger;
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Communication
{
    public class OxygenTcpOptions
    {
        /// <summary>
        /// Written as the four handshake bytes; the server's four-byte reply is compared with it.
        /// </summary>
        public int TokenKey { get; set; }
        public bool NoDelay { get; set; }
        public int ReceiveTimeout { get; set; }
        public int ReceiveBufferSize { get; set; }
        public int SendBufferSize { get; set; }
        public int SendTimeout { get; set; }
        /// <summary>
        /// Buffer sizes stay at zero here, which ConnectAsync reads as keeping the socket's
        /// defaults.
        /// </summary>
        public OxygenTcpOptions(int key, bool noDelay, int recvTimeout, int sendTimeout)
        {
            TokenKey = key;
            NoDelay = noDelay;
            ReceiveTimeout = recvTimeout;
            SendTimeout = sendTimeout;
        }
        /// <summary>
        /// A timeout of 0 on a TcpClient means it waits without limit.
        /// </summary>
        public OxygenTcpOptions(int key) : this(key, false, 0, 0) { }
    }

    public class OxygenTcpClient : IDisposable
    {
        private TcpClient client;

        public bool Connected
        {
            get
            {
                if (client == null) return false;
                return client.Connected;
            }
        }
        public int Available
        {
            get
            {
                if (client == null) return 0;
                return client.Available;
            }
        }

        public OxygenTcpClient(string ipAddress, int port)
        {
            // The TcpClient(string, int) constructor connects at once and throws on failure, so a
            // wrapper that was built is already connected before the handshake.
            client = new TcpClient(ipAddress, port);
        }

        public async Task<TcpClient> ConnectAsync()
        {
            Byte[] randomBytes = new Byte[sizeof(int)];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(randomBytes);
            // Masking with Int32.MaxValue clears the sign bit so the key is never negative. For
            // example, bytes that read as -5 give 2147483643.
            int key = BitConverter.ToInt32(randomBytes, 0) & Int32.MaxValue;

            return await ConnectAsync(new OxygenTcpOptions(key));
        }
        public async Task<TcpClient> ConnectAsync(OxygenTcpOptions options)
        {
            if (client == null) return null;
            bool result = false;
            NetworkStream stream;

            try
            {
                // Sizes are applied only when positive; zero keeps the socket's defaults.
                if (options.ReceiveBufferSize > 0) client.ReceiveBufferSize = options.ReceiveBufferSize;
                if (options.SendBufferSize > 0) client.SendBufferSize = options.SendBufferSize;
                client.ReceiveTimeout = options.ReceiveTimeout;
                client.SendTimeout = options.SendTimeout;
                client.NoDelay = options.NoDelay;

                int token = options.TokenKey;
                // BitConverter uses machine byte order, and the server side decodes the token with
                // BitConverter as well.
                Byte[] data = BitConverter.GetBytes(token);

                // Get a client stream for reading and writing. 
                stream = client.GetStream();

                // Send the token. 
                await stream.WriteAsync(data, 0, data.Length);

                // Read the First Batch of the Tcp Server response bytes. 
                int reply = 0;

                // Response
                if (stream.CanRead)
                {
                    // The token buffer is reused for the reply. The read races a delay equal to
                    // the stream's read timeout, which comes from the ReceiveTimeout set above. If
                    // the delay wins, reply stays 0 and the read is left pending.
                    Task<int> readTask = stream.ReadAsync(data, 0, data.Length);
                    Task delayTask = Task.Delay(stream.ReadTimeout);
                    Task task = await Task.WhenAny(readTask, delayTask);
                    if (task == readTask)
                    {
                        int bytes = await readTask;
                        // A read of fewer than four bytes leaves reply at 0.
                        if (bytes == sizeof(int)) reply = BitConverter.ToInt32(data, 0);
                    }
                }


                result = (reply == token);
            }
            catch (ArgumentNullException e) { throw e; }
            catch (SocketException e) { throw e; }

            // if connection failed, close and release
            if (result == false)
            {
                // On a mismatch the client is disposed and nulled, so the method returns null and
                // Connected turns false; callers can test either one.
                if (stream != null) stream.Close();
                if (client != null) client.Dispose();
                client = null;
            }

            return client;
        }

        public void Close()
        {
            try
            {
                if (client != null) client.Close();
            }
            catch (Exception e)
            {
                // Close and Dispose write exceptions to the console instead of passing them on.
                Console.WriteLine("Exception: {0}", e);
            }
        }

        public NetworkStream GetStream()
        {
            if (client == null) return null;
            return client.GetStream();
        }

        public void Dispose()
        {
            try
            {
                if (client != null) client.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: {0}", e);
            }
        }
    }

}
