/*
 * Lets an engine add and remove mixer entities as output entities.
 */
using OxygenEngine.Model.Outputs;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Engine.Interfaces
{
    public interface IVirtualBusEngine
    {
        void AddOutputEntity(IMixerEntity bus);
        void RemoveOutputEntity(IMixerEntity bus);
    }
}
