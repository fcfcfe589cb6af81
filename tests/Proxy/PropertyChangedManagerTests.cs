/*
 * Checks PropertyChangedManager polling. Each Timer call compares every watched property with the
 * value it last saw. Each change raises one PropertyChangedMessage, with the key as Id, the
 * watched object as Parent and the command with its new value in the body. A removed key is no
 * longer polled.
 */
using System.Collections.Generic;
using OxygenProxy;
using OxygenProxy.Common;
using Xunit;

namespace Oxygen.Tests.Proxy
{
    public class PropertyChangedManagerTests
    {
        [Fact]
        public void ChangedPropertyIsReportedOnce()
        {
            TestChannel channel = new TestChannel { Gain = -10 };
            List<ProxyMessage> messages = new List<ProxyMessage>();
            PropertyChangedManager manager = new PropertyChangedManager();
            manager.PropertyChangedMessage += (s, m) => messages.Add(m);
            // The arguments are the key, the command path, the object to read and the PropertyInfo
            // read on it by reflection.
            manager.Add("1;Gain", ".FaderChannels.1.Gain", channel, typeof(TestChannel).GetProperty("Gain"));

            // No message yet, so the value at Add time (-10) is the starting point, not a change.
            manager.Timer();
            Assert.Empty(messages);

            channel.Gain = -3;
            manager.Timer();
            // This second Timer sees no new change, which is why exactly one message is expected.
            manager.Timer();

            ProxyMessage message = Assert.Single(messages);
            Assert.Equal("1;Gain", message.Id);
            Assert.Same(channel, message.Parent);
            ProxyBody body = Assert.Single(message.Body);
            Assert.Equal(".FaderChannels.1.Gain", body.Command);
            // Gain is a double, so the -3 set above is compared as -3.0.
            Assert.Equal(-3.0, body.Value);
        }

        [Fact]
        public void RemovedPropertyIsNoLongerReported()
        {
            TestChannel channel = new TestChannel();
            int count = 0;
            PropertyChangedManager manager = new PropertyChangedManager();
            manager.PropertyChangedMessage += (s, m) => count++;
            manager.Add("k", "k", channel, typeof(TestChannel).GetProperty("DisplayName"));

            // The key is removed before the change, so the Timer that follows has nothing to
            // report.
            manager.Remove("k");
            channel.DisplayName = "new";
            manager.Timer();

            Assert.Equal(0, count);
        }
    }
}
