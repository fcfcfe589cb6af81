/*
 * Pairs a GPIO mode category with an on/off flag that starts as off.
 */
using OxygenEngine.Model.Settings;

namespace OxygenEngine.Model.Controllers
{
    internal class GPIOSourceStatus
    {
        public GPIOModeCategory Category { get; set; }
        public bool On { get; set; } = false;

        public GPIOSourceStatus()
        {
        }
    }
}
