using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Exchange;
using Syririx.AlphaCom.AlphaNet.Client;
using Syririx.AlphaCom.AlphaNet.Messages;
using Xunit;

namespace Tests
{
    public class ClientTests : IDisposable
    {
        readonly ExchangeStandIn _exchange = new ExchangeStandIn(new[] { "101=Front Door", "102=Reception", "103" });
        readonly LineRecorder _exchangeOutput = new LineRecorder();
        readonly int _port;
        readonly BlockingCollection<string> _events = new BlockingCollection<string>();

        public ClientTests()
        {
            _exchange.Output = System.IO.TextWriter.Synchronized(_exchangeOutput);
            _port = _exchange.Start(0);
        }

        public void Dispose()
        {
            _exchange.Stop();
        }

        string NextEvent()
        {
            string e;
            return _events.TryTake(out e, 5000) ? e : "none";
        }

        AlphaNetClient Start(AlphaComConnectionType type, bool syncCallRequests = false)
        {
            AlphaNetClient client = new AlphaNetClient("127.0.0.1", _port, type) { AutoSyncCallRequests = syncCallRequests };
            client.OnTCPConnectionUp += n => _events.Add("up");
            client.OnTCPConnectionDown += m => _events.Add("down");
            client.OnStationStateReceived += s => _events.Add("state " + s.DirectoryNumber + " " + s.DisplayText);
            client.OnAllStationsAdded += () => _events.Add("all");
            client.OnStationBusyReceived += s => _events.Add("busy " + s.Station);
            client.OnStationFreeReceived += s => _events.Add("free " + s.Station);
            client.OnStationConnect += s => _events.Add("connect " + s.StationA + " " + s.StationB);
            client.OnStationDisconnect += s => _events.Add("disconnect " + s.StationA + " " + s.StationB);
            client.OnQueueElementAdded += m => _events.Add("added " + m.MailText);
            client.OnQeueuElementRemoved += m => _events.Add("removed " + m.UniqueMailID);
            client.OnCallRequest += c => _events.Add("call request " + c.SendingStation + " " + c.UniqueCallRequestID);
            client.OnCustomParameter += p => _events.Add("param " + p.Parameter5);
            client.OnCustomString += s => _events.Add("string " + s.CustomAlphaNetString);
            client.StartListening();
            client.StartMonitorThread();
            Assert.Equal("up", NextEvent());
            if (type == AlphaComConnectionType.Login)
                Assert.True(_exchangeOutput.WaitFor("$LOGIN"));
            return client;
        }

        [Fact]
        public void DiscoveryGivesEveryStationThenAllAdded()
        {
            AlphaNetClient client = Start(AlphaComConnectionType.Normal);
            client.AutoGetStationState = true;
            client.BroadCastGetDevicInfo();
            Assert.Equal("state 1:101 Front Door", NextEvent());
            Assert.Equal("state 1:102 Reception", NextEvent());
            Assert.Equal("state 1:103 Station 103", NextEvent());
            Assert.Equal("all", NextEvent());
            client.StopListen();
        }

        [Fact]
        public void EachPushedEventRaisesItsEvent()
        {
            AlphaNetClient client = Start(AlphaComConnectionType.Login);
            Dictionary<string, string> expected = new Dictionary<string, string>
            {
                { "busy 101", "busy 1:101" },
                { "free 101", "free 1:101" },
                { "connect 101 102", "connect 1:101 1:102" },
                { "disconnect 101 102", "disconnect 1:101 1:102" },
                { "state 102 1 2 off", "state 1:102 Reception" },
                { "mail 101 - hello", "added hello" },
                { "unmail 101 1", "removed 100001" },
                { "param 101 102 1 2 3 4 5", "param 5" },
                { "string L101 W1", "string L101 W1" },
            };
            foreach (KeyValuePair<string, string> e in expected)
            {
                _exchange.Execute(e.Key);
                Assert.Equal(e.Value, NextEvent());
            }
            client.StopListen();
        }

        [Fact]
        public void CommandReachesTheExchangeAndADroppedLinkIsReported()
        {
            AlphaNetClient client = Start(AlphaComConnectionType.Login);
            Assert.True(client.SendAlphaCommand("FJ11:101"));
            Assert.True(_exchangeOutput.WaitFor("] FJ11:101"));
            _exchange.Execute("drop");
            Assert.Equal("down", NextEvent());
            Assert.False(client.IsConnected);
            Assert.False(client.SendAlphaCommand("CD1:101"));
        }

        [Fact]
        public void RefusedLinkLeavesTheClientDisconnected()
        {
            AlphaNetClient client = new AlphaNetClient("127.0.0.1", Net.FreePort());
            client.OnTCPConnectionUp += n => _events.Add("up");
            client.StartListening();
            client.StartMonitorThread();
            Assert.False(client.IsConnected);
            Assert.Empty(_events);
        }

        [Fact]
        public void QueuedCallRequestsAreSyncedOnConnect()
        {
            _exchange.Execute("mail 101 - note");
            _exchange.Execute("mail 101 102 call me");
            AlphaNetClient client = Start(AlphaComConnectionType.Login, true);
            Assert.Equal("added note", NextEvent());
            Assert.Equal("added call me", NextEvent());
            Assert.Equal("call request 1:102 100002", NextEvent());
            client.StopListen();
            Assert.Equal("none", NextEvent());
        }
    }
}
