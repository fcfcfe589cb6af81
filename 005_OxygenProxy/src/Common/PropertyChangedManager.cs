/*
 * Polls registered properties by reflection and turns each change of value into a Set message. Add
 * reads the current value once and stores it with the instance and property under a key. Timer,
 * called repeatedly by the owner, reads every watched property under watchedLock, records new
 * values and collects one message for each change. It raises PropertyChangedMessage only after the
 * lock is released. Dispose empties the dictionary and drops all handlers, so later Timer calls
 * report nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace OxygenProxy.Common
{
    /// <summary>
    /// Watches registered properties: each Timer() call reads them all and raises PropertyChangedMessage once
    /// for each property whose value differs from the one seen before (the value at Add counts as seen).
    /// </summary>
    public class PropertyChangedManager : IDisposable
    {
        #region Nested types

        /// <summary>
        /// One registration: the getter to poll, the object it is read from, and the value last
        /// reported or first read.
        /// </summary>
        private class WatchedProperty
        {
            public string ProxyBodyId;
            public object Instance;
            public PropertyInfo Property;
            public object LastValue;
        }

        #endregion

        #region Events

        public delegate void PropertyChangedMessageDelegate(object sender, ProxyMessage message);
        public event PropertyChangedMessageDelegate PropertyChangedMessage;

        #endregion

        #region Private members

        private readonly object watchedLock = new object();
        private readonly Dictionary<string, WatchedProperty> watched = new Dictionary<string, WatchedProperty>();

        #endregion

        #region Public methods

        /// <summary>
        /// Watches the property under key; a change is reported with proxyBodyId as its body command.
        /// </summary>
        public void Add(string key, string proxyBodyId, object instance, PropertyInfo property)
        {
            // Invalid registrations are dropped silently, and a property with no getter could
            // never be polled.
            if (string.IsNullOrEmpty(key) || instance == null || property == null || !property.CanRead)
                return;

            WatchedProperty w = new WatchedProperty() { ProxyBodyId = proxyBodyId, Instance = instance, Property = property };
            object value;
            // If this first read throws, LastValue stays null, so the first non-null value Timer
            // reads later is reported as a change.
            if (TryGetValue(w, out value))
                w.LastValue = value;

            lock (this.watchedLock)
            {
                // The indexer replaces an earlier watch under the same key, where Dictionary.Add
                // would throw.
                this.watched[key] = w;
            }
        }

        public void Remove(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;

            lock (this.watchedLock)
            {
                this.watched.Remove(key);
            }
        }

        public void Timer()
        {
            List<ProxyMessage> changes = new List<ProxyMessage>();

            lock (this.watchedLock)
            {
                foreach (KeyValuePair<string, WatchedProperty> kvp in this.watched)
                {
                    WatchedProperty w = kvp.Value;
                    object value;
                    // object.Equals compares boxed values by value, so a double 0.5 read twice
                    // counts as unchanged; a reference type without an Equals override is compared
                    // by identity. A getter that throws is skipped until it reads again.
                    if (!TryGetValue(w, out value) || object.Equals(value, w.LastValue))
                        continue;

                    w.LastValue = value;

                    ProxyMessage message = new ProxyMessage(kvp.Key, ProxyCommand.Set) { Property = w.Property, Parent = w.Instance };
                    message.Body.Add(new ProxyBody(w.ProxyBodyId, value));
                    changes.Add(message);
                }
            }

            // Handlers run outside the lock, so a handler may call Add or Remove without the
            // dictionary changing while Timer enumerates it.
            foreach (ProxyMessage message in changes)
                this.PropertyChangedMessage?.Invoke(this, message);
        }

        public void Dispose()
        {
            lock (this.watchedLock)
            {
                this.watched.Clear();
            }

            this.PropertyChangedMessage = null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A getter exception becomes false, so one failing property cannot stop the polling of the
        /// others.
        /// </summary>
        private static bool TryGetValue(WatchedProperty w, out object value)
        {
            value = null;

            try
            {
                value = w.Property.GetValue(w.Instance, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
