/*
 * Broadcasts a PulsarPacket to a multicast group on a repeating timer. StartSend optionally fills
 * in the MAC and IPv4 addresses, logs them and starts the timer. Each tick ends the whole process
 * if the watched caller is gone, reloads product fields from the JSON file when it has been
 * rewritten, refreshes network data and sends the packet bytes. StopSend or Dispose discards the
 * timer, whose presence is what IsSending reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.IO;
using System.Diagnostics;
using GalvoRo;
using GalvoRo.Extensions;
using GalvoRo.Logger;

namespace QuaraTo {
 
	public class PulsarSender:IDisposable
	{
		#region Properties
		private System.Threading.Timer tmrSend;
		/// <summary>
		/// Set while a tick runs, so a tick that fires before the previous one ends returns at
		/// once.
		/// </summary>
		private bool timerRunning;
		private static PulsarSender instance;

		private bool bCheckNetwork = true;
		
		//cahce json file write date
		private DateTime lastJsonWriteDate = DateTime.MinValue;
		/// <summary>
		/// Left empty, ticks skip the JSON reload; the cached write time starts at
		/// DateTime.MinValue, so the first existing file is always read.
		/// </summary>
		public string JsonPath { get; set; } = string.Empty;
		#endregion

		public PulsarSender()
		{
			OutputPulsar  = new PulsarPacket();
		}

		
		/// <summary>
		/// Starts sending Pulsar packets on a background thread
		/// </summary>
		/// <param name="iIntervalTimerInSec">The interval between packets in seconds</param>
		/// <param name="checkNetwork"></param>
		public void StartSend(int iIntervalTimerInSec, bool checkNetwork)
		{
			if(IsSending) return;

			bCheckNetwork = checkNetwork;
			try
			{
			    // update info
			    if (bCheckNetwork )
			    {
				    RefreshNetworkConfig();
			    }
				
			    LoggerEngine.Instance.AppendLog("MAC: " +  OutputPulsar.MAC.ToHexString(), ENUM_LogType.INFO);
			    List<string> lstIP = OutputPulsar.IPListString;
			    foreach(string ip in lstIP)
				    LoggerEngine.Instance.AppendLog("IP: " + ip, ENUM_LogType.INFO);
		    }
			catch(Exception ) {}
			
			// Failures while refreshing or logging above are ignored so the timer still starts;
			// the first tick comes after one second, then every interval, e.g. 5 s becomes 5000
			// ms.
			if ( tmrSend==null)
				tmrSend = new System.Threading.Timer(new System.Threading.TimerCallback(tmrSendCallback), null, 1000, iIntervalTimerInSec*1000);

		}
		public void StartSend()
		{
			StartSend(5, true);
		}

		/// <summary>
		/// Stops sending Pulsar packets
		/// </summary>
		public void StopSend()
		{
			if(tmrSend==null) return;
			tmrSend.Dispose();
			tmrSend = null;
			timerRunning = false;
		}
		public void Dispose()
		{
			StopSend();
		}

		public static PulsarSender Instance
		{
			get
			{
				if(instance==null)
					instance = new PulsarSender();
				return instance;
			}
		}
		
		public PulsarPacket OutputPulsar { get; set; }

		public int CallerPid { get; set; }

		/// <summary>
		/// Gets a value indicating whether is sending packages.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is sending; otherwise, <c>false</c>.
		/// </value>
		public bool IsSending
		{
			get
			{
				return tmrSend != null;
			}
		}
		
		private void tmrSendCallback(object state)
		{
			if(timerRunning) return;
			timerRunning=true;
			int iPort = PulsarPacket.Port;

			// This early return sits outside the finally below, so the flag is reset by hand.
			if(OutputPulsar == null)
			{
				timerRunning=false;
				return;
			}

			//stop Pulsar is caller application does not run
			if ( CallerPid>0)
			{
				bool bStop = false;
				try
				{
                    Process p = Process.GetProcessById(CallerPid);
                    if (p == null)
                        bStop = true;
                    else if (p.HasExited)
                        bStop = true;
				}
				catch
				{
                    bStop = true;
				}
				if ( bStop )
				{
                    LoggerEngine.Instance.AppendLog("Caller process terminated, exit.", ENUM_LogType.INFO);

                    Environment.Exit(0);
				}
			}

			//refresh info from json (only when changed)
			if (! string.IsNullOrEmpty(JsonPath))
			{
				try
				{
					if(File.Exists(JsonPath))
					{
						var dt = File.GetLastWriteTime(JsonPath);

						// Only a newer write time triggers a reload, and the cache is updated
						// before parsing, so a malformed file is not retried until it is written
						// again. Missing keys leave current values; Category is read as an integer
						// and cast to ProductCategory.
						if ( dt > lastJsonWriteDate)
						{
							lastJsonWriteDate = dt;
							string json = File.ReadAllText(JsonPath);
							using var doc = JsonDocument.Parse(json);
							if ( doc.RootElement.TryGetProperty("InstanceName", out JsonElement name))
								OutputPulsar.ProductName = name.GetString();
							if ( doc.RootElement.TryGetProperty("Description", out JsonElement desc))
								OutputPulsar.ProductDescription = desc.GetString();
							if ( doc.RootElement.TryGetProperty("Category", out JsonElement cat))
								OutputPulsar.Category =(ProductCategory) cat.GetInt32();
							if ( doc.RootElement.TryGetProperty("CallerPid", out JsonElement cal))
								CallerPid = cal.GetInt32();
						}
					}
				}
				catch(Exception e)
                {
                    LoggerEngine.Instance.AppendLog("Exception loading json file: " + e.Message, ENUM_LogType.ERROR);
                }
			}

			try
			{

				if ( bCheckNetwork )
				{
					RefreshNetworkConfig();
				}
				// These returns are inside the try, so the finally still clears the flag; without
				// a MAC nothing is sent.
				if(OutputPulsar == null) return;
				if(OutputPulsar.MAC == null) return;

				byte[] data = OutputPulsar.GetBytes();

                try
                {
                    // A fresh IPv4 socket per tick joins the group and sends to MultiCastAddress
                    // on Port; send errors are dropped, and the next tick simply tries again.
                    using (UdpClient udpClient = new UdpClient(AddressFamily.InterNetwork))
                    {
                        udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
                        
                        udpClient.ExclusiveAddressUse = false;
                        IPAddress addr = IPAddress.Parse(PulsarPacket.MultiCastAddress);
                        IPEndPoint endPoint = new IPEndPoint(addr, iPort);

                        
                        if (PulsarReceiver.IsMulticast(PulsarPacket.MultiCastAddress))
                            udpClient.JoinMulticastGroup(addr, IPAddress.Any);
                        udpClient.Send(data, data.Length, endPoint);
                        udpClient.Close();
                    }

                }
                catch (Exception ) { }
			}
			finally
			{
				timerRunning=false;
			}
		}
		
		private void RefreshNetworkConfig()
		{
			try
			{
				// Keeps interfaces that are up and not loopback, Ethernet first, since a
				// descending sort on a true/false key puts true first.
				var interfaces = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback).OrderByDescending(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet);
				// With no such interface FirstOrDefault yields null and this call throws before
				// IPList is cleared, so the catch leaves the previous MAC and IPs in place.
				OutputPulsar.MAC = interfaces.Select(n => n.GetPhysicalAddress()).FirstOrDefault().GetAddressBytes();
				OutputPulsar.IPList.Clear();
				foreach(NetworkInterface ni in interfaces)
				{
        			foreach(UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
        			{
        				// IPv4 addresses are collected from every kept interface, not only the one
        				// that gave the MAC.
        				if(ip.Address.AddressFamily != AddressFamily.InterNetwork) continue;
        				OutputPulsar.IPList.Add(ip.Address.GetAddressBytes());
        			}			
        		}
        	}
        	catch(Exception) {}
		}
	}
}
