/*
 * Checks AlphaComState with in-memory storage: stations are keyed by node and directory number,
 * and call requests are kept once per unique id. Queries that find nothing return null rather than
 * an empty list. Operations served only by the database return neutral values, and the
 * NO_STATE_STORAGE mode answers every query with a failure or an empty result.
 */
using Syririx.AlphaCom.AlphaNet.Messages;
using Syririx.AlphaCom.Data.State;
using Syririx.AlphaCom.Data.State.MSSQL;
using Xunit;
using CallRequest = Syririx.AlphaCom.AlphaNet.Messages.CallRequest;

namespace Tests
{
    public class StateTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts with empty state.
        /// </summary>
        readonly AlphaComState _state = new AlphaComState(AlphaComStateStorages.IN_MEMORY);

        static StationState Station(byte node, string dirNo, string text, uint bitmap = 0)
        {
            // The node goes into the high byte of MessageSource; node 2 gives 0x0200.
            return new StationState { DirectoryNumber = new NetObjRef(node, dirNo), MessageSource = (ushort)(node << 8), DisplayText = text, StateBitmap = bitmap };
        }

        static CallRequest Request(string to, string from, ushort tag)
        {
            CallRequest cr = new CallRequest { ReceivingStation = new NetObjRef(1, to), SendingStation = new NetObjRef(1, from), MailTag = tag, MailText = "m" };
            // The id is derived from the request itself, so two requests with the same stations
            // and tag get the same id.
            cr.UniqueCallRequestID = cr.GetUniqueCallRequestID();
            return cr;
        }

        [Fact]
        public void StationsAreAddedUpdatedAndFound()
        {
            // The first update reports Added and the second Updated. State bitmap 1 makes the
            // station busy.
            Assert.Equal((int)AlphaComStationStateUpdateCode.Added, _state.UpdateStation(Station(1, "101", "Front Door")));
            Assert.Equal((int)AlphaComStationStateUpdateCode.Updated, _state.UpdateStation(Station(1, "101", "Front Door", 1)));
            Assert.True(_state.GetStationState(new NetObjRef(1, "101")).IsBusy());

            // AddNewStation returns 1 for a new station and 0 for a duplicate, and it does not
            // overwrite the stored text.
            Assert.Equal(1, _state.AddNewStation(Station(1, "102", "Reception")));
            Assert.Equal(0, _state.AddNewStation(Station(1, "102", "Other")));
            Assert.Equal("Reception", _state.GetStationState(new NetObjRef(1, "102")).DisplayText);
            // Lookup includes the node, so 102 on node 2 is not found.
            Assert.Null(_state.GetStationState(new NetObjRef(2, "102")));
            Assert.True(_state.IsInStations(Station(1, "102", "")));

            _state.UpdateStation(Station(2, "1101", "Gate"));
            // Count 0 covers every node; a node number counts just that node: two stations on node
            // 1 and one on node 2.
            Assert.Equal(3, _state.GetStationCount(0));
            Assert.Equal(2, _state.GetStationCount(1));
            Assert.Equal(1, _state.GetStationCount(2));

            // Empty text matches all stations. "at" matches only Gate, and "01" matches 101 and
            // 1101 but not 102.
            Assert.Equal(3, _state.GetStationListMathcingDisplayText("").Count);
            Assert.Equal("Gate", Assert.Single(_state.GetStationListMathcingDisplayText("at")).DisplayText);
            Assert.Null(_state.GetStationListMathcingDisplayText("nothing"));
            Assert.Equal(2, _state.GetStationListMatchingDirnNo("01").Count);
            Assert.Null(_state.GetStationListMatchingDirnNo("999"));

            // Clearing returns how many stations were removed.
            Assert.Equal(3, _state.ClearStations());
            Assert.Equal(0, _state.GetStationCount(0));
        }

        [Fact]
        public void CallRequestsAreKeptOncePerId()
        {
            _state.UpdateStation(Station(1, "101", "Front Door"));
            _state.UpdateStation(Station(1, "102", "Reception"));
            Assert.Null(_state.GetStationListWithCallRequests());

            Assert.True(_state.AddCallRequest(Request("101", "102", 1)));
            // The same stations and tag give the same id, so the second add is refused; tag 2
            // makes a new id.
            Assert.False(_state.AddCallRequest(Request("101", "102", 1)));
            Assert.True(_state.AddCallRequest(Request("101", "102", 2)));
            Assert.Equal(2, _state.GetCallRequestCount());
            Assert.Equal(2, _state.GetCallRequestListOnReceivingStation(new NetObjRef(1, "101")).Count);
            Assert.Null(_state.GetCallRequestListOnReceivingStation(new NetObjRef(1, "102")));
            Assert.Equal("Front Door", Assert.Single(_state.GetStationListWithCallRequests()).DisplayText);

            // A removal message is matched by receiving station and mail tag.
            QElementRemoved removed = new QElementRemoved { ReceivingStation = new NetObjRef(1, "101"), MailTag = 1 };
            Assert.True(_state.IsInCallRequests(removed));
            Assert.True(_state.RemoveCallRequest(Request("101", "102", 1)));
            Assert.False(_state.RemoveCallRequest(Request("101", "102", 1)));
            Assert.False(_state.IsInCallRequests(removed));
            Assert.Equal(1, _state.ClearCallRequests());
        }

        [Fact]
        public void CallsThatOnlyTheDatabaseServes()
        {
            // These operations need the database. In memory they report nothing done (0, false,
            // null or -1), leave the ref argument as it was and set the out value to null.
            Assert.Equal(0, _state.ClearAlphaComNodes());
            Assert.False(_state.AddNewNode(new DeviceInfo { DeviceType = 1 }));
            Assert.Equal(0, _state.GetNextUnconfiguredNode());
            Assert.False(_state.SetConfiguredNode(1, 3));
            Assert.False(_state.SetNodeResetInfo(1, 1, 10));
            Assert.Null(_state.GetStationState(1));
            Assert.Equal(-1, _state.ClearConnections());
            Assert.Equal(-1, _state.AddConnection(new StationConnect()));
            Assert.False(_state.RemoveCallConnection(new StationDisconnect()));
            Assert.Null(_state.GetCallRequest(1));
            NetObjRef station = new NetObjRef(1, "101");
            Assert.False(_state.GetNextMailRequest(ref station));
            Assert.Equal(new NetObjRef(1, "101"), station);
            CallRequest cr;
            Assert.False(_state.AddCallRequestSync(new QElementAdded(), out cr));
            Assert.Null(cr);
            Assert.Equal(0, _state.IsSipPhoneInAlpaComConnection(new SipPhone()));
            Assert.Equal(0, _state.InitSipPhoneTable());

            // Without storage an update returns -1, lookups return null and counts are 0.
            AlphaComState none = new AlphaComState(AlphaComStateStorages.NO_STATE_STORAGE);
            Assert.Equal(-1, none.UpdateStation(Station(1, "101", "")));
            Assert.Null(none.GetStationState(new NetObjRef(1, "101")));
            Assert.Equal(0, none.GetStationCount(0));
        }
    }
}
