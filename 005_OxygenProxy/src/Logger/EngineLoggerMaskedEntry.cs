/*
 * Pairs a short code such as "{Code 2}" with a readable log message. EngineLoggerMaskedEntries
 * exposes four such pairs as shared static fields, which are created once when that class is first
 * used and can be reassigned by any caller.
 */
namespace OxygenProxy.Logger {
    public static class EngineLoggerMaskedEntries {

        public static EngineLoggerMaskedEntry ErrorCpuUsage = new EngineLoggerMaskedEntry("{Code 1}", "Error getting CPU usage");

        public static EngineLoggerMaskedEntry ErrorUpdatingPage = new EngineLoggerMaskedEntry("{Code 2}", "Error updating page");

        public static EngineLoggerMaskedEntry ErrorUpdatingPageSocket = new EngineLoggerMaskedEntry("{Code 3}", "Error updating page - socket exception");

        public static EngineLoggerMaskedEntry ErrorStateSave = new EngineLoggerMaskedEntry("{Code 4}", "Error getting configuration file (collection modified)");
    }

    public class EngineLoggerMaskedEntry {
        /// <summary>
        /// Both values start as empty strings, never null.
        /// </summary>
        public EngineLoggerMaskedEntry() {
            IdValue = string.Empty;
            TextValue = string.Empty;
        }

        public EngineLoggerMaskedEntry(string id, string text) {
            IdValue = id;
            TextValue = text;
        }
        public string IdValue {
            get; set;
        }

        public string TextValue {
            get; set;
        }
    }
}
