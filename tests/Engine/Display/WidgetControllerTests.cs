/*
 * Unit tests of the wheel and knob widget controllers, using an observer that records page
 * updates. A wheel must skip disabled entries and fall back when validation refuses a value. An
 * enum wheel must hand instant values on and restore the confirmed one on dispose. An instant knob
 * must confirm only after its apply delay or on dispose.
 */
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Models.Interfaces;
using Xunit;

namespace Oxygen.Tests.Engine.Display
{
    /// <summary>
    /// The rules of the wheel and knob widgets that the menu pages rest on.
    /// </summary>
    public class WidgetControllerTests
    {
        /// <summary>
        /// Keeps each page-update JSON and ignores caching, page changes and refresh requests, so
        /// the controllers can run without a display.
        /// </summary>
        private class RecordingObserver : IDisplayObserver
        {
            public List<JContainer> Updates { get; } = new List<JContainer>();
            public void PageUpdateBeginCaching() { }
            public void PageUpdateRequest(JContainer jsonData) { this.Updates.Add(jsonData); }
            public void PageUpdateEndCachingAndSend() { }
            public void PageChangeRequest(IDisplayPage nextPage) { }
            public void PageChangeRequest(IDisplayPage nextPage, params IMixerEntity[] mixerEntities) { }
            public void PageChangeRequest(IDisplayPage nextPage, bool addCurrentPageToStack, params IMixerEntity[] mixerEntities) { }
            public void FireDisplayRefreshRequest() { }
        }

        [Fact]
        public void WheelSkipsDisabledValuesAndRefusesWhatValidateRefuses()
        {
            int applied = -1;
            var wheel = new WheelWidgetController(new RecordingObserver(), WheelWidgetMode.singleSelection, "wheel1")
            {
                WheelValues = new List<string>() { "A", "B", "C" },
                DisabledValues = new List<int>() { 1 },
                UpdateValueInternally = true,
                SetIntValueDelegate = v => applied = v,
                IntValueValidate = v => v != 2
            };

            // From 0, Increase skips the disabled index 1 and lands on 2.
            wheel.Increase();
            Assert.Equal(2, wheel.InstantValue);

            // The validator refuses 2, so the set delegate is never called and the instant value
            // falls back to 0.
            wheel.SetValue();
            Assert.Equal(-1, applied);
            Assert.Equal(0, wheel.InstantValue);
        }

        [Fact]
        public void EnumWheelHandsOnEnumValuesAndRestoresUnconfirmedInstantValueOnDispose()
        {
            int confirmed = -1, instant = -1;
            // Built with color_1 as the confirmed value; only the instant delegate is set in the
            // initializer.
            var wheel = new WheelWidgetController(new RecordingObserver(), WheelWidgetMode.singleSelection, v => confirmed = v, MixerColor.color_1, "wheel1")
            {
                SetEnumInstantValueDelegate = v => instant = v
            };

            wheel.Decrease();
            Assert.Equal((int)MixerColor.white, instant);

            // Dispose without a confirm hands color_1 back to the instant delegate and never calls
            // the confirm delegate.
            wheel.Dispose();
            Assert.Equal((int)MixerColor.color_1, instant);
            Assert.Equal(-1, confirmed);
        }

        [Fact]
        public void InstantKnobConfirmsOnlyAfterTheApplyDelay()
        {
            double confirmed = double.NaN, instant = double.NaN;
            var range = new RangeValue() { MinValue = -10, MaxValue = 10, Step = 0.5 };
            var knob = new KnobWidgetController(new RecordingObserver(), KnobWidgetMode.instantValue, range, v => confirmed = v, v => instant = v, "knob1")
            {
                ApplyValueDelayMsec = 100
            };

            // Two steps of 0.5 from 0 give 1.0, which the instant delegate sees at once.
            knob.Increase();
            knob.Increase();
            Assert.Equal(1.0, instant);
            Assert.True(double.IsNaN(confirmed));

            // 400 ms is well past the 100 ms apply delay.
            Thread.Sleep(400);
            Assert.Equal(1.0, confirmed);

            // Thirty more steps would reach 16, but the range caps the value at its maximum of 10.
            // Dispose then confirms it without waiting for the delay.
            for (int i = 0; i < 30; i++)
                knob.Increase();
            knob.Dispose();
            Assert.Equal(10.0, confirmed);
        }
    }
}
