/*
 * Reads a StationBusy message, a single station reference, into Station and formats it for
 * display.
 */
using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message StationBusy: the station is busy
    /// </summary>
    public class StationBusy : ApplicationMessage
    {
        internal const short MESSAGEID = 0x05;

        NetObjRef _station;

        public NetObjRef Station
        {
            get { return _station; }
            set { _station = value; }
        }

        public override bool ParseMessage()
        {
            // False, with Station unchanged, when no text is held or the id isn't 0x05.
            if (this.MessageText == null || this.MessageID != MESSAGEID)
                return false;
            // Reading restarts at position 0, so repeated calls give the same result.
            this.ParseIndex = 0;
            _station = ParseNetObjRef();
            return true;
        }

        public override String ToString()
        {
            return String.Format("StationBusy: {0}", _station);
        }
    }
}
