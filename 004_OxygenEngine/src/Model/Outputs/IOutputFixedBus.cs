/*
 * Marker: Output wired to a fixed bus (its source cannot be selected).
 */
namespace OxygenEngine.Model.Outputs
{
    public interface IOutputFixedBus
    {
    }
}
