/*
 * Mixer entity that holds a plugin file path and an integer handle, with no behaviour of its own.
 */
namespace OxygenEngine.Model
{
    public class ExternalPlugin: AbstractMixerEntity
    {
        public string FilePath { get; set; }

        public int Handle { get; set; }
    }
}
