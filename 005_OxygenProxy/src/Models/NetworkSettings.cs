/*
 * Carries a device's network configuration from JSON: the DHCP flag, two interface addresses,
 * gateway, DNS, MAC and a pending-reboot flag.
 */
using Newtonsoft.Json;

namespace OxygenProxy.Models
{
    public class NetworkSettings : IData
    {
        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<NetworkSettings>(reply);
        }

        /// <summary>
        /// Returns default settings for a null reply; otherwise it parses the reply's ToString text
        /// through the instance Parse.
        /// </summary>
        public static NetworkSettings Parse(object reply)
        {
            NetworkSettings nwSettings = new NetworkSettings();
            return (reply == null) ? nwSettings : (NetworkSettings)nwSettings.Parse(reply.ToString());
        }
        
        public bool RebootPending { get; set; }

        public bool DHCP { get; set; }
        public IPInterfaceSettings Address1 { get; set; }
        public IPInterfaceSettings Address2 { get; set; }
        public string Gateway { get; set; }
        public string DNS { get; set; }
        public string MAC { get; set; }        
    }

    public class IPInterfaceSettings
    {
        /// <summary>
        /// These defaults remain when the JSON has no IP or mask for an interface.
        /// </summary>
        public IPInterfaceSettings ()
        {
            IP = "0.0.0.0";
            Mask = "255.255.255.0";
        }

        public string IP { get; set; }

        public string Mask { get; set; }
    }
}
