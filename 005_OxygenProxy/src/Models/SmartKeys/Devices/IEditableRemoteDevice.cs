namespace OxygenProxy.Models.SmartKeys.Devices
{
    /// <summary>
    /// Marks a remote device whose settings the user may edit.
    /// </summary>
    public interface IEditableRemoteDevice : IRemoteDevice
    {
    }
}
