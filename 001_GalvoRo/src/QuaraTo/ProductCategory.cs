/*
 * Defines the product kinds as an enum with explicit, non-contiguous numeric values, each paired
 * through DescriptionAttribute with a display name that reflection can read.
 */
using System.ComponentModel;


namespace QuaraTo
{
    public enum ProductCategory
    {
        /// <summary>
        /// As the zero value, none is what an unset ProductCategory field holds by default in C#.
        /// </summary>
        [Description("Pulsar Sender")] none = 0,
        [Description("Oxygen 1000")] oxygen1000 = 1,
        [Description("Oxygen 1000 Rack")] oxygen1000rack = 2,
        [Description("Oxygen 2000")] oxygen2000 = 3,
        [Description("Oxygen 3000")] oxygen3000 = 5,
        [Description("Oxygen 3000+")] oxygen3000plus = 6,
        [Description("Oxygen V")] oxygenV = 8,
        [Description("Macrotel")] macrotel = 10,
        [Description("YouPlay")] youplay = 20,
        [Description("XIngest")] xingest = 21,
        [Description("YouReplay")] youreplay = 22,
        [Description("DML-X")] dmlx = 23,
        [Description("Vj Pro")] vjpro = 30,
        [Description("Dj Pro")] djpro = 40,
        [Description("Mr Light")] mrlight = 50,
        [Description("XRadio")] xradio = 40
    }
 }
