/*
 * Reads a StationDisconnect message into StationA, StationB and the 16-bit connection reference,
 * with no time field. It builds the same connection id as StationConnect, so the ended connection
 * can be matched to its start.
 */
using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message StationDisconnect: the connection of StationA and StationB ended
    /// </summary>
    public class StationDisconnect : ApplicationMessage
    {
        internal const short MESSAGEID = 0x04;

        NetObjRef _stationA;
        NetObjRef _stationB;
        UInt16 _connectionRef;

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

        /// <summary>
        /// StationA's node * 100000 + ConnectionRef, the same id as the matching StationConnect
        /// </summary>
        public int GetUniqueConnectionID()
        {
            // Same formula as StationConnect: node 1 with ref 7 gives 100007 for both messages,
            // which pairs them.
            return _stationA.Node * 100000 + _connectionRef;
        }

        public override bool ParseMessage()
        {
            // False, leaving the fields unchanged, when no text is held or the id isn't 0x04.
            if (this.MessageText == null || this.MessageID != MESSAGEID)
                return false;
            this.ParseIndex = 0;
            // Read in layout order from position 0; unlike StationConnect, no clock follows the
            // reference.
            _stationA = ParseNetObjRef();
            _stationB = ParseNetObjRef();
            _connectionRef = ParseUINT2();
            return true;
        }

        public override String ToString()
        {
            return String.Format("StationDisconnect: ({0})->({1}) Ref={2}", _stationA, _stationB, _connectionRef);
        }
    }
}
