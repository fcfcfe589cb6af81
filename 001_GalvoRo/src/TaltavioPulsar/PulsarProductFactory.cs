/*
 * Maps product categories to concrete types and builds objects from them. GetPacketFromBytes
 * checks a raw frame and parses it into a PulsarPacket, and GetProductFromPackege turns a parsed
 * packet into an IPulsarProductReceiver. Both use one category-to-type dictionary, owned by the
 * single static instance and filled by fillDictionary on the first call to either method.
 */
using GalvoRo.TaltavioPulsar.attributes;
using GalvoRo.TaltavioPulsar.interfaces;
using GalvoRo.TaltavioPulsar.products;
using GalvoRo.Extensions;
using GalvoRo.Helpers.Assembly;
using QuaraTo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalvoRo.TaltavioPulsar
{
    public class PulsarProductFactory
    {
        private static PulsarProductFactory instance = new PulsarProductFactory();
        public static PulsarProductFactory Instance => instance;

        private Dictionary<ProductCategory, Type> productsType;
        private PulsarProductFactory() { }


        public IPulsarProductReceiver GetProductFromPackege(PulsarPacket packet)
        {
            IPulsarProductReceiver t = default;
            fillDictionary();
            Type r = null;
            if(productsType.TryGetValue(packet.Category, out r))
            {
                // Activator.CreateInstance needs a public parameterless constructor. A category
                // with no registered type returns null.
                t = Activator.CreateInstance(r) as IPulsarProductReceiver;
                t.IP = packet.Ip;
                t.ProductDescription = packet.ProductDescription;
                t.ProductName = packet.ProductName;
            }
            return t;
        }


        public QuaraTo.PulsarPacket GetPacketFromBytes(byte[] packetBytes)
        {
            fillDictionary();
            PulsarPacket packet = null;
            #region [ Check Packet ]
            // The frame must have byte 0 equal to 0xFF, bytes 1 and 2 holding a big-endian length
            // equal to the array length minus one, and a last byte equal to the CRC8 of everything
            // before it. For example, bytes 1 and 2 of 0x00 and 0x09 require a 10-byte array.
            if (packetBytes.Length < 6) throw new Exception("Packet too short");
            if (packetBytes[0] != 0xff) throw new Exception("Wrong start byte");
            int totalLength = packetBytes[1] << 8 | packetBytes[2];
            if (packetBytes.Length != totalLength + 1) throw new Exception("Wrong total length");
            int checksum = packetBytes[packetBytes.Length - 1];
            System.Collections.Generic.List<byte> listCheck = new System.Collections.Generic.List<byte>(packetBytes);
            listCheck.RemoveAt(listCheck.Count - 1);
            if (checksum != listCheck.CRC8(listCheck.Count)) throw new Exception("Wrong checksum");
            #endregion
            // Bytes 3 and 4 form the category big-endian; for example, 0x01 and 0x02 give 258.
            ProductCategory category = (ProductCategory)((int)(packetBytes[3] << 8 | packetBytes[4]));

            Type t = null;
            if (productsType.TryGetValue(category, out t))
            {
                // The dictionary holds IPulsarProductReceiver types. If the registered type is not
                // a PulsarPacket, the as-cast yields null and a plain PulsarPacket is used
                // instead.
                packet = Activator.CreateInstance(t) as PulsarPacket;
            }

            if (packet == null) packet = new PulsarPacket();

            packet.ParseBytes(packetBytes);
            return packet;
        }


        /// <summary>
        /// Fills the dictionary only once. A second type with the same category makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private void fillDictionary()
        {
            if (productsType != null) return;
            productsType = new Dictionary<ProductCategory, Type>();
            var list = AssemblyHelper.GetAllTypes<IPulsarProductReceiver>();
            foreach (var i in list)
            {
                var attributes = Attribute.GetCustomAttribute(i, typeof(ProductCategoryAttribute)) as ProductCategoryAttribute;
                if (attributes == null) continue;
                productsType.Add(attributes.Category, i);
            }
        }

    }
}
