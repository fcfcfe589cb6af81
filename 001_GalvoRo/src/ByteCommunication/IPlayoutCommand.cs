/*
 * A command that can also apply itself to an IPlayoutObserver.
 */
namespace GalvoRo.ByteCommunication
{
    public interface IPlayoutCommand : ICommand
    {
        void ExecutePlayoutCommand(IPlayoutObserver observer);
    }
}
