using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Class representing RecovedCallRequest(209)
    /// </summary>
    [Serializable]
	public class CallRequest : ApplicationMessage
	{
		DateTime _timeStamp;
		NetObjRef _receivingStation;
		NetObjRef _sendingStation;
		UInt16 _mailTag;
		byte _mailPri;
		string _mailText;
        int _uniqueCallRequestID;
        /// <summary>
        /// When set, "Removed " is prefixed in the Short and default text forms.
        /// </summary>
        bool _requestRemoved;

		/// <summary>
		/// Gets or sets TimeStap, the time of the request for A connection
		/// </summary>
		public DateTime TimeStamp
		{
			get { return _timeStamp; }
			set { _timeStamp = value; }
		}

        /// <summary>
        /// Gets or sets ReceivingStation, the station that should make a connection to the 
        /// sending station
        /// </summary>
		public NetObjRef ReceivingStation
		{
			get { return _receivingStation; }
			set { _receivingStation = value; }
		}

        /// <summary>
        /// Gets or sets Sendingtation, the station that want a connection to the 
        /// receiving station
        /// </summary>
		public NetObjRef SendingStation
		{
			get { return _sendingStation; }
			set { _sendingStation = value; }
		}

        /// <summary>
        /// Gets or sets MailTag, identifying mail in the receiving stations mail box
        /// </summary>
		public UInt16 MailTag 
		{
			get { return _mailTag; }
			set { _mailTag = value; }
		}

        /// <summary>
        /// Gets or sets MailPri, the mail priority, must be above or equal to 140 to be an ALARM request
        /// </summary>
		public byte MailPri
		{
			get { return _mailPri; }
			set { _mailPri = value; }
		}
		
        /// <summary>
        /// Gets or sets the Mail test as a string
        /// </summary>
		public string MailText
		{
			get { return _mailText; }
			set { _mailText = value; }
		}

        public bool RequestRemoved
        {
            get { return _requestRemoved; }
            set { _requestRemoved = value; }
        }

        public int UniqueCallRequestID
        {
            get { return _uniqueCallRequestID; }
            set { _uniqueCallRequestID = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
		public CallRequest()
		{
			PrintFormat = MessagePrintFormat.OneLine;
		}

        /// <summary>
        /// Constructor, initalize printformat member
        /// </summary>
        /// <param name="format"></param>
        public CallRequest(MessagePrintFormat format)
        {
            PrintFormat = format;
        }

        /// <summary>
        /// Override ToString method, for the format of the message
        /// </summary>
        /// <returns>Returns the string representative of the message</returns>
        public override String ToString()
        {
            string output = "";
            // Short form shows only the sending station and mail text.
            if (PrintFormat == MessagePrintFormat.Short)
            {
                string strRemove = "";
                if( _requestRemoved )
                    strRemove = "Removed ";

                if (_mailPri < 140)
                {
                    output += String.Format("{0}Call Request: {1} ({2})", strRemove, this._sendingStation, this._mailText);
                }
                else
                {
                    output += String.Format("{0}ALARM REQUEST: {1} ({2})", strRemove, this._sendingStation, this._mailText);
                }
            }
            else if (PrintFormat == MessagePrintFormat.Custom)
            {
                if (CustomFormat.Length > 0)
                {
                    try
                    {
                        // Format arguments are {0} ReceivingStation, {1} SendingStation, {2}
                        // MailTag, {3} MailPri, {4} MailText and {5} TimeStamp. RequestRemoved is
                        // not offered. Format errors are caught and returned as text.
                        output = String.Format(CustomFormat, ReceivingStation, SendingStation, MailTag, MailPri, MailText, TimeStamp);
                    }
                    catch (Exception ex)
                    {
                        output = "String Format error.." + ex;
                    }
                }
                else
                {
                    output = "Custom format not set or invalid";
                }
                
                
              
            }
            else
            {
                // Covers OneLine, Detailed, XML and XMLPretty, which all print the same line.
                string strRemove = "";
                if (_requestRemoved)
                    strRemove = "Removed ";

                if (_mailPri < 140)
                {
                    output += String.Format("{0}Call Request: {1} <- {2} ({3}), Pri={4}, Tag={5}", 
                         strRemove, ReceivingStation, SendingStation, MailText, MailPri, MailTag);
                }
                else
                {
                    // Alarm Request
                    output += String.Format("{0}ALARM Request: {1} <- {2} ({3}), Pri={4}, Tag={5}",
                         strRemove, ReceivingStation, SendingStation, MailText, MailPri, MailTag);
                }
            }

            return output;
        }

        /// <summary>
        /// Gets a uniqe request id, that can be used if in for instance a hashtable
        /// </summary>
        /// <returns></returns>
        public int GetUniqueCallRequestID()
        {
            // Example: node 3 and tag 42 give 300042. A tag of at most 65535 stays below 100000,
            // so different node/tag pairs do not collide. ReceivingStation must be set. The
            // UniqueCallRequestID property is neither read nor updated here.
            return ReceivingStation.Node * 100000 + this.MailTag;
        }

        /// <summary>
        ///  Gets a uniqe request id, that can be used if in for instance a hashtable
        /// </summary>
        /// <param name="node"></param>
        /// <param name="mailTag"></param>
        /// <returns></returns>
        public static int GetUniqueCallRequestID(Int16 node, Int16 mailTag)
        {
            // Int16 cannot hold tags above 32767, so those give a different ID than the instance
            // method. Node values above 21474 overflow int and wrap, because C# arithmetic is
            // unchecked by default.
            return node * 100000 + mailTag;
        }

        /// <summary>
        /// Creates and returns a complete copy of this object.
        /// </summary>
        /// <returns></returns>
        public CallRequest GetObjectCopy()
        {
            // Only the fields set below and PrintFormat are carried over. The base fields such as
            // source, destination and message text are not copied.
            CallRequest msg = new CallRequest(this.PrintFormat);

            msg.MailTag = this.MailTag;
            msg.MailPri = this.MailPri;
            msg.MailText = this.MailText;
            msg.ReceivingStation = this.ReceivingStation;
            msg.SendingStation = this.SendingStation;
            msg.TimeStamp = this.TimeStamp;
            msg.UniqueCallRequestID = this.UniqueCallRequestID;
            msg.RequestRemoved = this.RequestRemoved;

            return msg;
        }
	}
}
