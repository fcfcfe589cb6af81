/*
 * Marker: Dante output.
 */
namespace OxygenEngine.Model.Outputs
{
    public interface IOutputDante
    {
    }
}
