/*
 * Mono analog output.
 */
namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Adds nothing to Output beyond the IOutputAnalog marker for type tests.
    /// </summary>
    public class OutputAnalogSimple : Output, IOutputAnalog
    {
        public OutputAnalogSimple(string name) : base(name)
        {
        }
    }
}
