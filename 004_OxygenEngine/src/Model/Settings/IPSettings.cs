/*
 * Network configuration of the mixer: DHCP or two static addresses with their masks, gateway and
 * DNS. The OS applies it through SystemHelper; a change that needs a restart is left pending.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    public class IPSettings
    {
        public class IPAddressSettings
        {
            public string IP { get; set; } = string.Empty;

            public string Mask { get; set; } = "255.255.255.0";
        }

        private bool dhcp = true;

        public IPSettings()
        {
            this.Address1 = new IPAddressSettings();
            this.Address2 = new IPAddressSettings();
        }

        [DisplayName("DHCP")]
        public bool DHCP
        {
            get { return this.dhcp; }
            set
            {
                if (this.dhcp == value)
                    return;

                this.dhcp = value;
                this.RebootPending = true;
            }
        }

        public IPAddressSettings Address1 { get; private set; }

        public IPAddressSettings Address2 { get; private set; }

        public string Gateway { get; set; } = string.Empty;

        public string DNS { get; set; } = string.Empty;

        /// <summary>
        /// MAC address of the mixer's network interface
        /// </summary>
        [Browsable(false)]
        public string MAC_applied { get; set; } = string.Empty;

        /// <summary>
        /// True when a changed configuration waits for a network restart
        /// </summary>
        [Browsable(false)]
        public bool RebootPending { get; private set; }
    }
}
