/*
 * Gathers product and machine details into a QuasarInfo, serializes it to JSON and AES-encrypts it
 * to base64. The result is wrapped in a one-property JSON body and POSTed to ApiUrl. Timer decides
 * whether a send is due and starts Send on the thread pool; Start adds an hourly
 * System.Threading.Timer only when InternalTimer is true. Two fields are shared between ticks and
 * the running send. timerInCorso blocks a second concurrent send, and dLastTime, stamped in Send's
 * finally, allows Timer one attempt per 24 hours whether or not the post succeeded.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using GalvoRo;
using GalvoRo.Logger;
using QuaraTo;
namespace GalvoRo.TaltavioQuasar
{
    /// <summary>
    /// Both enums are copied into QuasarInfo, and System.Text.Json writes them as numbers by
    /// default.
    /// </summary>
    public enum QuasarProductType { SW, HW }
    public enum KeyType { NONE, ROCKEY, VIRTUAL, ONLINE }
    public class QuasarDispenser : IDisposable
    {
        /// <summary>
        /// When false, Start creates no timer and Timer has to be called from outside.
        /// </summary>
        public bool InternalTimer { get; set; } = true;
        System.Threading.Timer tmrRefresh;
        #region [ Properties ]
        public delegate void OnLogDelegate(string sMessage, bool bError);
        /// <summary>
        /// Raised with a message and an error flag. During a send it fires on a thread-pool thread.
        /// </summary>
        public event OnLogDelegate OnLog;
        public ProductCategory Product { get; set; }
        public DateTime BuildTime { get; set; }
        public string Version { get; set; }
        public string Instance { get; set; }
        public string SerialNumber { get; set; }
        public DateTime StartTime { get; set; }
        public QuasarProductType ProductType { get; set; }
        public KeyType KeyType { get; set; }
        public DateTime ExpirationDate { get; set; }

        public string MachineID { get; set; }
        /// <summary>
        /// Address that the telemetry is posted to; this machine unless set.
        /// </summary>
        public string ApiUrl { get; set; } = "http://localhost:5000/api/sendqsr";
        int IntervalTimeInMinute = 60;
        int startDelayInSec = 30;
        /// <summary>
        /// A value of zero or less is replaced by 30, so the first tick cannot be immediate. The
        /// value only takes effect if it is set before Start.
        /// </summary>
        public int StartDelayInSec
        {
            get { return startDelayInSec; }
            set { startDelayInSec = value <= 0 ? 30 : value; }
        }
        /// <summary>
        /// UTC time of the last finished send attempt. DateTime.MinValue means there has been none,
        /// which lets the first Timer call through.
        /// </summary>
        DateTime dLastTime = DateTime.MinValue;
        /// <summary>
        /// Set by Timer before the task starts and cleared in Send's finally. While it is true,
        /// Timer returns at once.
        /// </summary>
        bool timerInCorso = false;

        /// <summary>
        /// Machine details cached by the first Send; later sends reuse them.
        /// </summary>
        private string MacAddress { get; set; }
        private string Domain { get; set; }
        public string LocalIP { get; private set; }
        private string PublicIP { get; set; }
        private string OSVersion { get; set; }
        private string PCName { get; set; }
        #endregion

        #region [ ctor/dtor ]
        public QuasarDispenser()
        {
        }
        /// <summary>
        /// Change(-1, -1) disables the timer before disposal so no further callbacks start. A Send
        /// that is already running is not cancelled.
        /// </summary>
        public void Dispose()
        {
            if (tmrRefresh != null)
            {
                tmrRefresh.Change(-1, -1);
                tmrRefresh.Dispose();
                tmrRefresh = null;
            }
        }
        #endregion
        public void Start()
        {
            if (InternalTimer)
            {
                tmrRefresh = new System.Threading.Timer(tmrRefresh_Callback);
                // With the defaults, the first callback comes after 30 * 1000 = 30,000 ms and then
                // every 60 * 60 * 1000 = 3,600,000 ms.
                tmrRefresh.Change(StartDelayInSec * 1000, IntervalTimeInMinute * 60 * 1000);
            }
        }
        void tmrRefresh_Callback(object state) { Timer(); }
        public void Timer()
        {
            if (timerInCorso) return;
            // Hourly ticks pass only once a day. If the last attempt was 23.5 hours ago,
            // TotalHours is below 24 and the call returns.
            if (dLastTime != DateTime.MinValue && System.DateTime.UtcNow.Subtract(dLastTime).TotalHours < 24) return;
            OnLog?.Invoke("Quasar Now: " + System.DateTime.Now.ToString(),false);
            // Setting the flag before Task.Run stops a tick that arrives during the send from
            // starting a second one.
            timerInCorso = true;
            // Send is not awaited, so Timer returns before the post is made.
            Task.Run(async () => { await Send(); });
        }

        #region [ Quasar ]
        /// <summary>
        /// Calling Send directly bypasses both checks in Timer. Whatever happens inside the try,
        /// the finally stamps dLastTime and clears the flag.
        /// </summary>
        public async Task Send()
        {
            LoggerEngine.Instance.AppendLog("Quasar in action");
            OnLog?.Invoke("Quasar in action", false);
            try
            {
                // Each of these values is read from Environment only while it is still empty.
                if(string.IsNullOrEmpty(OSVersion)) OSVersion=Environment.OSVersion.VersionString;
                if(string.IsNullOrEmpty(PCName)) PCName=Environment.MachineName;
                if(string.IsNullOrEmpty(Domain)) Domain=Environment.UserDomainName;
                // If either string is empty, both are rebuilt by enumerating the network
                // interfaces.
                if((string.IsNullOrEmpty(LocalIP)) || (string.IsNullOrEmpty(MacAddress)))
                {
                    List<string> ipList=new List<string>();
                    List<string> macList=new List<string>();
                    foreach (System.Net.NetworkInformation.NetworkInterface netInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // Interfaces are skipped by a case-sensitive substring match on their
                        // description.
                        if(netInterface.Description.Contains("Loopback")) continue;
                        if(netInterface.Description.Contains("Virtual")) continue;
                        if(netInterface.Description.Contains("Bluetooth")) continue;
                        bool bAddedAtLeastOne=false;
                        System.Net.NetworkInformation.IPInterfaceProperties ipProps=netInterface.GetIPProperties();
                        foreach (System.Net.NetworkInformation.UnicastIPAddressInformation addr in ipProps.UnicastAddresses)
                        {
                            // IPv6 link-local and multicast addresses are dropped; IPv4 and other
                            // unicast addresses are kept.
                            if(addr.Address.IsIPv6LinkLocal) continue;
                            if(addr.Address.IsIPv6Multicast) continue;
                            ipList.Add(addr.Address.ToString());
                            bAddedAtLeastOne=true;
                        }                      
                        // A MAC is taken only from an interface that added an address.
                        // PhysicalAddress.ToString gives hex digits without separators, and an
                        // empty result is not added.
                        if(bAddedAtLeastOne)
                        {
                            System.Net.NetworkInformation.PhysicalAddress physicalAdress=netInterface.GetPhysicalAddress();
                            string sString=physicalAdress.ToString();
                            if(!string.IsNullOrEmpty(sString)) macList.Add(sString);
                        }
                    }
                    // The values are joined with ';', so two kept addresses A and B give "A;B". If
                    // none are found, both strings stay empty and the enumeration runs again on
                    // the next send.
                    LocalIP=string.Join(";",ipList.ToArray());
                    MacAddress=string.Join(";",macList.ToArray());
                }
                QuasarInfo quasarInfo = new QuasarInfo()
                {
                    BuildTime = this.BuildTime,
                    OSVersion = OSVersion,
                    PCName = PCName,
                    PublicIP = this.PublicIP,
                    LocalIP = this.LocalIP,
                    SerialNumber = this.SerialNumber,
                    Version = this.Version,
                    StartTime = this.StartTime,
                    Product = this.Product,
                    Type = this.ProductType,
                    Instance = string.IsNullOrEmpty(Instance) || Instance=="0" ? "1" : Instance,
                    TimeStamp = DateTime.UtcNow,
                    RunningDays = (int)System.DateTime.UtcNow.Subtract(this.StartTime).TotalDays,
                    KeyType = this.KeyType,
                    ExpirationDate = this.ExpirationDate,
                    Domain = this.Domain,
                    MacAddress = MacAddress,
                    MachineID = this.MachineID
                };

                string sJsonString = string.Empty;
                try
                {
                    sJsonString = JsonSerializer.Serialize(quasarInfo);
                }
                catch (System.Exception ex)
                {
                    string sError = "Serialize 1 error: " + ex.Message + "\tStackTrace: " + ex.StackTrace;
                    LoggerEngine.Instance.AppendLog(sError,ENUM_LogType.ERROR);
                    OnLog?.Invoke("Serialize 1 error. "+sError,true);
                    // This return still runs the finally, so a failed serialization also waits 24
                    // hours before the next attempt.
                    return;
                }

                // The UTF-8 bytes of the key string become the AES key. That byte count must be
                // 16, 24 or 32, or setting Aes.Key throws.
                string sCripted = QuasarDispenser.EncryptString("PLACEHOLDER_KEY!", sJsonString);
                QuasarInfoRequest  quasarInfoRequest = new QuasarInfoRequest();
                quasarInfoRequest.Content = sCripted;

                var clientHandler = new HttpClientHandler();
                using (HttpClient httpClient = new HttpClient(clientHandler))
                {
                    string apiUrl = this.ApiUrl;

                   
                    var request = new HttpRequestMessage(HttpMethod.Post, apiUrl);
                    try
                    {
                        // The same variable now holds the outer body: a JSON object whose Content
                        // property carries the base64 ciphertext.
                        sJsonString = JsonSerializer.Serialize(quasarInfoRequest);
                    }
                    catch (System.Exception ex)
                    {
                        string sError = "Serialize 2 error: " + ex.Message + "\tStackTrace: " + ex.StackTrace;
                        LoggerEngine.Instance.AppendLog(sError,ENUM_LogType.ERROR);
                        OnLog?.Invoke("Serialize 2 error. "+sError, true);
                    }

                    request.Content = new StringContent(sJsonString, Encoding.UTF8, "application/json");
                    // Network failures from SendAsync reach the outer catch, which logs them.
                    var response = await httpClient.SendAsync(request);
                    string responseBody = await response.Content.ReadAsStringAsync();
                }
            }
            catch (System.Exception ex)
            {
                LoggerEngine.Instance.AppendLog("Error executing pulsar: " + ex.Message);
                OnLog?.Invoke("Error executing quasar: " + ex.Message, true);
                OnLog?.Invoke("Error executing quasar: " + ex.StackTrace, true);
            }
            finally
            {
                dLastTime = System.DateTime.UtcNow;
                timerInCorso = false;
            }
        }

        /// <summary>
        /// Uses the Aes.Create defaults (CBC with PKCS7 padding) and a fixed 16-byte IV shared with
        /// DecryptString. With the same key, DecryptString turns the result back into the original
        /// text.
        /// </summary>
        public static string EncryptString(string key, string plainText)
        {
            byte[] iv = new byte[16];
            byte[] array;

            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = iv;

                System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream((System.IO.Stream)memoryStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        // Disposing the StreamWriter flushes it and closes the CryptoStream, which
                        // writes the final padded block. ToArray has to come after this block, or
                        // the last block would be missing.
                        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter((System.IO.Stream)cryptoStream))
                        {
                            streamWriter.Write(plainText);
                        }

                        array = memoryStream.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(array);
        }

        /// <summary>
        /// Reverses EncryptString with the same key and IV. Text that is not valid base64 makes
        /// Convert.FromBase64String throw FormatException.
        /// </summary>
        public static string DecryptString(string key, string cipherText)
        {
            byte[] iv = new byte[16];
            byte[] buffer = Convert.FromBase64String(cipherText);

            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = iv;
                System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer))
                {
                    using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream((System.IO.Stream)memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read))
                    {
                        using (System.IO.StreamReader streamReader = new System.IO.StreamReader((System.IO.Stream)cryptoStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outer request body; System.Text.Json writes it as an object with a single Content
        /// property.
        /// </summary>
        class QuasarInfoRequest
        {
            public string Content { get; set; }
        }
        #endregion
    }
}//Eof Namespace
