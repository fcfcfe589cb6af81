/*
 * Bridges a UDP web API to mixer properties: a periodic worker reads inbound JSON requests, reads
 * or writes the named properties, and sends Get replies back. Initialize must run before Start,
 * since it registers watched properties with the change manager and creates the UDP link that
 * Start needs. Each tick, under one lock, handles at most one queued request and then polls the
 * change manager. Change messages raise the web menu events when their property carries the
 * matching attribute and are then sent. Dispose sets a flag and takes the same lock, so teardown
 * waits for a running tick.
 */
using GalvoRo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenProxy.Common;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;


namespace OxygenProxy
{
    public class OxygenProxy : TaskManager, IDisposable
    {
        /// <summary>
        /// Maps body ids to the instance and PropertyInfo that requests and change registrations
        /// use; set by Initialize.
        /// </summary>
        IMixerPropertyInstance mixerProps;
        public delegate void ProxyRequestDelegate(ProxyMessage message);
        public event ProxyRequestDelegate WebMenuUpdateRequest;
        public event ProxyRequestDelegate WebMenuReinitRequest;

        
        /// <summary>
        /// Checked by the worker and the change handler between steps, so work already under way
        /// stops once Dispose begins.
        /// </summary>
        bool disposing = false;
        /// <summary>
        /// Held by each tick and by Dispose, so the manager and UDP link are not torn down in the
        /// middle of a tick.
        /// </summary>
        readonly object workSync = new object();
        PropertyChangedManager manager = null;
        WebAPIUpdCommunication udpWebApiComm = null;
        object mixer = null;
        /// <summary>
        /// The manager is created here so that Initialize can register properties with it straight
        /// away.
        /// </summary>
        public OxygenProxy(object m) : base()
        {
            disposing = false;
            base.ThreadName = "OxygenProxy";
            mixer = m;


            InitializeManager();
        }


        public void Initialize(string ipAddress, IMixerPropertyInstance mInstance)
        {
            Interval = 17;

            mixerProps = mInstance;




            ProxyNotifyMessageCollection allNotify = ProxyHelper.AllNotifyMessages;
            ProxyNotifyMessageCollection reInitNotify = ProxyHelper.MenuReinitNotifyMessages;

            // Menu reinit messages join the full list so that they are watched as well.
            allNotify.AddRange(reInitNotify);

            if (allNotify != null)
            {
                foreach (ProxyNotifyMessage message in allNotify)
                {
                    if (message == null)
                        continue;

                    // Messages whose body id has no mixer property are skipped, so only existing
                    // properties get watched.
                    if (!mixerProps.ContainsKey(message.ProxyBodyId))
                        continue;

                    MixerPropertyInfo mixerProp = mixerProps.Get(message.ProxyBodyId);

                    if (mixerProp == null)
                        continue;


                    // Each watched property is registered under the message's string form,
                    // together with its body id, owning instance and PropertyInfo.
                    manager.Add(message.ToString(), message.ProxyBodyId, mixerProp.Instance, mixerProp.Property);

                }
            }






            // Created last; until this runs udpWebApiComm is null, so Start does nothing.
            udpWebApiComm = new WebAPIUpdCommunication(new IPEndPoint(IPAddress.Parse(ipAddress), 25002), new IPEndPoint(IPAddress.Parse(ipAddress), 25003));
        }

        public override void Start(object o)
        {

            // If the link is missing or fails to start, the worker is not started and no error is
            // raised.
            if (!StartWebAPIComm())
                return;

            base.Start(o);
        }
        public override void Dispose()
        {
            // Set before taking the lock so that a tick waiting on, or running inside, the lock
            // returns at its next check.
            disposing = true;
            lock (workSync)
            {
                DeInitializeManager();
                DeInitWebAPIComm();
            }
            // The worker is stopped only after the lock is released, so the current tick can
            // finish.
            base.Stop();
        }
        protected override void ExecuteDoWork(object o)
        {
            lock (workSync)
            {
                if (disposing)
                    return;

                // Inbound requests are handled before outbound change polling within the same
                // tick.
                MixerTimer();

                if (disposing)
                    return;

                ManagerTimer();
            }
        }
        void MixerTimer()
        {
            if (disposing)
                return;

            if (udpWebApiComm == null)
                return;

            if (udpWebApiComm.InputQueue == null || udpWebApiComm.InputQueue.Count <= 0)
                return;

            // Only one request is taken per tick; if the dequeue fails, comm stays null and
            // GetProxyMessage returns null.
            udpWebApiComm.InputQueue.TryDequeue(out string comm);

            ProxyMessage message = GetProxyMessage(comm);

            if (message == null)
                return;

            Execute(message);


            message = null;
        }

        void ManagerTimer()
        {
            if (disposing)
                return;

            if (udpWebApiComm == null)
                return;

            if (!udpWebApiComm.Started)
                return;

            if (manager == null)
                return;

            manager.Timer();
        }

        void InitializeManager()
        {
            // An existing manager is unhooked and disposed first, so only one subscription to this
            // proxy remains.
            if (manager != null)
                DeInitializeManager();

            manager = new PropertyChangedManager();
            manager.PropertyChangedMessage += Manager_PropertyChangedMessage;
        }

        void DeInitializeManager()
        {
            if (manager == null)
                return;

            // Unsubscribed before disposal so no further messages reach this proxy.
            manager.PropertyChangedMessage -= Manager_PropertyChangedMessage;
            manager.Dispose();
            manager = null;
        }

        void Manager_PropertyChangedMessage(object sender, ProxyMessage message)
        {
            if (disposing)
                return;

            

            if (message == null)
                return;

            // Both checks may raise events, and subscribers run before the message is sent.
            CheckApiUpdate(message);
            CheckApiReinit(message);


            SendMessage(message);
        }

        void CheckApiUpdate(ProxyMessage message)
        {

            if (message == null)
                return;

            if (message.Property == null)
                return;


            // Only attributes declared on the property itself count, since inherit is false.
            Attributes.WebMenuUpdateAttribute[] atts = (Attributes.WebMenuUpdateAttribute[])message.Property.GetCustomAttributes(typeof(Attributes.WebMenuUpdateAttribute), false);


            if (atts == null || atts.Length <= 0)
                return;

            WebMenuUpdateRequest?.Invoke(message);
        }

        void CheckApiReinit(ProxyMessage message)
        {

            if (message == null)
                return;

            if (message.Property == null)
                return;


            Attributes.WebMenuReinitAttribute[] atts = (Attributes.WebMenuReinitAttribute[])message.Property.GetCustomAttributes(typeof(Attributes.WebMenuReinitAttribute), false);


            if (atts == null || atts.Length <= 0)
                return;

            WebMenuReinitRequest?.Invoke(message);
        }
        /// <summary>
        /// Runs the request's bodies in order; the first body that fails ends the request, so a Get
        /// reply goes out only when every non-null body was read, and a Set gets no reply.
        /// </summary>
        void Execute(ProxyMessage mess)
        {
            if (disposing)
                return;

            if (mess == null || mess.Body == null)
                return;

            string id = mess.Id;
            ProxyCommand cmd = mess.Command;

            for (int i = 0; i < mess.Body.Count; i++)
            {
                ProxyBody body = mess.Body[i];

                if (body == null)
                    continue;

                if (!ExecuteBody(cmd, body))
                    return;
            }

            if (cmd == ProxyCommand.Get)
                SendMessage(mess);

            


        }

        /// <summary>
        /// Looks up the property named by body.Command and either reads it into body.Value for Get
        /// or writes body.Value into it for Set; any failed lookup, access check or exception gives
        /// false.
        /// </summary>
        bool ExecuteBody(ProxyCommand cmd, ProxyBody body)
        {
            bool result = false;
            if (body == null)
                return result;

            if (mixerProps == null)
                return result;



            string key = body.Command;

            if (string.IsNullOrEmpty(key))
                return result;


            if (!mixerProps.ContainsKey(key))
                return result;



            MixerPropertyInfo mixProps = mixerProps.Get(key);

            if (mixProps == null || mixProps.IsNullOrEmpty())
                return result;


            try
            {

                if (cmd == ProxyCommand.Get)
                {
                    // Write-only properties fail a Get and read-only ones fail a Set, which also
                    // ends the request in Execute.
                    if (!mixProps.Property.CanRead)
                        return result;

                    body.Value = mixProps.Property.GetValue(mixProps.Instance, null);
                    result = true;
                }

                else if (cmd == ProxyCommand.Set)
                {
                    if (!mixProps.Property.CanWrite)
                        return result;

                    object value = body.Value;
                    // Converts the loosely typed JSON value to the property's type; e.g. a number
                    // 5 held as a long becomes int 5 for an int property, and a JObject becomes an
                    // object of the property's class.
                    JToken token = value as JToken ?? (value == null ? null : JToken.FromObject(value));
                    if (token != null)
                        value = token.ToObject(mixProps.Property.PropertyType);

                    mixProps.Property.SetValue(mixProps.Instance, value);
                    result = true;
                }
                else
                    result = false;


            }
            catch (Exception ex)
            {
                // Reflection and conversion errors are logged and become false, which ends the
                // request in Execute.
                EngineLogger.AddLog(ENUM_LogType.Error, "Error deserializing request: " + ex.Message);
                result = false;
            }

            mixProps = null;
            return result;
        }





        /// <summary>
        /// Returns null for empty or unparsable input, which MixerTimer treats as nothing to do.
        /// </summary>
        ProxyMessage GetProxyMessage(string input)
        {
            ProxyMessage result = null;

            if (string.IsNullOrEmpty(input))
                return result;

            // TypeNameHandling.None ignores any $type in the input, so only the member types
            // declared on ProxyMessage are created.
            try
            {
                // Deserialize the JSON object we received into strongly typed ProxyMessage object
                result = JsonConvert.DeserializeObject<ProxyMessage>(input, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
            }
            catch(Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error deserializing request: " + ex.Message);
                result = null;
            }
            return result;

        }

        /// <summary>
        /// Serializes a reply or change message; an empty string means failure and makes
        /// SendMessage skip it.
        /// </summary>
        string SetProxyMessage(ProxyMessage mess)
        {
            string result = string.Empty;
            if (mess == null)
                return result;


            try
            {
                // Stamps the current UTC time as an OLE Automation date, a double counting days
                // with the time of day as the fraction, so noon adds 0.5.
                mess.TimeStamp = DateTime.UtcNow.ToOADate();

                // TypeNameHandling.Auto writes $type only where a runtime type differs from the
                // declared type; the reference comparer keeps loop detection from treating equal
                // values as the same object.
                result = JsonConvert.SerializeObject(mess, Formatting.Indented, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, EqualityComparer = new ReferenceComparer() });
            }
            catch(Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error serializing reply: " + ex.Message);
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the message was serialized and handed to the link without
        /// throwing.
        /// </summary>
        bool SendMessage(ProxyMessage mess)
        {
            bool result = false;
            if (mess == null)
                return result;


            if (udpWebApiComm == null)
                return result;

            string json = SetProxyMessage(mess);

            if (string.IsNullOrEmpty(json))
                return result;


            try
            {


                udpWebApiComm.Send(json);
                result = true;
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error sending reply: " + ex.Message);
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Exceptions from starting the link are swallowed and reported as false.
        /// </summary>
        bool StartWebAPIComm()
        {
            if (udpWebApiComm == null)
                return false;

            try
            {
                udpWebApiComm.Start();

            }
            catch
            {
                return false;
            }

            return true;
        }
        void DeInitWebAPIComm()
        {
            if (udpWebApiComm == null)
                return;

            try
            {

                udpWebApiComm.Stop();
                udpWebApiComm.Dispose();
            }
            catch
            {
            }
            finally
            {
                // Cleared even if Stop or Dispose throws, so later ticks find no link and return
                // early.
                udpWebApiComm = null;
            }
        }

        void DequeueWebAPI()
        {
            if (udpWebApiComm == null)
                return;

            try
            {
                if (udpWebApiComm.InputQueue == null)
                    return;

                if (udpWebApiComm.InputQueue.Count <= 0)
                    return;



                udpWebApiComm.InputQueue.TryDequeue(out string json);
            }
            catch
            {
            }




        }

        /// <summary>
        /// Loop check by reference: ProxyBody.Equals compares with its Value, which the serializer would take for a loop.
        /// </summary>
        class ReferenceComparer : System.Collections.IEqualityComparer
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            /// <summary>
            /// RuntimeHelpers.GetHashCode ignores any overridden GetHashCode, keeping the hash
            /// consistent with the reference check in Equals.
            /// </summary>
            public int GetHashCode(object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
