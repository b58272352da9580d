using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// A mail in a station's queue. It is a call request when it has a sending station.
    /// </summary>
    public class ExtMail : ApplicationMessage
    {
        NetObjRef _receivingStation;
        NetObjRef _sendingStation;
        UInt16 _mailTag;
        byte _mailPri;
        DateTime _timeStamp;
        string _mailText;

        public NetObjRef ReceivingStation
        {
            get { return _receivingStation; }
            set { _receivingStation = value; }
        }

        /// <summary>
        /// Gets or sets the sending station, an empty reference (Format 100) when the mail has none
        /// </summary>
        public NetObjRef SendingStation
        {
            get { return _sendingStation; }
            set { _sendingStation = value; }
        }

        public UInt16 MailTag
        {
            get { return _mailTag; }
            set { _mailTag = value; }
        }

        public byte MailPri
        {
            get { return _mailPri; }
            set { _mailPri = value; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        public string MailText
        {
            get { return _mailText; }
            set { _mailText = value; }
        }

        /// <summary>
        /// Receiving node * 100000 + MailTag, the rule of CallRequest.GetUniqueCallRequestID
        /// </summary>
        public int UniqueMailID
        {
            get { return _receivingStation.Node * 100000 + _mailTag; }
        }

        public bool IsCallRequest()
        {
            return _sendingStation != null && _sendingStation.Format != 100;
        }

        /// <summary>
        /// Returns the mail as a CallRequest, including its unique id
        /// </summary>
        public CallRequest GetCallRequest()
        {
            CallRequest cr = new CallRequest();
            cr.ReceivingStation = _receivingStation;
            cr.SendingStation = _sendingStation;
            cr.MailTag = _mailTag;
            cr.MailPri = _mailPri;
            cr.TimeStamp = _timeStamp;
            cr.MailText = _mailText;
            cr.UniqueCallRequestID = cr.GetUniqueCallRequestID();
            return cr;
        }

        public override bool ParseMessage()
        {
            if (this.MessageText == null)
                return false;
            this.ParseIndex = 0;
            _receivingStation = ParseNetObjRef();
            _sendingStation = ParseNetObjRef();
            _mailTag = ParseUINT2();
            _mailPri = ParseUINT1();
            _timeStamp = ParseClock();
            _mailText = ParseText16();
            return true;
        }

        public override String ToString()
        {
            return String.Format("Mail: {0} <- {1} ({2}), Pri={3}, Tag={4}", _receivingStation, IsCallRequest() ? _sendingStation.ToString() : "", _mailText, _mailPri, _mailTag);
        }
    }
}
