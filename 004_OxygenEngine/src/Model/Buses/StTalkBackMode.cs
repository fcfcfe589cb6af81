/*
 * Lists the talkback selections as long values with display labels; OxygenIgnore marks TB1+TB2 for
 * Product.Primo, and TB3 and TB4 for Nano8, Nano8mk2 and Omnimix.
 */
using System.ComponentModel;
using OxygenProxy;
using OxygenUpdater;

namespace OxygenEngine.Model.Buses
{
    public enum StTalkBackMode : long
    {
        [Description("OFF")]
        off = 0,
        [Description("TB1")]
        tb1 = 1,
        [Description("TB2")]
        tb2 = 2,

        /// <summary>
        /// Value 3 equals tb1 | tb2 (1 | 2), and tb3 and tb4 take the next powers of two, 4 and 8.
        /// </summary>
        [OxygenIgnore(Product.Primo)]
        [Description("TB1+TB2")]
        tb1_tb2 = 3,

        [OxygenIgnore(Product.Nano8)]
        [OxygenIgnore(Product.Nano8mk2)]
        [OxygenIgnore(Product.Omnimix)]
        [Description("TB3")]
        tb3 = 4,

        [OxygenIgnore(Product.Nano8)]
        [OxygenIgnore(Product.Nano8mk2)]
        [OxygenIgnore(Product.Omnimix)]
        [Description("TB4")]
        tb4 = 8,
    }
}
