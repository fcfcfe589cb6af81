/*
 * Defines two studio monitoring source enums with the same member names and numbers, 1 to 11. Only
 * the speaker variant carries display labels and OxygenIgnore marks, so casting a value from one
 * enum to the other keeps the same member name.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    /// <summary>
    /// No member has 0, so the default value of this type matches no name.
    /// </summary>
    public enum StudioMonitoringMode : long
    {
        two_sel_pfl = 1,
        two_sel = 2,
        sel_pfl = 3,
        sel = 4,
        pgm = 5,
        sub = 6,
        aux1 = 7,
        aux2 = 8,
        ext = 9,
        ext1 = 10,
        ext2 = 11,
    }

    public enum StudioSpkMonitoringMode : long
    {
        [Description("2SEL+PFL")]
        two_sel_pfl = 1,
        [Description("2SEL")]
        two_sel = 2,
        [Description("SEL+PFL")]
        sel_pfl = 3,
        [Description("SEL")]
        sel = 4,
        [Description("PGM")]
        pgm = 5,
        [Description("SUB")]
        sub = 6,
        [Description("AUX1")]
        aux1 = 7,
        [Description("AUX2")]
        aux2 = 8,
        [OxygenProxy.OxygenIgnore(OxygenUpdater.Product.Primo)]
        [Description("EXT")]
        ext = 9,
        /// <summary>
        /// This single OxygenIgnore names three products joined with |, where StTalkBackMode uses
        /// one attribute per product.
        /// </summary>
        [OxygenProxy.OxygenIgnore(OxygenUpdater.Product.Nano8 | OxygenUpdater.Product.Nano8mk2 | OxygenUpdater.Product.Omnimix)]
        [Description("EXT1")]
        ext1 = 10,

        [OxygenProxy.OxygenIgnore(OxygenUpdater.Product.Nano8 | OxygenUpdater.Product.Nano8mk2 | OxygenUpdater.Product.Omnimix)]
        [Description("EXT2")]
        ext2 = 11,
    }
}
