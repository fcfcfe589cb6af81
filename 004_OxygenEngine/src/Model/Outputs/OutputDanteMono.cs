/*
 * Mono Dante output.
 */
namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Adds only the IOutputDante marker; behaviour is Output's own.
    /// </summary>
    public class OutputDanteMono : Output, IOutputDante
    {
        public OutputDanteMono(string name) : base(name)
        {
        }
    }
}
