/*
 * Marker: Output feeding a telephone / bluetooth device.
 */
namespace OxygenEngine.Model.Outputs
{
    public interface IOutputTelBt
    {
    }
}
