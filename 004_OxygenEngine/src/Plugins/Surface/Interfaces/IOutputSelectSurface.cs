/*
 * Input surface told which output a bus uses and given the current list of outputs.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IOutputSelectSurface : IInputSurface
    {
        void SetBusOutput(IBusInputEntity bus, Output output);
        void UpdateOutputsList(List<Output> outputs);
    }
}
