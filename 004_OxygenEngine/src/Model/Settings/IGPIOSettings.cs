/*
 * GPI / GPO mode assignment of a mixer model, as saved with the mixer settings.
 */
namespace OxygenEngine.Model.Settings
{
    public interface IGPIOSettings
    {
        void CopyFrom(IGPIOSettings settings);
    }
}
