/*
 * Reports update progress as a phase, a percentage, a message and the current and remote version
 * strings. It starts idle at 0 percent with empty text.
 */
using GalvoRo.Updater;
using Newtonsoft.Json;

namespace OxygenProxy.Models
{
    public class SystemStatus : IData
    {
        public UpdatePhase Phase { get; set; }

        public int Percentage { get; set; }

        public string Message { get; set; }

        public string CurrentVersion { get; set; }

        public string RemoteVersion { get; set; }

        public SystemStatus()
        {
            Phase = UpdatePhase.idle;
            Percentage = 0;
            Message = string.Empty;
            CurrentVersion = string.Empty;
            RemoteVersion = string.Empty;
        }

        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<SystemStatus>(reply);
        }

        /// <summary>
        /// A null reply returns that idle default instead of null; otherwise the reply's text is
        /// deserialized.
        /// </summary>
        public static SystemStatus Parse(object reply)
        {
            SystemStatus status = new SystemStatus();

            return (reply == null) ? status : (SystemStatus)status.Parse(reply.ToString());
        }
    }

}
