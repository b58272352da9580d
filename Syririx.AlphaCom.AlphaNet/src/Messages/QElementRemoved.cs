/*
 * Parses a QElementRemoved body, made of a receiving station and a mail tag, so that a removal can
 * be matched by UniqueMailID to the QElementAdded it undoes.
 */
using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message QElementRemoved: a mail left a station's queue
    /// </summary>
    public class QElementRemoved : ApplicationMessage
    {
        internal const short MESSAGEID = 0x0B;

        NetObjRef _receivingStation;
        UInt16 _mailTag;

        public NetObjRef ReceivingStation
        {
            get { return _receivingStation; }
            set { _receivingStation = value; }
        }

        public UInt16 MailTag
        {
            get { return _mailTag; }
            set { _mailTag = value; }
        }

        /// <summary>
        /// Receiving node * 100000 + MailTag, the id of the QElementAdded it removes
        /// </summary>
        public int UniqueMailID
        {
            // Node 3 with tag 42 gives 300042. A tag is at most 65535, below 100000, so ids from
            // different nodes never collide. Throws NullReferenceException if no station was
            // parsed.
            get { return _receivingStation.Node * 100000 + _mailTag; }
        }

        public override bool ParseMessage()
        {
            if (this.MessageText == null || this.MessageID != MESSAGEID)
                return false;
            this.ParseIndex = 0;
            // The reference comes before the tag, and both are read from the start of the body.
            _receivingStation = ParseNetObjRef();
            _mailTag = ParseUINT2();
            return true;
        }

        public override String ToString()
        {
            return String.Format("Mail removed: {0}, Tag={1}", _receivingStation, _mailTag);
        }
    }
}
