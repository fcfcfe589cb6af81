/*
 * Digital streaming output of the 3000plus; reports its streaming status to the mixer.
 */
namespace OxygenEngine.Model.Outputs
{
    public class OutputDigitalStreamingOutO3kPlus : OutputDigitalStereo
    {
        public OutputDigitalStreamingOutO3kPlus(string name) : base(name)
        {
        }

        public delegate void OutStreamingStatusChangeDelegate(IStreamingStatus status);

        public event OutStreamingStatusChangeDelegate OutStreamingStatusChangeEvent;
    }
}
