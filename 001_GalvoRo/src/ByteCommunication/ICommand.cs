/*
 * A described command that serializes itself to bytes through GetBytes.
 */
namespace GalvoRo.ByteCommunication
{
    public interface ICommand
    {
        string Description { get; }        
        byte[] GetBytes();
    }
}
