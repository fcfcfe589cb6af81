/*
 * Marker: Analog output.
 */
namespace OxygenEngine.Model.Outputs
{
    public interface IOutputAnalog
    {
    }
}
