/*
 * Plays or stops a jingle slot by index, and assigns a path string to a slot.
 */
namespace OxygenEngine.Plugins.Engine.Interfaces
{
    public interface IJingleMachineEngine
    {
        // JingleMachine
        void JinglePlay(int index);

        void JingleStop(int index);

        void JingleSet(int index, string path);
    }
}
