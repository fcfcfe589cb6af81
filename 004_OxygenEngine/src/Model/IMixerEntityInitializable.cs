/*
 * Mixer entity that needs an initialization step once it is built.
 */
namespace OxygenEngine.Model
{
    public interface IMixerEntityInitializable
    {
        void Initialize();
    }
}
