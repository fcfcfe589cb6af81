/*
 * Dante output feeding a telco device.
 */
namespace OxygenEngine.Model.Outputs
{
    public class OutputDanteTelco : Output, IOutputDante
    {
        public OutputDanteTelco(string name) : base(name)
        {
        }
    }
}
