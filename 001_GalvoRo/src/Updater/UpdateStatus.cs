/*
 * One step of an update as DeviceUpdater reports it: the phase, its progress in percent and the
 * progress and result texts.
 */
namespace GalvoRo.Updater
{
    public class UpdateStatus
    {
        public UpdatePhase Phase { get; private set; }

        public int Percentage { get; private set; }

        public string ProgressMessage { get; private set; }

        public string Message { get; private set; }

        public UpdateStatus(UpdatePhase phase, int percentage, string progressMessage, string message)
        {
            this.Phase = phase;
            this.Percentage = percentage;
            this.ProgressMessage = progressMessage;
            this.Message = message;
        }
    }
}
