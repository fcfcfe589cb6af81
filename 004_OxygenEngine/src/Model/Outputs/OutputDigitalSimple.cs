/*
 * Mono digital output.
 */
namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Adds only the IOutputDigital marker; behaviour is Output's own.
    /// </summary>
    public class OutputDigitalSimple : Output, IOutputDigital
    {
        public OutputDigitalSimple(string name) : base(name)
        {
        }
    }
}
