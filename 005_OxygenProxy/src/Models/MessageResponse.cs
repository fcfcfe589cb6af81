/*
 * Reply envelope with an error flag, code, message and untyped Data; a new instance means success
 * with no payload.
 */
namespace OxygenProxy.Models
{
    public class MessageResponse
    {
        public bool Error { get; set; }
        public int ErrorCode { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }

        public MessageResponse()
        {
            Error = false;
            ErrorCode = 0;
            Message = string.Empty;
            Data = null;
        }

        /// <summary>
        /// Builds a reply in one call; the one-argument overload below is the success shortcut with
        /// code 0 and an empty message.
        /// </summary>
        public static MessageResponse Reply(IData data, bool bError, int eCode, string sMessage)
        {
            return new MessageResponse()
            {
                Error = bError,
                ErrorCode = eCode,
                Message = sMessage,
                Data = data
            };
        }

        public static MessageResponse Reply(IData data)
        {
            return Reply(data, false, 0, string.Empty);
        }

        /// <summary>
        /// Data comes back as raw JSON tokens, not as the original model type.
        /// </summary>
        public static MessageResponse Parse(string reply)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<MessageResponse>(reply);
        }
    }
}
