using System;
using System.Net;
using System.Net.Sockets;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay;
using Xunit;

namespace Oxygen.Tests.Engine.Display
{
    /// <summary>
    /// The menu display driven as the surface drives it (knob turns and presses, home button),
    /// sending its pages to a renderer socket on the loopback.
    /// </summary>
    public class MenuDisplayTests : IDisposable
    {
        private readonly UdpClient renderer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly Mixer mixer = new Mixer();
        private readonly MenuDisplay display;

        public MenuDisplayTests()
        {
            SystemHelper.QmlGUI = true;
            int port = ((IPEndPoint)this.renderer.Client.LocalEndPoint).Port;
            this.display = new MenuDisplay("127.0.0.1", port, string.Empty, DisplayOutput.local_usb, true);
            this.display.Initialize(this.mixer);
        }

        public void Dispose()
        {
            this.display.Dispose();
            this.renderer.Close();
        }

        private void OpenMainMenu()
        {
            this.display.NavigateHome();
            this.display.NavigateHome();
        }

        [Fact]
        public void WheelOnSettingsPageChangesTheModelWhenPressed()
        {
            this.OpenMainMenu();
            Assert.IsType<MainMenuRootPage>(this.display.CurrentPage);

            this.display.KnobPress(3);
            this.display.KnobPress(3);
            Assert.IsType<AccessCodePage>(this.display.CurrentPage);

            this.display.KnobRight(4);
            Assert.Equal(AccessCodeTimeout.min10, this.mixer.AccessCode.TimeoutMinutes);

            this.display.KnobPress(4);
            Assert.Equal(AccessCodeTimeout.min30, this.mixer.AccessCode.TimeoutMinutes);

            this.display.NavigateBack();
            Assert.Equal("GENERAL SET.", this.display.CurrentPage.PageName);
        }

        [Fact]
        public void KnobConfirmedValueReachesTheModel()
        {
            this.OpenMainMenu();
            this.display.KnobPress(3);
            this.display.KnobPress(4);
            Assert.IsType<LightAndDisplayPage>(this.display.CurrentPage);

            RangeValue dimmer = this.mixer.ColorSettings.VuMeterDimmer;
            double before = this.mixer.ColorSettings.VuMeterDimmerValue;
            double step = dimmer.Step > 0 ? dimmer.Step : 1;
            bool up = before + step <= dimmer.MaxValue;
            if (up)
                this.display.KnobRight(4);
            else
                this.display.KnobLeft(4);
            Assert.Equal(before, this.mixer.ColorSettings.VuMeterDimmerValue);

            this.display.KnobPress(4);
            Assert.Equal(up ? before + step : before - step, this.mixer.ColorSettings.VuMeterDimmerValue, 6);
        }

        [Fact]
        public void ProtectedPageOpensOnlyWithTheAccessCode()
        {
            this.mixer.AccessCode.Code1 = "1200";
            this.mixer.AccessCode.Enable = true;

            this.OpenMainMenu();
            Assert.IsType<AccessCodeInputPage>(this.display.CurrentPage);

            this.display.KnobRight(1);
            this.display.KnobPress(1);
            Assert.IsType<AccessCodeInputPage>(this.display.CurrentPage);

            this.display.KnobRight(2);
            this.display.KnobRight(2);
            this.display.KnobPress(2);
            Assert.IsType<MainMenuRootPage>(this.display.CurrentPage);
            Assert.False(this.mixer.AccessCode.IsTimeOutElapsed());
        }
    }
}
