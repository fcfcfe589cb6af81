/*
 * Named container with a flag telling whether it has been saved.
 */
using OxygenProxy;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Model
{
    public interface ISnapShotContainer
    {
        string Name { get; set; }
        bool Saved { get; set; }
    }
}
