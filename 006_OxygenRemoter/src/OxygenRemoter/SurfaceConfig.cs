/*
 * Persists the list of MIDI control surfaces. SurfaceConfig.Save writes a SurfaceConfig element
 * with one MidiSurface element per entry under MidiSurfaces, and Load rebuilds the list from the
 * first MidiSurfaces element found. MidiSurface stores a device name, starting channel and mixer
 * MAC address, and converts to and from MidiDeviceData. MidiDeviceData carries only the name and
 * starting channel, so the MAC address is dropped by ToMidiDeviceData and must be supplied
 * separately when building from device data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using OxygenRemoterCore.Common;
using MidiDevices.InterfaceWrapper;
using System.ComponentModel;

namespace OxygenRemoter
{
    #region [SurfaceConfig] Class

    public class SurfaceConfig
    {
        /// <summary>
        /// Initialized so the list exists after construction. The setter can still assign null, and
        /// Save skips the loop in that case.
        /// </summary>
        public List<MidiSurface> MidiSurfaces { get; set; } = new List<MidiSurface>();

        public SurfaceConfig()
        {
            
        }

        internal Boolean Save(
            XmlDocument xmlDoc,
            out XmlNode configsNode
            )
        {
            configsNode = null;
            if (xmlDoc == null) return false;

            configsNode = xmlDoc.CreateElement("SurfaceConfig");

            XmlElement surfaceConfigs = xmlDoc.CreateElement("MidiSurfaces");

            if (MidiSurfaces != null)
            {
                for (Int32 i = 0; i < MidiSurfaces.Count; i++)
                {
                    MidiSurface parameter = MidiSurfaces[i];

                    if (parameter == null) continue;
                    XmlNode paramNode = null;

                    if (parameter.Save(xmlDoc, out paramNode)) surfaceConfigs.AppendChild(paramNode);
                }
            }

            // MidiSurfaces is appended even when empty. Load then finds no children and keeps its
            // current list.
            configsNode.AppendChild(surfaceConfigs);


            return true;
        }

        internal Boolean Load(XmlElement xmlConfig)
        {
            // xmlConfig is dereferenced at once, so the caller must pass a non-null element. The
            // method always returns true.
            var surfaceConfigs = xmlConfig.GetElementsByTagName("MidiSurfaces");

            if (surfaceConfigs != null && surfaceConfigs.Count > 0)
            {
                XmlElement xmlSurfaces = (XmlElement)surfaceConfigs[0];

                if (xmlSurfaces.ChildNodes != null && xmlSurfaces.ChildNodes.Count > 0)
                {
                    // The list is replaced only when the section has child nodes. Otherwise any
                    // existing entries remain.
                    MidiSurfaces = new List<MidiSurface>();

                    for (Int32 i = 0; i < xmlSurfaces.ChildNodes.Count; i++)
                    {
                        XmlElement paramNode = xmlSurfaces.ChildNodes[i] as XmlElement;

                        if (paramNode == null) continue;
                        // Non-element children are skipped. Each entry starts from defaults: null
                        // name, channel 0 and an empty MAC address.
                        MidiSurface parameter = new MidiSurface();

                        if (parameter.Load(paramNode)) MidiSurfaces.Add(parameter);
                    }
                }
            }

            return true;
        }
    }

    #endregion [SurfaceConfig] Class

    public class MidiSurface
    {
        /// <summary>
        /// Hidden from property grids by Browsable(false), while the Description attributes label
        /// the other properties. It defaults to an empty string rather than null.
        /// </summary>
        [Browsable(false)]
        public String MixerMacAddress { get; set; } = String.Empty;

        public MidiSurface()
        {

        }

        public MidiSurface(MidiDeviceData devData, String MAC)
        {
            // A null devData leaves every property at its default, including the MAC address.
            if (devData == null) return;
            DeviceName = devData.Name;
            StartingChannel = devData.StartingChannelID;
            MixerMacAddress = MAC;
        }

        /// <summary>
        /// MixerMacAddress is not carried into the result.
        /// </summary>
        public MidiDeviceData ToMidiDeviceData()
        {
            MidiDeviceData retVal = new MidiDeviceData()
            {
                Name = this.DeviceName,
                StartingChannelID = this.StartingChannel
            };
            
            return retVal;
        }

        [Description("Device Name")]
        public String DeviceName { get; set; }

        [Description("Starting Channel ID")]
        public int StartingChannel { get; set; }

        internal Boolean Save(
            XmlDocument xmlDoc,
            out XmlNode configsNode
            )
        {
            configsNode = null;
            if (xmlDoc == null) return false;

            configsNode = xmlDoc.CreateElement("MidiSurface");

            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "DeviceName", this.DeviceName));
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "StartingChannel", this.StartingChannel.ToString()));
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "MixerMacAddress", this.MixerMacAddress));
            return true;
        }

        internal Boolean Load(XmlElement xmlConfig)
        {
            if (xmlConfig == null) return false;

            XmlNode outXmlNode = xmlConfig.GetElementsByTagName("DeviceName").Item(0);
            if (outXmlNode != null) this.DeviceName = outXmlNode.InnerText;

            Int32 iNewValue = 0;
            outXmlNode = xmlConfig.GetElementsByTagName("StartingChannel").Item(0);
            // A non-numeric StartingChannel leaves the previous value in place, which is 0 for a
            // new object.
            if (outXmlNode != null && Int32.TryParse(outXmlNode.InnerText, out iNewValue)) this.StartingChannel = iNewValue;

            outXmlNode = xmlConfig.GetElementsByTagName("MixerMacAddress").Item(0);
            if (outXmlNode != null) this.MixerMacAddress = outXmlNode.InnerText;

            return true;
        }
    }
}
