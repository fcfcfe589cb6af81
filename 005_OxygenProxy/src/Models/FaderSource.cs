/*
 * Settable record linking a channel index to a named source and that source's index.
 */
namespace OxygenProxy.Models
{
    public class FaderSource
    {
        public int ChannelIndex { get; set; }
        public string Source { get; set; }
        public int SourceIndex { get; set; }
        
        public FaderSource()
        {

        }
    }
}
