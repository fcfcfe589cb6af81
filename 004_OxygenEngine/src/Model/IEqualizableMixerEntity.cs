/*
 * Holds EqSettings and applies them; unlike its neighbours, it does not extend IMixerEntity.
 */
using OxygenProxy;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Model.Eq;

namespace OxygenEngine.Model
{
    public interface IEqualizableMixerEntity
    {
        EqSettings Eq { get; set; }
        void ApplyEq();
    }
}
