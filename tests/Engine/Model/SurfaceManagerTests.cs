/*
 * Tests SurfaceManager's call-by-name dispatch on its process-wide instance, so the test adds its
 * own surfaces and removes them again in finally. LedSurface and PlainSurface implement different
 * extra methods. The test expects a method name to reach only the surfaces that declare it with
 * fitting arguments, and no surface while Deserializing is set or after Remove.
 */
using System.Collections.Generic;
using OxygenEngine.Plugins;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    [Collection(EngineModelCollection.Name)]
    public class SurfaceManagerTests
    {
        private class LedSurface : ISurface
        {
            public List<string> Calls { get; } = new List<string>();

            public void SetSmartKeyLed(int index, double level)
            {
                this.Calls.Add("led " + index + " " + level);
            }

            public void SetCustomName(string name)
            {
                this.Calls.Add("name " + (name ?? "null"));
            }

            public void ResetTimes() { }
            public void ResetLeds() { }
            public void Dispose() { }
        }

        private class PlainSurface : ISurface
        {
            public int Resets { get; private set; }

            public void ResetTimes() { }
            public void ResetLeds() { this.Resets++; }
            public void Dispose() { }
        }

        [Fact]
        public void MethodReachesOnlyTheSurfacesThatHaveIt()
        {
            var led = new LedSurface();
            var plain = new PlainSurface();
            var other = new LedSurface();
            SurfaceManager.Instance.Add(led);
            SurfaceManager.Instance.Add(plain);
            SurfaceManager.Instance.Add(other);
            try
            {
                // The int arguments reach the double parameter and are recorded as "led 3 1" on
                // both LedSurfaces; PlainSurface has no such method.
                SurfaceManager.Instance.InvokeMethod("SetSmartKeyLed", 3, 1);
                SurfaceManager.Instance.InvokeMethod("ResetLeds");
                // A lone null has to be wrapped in an object array, because a bare null would be
                // taken as the argument array itself rather than as one argument.
                SurfaceManager.Instance.InvokeMethod(other, "SetCustomName", new object[] { null });
                // A call whose int argument does not fit the string parameter is expected to reach
                // nobody, since no "name 5" entry appears.
                SurfaceManager.Instance.InvokeMethod("SetCustomName", 5);

                Assert.Equal(new[] { "led 3 1" }, led.Calls);
                Assert.Equal(new[] { "led 3 1", "name null" }, other.Calls);
                Assert.Equal(1, plain.Resets);

                // Calls made while Deserializing is true are expected to be dropped, so the reset
                // count stays at 1.
                SurfaceManager.Instance.Deserializing = true;
                SurfaceManager.Instance.InvokeMethod("ResetLeds");
                SurfaceManager.Instance.Deserializing = false;
                Assert.Equal(1, plain.Resets);

                SurfaceManager.Instance.Remove(plain);
                SurfaceManager.Instance.InvokeMethod("ResetLeds");
                Assert.Equal(1, plain.Resets);
            }
            finally
            {
                SurfaceManager.Instance.Remove(led);
                SurfaceManager.Instance.Remove(plain);
                SurfaceManager.Instance.Remove(other);
            }
        }
    }
}
