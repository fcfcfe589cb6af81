/*
 * Three unlabeled commands, numbered by position: discoverable 0, accept_call 1, force_disconnect
 * 2.
 */
namespace OxygenEngine.Model.Sources
{
    public enum BluetoothCommand
    {
        discoverable,
        accept_call,
        force_disconnect
    }
}
