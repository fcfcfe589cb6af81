/*
 * Turns an exception into a JSON-friendly error record with a numeric code, the request path and a
 * shortened stack trace.
 */
using System;
using Newtonsoft.Json;

namespace OxygenProxy.Models
{
    public class ExceptionResponse : IData
    {
        public int Code { get; set; }
        public string Path { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }

        public ExceptionResponse(int code, string path, Exception ex)
        {
            Code = code;
            Path = path;
            // Only the first stack trace line is kept, so "at A.B()" NewLine "at C.D()" becomes
            // "at A.B()" after trimming; a null exception or an empty trace gives empty strings.
            int newLine = ex != null && !string.IsNullOrEmpty(ex.StackTrace) ? ex.StackTrace.IndexOf(Environment.NewLine) : -1;
            StackTrace = ex != null && !string.IsNullOrEmpty(ex.StackTrace)? (newLine >= 0 ? ex.StackTrace.Substring(0, newLine) : ex.StackTrace).Trim() : string.Empty;
            Message = ex != null ? ex.Message : string.Empty;
            Source = ex != null ? ex.Source : string.Empty;
        }

        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<ExceptionResponse>(reply);
        }
    }
}
