/*
 * Reads a StationConnect message into StationA, StationB, a 16-bit connection reference and the
 * connect time. From StationA's node and that reference it builds an id equal to the one
 * StationDisconnect builds, so the two messages can be paired.
 */
using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message StationConnect: StationA and StationB are connected
    /// </summary>
    public class StationConnect : ApplicationMessage
    {
        internal const short MESSAGEID = 0x03;

        NetObjRef _stationA;
        NetObjRef _stationB;
        UInt16 _connectionRef;
        DateTime _connectTime;

        public NetObjRef StationA
        {
            get { return _stationA; }
            set { _stationA = value; }
        }

        public NetObjRef StationB
        {
            get { return _stationB; }
            set { _stationB = value; }
        }

        public UInt16 ConnectionRef
        {
            get { return _connectionRef; }
            set { _connectionRef = value; }
        }

        public DateTime ConnectTime
        {
            get { return _connectTime; }
            set { _connectTime = value; }
        }

        /// <summary>
        /// StationA's node * 100000 + ConnectionRef, the same id as the matching StationDisconnect
        /// </summary>
        public int GetUniqueConnectionID()
        {
            // Node 1 with ref 7 gives 100007; since a UInt16 ref never reaches 100000, the ids of
            // different nodes don't overlap.
            return _stationA.Node * 100000 + _connectionRef;
        }

        public override bool ParseMessage()
        {
            // False, leaving the fields unchanged, when no text is held or the id isn't 0x03.
            if (this.MessageText == null || this.MessageID != MESSAGEID)
                return false;
            this.ParseIndex = 0;
            // Fields are read one after another from position 0, so this order must match the
            // message layout.
            _stationA = ParseNetObjRef();
            _stationB = ParseNetObjRef();
            _connectionRef = ParseUINT2();
            _connectTime = ParseClock();
            return true;
        }

        public override String ToString()
        {
            return String.Format("StationConnect: ({0})->({1}) Ref={2} at {3}", _stationA, _stationB, _connectionRef, _connectTime);
        }
    }
}
