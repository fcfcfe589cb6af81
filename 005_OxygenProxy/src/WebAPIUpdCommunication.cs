/*
 * UDP link to a web API endpoint. A TaskManager loop polls the socket and queues each received
 * packet as a UTF-16 string in InputQueue, while Send writes strings to webApiEndpoint. The socket
 * is bound in the constructor, and sends are dropped until Start sets Started and again after
 * Dispose clears it.
 */
using GalvoRo;
using OxygenProxy.Logger;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections.Concurrent;
using System.Threading;

namespace OxygenProxy
{
	public class WebAPIUpdCommunication : TaskManager
	{
		private IPEndPoint webApiEndpoint;
		private IPEndPoint localEndpoint;
		private UdpClient udp;

		public bool Started { get; private set; }
		public ConcurrentQueue<string> InputQueue { get; private set; }

		private object instanceLock = new object();

		/// <summary>
		/// MaxValue keeps the delay check in ExecuteDoWork inactive until this field is set to a
		/// real time.
		/// </summary>
		private DateTime lastReceivedSurfaceCommand = DateTime.MaxValue;
		private DateTime lastSentCommand = DateTime.MinValue; 

		public WebAPIUpdCommunication(IPEndPoint webApi, IPEndPoint local)
		{
			webApiEndpoint = webApi;
			localEndpoint = local;
			InputQueue = new ConcurrentQueue<string>();

			InitUdpClient();
			
			// Interval and ThreadName configure the TaskManager loop that calls ExecuteDoWork.
			Interval = 17;
			ThreadName = "WebAPIUpdCommunication";
		}

		public void Start()
		{
			// Started is set only after the worker starts, so a Send made before then is dropped.
			Start((object)null);
			Started = true;
		}

		public void Send(string packet)
		{
			Send(packet, false);
		}

		public void Send(string packet, bool log)
		{
			if (string.IsNullOrEmpty(packet)) return;
			// Encoding.Unicode is UTF-16 little-endian and matches the decoding in ExecuteDoWork,
			// so the other end must use the same encoding.
			var arr = Encoding.Unicode.GetBytes(packet);
			if (arr == null) return;
			Send(arr, log);
		}
		
		public void Dispose()
		{
			// Cleared first so new Send calls return early; Send also checks udp for null inside
			// the lock.
			Started = false;
			if (udp != null)
			{
				try { udp.Close(); } catch { }
			}
			udp = null;
			Stop();
		}

		protected override void ExecuteDoWork(object o)
		{
			if (this.lastSentCommand > this.lastReceivedSurfaceCommand)
			{
				// Logs once when the last send is more than 1000 ms old and later than the last
				// received surface command, then resets that time to MaxValue so the log does not
				// repeat.
				if ((MonotonicClock.UtcNow - this.lastSentCommand) > TimeSpan.FromMilliseconds(1000))
				{
					EngineLogger.AddLog(ENUM_LogType.Systems, $"Elapsed time from last received command to last sent command: {(this.lastSentCommand - this.lastReceivedSurfaceCommand).TotalMilliseconds} msec");
					this.lastReceivedSurfaceCommand = DateTime.MaxValue;
				}
			}

			// A local copy keeps Dispose from nulling the field between the null check and the
			// receive.
			var client = udp;
			if (client == null) return;
			byte[] data;
			try
			{
				// Checking Available first keeps Receive from blocking the worker when nothing is
				// pending; any socket error just ends this tick.
				if (client.Available <= 0) return;
				// Receive also writes the sender's address into localEndpoint.
				data = client.Receive(ref localEndpoint);
			}
			catch
			{
				return;
			}

			if (data.Length == 0) return;
			string s = Encoding.Unicode.GetString(data);
			if (string.IsNullOrEmpty(s)) return;
			InputQueue.Enqueue(s);
		}

		private void Send(byte[] data, bool log)
		{
			if (!Started) return;
			// Waits up to 1000 ms for the lock; if another send holds it longer, this packet is
			// dropped without logging.
			if (Monitor.TryEnter(instanceLock, 1000))
			{
				if (udp == null)
				{
					Monitor.Exit(instanceLock);
					return;
				}
				try
				{
					udp.Send(data, data.Length, webApiEndpoint);
				}
				catch (Exception ex)
				{
					EngineLogger.AddLog(ENUM_LogType.Error, string.Format("Failed to send the message data to {0}: {1}", webApiEndpoint, ex.Message));
				}

				// Only logged sends update lastSentCommand, which feeds the delay check in
				// ExecuteDoWork.
				if (log)
				{
					EngineLogger.AddLog(ENUM_LogType.Debug, "OxygenUpdCommunication sent command: " + BitConverter.ToString(data));
					this.lastSentCommand = MonotonicClock.UtcNow;
				}
				Monitor.Exit(instanceLock);
			}
		}

		private void InitUdpClient()
		{
			udp = new UdpClient();
			udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
			// Binding fixes the local port that packets arrive on; an address already in use makes
			// Bind throw from the constructor.
			udp.Client.Bind(localEndpoint);
		}
	}
}
