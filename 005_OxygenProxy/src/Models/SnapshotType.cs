/*
 * Snapshot kinds the proxy knows; FaderChannel is the only member.
 */
namespace OxygenProxy.Models
{
    public enum SnapshotType
    {
        FaderChannel
    }
}
