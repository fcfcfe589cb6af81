/*
 * Holds one instance's settings in memory and reads them from, or writes them to, an XML file.
 * Load and Save are symmetric: each scalar is one child element of the root "Settings", the mixer
 * records sit under "MixerConfigs", and each record and the surface block serialize themselves
 * through their own Load and Save. GetMixer and SetMixer keep at most one record per address,
 * compared without regard to case, so callers look up and store the login of the mixer they
 * connect to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using OxygenRemoterCore.Common;

namespace OxygenRemoter
{
    #region [Settings] Class

    /// <summary>
    /// Settings of one Remoter instance: the mixer to connect to, the local address, the saved
    /// login of each mixer (MixerConfig), the MIDI surfaces and the window position, kept in the
    /// instance's XML settings file.
    /// </summary>
    public class Settings
    {
        #region Public Properties

        public String MixerIpAddress { get; set; }

        public String LocalIpAddress { get; set; }

        public Boolean ConnectAtStartup { get; set; }

        public Point WindowLocation { get; set; }

        public List<MixerConfig> MixerConfigs { get; set; }

        public SurfaceConfig SurfaceConfig { get; set; }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Every property starts non-null, so a fresh instance is usable and can be saved before
        /// any Load.
        /// </summary>
        public Settings()
        {
            MixerIpAddress = String.Empty;
            LocalIpAddress = String.Empty;
            ConnectAtStartup = false;
            WindowLocation = Point.Empty;
            MixerConfigs = new List<MixerConfig>();
            SurfaceConfig = new SurfaceConfig();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// The record of the mixer at MixerIpAddress, or null.
        /// </summary>
        public MixerConfig GetMixer()
        {
            return GetMixer(MixerIpAddress);
        }

        /// <summary>
        /// The record of the mixer at the given address, or null when there is none.
        /// </summary>
        public MixerConfig GetMixer(String ip)
        {
            // An empty address never matches, so a record is only found once a mixer address has
            // been set.
            if (String.IsNullOrEmpty(ip) || MixerConfigs == null) return null;
            return MixerConfigs.FirstOrDefault(x => x != null && String.Equals(x.IpAddress, ip, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds the record, or replaces the one held for the same address.
        /// </summary>
        public void SetMixer(MixerConfig config)
        {
            if (config == null || String.IsNullOrEmpty(config.IpAddress)) return;
            if (MixerConfigs == null) MixerConfigs = new List<MixerConfig>();

            MixerConfig old = GetMixer(config.IpAddress);
            if (old != null) MixerConfigs[MixerConfigs.IndexOf(old)] = config;
            else MixerConfigs.Add(config);
        }

        #endregion Public Methods

        #region [Settings] XML methods

        public Boolean Load(String fileName)
        {
            // A missing file or unreadable XML returns false before any property is touched, so
            // the defaults or earlier values stay in place.
            if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return false;

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(fileName);
            }
            catch
            {
                return false;
            }

            XmlElement root = xmlDoc.DocumentElement;
            if (root == null) return false;

            Int32 iNewValue = 0;
            // GetElementsByTagName searches at any depth and Item(0) gives the first match in
            // document order, or null when the tag is absent, in which case the current value is
            // kept.
            XmlNode outXmlNode = root.GetElementsByTagName("MixerIpAddress").Item(0);
            if (outXmlNode != null) MixerIpAddress = outXmlNode.InnerText;

            outXmlNode = root.GetElementsByTagName("LocalIpAddress").Item(0);
            if (outXmlNode != null) LocalIpAddress = outXmlNode.InnerText;

            outXmlNode = root.GetElementsByTagName("ConnectAtStartup").Item(0);
            // The flag is stored as an integer: "0" gives false, any other number such as "1" or
            // "2" gives true, and text that is not a number leaves the flag unchanged.
            if (outXmlNode != null && Int32.TryParse(outXmlNode.InnerText, out iNewValue)) ConnectAtStartup = Convert.ToBoolean(iNewValue);

            Int32 x = 0, y = 0;
            outXmlNode = root.GetElementsByTagName("WindowX").Item(0);
            // TryParse sets the output to 0 on failure, so a missing or bad coordinate places the
            // window at 0 on that axis.
            if (outXmlNode != null) Int32.TryParse(outXmlNode.InnerText, out x);
            outXmlNode = root.GetElementsByTagName("WindowY").Item(0);
            if (outXmlNode != null) Int32.TryParse(outXmlNode.InnerText, out y);
            WindowLocation = new Point(x, y);

            // The list is rebuilt rather than merged, so records only in memory are dropped;
            // children that are not elements, or whose own Load fails, are skipped.
            MixerConfigs = new List<MixerConfig>();
            XmlNodeList mixerConfigs = root.GetElementsByTagName("MixerConfigs");
            if (mixerConfigs != null && mixerConfigs.Count > 0)
            {
                foreach (XmlNode node in mixerConfigs[0].ChildNodes)
                {
                    XmlElement mixerNode = node as XmlElement;
                    if (mixerNode == null) continue;

                    MixerConfig config = new MixerConfig();
                    if (config.Load(mixerNode)) MixerConfigs.Add(config);
                }
            }

            // The surface block is reset before loading, so a file without it yields an empty
            // SurfaceConfig.
            SurfaceConfig = new SurfaceConfig();
            XmlElement surfaceNode = root.GetElementsByTagName("SurfaceConfig").Item(0) as XmlElement;
            if (surfaceNode != null) SurfaceConfig.Load(surfaceNode);

            return true;
        }

        public Boolean Save(String fileName)
        {
            if (String.IsNullOrEmpty(fileName)) return false;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xmlDoc.CreateElement("Settings");
            xmlDoc.AppendChild(root);

            root.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "MixerIpAddress", MixerIpAddress));
            root.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "LocalIpAddress", LocalIpAddress));
            // Written as 0 or 1 to match the integer parsing in Load.
            root.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "ConnectAtStartup", Convert.ToInt32(ConnectAtStartup).ToString()));
            root.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "WindowX", WindowLocation.X.ToString()));
            root.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "WindowY", WindowLocation.Y.ToString()));

            // The container element is always written, even with no records, so Load finds an
            // empty list.
            XmlElement mixerConfigs = xmlDoc.CreateElement("MixerConfigs");
            if (MixerConfigs != null)
            {
                foreach (MixerConfig config in MixerConfigs)
                {
                    if (config == null) continue;
                    XmlNode configNode = null;
                    // Null entries and records whose Save reports failure are left out of the file
                    // instead of failing the whole save.
                    if (config.Save(xmlDoc, out configNode)) mixerConfigs.AppendChild(configNode);
                }
            }
            root.AppendChild(mixerConfigs);

            XmlNode surfaceNode = null;
            if (SurfaceConfig != null && SurfaceConfig.Save(xmlDoc, out surfaceNode)) root.AppendChild(surfaceNode);

            try
            {
                // Write errors such as a locked file or a missing folder are reported as false,
                // not thrown.
                xmlDoc.Save(fileName);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion [Settings] XML methods
    }

    #endregion [Settings] Class
}
