/*
 * Stand-in for the device list of the MIDI library (the MIDI ports "plugged in" to this machine).
 * Devices are added by Plug, or at first use from the environment variable VIRTUAL_MIDI_DEVICES,
 * "name[=port];name[=port]...", e.g. "X-Touch-Ext=27101;MIDI Mix". With a port, the device is also
 * reachable from other programs over UDP on 127.0.0.1:port: each datagram received is one MIDI message
 * fed into its input, and each message sent to its output goes back to the last sender.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace VirtualMidi
{
    public static class VirtualMidiDevices
    {
        #region Fields

        public const string EnvironmentVariable = "VIRTUAL_MIDI_DEVICES";

        private static readonly List<VirtualMidiDevice> devices = new List<VirtualMidiDevice>();

        #endregion

        #region Constructor

        static VirtualMidiDevices()
        {
            string list = Environment.GetEnvironmentVariable(EnvironmentVariable) ?? string.Empty;
            foreach (string entry in list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split('=');
                Plug(parts[0].Trim(), parts.Length > 1 ? int.Parse(parts[1]) : 0);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a virtual device; with a port above 0 it is also linked to UDP 127.0.0.1:port.
        /// </summary>
        public static VirtualMidiDevice Plug(string name, int udpPort = 0)
        {
            VirtualMidiDevice device = new VirtualMidiDevice(name);
            lock (devices)
            {
                devices.Add(device);
            }
            if (udpPort > 0)
                LinkUdp(device, udpPort);
            return device;
        }

        /// <summary>The device with exactly this name, or null.</summary>
        public static VirtualMidiDevice Find(string name)
        {
            lock (devices)
            {
                return devices.Find(d => d.Name == name);
            }
        }

        private static void LinkUdp(VirtualMidiDevice device, int port)
        {
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            IPEndPoint peer = null;
            device.MessageSent += (d, message) =>
            {
                if (peer != null)
                    udp.Send(message, message.Length, peer);
            };
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] message = udp.Receive(ref from);
                    peer = from;
                    device.Feed(message);
                }
            });
            thread.IsBackground = true;
            thread.Name = "VirtualMidi " + device.Name;
            thread.Start();
        }

        #endregion

        #region Properties

        /// <summary>Copy of the list of devices present, in the order they were plugged.</summary>
        public static List<VirtualMidiDevice> All
        {
            get
            {
                lock (devices)
                {
                    return new List<VirtualMidiDevice>(devices);
                }
            }
        }

        #endregion
    }
}
