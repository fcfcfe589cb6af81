/*
 * Pairs a source GUID with a temporary name for that source.
 */
namespace OxygenProxy.Models
{
    public class TempSourceName
    {
        public string SourceGuid { get; set; }

        public string TempName { get; set; }
    }
}
