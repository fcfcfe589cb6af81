/*
 * Labeled F1 modes that use codes also found in the other F1 enums: ducking 10, eq 11, tb1 to
 * tb1_2 as 12 to 14, and compressor 17, plus bt at 2. eq is tagged OxygenIgnore for Acanto_4, and
 * the TB members for Acanto_4 and Acanto_5. compressor is tagged for Unit_MLX_2, Unit_PC and
 * Acanto_4.
 */
using System.ComponentModel;
using OxygenProxy;
using OxygenUpdater;

namespace OxygenEngine.Model.Sources
{
    public enum F1ModesBluetooth : long
    {
        [Description("NONE")]
        none = 0,
        [Description("BT MODULE")]
        bt = 2,
        [Description("EQ")]
        [OxygenIgnore(Product.Acanto_4)]
        eq = 11,
        [OxygenIgnore(Product.Acanto_4)]
        [OxygenIgnore(Product.Acanto_5)]
        [Description("TB1")]
        tb1 = 12,
        [OxygenIgnore(Product.Acanto_4)]
        [OxygenIgnore(Product.Acanto_5)]
        [Description("TB2")]
        tb2 = 13,
        [OxygenIgnore(Product.Acanto_4)]
        [OxygenIgnore(Product.Acanto_5)]
        [Description("TB1+TB2")]
        tb1_2 = 14,
        [Description("DUCKING")]
        ducking = 10,
        [Description("COMPRESSOR")]
        [OxygenIgnore(Product.Unit_MLX_2)]
        [OxygenIgnore(Product.Unit_PC)]
        [OxygenIgnore(Product.Acanto_4)]
        compressor=17,
        /// <summary>
        /// pair is a second name for bt (2) and carries no attributes. ToString on that value may
        /// return either name.
        /// </summary>
        pair = bt
    }
}
