/*
 * Concrete Bus that adds nothing; both constructors, with and without a name, pass straight to the
 * base Bus.
 */
using Newtonsoft.Json;
using OxygenProxy;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Compressor;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Model.Streaming;
using OxygenEngine.Plugins;

namespace OxygenEngine.Model.Buses
{
    public class BusSimple : OxygenEngine.Model.Bus
    {
        public BusSimple() : base()
        {
        }

        public BusSimple(string name) : base(name)
        {
        }
    }
}
