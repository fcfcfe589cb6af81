/*
 * Progress of a software update: its phase, a message and the percentage done.
 */
using GalvoRo.Updater;

namespace OxygenEngine.Model.Settings
{
    public class UpdateState
    {
        public UpdatePhase Phase { get; set; } = UpdatePhase.idle;

        public string Message { get; set; } = string.Empty;

        public double Percentage { get; set; }
    }
}
