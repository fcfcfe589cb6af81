/*
 * Covers proxy models. Credentials should report IsBackdoor false in each case tried.
 * SmartKeysManager takes devices and macros as JSON strings through setter properties; it links
 * each command to its device by Guid and refuses a device JSON naming an outside type.
 * EngineLogger should filter by level unless a line is marked for the full system log, keep the
 * last error, and pass message requests to its static event.
 */
using System.Linq;
using GalvoRo;
using Newtonsoft.Json;
using OxygenProxy.Common;
using OxygenProxy.Logger;
using OxygenProxy.Models;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using Xunit;

namespace Oxygen.Tests.Proxy
{
    public class ProxyModelTests
    {
        [Fact]
        public void BackdoorStaysClosedForEveryPassword()
        {
            Assert.False(new Credentials().IsBackdoor);
            Assert.False(new Credentials { Password = null }.IsBackdoor);
            // Even UserHelper.BackdoorPassword is expected to leave IsBackdoor false.
            Assert.False(new Credentials { Password = UserHelper.BackdoorPassword }.IsBackdoor);
            Assert.False(Credentials.Parse("{\"Username\":\"admin\",\"Password\":null}").IsBackdoor);
        }

        [Fact]
        public void SmartKeyMacroFindsTheDeviceItsCommandNames()
        {
            SmartKeysManager manager = new SmartKeysManager();
            // TypeNameHandling.Auto writes $type wherever the runtime type differs from the
            // declared one, here the concrete device behind IRemoteDevice and each command in the
            // interface-typed list.
            JsonSerializerSettings typed = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

            manager.DevicesAdd = JsonConvert.SerializeObject(new NetworkRemoteDevice("Player", "127.0.0.1", 9000), typeof(IRemoteDevice), typed);
            IRemoteDevice device = Assert.Single(manager.TargetDevices);

            // The command holds only the device's Guid; the Same check below expects the manager
            // to set Device to the very instance it already holds.
            SmartKeyMacro macro = new SmartKeyMacro { Name = "Start", Commands = new System.Collections.Generic.List<ISmartKeyCommand> { new TcpCommand { DeviceGuid = device.Guid, Parameters = "PLAY" } } };
            manager.MacrosAdd = JsonConvert.SerializeObject(macro, typed);

            ISmartKeyCommand command = manager.Macros.Single().Commands.Single();
            Assert.Same(device, command.Device);
            Assert.Equal("PLAY", ((TcpCommand)command).Parameters);
        }

        [Fact]
        public void SmartKeyMacroWithoutCommandsIsAddedAndADeviceCanStillBeDeleted()
        {
            SmartKeysManager manager = new SmartKeysManager();
            manager.DevicesAdd = JsonConvert.SerializeObject(new NetworkRemoteDevice("Player", "127.0.0.1", 9000), typeof(IRemoteDevice), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

            // The macro JSON has no Commands at all; the Empty check expects an empty collection
            // rather than null.
            manager.MacrosAdd = "{\"Name\":\"Empty\"}";
            // With a macro present that has no commands, deleting by Guid is still expected to
            // remove the device.
            manager.DevicesDeleteByGuid = manager.TargetDevices.Single().Guid;

            Assert.Empty(manager.Macros.Single().Commands);
            Assert.Empty(manager.TargetDevices);
        }

        [Fact]
        public void SmartKeyDeviceOfAnOutsideTypeIsRefused()
        {
            SmartKeysManager manager = new SmartKeysManager();

            // A $type naming System.IO.FileInfo should make the setter throw
            // JsonSerializationException and add no device.
            Assert.Throws<JsonSerializationException>(() => manager.DevicesAdd = "{\"$type\":\"System.IO.FileInfo, mscorlib\",\"fileName\":\"x\"}");
            Assert.Empty(manager.TargetDevices);
        }

        [Fact]
        public void LogFilterLetsFullSystemLogEntriesThroughAndMessagesReachTheScreen()
        {
            string shown = null;
            // The handler packs the warning flag, the text and the timeout into one string so one
            // Equal can check all three.
            EngineLogger.ShowMessageEngineLogDelegate onShow = (type, text, timeout) => shown = (type == MessageBoxType.warning) + "|" + text + "|" + timeout;
            EngineLogger.ShowMessageRequest += onShow;
            // The filter and ShowMessageRequest are static, so the finally block undoes both for
            // other tests.
            EngineLogger.SetLogFilter((int)ENUM_LogType.ERROR);
            try
            {
                // An INFO line is below the ERROR filter, so it is expected to stay out of
                // LastLogEntries.
                EngineLogger.AddLog(ENUM_LogType.INFO, "filtered-out line");
                // The third argument true is expected to let an INFO line past the filter.
                EngineLogger.AddLog(ENUM_LogType.INFO, "full system line", true);
                EngineLogger.AddLog(ENUM_LogType.ERROR, "error line");
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.warning, "on screen", 1500);

                string[] texts = EngineLogger.LastLogEntries.Select(e => e.Message).ToArray();
                Assert.DoesNotContain("filtered-out line", texts);
                Assert.Contains("full system line", texts);
                Assert.Contains("error line", texts);
                // LastError is expected to hold the text of the latest ERROR line.
                Assert.Equal("error line", EngineLogger.LastError);
                Assert.Equal("True|on screen|1500", shown);
            }
            finally
            {
                // -1 is used to lift the filter so later tests log at every level.
                EngineLogger.SetLogFilter(-1);
                EngineLogger.ShowMessageRequest -= onShow;
            }
        }
    }
}
