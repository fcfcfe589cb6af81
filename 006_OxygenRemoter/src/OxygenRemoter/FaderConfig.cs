/*
 * Holds one fader's display settings (position index, label and collapsed flag) and converts them
 * to and from a FaderConfig XML element. Load reads only the child elements that are present. Save
 * always writes all three.
 */
using System;
using System.Xml;
using OxygenRemoterCore.Common;

namespace OxygenRemoter
{
    public class FaderConfig
    {
        #region Public Properties

        public Int32 Index { get; set; }

        public String Name { get; set; }

        public Boolean Collapsed { get; set; }

        #endregion Public Properties

        #region Construstor

        public FaderConfig(Int32 index, String name)
        {
            Index = index;
            Name = name;
        }

        /// <summary>
        /// The default label is built from the index. For example, index 3 gives "Channel 3".
        /// </summary>
        public FaderConfig(Int32 index) : this(index, "Channel " + index.ToString())
        {
        }
        
        #endregion Constructor

        #region [FaderConfig] XML methods

        /// <summary>
        /// Fields that are missing or fail to parse keep their current values, so constructor
        /// defaults survive. Collapsed is read as an integer and any nonzero value means true, so
        /// "2" gives true, while text such as "true" fails TryParse and is ignored. Returns false
        /// only for a null element.
        /// </summary>
        internal Boolean Load(XmlElement faderConfig)
        {
            if (faderConfig == null) return false;

            Int32 iNewValue = 0;

            XmlNode outXmlNode = faderConfig.GetElementsByTagName("Index").Item(0);
            if (outXmlNode != null && Int32.TryParse(outXmlNode.InnerText, out iNewValue)) Index = iNewValue;

            outXmlNode = faderConfig.GetElementsByTagName("Name").Item(0);
            if (outXmlNode != null) Name = outXmlNode.InnerText;

            outXmlNode = faderConfig.GetElementsByTagName("Collapsed").Item(0);
            if (outXmlNode != null && Int32.TryParse(outXmlNode.InnerText, out iNewValue)) Collapsed = Convert.ToBoolean(iNewValue);

            return true;
        }

        internal Boolean Save(
            XmlDocument xmlDoc,
            out XmlNode configsNode
            )
        {
            configsNode = null;
            if (xmlDoc == null) return false;

            configsNode = xmlDoc.CreateElement("FaderConfig");
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "Index", Index.ToString()));
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "Name", this.Name));
            // Collapsed is written as "1" or "0" so that Load's integer parse can read it back.
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "Collapsed", Convert.ToInt32(Collapsed).ToString()));

            return true;
        }

        #endregion [FaderConfig] XML methods
    }
}
