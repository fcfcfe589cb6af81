/*
 * Creates an element with the given name holding one text child, owned by the document but not
 * appended to it; a null document or empty name yields null.
 */
using System.Xml;

namespace OxygenRemoterCore.Common {
    public static class XmlHelpers {
        public static XmlElement GetXmlNode(System.Xml.XmlDocument xmlDoc, string name, string value) {
            XmlElement xmlNode = null;
            if (xmlDoc == null) return xmlNode;
            if (string.IsNullOrEmpty(name)) return xmlNode;
            xmlNode = xmlDoc.CreateElement(name);
            XmlText text = xmlDoc.CreateTextNode(value);
            xmlNode.AppendChild(text);
            return xmlNode;
        }
    }
}
