/*
 * Typed reply envelopes, one per payload kind, each built in a single constructor call. Every
 * class declares its own Data, which hides MessageResponse.Data. The constructors assign only that
 * typed property, so the base Data stays null and code holding a MessageResponse reference sees no
 * payload there. The one-argument constructor of each class makes a success reply with code 0 and
 * an empty message.
 */
using Newtonsoft.Json;
using OxygenProxy.Common;
using OxygenProxy.Models.SmartKeys;
using System.Collections.Generic;

namespace OxygenProxy.Models
{
	/// <summary>
	/// Reply holding one Credentials object.
	/// </summary>
	public class MessageResponseCredentials : MessageResponse
	{
		public Credentials Data { get; set; }

		/// <summary>
		/// The base constructor runs first and sets its defaults; these assignments then overwrite
		/// them.
		/// </summary>
		public MessageResponseCredentials(Credentials data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseCredentials(Credentials data) : this(data, false, 0, string.Empty)
		{
		}
	}

	/// <summary>
	/// Reply holding one WebClient.
	/// </summary>
	public class MessageResponseWebClient : MessageResponse
	{
		public WebClient Data { get; set; }

		public MessageResponseWebClient(WebClient data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseWebClient(WebClient data) : this(data, false, 0, string.Empty)
		{
		}
	}

	/// <summary>
	/// Reply holding one SystemInfo object.
	/// </summary>
	public class MessageResponseSystemInfo : MessageResponse
	{
		public SystemInfo Data { get; set; }

		public MessageResponseSystemInfo(SystemInfo data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseSystemInfo(SystemInfo data) : this(data, false, 0, string.Empty)
		{
		}
	}

	/// <summary>
	/// The logo payload is a plain string, passed through unchanged.
	/// </summary>
	public class MessageResponseLogo : MessageResponse
	{
		public string Data { get; set; }

		public MessageResponseLogo(string data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseLogo(string data) : this(data, false, 0, string.Empty)
		{
		}
	}

	/// <summary>
	/// Reply holding one MixerGPIO object.
	/// </summary>
	public class MessageResponseSystemGPIO : MessageResponse
	{
		public MixerGPIO Data { get; set; }

		public MessageResponseSystemGPIO(MixerGPIO data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseSystemGPIO(MixerGPIO data) : this(data, false, 0, string.Empty)
		{
		}
	}

	/// <summary>
	/// Reply holding a DateTimeInfo; its CurrentTime is whatever the caller set on it.
	/// </summary>
	public class MessageResponseDateTimeInfo : MessageResponse
	{
		public DateTimeInfo Data { get; set; }

		public MessageResponseDateTimeInfo(DateTimeInfo data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseDateTimeInfo(DateTimeInfo data) : this (data, false, 0, string.Empty)
		{
		}
	}

	/// <summary>
	/// Reply holding one SystemStatus object.
	/// </summary>
	public class MessageResponseSystemStatus : MessageResponse
	{
		public SystemStatus Data { get; set; }

		public MessageResponseSystemStatus(SystemStatus data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseSystemStatus(SystemStatus data) : this(data, false, 0, string.Empty)
		{
		}
	}

	/// <summary>
	/// Reply for a single fader; MessageResponseFaderStatuses below covers several faders.
	/// </summary>
	public class MessageResponseFaderStatus : MessageResponse
	{
		public FaderStatus Data { get; set; }

		public MessageResponseFaderStatus(FaderStatus data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseFaderStatus(FaderStatus data) : this (data, false, 0, string.Empty)
		{
		}

	}


	/// <summary>
	/// Faders keyed by integer index, the same shape that FaderStatus.ParseDictionary reads.
	/// </summary>
	public class MessageResponseFaderStatuses : MessageResponse
    {
        public Dictionary<int, FaderStatus> Data { get; set; }

        public MessageResponseFaderStatuses(Dictionary<int, FaderStatus> data, bool bError, int eCode, string sMessage)
        {
            Error = bError;
            ErrorCode = eCode;
            Message = sMessage;
            Data = data;
        }

        public MessageResponseFaderStatuses(Dictionary<int, FaderStatus> data) : this(data, false, 0, string.Empty)
        {
        }
    }

    /// <summary>
    /// Reply holding one Snapshots object.
    /// </summary>
    public class MessageResponseSnapshots : MessageResponse
	{
		public Snapshots Data { get; set; }

		public MessageResponseSnapshots(Snapshots data, bool bError, int eCode, string sMessage)
		{
			Error = bError;
			ErrorCode = eCode;
			Message = sMessage;
			Data = data;
		}

		public MessageResponseSnapshots(Snapshots data) : this (data, false, 0, string.Empty)
		{
		}
	}

    /// <summary>
    /// Stores the macro sequence by reference, and a lazy sequence is enumerated when the reply is
    /// serialized.
    /// </summary>
    public class MessageResponseMacros : MessageResponse
    {
        public IEnumerable<SmartKeyEntityMacro> Data { get; set; }

        public MessageResponseMacros(IEnumerable<SmartKeyEntityMacro> data, bool bError, int eCode, string sMessage)
        {
            Error = bError;
            ErrorCode = eCode;
            Message = sMessage;
            Data = data;
        }

        public MessageResponseMacros(IEnumerable<SmartKeyEntityMacro> data) : this(data, false, 0, string.Empty)
        {
        }
    }

    /// <summary>
    /// Smart key settings keyed by string.
    /// </summary>
    public class MessageResponseSmartKeys : MessageResponse
    {
        public Dictionary<string, SmartKeySettings> Data { get; set; }

        public MessageResponseSmartKeys(Dictionary<string, SmartKeySettings> data, bool bError, int eCode, string sMessage)
        {
            Error = bError;
            ErrorCode = eCode;
            Message = sMessage;
            Data = data;
        }

        public MessageResponseSmartKeys(Dictionary<string, SmartKeySettings> data) : this(data, false, 0, string.Empty)
        {
        }
    }

    /// <summary>
    /// Trigger settings keyed by string, laid out like the smart key reply.
    /// </summary>
    public class MessageResponseTriggers : MessageResponse
    {
        public Dictionary<string, TriggerSettings> Data { get; set; }

        public MessageResponseTriggers(Dictionary<string, TriggerSettings> data, bool bError, int eCode, string sMessage)
        {
            Error = bError;
            ErrorCode = eCode;
            Message = sMessage;
            Data = data;
        }

        public MessageResponseTriggers(Dictionary<string, TriggerSettings> data) : this(data, false, 0, string.Empty)
        {
        }
    }
}
