/*
 * Marker: Digital output.
 */
namespace OxygenEngine.Model.Outputs
{
    public interface IOutputDigital
    {
    }
}
