/*
 * Three power-supply alarm settings with labels; off also carries an OxygenIgnore attribute that
 * names one OxygenUpdater product value.
 */
using OxygenProxy;
using System.ComponentModel;

namespace OxygenEngine.Model.Status
{
    public enum PsuAlarmMode : long
    {
        [Description("SINGLE PSU")]
        psu1 = 0x00,
        [Description("REDUNDANT PSU")]
        psu1_and_2 = 0x01,
        [Description("NO CONTROL")]
        [OxygenIgnore(OxygenUpdater.Product.OxygenMixer3000PLusNoPsuControl)]
        off = 0x02
    }
}
