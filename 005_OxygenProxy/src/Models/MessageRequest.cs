/*
 * Request envelopes made of a token plus a Data payload, with one subclass per payload type. Each
 * subclass declares its own typed Data that hides the base object Data, so deserializing into a
 * subclass gives a typed payload. Read as a plain MessageRequest, Data stays a raw JSON token that
 * Parse<T> or TryParse<T> converts later.
 */
using Newtonsoft.Json;
using OxygenProxy.Models.SmartKeys;
using GalvoRo;

namespace OxygenProxy.Models
{
    public class MessageRequestWebSurface : MessageRequest
    {
        public WebSurfaceEvent Data { get; set; }
    }

    public class MessageRequestCredentials : MessageRequest
    {
        public Credentials Data { get; set; }
    }

    public class MessageRequestWebClient : MessageRequest
	{
		public WebClient Data { get; set; }
	}

	public class MessageRequestIndex : MessageRequest
	{
		public int Data { get; set; }
	}

	public class MessageRequestFaderSource : MessageRequest
	{
		public FaderSource Data { get; set; }
	}

	public class MessageRequestGuid : MessageRequest
	{
		public string Data { get; set; }
	}

	public class MessageRequestSnapshots : MessageRequest
	{
		public Snapshots Data { get; set; }
	}
	public class MessageRequestSnapshot : MessageRequest
	{
		public SnapshotDetail Data { get; set; }
	}

	public class MessageRequestTempSourceName : MessageRequest
	{
		public TempSourceName Data { get; set; }
	}

	public class MessageRequestSourceEnabled : MessageRequest
	{
		public SourceEnabled Data { get; set; }
	}

	public class MessageRequestMacro : MessageRequest
    {
        public SmartKeyEntityMacro Data { get; set; }
    }

    public class MessageRequestRemoteDevice : MessageRequest
    {
        public SmartKeyEntityRemoteDevice Data { get; set; }
    }

    public class MessageRequestSmartKey : MessageRequest
    {
        public KeyData Data { get; set; }
    }

    public class MessageRequestTrigger : MessageRequest
	{
		public TriggerData Data { get; set; }
    }

    public class MessageRequestLogo : MessageRequest
    {
        public string Data { get; set; }
    }

    /// <summary>
    /// Not a MessageRequest: a standalone message box request whose timeout defaults to 3000 ms and
    /// whose type defaults to the zero value of MessageBoxType.
    /// </summary>
    public class MessageRequestShowMessage
    {
        public string Message { get; set; } = string.Empty;
        public int TimeoutMsec { get; set; } = 3000;
        public MessageBoxType MessageType { get; set; } = default(MessageBoxType);
    }

    public class MessageRequestNetworkData : MessageRequest
    {
        public NetworkSettings Data { get; set; }
    }

    public class MessageRequest
	{
		public string Token { get; set; }
		public object Data { get; set; }

		public MessageRequest(string token, object data)
		{
			Token = token;
			Data = data;
		}

		public MessageRequest(string token) : this(token, null)
		{
		}

		public MessageRequest() : this(string.Empty)
		{
		}

		/// <summary>
		/// Serializes the runtime type, so a subclass writes its typed Data.
		/// </summary>
		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}

		/// <summary>
		/// Wraps a model with the caller's token; the payload stays the IData object until it is
		/// serialized.
		/// </summary>
		public static MessageRequest Send(IData data, string sToken)
		{
			return new MessageRequest() { Token = sToken, Data = data };
		}

		public static MessageRequest Parse(string req)
		{
			return JsonConvert.DeserializeObject<MessageRequest>(req);
		}

		/// <summary>
		/// data is usually a JSON token taken from a parsed request; its text is read again as T,
		/// so a JValue of 5 becomes the int 5.
		/// </summary>
		public static T Parse<T>(object data)
		{
			if (data == null) return default(T);
			return JsonConvert.DeserializeObject<T>(data.ToString());
		}

		/// <summary>
		/// Never throws: null data or any parse error returns false, with value left at default(T).
		/// </summary>
		public static bool TryParse<T>(object data, out T value)
		{
			value = default(T);
			bool bRet = false;
			if (data == null) return bRet;
			try
			{
				value = Parse<T>(data);
				bRet = true;
			}
			catch
			{
				bRet = false;
			}
			return bRet;
		}
	}
}
