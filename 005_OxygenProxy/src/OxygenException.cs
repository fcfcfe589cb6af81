/*
 * Carries an error's message and stack trace as a data contract, so both strings serialize while
 * other code can only read them.
 */
using System.Runtime.Serialization;

namespace OxygenProxy
{
    [DataContract]
    public class OxygenException
    {
        [DataMember]
        public string Message { get; private set; }

        [DataMember]
        public string StackTrace { get; private set; }

        public OxygenException(string message, string stackTrace)
        {
            Message = message;
            StackTrace = stackTrace;
        }
    }
}
