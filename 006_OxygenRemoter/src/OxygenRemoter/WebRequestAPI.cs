using System;
using System.Net;
using System.IO;
using System.Text;
using System.Diagnostics;
using OxygenProxy.Common;
using OxygenProxy.Models;

namespace OxygenRemoter
{
    public class WebRequestAPI
    {
        public const int WebPort = 5000;

        #region 属性Property

        public string IpAddress { get; set; }

        public string Username { get; set; }

        public bool IsSuperAdmin
        {
            get
            {
                // Case-sensitive ordinal comparison against UserHelper.SuperAdmin; a null or empty
                // name is never super admin.
                return !string.IsNullOrEmpty(Username) && Username.Equals(UserHelper.SuperAdmin);
            }
        }

        public string Token { get; set; }

        public bool IsLogged
        {
            get
            {
                return !string.IsNullOrEmpty(Token);
            }
        }

        public string WebAPIUri
        {
            get
            {
                return string.Format(URI, IpAddress, WebPort, string.Empty);
            }
        }

        /// <summary>
        /// Milliseconds; used by the Send overload that takes no explicit timeout.
        /// </summary>
        public int Timeout { get; set; }

        #endregion


        string URI = "http://{0}:{1}/api/{2}";


        #region 构造函数Constructor

        public WebRequestAPI(string ip, int msecTimeout)
        {
            IpAddress = ip;
            Timeout = msecTimeout;
        }

        /// <summary>
        /// Defaults the timeout to 10000 ms, ten seconds.
        /// </summary>
        public WebRequestAPI(string ip) : this(ip, 10000)
        {

        }

        #endregion

        #region 公共功能Public

        /// <summary>
        /// Returns false with reply left null when the address, url or method is empty; otherwise
        /// reply is always set, either parsed from the body or built from a caught exception.
        /// </summary>
        public bool Send(string url, string method, string arguments, int timeout, out MessageResponse reply)
        {
            reply = null;
            bool result = false;

            if (string.IsNullOrEmpty(IpAddress))
                return result;

            if (string.IsNullOrEmpty(url))
                return result;

            if (string.IsNullOrEmpty(method))
                return result;

            try
            {
                // Process-wide setting: requests send their body at once instead of first waiting
                // for a 100-Continue answer.
                ServicePointManager.Expect100Continue = false;

                // Create a request using a URL that can receive a post.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format(URI, IpAddress, WebPort, url));

                request.KeepAlive = true;
                request.Timeout = timeout;
                request.Proxy = null;
                request.Method = method;

                // Set the ContentType property of the WebRequest.
                request.ContentType = "application/json";

                // Case-insensitive check; every method other than GET writes a UTF-8 body, and an
                // empty argument string sends a zero-length body with ContentLength 0.
                if (string.Compare(method, "GET", true) != 0)
                {
                    byte[] data = null;
                    if (!string.IsNullOrEmpty(arguments))
                        data = Encoding.UTF8.GetBytes(arguments);
                    else
                        data = new byte[0];

                    // Set the ContentLength property of the WebRequest.
                    request.ContentLength = data.Length;

                    // Get the request stream.
                    using (Stream dataStream = request.GetRequestStream())
                    {
                        // Write the data to the request stream.
                        dataStream.Write(data, 0, data.Length);
                    }
                }

                string content = string.Empty;
                // Get the response.
                using (WebResponse response = request.GetResponse())
                {
                    // Get the stream containing content returned by the server.
                    using (Stream dataStream = response.GetResponseStream())
                    {
                        // Open the stream using a StreamReader for easy access.
                        using (StreamReader reader = new StreamReader(dataStream))
                        {
                            // Read the content. 
                            content = reader.ReadToEnd();
                        }
                    }
                }

                reply = MessageResponse.Parse(content);
                request = null;
                // True only when parsing gave a response whose Error flag is false.
                result = (reply != null && !reply.Error);
            }
            catch (Exception ex)
            {
                // Network failures, timeouts and HTTP error statuses, which GetResponse throws as
                // WebException, all end here as error code 100 carrying the exception message.
                reply = new MessageResponse()
                {
                    Error = true,
                    ErrorCode = 100,
                    Message = ex.Message
                };
                result = false;
            }
            return result;
        }

        public bool Send(string url, string method, string arguments, out MessageResponse reply)
        {
            return Send(url, method, arguments, this.Timeout, out reply);
        }

        #region Help

        public bool Help()
        {
            bool result = false;
            if (string.IsNullOrEmpty(IpAddress))
                return result;

            try
            {
                // True when the shell reports a started process for the help address.
                result = Process.Start(new ProcessStartInfo(string.Format(URI, IpAddress, WebPort, "Help")) { UseShellExecute = true }) != null;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        #endregion

        #endregion
    }
}
