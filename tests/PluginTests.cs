/*
 * Drives the plug-in against an in-process exchange it reaches over loopback TCP, so every command
 * and event crosses a real socket. The constructor starts the exchange, initialises the plug-in
 * with a RecordingHost and stores serialised connection details on an exchange device; Dispose
 * stops the persisted connection first and the exchange after it. Host calls and the text the
 * exchange receives are both captured line by line in LineRecorders. The tests wait on these with
 * Expect, WaitFor and Sends, which discard lines that do not match, so expectations have to be
 * listed in the order the lines arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Exchange;
using IR.Integriti.Integration.Interface;
using IR.Integriti.Integration.Interface.InterfaceTypes;
using SyririxPlugin;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A host that records what the plug-in tells it, one line a call
    /// </summary>
    class RecordingHost : IHostInterface, IIntercomInterface
    {
        /// <summary>
        /// Tests wait on Calls directly. Callbacks write through _out, and the synchronised wrapper
        /// keeps lines written from plug-in threads from interleaving.
        /// </summary>
        public readonly LineRecorder Calls = new LineRecorder();
        readonly TextWriter _out;

        public RecordingHost()
        {
            _out = TextWriter.Synchronized(Calls);
        }

        /// <summary>
        /// Log messages are dropped, so no test can expect one.
        /// </summary>
        public void LogMessage(LoggingLevel level, string message)
        {
        }

        /// <summary>
        /// Nothing is recorded here; a task shows up only when it is dispatched, as "event " plus
        /// its message.
        /// </summary>
        public HostTask CreateFailureTask(string message, List<DeviceInfo> devices, EventCategory category)
        {
            return new HostTask { Message = message, Devices = devices, Category = category };
        }

        public void DispatchTask(HostTask task)
        {
            _out.WriteLine("event " + task.Message);
        }

        public void ReportDeviceState(Guid deviceId, DeviceState state, string text)
        {
            // With empty text the line ends in a space, which is why expectations such as
            // "Connected " carry a trailing blank.
            _out.WriteLine("state {0} {1} {2}", deviceId, state, text);
        }

        public string GetFeatureBox(int requestId)
        {
            return null;
        }

        public void RefreshIntercomQueue(Guid deviceId, List<IntercomQueueElement> elements)
        {
            // Each element becomes its own line, and an empty list writes nothing. For example,
            // "queue <device> add Current 100001 1:102->1:101 " has an empty title, which leaves a
            // trailing space.
            foreach (IntercomQueueElement e in elements)
                _out.WriteLine("queue {0} {1} {2} {3} {4}->{5} {6}", e.DeviceId, e.RemoveEntry ? "remove" : "add", e.QueueType, e.ElementId,
                    e.SourceAddress, e.DestinationAddress, e.Title);
        }
    }

    public class PluginTests : IDisposable
    {
        /// <summary>
        /// Stations are given as "dirNo=Name"; discovery turns them into children addressed
        /// "1:101", "1:102" and "1:103".
        /// </summary>
        readonly ExchangeStandIn _exchange = new ExchangeStandIn(new[] { "101=Master", "102=Front Door", "103=Gate" });
        readonly LineRecorder _exchangeOutput = new LineRecorder();
        readonly RecordingHost _host = new RecordingHost();
        readonly SyririxPluginDescription _plugin = new SyririxPluginDescription();
        readonly DeviceInfo _device = DeviceInfo.Create();

        public PluginTests()
        {
            // Sends waits on this output for "] " followed by a command.
            _exchange.Output = TextWriter.Synchronized(_exchangeOutput);
            // The port that Start returns is the one written into the connection details below.
            int port = _exchange.Start(0);
            // Both calls get the same host, which implements both interfaces, so state reports and
            // queue refreshes land in one recorder.
            _plugin.Initialize(_host);
            _plugin.InitialiseQueueMonitoring(_host);
            _device.SetDeviceType(DeviceType.SyririxIDialog);
            _device.SetDeviceAddress("exchange");
            // All four monitor flags are on so that state changes, calls, mails and custom strings
            // all reach the host.
            _device.SetDeviceSettings(_plugin.SerializePluginObject(new IntercomConnectionDetails
            {
                IPAddress = "127.0.0.1", Port = port, MasterStationDirectoryNumber = "101",
                MonitorCalls = true, MonitorIntercomState = true, MonitorMessages = true, MonitorCustomEvents = true
            }));
        }

        public void Dispose()
        {
            // The plug-in's connection is stopped before the exchange it is connected to.
            _plugin.StopPersistedConnection(_device.GetId());
            _exchange.Stop();
        }

        DeviceInfo Station(string dirNo)
        {
            // First throws when no child has the address, so Discover must run before this is
            // called.
            return _device.GetChildDevices().First(c => c.GetDeviceAddress() == "1:" + dirNo);
        }

        void Expect(string call)
        {
            // Lines that don't match are consumed, so an earlier line cannot satisfy a later
            // Expect.
            Assert.True(_host.Calls.WaitFor(call), "host was not told: " + call);
        }

        void Discover()
        {
            _device.SetChildDevices(_plugin.RefreshChildDevices(_device));
        }

        [Fact]
        public void DiscoveryMakesTheStationsChildrenAndKeepsTheirIds()
        {
            // A second discovery must hand back the same Guids, so settings tied to a station id
            // survive a refresh.
            Discover();
            Assert.Equal(new[] { "1:101 Master", "1:102 Front Door", "1:103 Gate" },
                _device.GetChildDevices().Select(c => c.GetDeviceAddress() + " " + c.GetDeviceName()));
            Assert.All(_device.GetChildDevices(), c => Assert.Equal(DeviceType.SyririxIDialogStation, c.GetDeviceType()));
            Guid[] ids = _device.GetChildDevices().Select(c => c.GetId()).ToArray();
            Discover();
            Assert.Equal(ids, _device.GetChildDevices().Select(c => c.GetId()));
        }

        [Fact]
        public void PersistedConnectionReportsStatesCallsAndMails()
        {
            Discover();
            // The ids are read before connecting because the state lines name stations by Guid.
            Guid master = Station("101").GetId(), door = Station("102").GetId(), gate = Station("103").GetId();
            _plugin.BeginPersistedConnection(_device);
            Expect("state " + _device.GetId() + " Connected ");
            // The test waits for the login to reach the exchange before it drives events, so none
            // are sent before the session exists.
            Assert.True(_exchangeOutput.WaitFor("] $LOGIN"));

            _exchange.Execute("busy 102");
            Expect("state " + door + " Busy Busy");
            _exchange.Execute("free 102");
            Expect("state " + door + " Connected Available");

            // A connect marks both ends Busy with the peer as "Name - dirNo" and queues a Current
            // entry 100001 running from 1:102 to 1:101. The disconnect removes that entry,
            // reported as Normal.
            _exchange.Execute("connect 101 102");
            Expect("state " + master + " Busy Connected to: Front Door - 102");
            Expect("state " + door + " Busy Connected to: Master - 101");
            Expect("queue " + _device.GetId() + " add Current 100001 1:102->1:101 ");
            _exchange.Execute("disconnect 101 102");
            Expect("state " + door + " Connected ");
            Expect("queue " + _device.GetId() + " remove Normal 100001 1:102->1:101 ");

            // The "off" flag yields Disconnected with "Program Missing". Clearing it reports
            // Available and also raises a "Station back online" event.
            _exchange.Execute("state 103 0 0 off");
            Expect("state " + gate + " Disconnected Program Missing");
            _exchange.Execute("state 103 0 0");
            Expect("state " + gate + " Connected Available");
            Expect("event Station back online: Gate - 103");

            // A mail from 101 to 102 sets the door to Calling and the master to Ringing and queues
            // a CallRequest. Its id is 100001 again, because the earlier entry with that id was
            // removed.
            _exchange.Execute("mail 101 102 call me");
            Expect("state " + door + " Calling Station: Master - 101 is calling you");
            Expect("state " + master + " Ringing Your Call with: Front Door - 102 will be released soon");
            Expect("queue " + _device.GetId() + " add CallRequest 100001 1:101->1:102 call me");
            // With "-" as the receiver the entry is Normal, with an empty destination.
            _exchange.Execute("mail 101 - note");
            Expect("queue " + _device.GetId() + " add Normal 100002 1:101-> note");

            // The host hears of an entry before the plug-in stores it; the next event is handled after that.
            _exchange.Execute("string stored");
            Expect("event Received CustomString: stored");
            // Asking for the queue replays both stored entries as adds.
            _plugin.RequestCurrentCallQueue(_device);
            Expect("queue " + _device.GetId() + " add CallRequest 100001 1:101->1:102 call me");
            Expect("queue " + _device.GetId() + " add Normal 100002 1:101-> note");

            // Unmailing entry 2 of 101 removes 100002; the removal line carries no title, and the
            // master returns to Available.
            _exchange.Execute("unmail 101 2");
            Expect("state " + master + " Connected Available");
            Expect("queue " + _device.GetId() + " remove Normal 100002 1:101-> ");

            _plugin.StopPersistedConnection(_device.GetId());
            Expect("state " + _device.GetId() + " Disconnected ");
        }

        [Fact]
        public void DroppedLinkIsReportedAndTheRetryBringsItBack()
        {
            Discover();
            _plugin.BeginPersistedConnection(_device);
            Expect("state " + _device.GetId() + " Connected ");
            Assert.True(_exchangeOutput.WaitFor("] $LOGIN"));
            // The exchange cuts the link. The host should see Disconnected, then a failure event,
            // and then a reconnect that may take longer than the default wait.
            _exchange.Execute("drop");
            Expect("state " + _device.GetId() + " Disconnected ");
            Assert.True(_host.Calls.WaitFor("event Syririx, connection could not be started. End of programming, Name: "));
            // This wait is 20 seconds instead of 5 to leave room for the retry.
            Assert.True(_host.Calls.WaitFor("state " + _device.GetId() + " Connected ", 20));
            Expect("event Syririx, Reconnected in end of programming. ");
        }

        void Sends(Func<bool> call, params string[] commands)
        {
            // The call must return true, and every listed command must reach the exchange in the
            // given order.
            Assert.True(call());
            foreach (string command in commands)
                Assert.True(_exchangeOutput.WaitFor("] " + command), "exchange did not get " + command);
        }

        string Data(BaseCommand command)
        {
            return _plugin.SerializePluginObject(command);
        }

        [Fact]
        public void CommandsReachTheExchange()
        {
            Discover();
            DeviceInfo door = Station("102");
            // The numbers are command ids. Most take serialised data, and id 5 takes none. For
            // example, calling Front Door from 101 is sent as "CB1011:102".
            Sends(() => _plugin.InvokeCommand(door, 1, Data(new SyririxCallToStationCommandData { StationFrom = 101 })), "CB1011:102");
            Sends(() => _plugin.InvokeCommand(door, 2, Data(new SyririxCallFromStationCommandData { StationTo = 103 })), "CC1:102103");
            Sends(() => _plugin.InvokeCommand(_device, 3, Data(new SyririxInitializeCallCommandData { StationFrom = 101, StationTo = 102 })), "FP101-PRG-G102;#");
            Sends(() => _plugin.InvokeCommand(door, 4, Data(new SyririxSetIPStationOutputCommandData { OutputNumber = 2, State = 1 })), "FM1:102ZM21");
            Sends(() => _plugin.InvokeCommand(door, 5, null), "CD1:102");
            Sends(() => _plugin.InvokeCommand(door, 6, Data(new SyririxSimulateMKeyPressCommandData())), "FJ11:102");
            Sends(() => _plugin.InvokeCommand(door, 7, Data(new SyririxDialCommandData { Digits = 55 })), "FK1:10255");
            Sends(() => _plugin.InvokeCommand(door, 8, Data(new SyririxDialCommandData { Digits = 56 })), "FL1:10256");
            Sends(() => _plugin.InvokeCommand(_device, 9, Data(new SyririxSendCustomParameterCommandData { DirNo1 = "102", Par1 = 1, Par2 = 2, Par3 = 3, Par4 = 4, Par5 = 5 })), "CS110212345");
            Sends(() => _plugin.InvokeCommand(_device, 10, Data(new SyririxSendCustomStringCommandData { CustomString = "ABC" })), "CV61101ABC");
            // An unknown id returns false, as does a known id given data of another command type.
            Assert.False(_plugin.InvokeCommand(door, 11, null));
            Assert.False(_plugin.InvokeCommand(door, 1, Data(new SyririxDialCommandData())));

            // The call-handling methods send the same text as the numbered commands: AnswerCall
            // sends what InitialiseCall sends, and HoldCall on the exchange device uses its own
            // address, "exchange".
            Sends(() => _plugin.InitialiseCall(door), "CB1011:102");
            Sends(() => _plugin.AnswerCall(door, null), "CB1011:102");
            Sends(() => _plugin.EndCall(door, null), "CD1:102");
            Sends(() => _plugin.HoldCall(_device, null), "CFexchange");
            Sends(() => _plugin.HoldCall(door, null), "CF1:102");
            // ForwardCall and MonitorIntercomPoint each send a command followed by the "FJ1" and
            // "FJ0" texts for the station.
            Sends(() => _plugin.ForwardCall(door, "103", null), "FG1:102103", "FJ11:102", "FJ01:102");
            Sends(() => _plugin.MonitorIntercomPoint(door), "FH10195351:1020", "FJ11:102", "FJ01:102");
            Sends(() => _plugin.UnlockAssociatedDoor(door), "FF1:102");
            Sends(() => _plugin.LockAssociatedDoor(door), "FE1:102");
            Sends(() => _plugin.SimulatePTTButtonPress(_device, false), "FJ0exchange");
            Sends(() => _plugin.SimulatePTTButtonPress(door, true), "FJ11:102");
            // Station-only actions return false on the exchange device.
            Assert.False(_plugin.InitialiseCall(_device));
            Assert.False(_plugin.UnlockAssociatedDoor(_device));
        }

        [Fact]
        public void CommandListsDataAndSerialisation()
        {
            DeviceInfo station = DeviceInfo.Create();
            station.SetDeviceType(DeviceType.SyririxIDialogStation);
            DeviceInfo video = DeviceInfo.Create();
            video.SetDeviceType(DeviceType.VideoSourceDevice);
            // The ids follow the device type: stations get 1, 2 and 4 to 8, the exchange gets 3, 9
            // and 10, and any other type gets none.
            Assert.Equal(new long[] { 1, 2, 4, 5, 6, 7, 8 }, _plugin.GetCommands(station).Select(c => c.CommandId));
            Assert.Equal(new long[] { 3, 9, 10 }, _plugin.GetCommands(_device).Select(c => c.CommandId));
            Assert.Empty(_plugin.GetCommands(video));

            // Null or mismatched data yields a default object of the id's type. Matching data is
            // deserialised, unreadable text also falls back to the default (whose Press is true),
            // and id 5 has no data type, so it returns null.
            Assert.IsType<SyririxCallToStationCommandData>(_plugin.GetCommand(1, null));
            Assert.IsType<SyririxCallToStationCommandData>(_plugin.GetCommand(1, Data(new SyririxDialCommandData())));
            Assert.Equal(5, ((SyririxDialCommandData)_plugin.GetCommand(8, Data(new SyririxDialCommandData { Digits = 5 }))).Digits);
            Assert.True(((SyririxSimulateMKeyPressCommandData)_plugin.GetCommand(6, "not xml")).Press);
            Assert.Equal(1, ((SyririxSendCustomStringCommandData)_plugin.GetCommand(10, null)).Node);
            Assert.Null(_plugin.GetCommand(5, null));

            // Default connection details serialise with port 61112, and an object that is not a
            // plug-in type serialises to null.
            Assert.Contains("<Port>61112</Port>", _plugin.SerializePluginObject(new IntercomConnectionDetails()));
            Assert.Contains("SyririxDialCommandData", Data(new SyririxDialCommandData()));
            Assert.Null(_plugin.SerializePluginObject("text"));

            // Only the exchange device has an editor.
            Assert.Equal(typeof(ctlEditIntercomData), _plugin.RetrieveEditorType(_device));
            Assert.Null(_plugin.RetrieveEditorType(station));
        }

        [Fact]
        public void EditorDataSourceRoundTrip()
        {
            // Settings written into the editor come back out of DataSource unchanged. Setting it
            // to null resets the editor to defaults: port 61112, silent-monitor number 9535 and no
            // IP address.
            using (ctlEditIntercomData editor = new ctlEditIntercomData())
            {
                editor.DataSource = _device.GetDeviceSettings();
                IntercomConnectionDetails details = IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(editor.DataSource);
                Assert.Equal("101", details.MasterStationDirectoryNumber);
                Assert.True(details.MonitorCustomEvents);

                editor.DataSource = null;
                Assert.Equal(61112, editor.IntercomData.Port);
                Assert.Equal(9535, editor.IntercomData.SilentMonitorCustomEventNumber);
                Assert.Null(editor.IntercomData.IPAddress);
            }
        }
    }
}
