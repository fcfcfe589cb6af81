/*
 * Build kinds of a version; debug is the only value defined.
 */
namespace OxygenProxy.Models
{
    public enum VersionType
    {
        debug
    }
}
