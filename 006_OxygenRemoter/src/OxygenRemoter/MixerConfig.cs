/*
 * Stores one mixer connection's settings (address, alias, credentials, brightness flag and fader
 * list) and round-trips them through a MixerConfig XML element. Save writes each field, encrypts
 * the password and nests one FaderConfig element per fader under FaderConfigs. Load reverses this,
 * decrypting the password and rebuilding the fader list through FaderConfig.Load. The password is
 * stored as uppercase hex of a Triple DES ciphertext whose key is the MD5 hash of a fixed phrase,
 * so EncryptPassword and DecryptPassword share GetKey and must keep the same mode and padding. Any
 * crypto or parse failure yields an empty string instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using OxygenRemoterCore.Common;
using OxygenProxy.Common;

namespace OxygenRemoter
{
    #region [Configuration] Class

    /// <summary>
    /// XML configuration manager
    /// </summary>
    public class MixerConfig
    {
        public string IpAddress { get; set; }

        public string Alias { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public Boolean UseFullBrightness { get; set; }

        public List<FaderConfig> Faders { get; set; }

        /// <summary>
        /// These defaults stay in place until Load overwrites them. Faders starts as an empty list,
        /// not null.
        /// </summary>
        public MixerConfig()
        {
            Username = UserHelper.Admin;
            Password = "root";
            Faders = new List<FaderConfig>();
            UseFullBrightness = false;
        }

        internal Boolean Load(XmlElement xmlConfig)
        {
            if (xmlConfig == null) return false;

            XmlNode outXmlNode;
            Int32 iNewValue = 0;

            outXmlNode = xmlConfig.GetElementsByTagName("IpAddress").Item(0);
            if (outXmlNode != null) this.IpAddress = outXmlNode.InnerText;

            outXmlNode = xmlConfig.GetElementsByTagName("Alias").Item(0);
            if (outXmlNode != null) this.Alias = outXmlNode.InnerText;

            outXmlNode = xmlConfig.GetElementsByTagName("Username").Item(0);
            if (outXmlNode != null) this.Username = outXmlNode.InnerText;

            outXmlNode = xmlConfig.GetElementsByTagName("Password").Item(0);
            // Stored text that is odd in length, not hex, or fails to decrypt gives an empty
            // password rather than an error.
            if (outXmlNode != null) this.Password = DecryptPassword(outXmlNode.InnerText);

            outXmlNode = xmlConfig.GetElementsByTagName("UseFullBrightness").Item(0);
            if (outXmlNode != null && Int32.TryParse(outXmlNode.InnerText, out iNewValue)) this.UseFullBrightness = Convert.ToBoolean(iNewValue);

            // GetElementsByTagName searches all descendants, so the first FaderConfigs element
            // anywhere under this element is the one used.
            var faderConfigs = xmlConfig.GetElementsByTagName("FaderConfigs");

            if (faderConfigs != null && faderConfigs.Count > 0)
            {
                XmlElement xmlFaderConfigs = (XmlElement)faderConfigs[0];

                if (xmlFaderConfigs.ChildNodes != null && xmlFaderConfigs.ChildNodes.Count > 0)
                {
                    // The list is replaced only when FaderConfigs has at least one child node. A
                    // missing or empty section keeps the existing faders.
                    Faders = new List<FaderConfig>();

                    for (int i = 0; i < xmlFaderConfigs.ChildNodes.Count; i++)
                    {
                        XmlElement paramNode = xmlFaderConfigs.ChildNodes[i] as XmlElement;

                        if (paramNode == null) continue;
                        // Each fader is pre-seeded with its child position as Index and "Channel
                        // n" as Name, so an entry lacking either falls back to these. Skipped
                        // non-element children, such as comments, still advance i, so the seeded
                        // index follows the raw child position.
                        var parameter = new FaderConfig(i);

                        if (parameter.Load(paramNode)) Faders.Add(parameter);
                    }
                }
            }

            return true;
        }

        internal Boolean Save(
            XmlDocument xmlDoc, 
            out XmlNode configsNode
            )
		{
            configsNode = null;
            if (xmlDoc == null) return false;

            configsNode = xmlDoc.CreateElement("MixerConfig");
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "IpAddress", this.IpAddress));
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "Alias", this.Alias));
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "Username", this.Username));
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "Password", EncryptPassword(this.Password)));

            // Written as "1" or "0" for Load's integer parse.
            configsNode.AppendChild(XmlHelpers.GetXmlNode(xmlDoc, "UseFullBrightness", Convert.ToInt16(UseFullBrightness).ToString()));

            XmlElement faderConfigs = xmlDoc.CreateElement("FaderConfigs");

            // Null entries are skipped. The FaderConfigs element is appended even when it is
            // empty.
            if (Faders != null)
            {
                for (Int32 i = 0; i < Faders.Count; i++)
                {
                    FaderConfig parameter = Faders[i];

                    if (parameter == null) continue;
                    XmlNode paramNode = null;

                    if (parameter.Save(xmlDoc, out paramNode)) faderConfigs.AppendChild(paramNode);
                }
            }

            configsNode.AppendChild(faderConfigs);


            return true;
        }

        /// <summary>
        /// MD5 produces 16 bytes, which Triple DES accepts as a key. Returns null if hashing
        /// throws, and both callers then return an empty string.
        /// </summary>
        private static Byte[] GetKey()
        {
            Byte[] retVal = null;
            try
            {
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                {
                    Byte[] inputBytes = Encoding.ASCII.GetBytes("<encryption-passphrase>");
                    retVal = md5.ComputeHash(inputBytes);
                }
            }
            catch { retVal = null; }
            return retVal;
        }

        private static String EncryptPassword(String password)
        {
            // A null or empty password is saved as empty text, which DecryptPassword turns back
            // into an empty password.
            if (String.IsNullOrEmpty(password)) return String.Empty;

            Byte[] key = GetKey();
            if (key == null) return String.Empty;

            Byte[] arrayVal = UTF8Encoding.UTF8.GetBytes(password);
            Byte[] outArrayVal = null;

            try
            {
                using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
                {
                    tdes.Key = key;
                    // ECB mode with PKCS7 padding needs no IV. DecryptPassword must use the same
                    // settings or decryption fails.
                    tdes.Mode = CipherMode.ECB;
                    tdes.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform cTransform = tdes.CreateEncryptor())
                    {
                        outArrayVal = cTransform.TransformFinalBlock(arrayVal, 0, arrayVal.Length);
                    }
                    tdes.Clear();
                }
            }
            catch
            {
                return String.Empty;
            }

            var sb = new StringBuilder();
            // Each byte becomes two uppercase hex digits. For example, bytes 0x0A 0xFF give
            // "0AFF", so the text is always twice the ciphertext length.
            for (Int32 i = 0; i < outArrayVal.Length; i++) sb.Append(outArrayVal[i].ToString("X2"));

            return sb.ToString();
        }

        private static String DecryptPassword(String crypto)
        {
            if (String.IsNullOrEmpty(crypto)) return String.Empty;
            // Two hex characters encode one byte, so text of odd length cannot be valid.
            if (crypto.Length % 2 > 0) return String.Empty;
            Byte[] key = GetKey();
            if (key == null) return String.Empty;

            Byte[] arrayVal;
            try
            {
                // Takes the character pairs starting at even offsets and parses each as base 16.
                // For example, "0AFF" has pairs at offsets 0 and 2, giving 0x0A and 0xFF. A
                // non-hex pair throws and returns empty.
                arrayVal = Enumerable.
                    Range(0, crypto.Length).
                    Where(x => x % 2 == 0).
                    Select(x => Convert.ToByte(crypto.Substring(x, 2), 16)).
                    ToArray();
            }
            catch
            {
                return String.Empty;
            }

            Byte[] outArrayVal = null;

            try
            {
                using (var tdes = new TripleDESCryptoServiceProvider())
                {
                    tdes.Key = key;
                    tdes.Mode = CipherMode.ECB;
                    tdes.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform cTransform = tdes.CreateDecryptor())
                    {
                        // A mismatched key or damaged data makes this call throw. The catch then
                        // returns an empty string.
                        outArrayVal = cTransform.TransformFinalBlock(arrayVal, 0, arrayVal.Length);
                    }
                    tdes.Clear();
                }
            }
            catch
            {
                return String.Empty;
            }

            if (outArrayVal == null) return String.Empty;

            return Encoding.UTF8.GetString(outArrayVal);
        }
    }

    #endregion [Configuration] Class
}
