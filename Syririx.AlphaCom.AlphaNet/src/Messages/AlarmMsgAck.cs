using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// This message is sent when a Alarm message has been accepted by the system. It does not return any information
    /// </summary>
    /// <remarks>
    /// If there are no Alarm Broadcasts already active as a result of the Alarm message (the Alarm Message has been programmed in the
    /// Alarm Broadcast Definition), the accepted message means that the broadcast has been activated. If there already are Alarm
    /// Broadcasts active from the Alarm message then the Alarm Broadcast Start has the following effect. If the Alarm Message has NOT
    /// been programmed in the Alarm Broadcast Definition then the Alarm Broadcast Start has no effect.
    /// </remarks>
    public class AlarmMsgAck : ApplicationMessage
    {
        /// <summary>
        /// Succeeds only when MessageText is not null and MessageID is 7, matching MESSAGEID. The
        /// body carries nothing, so it is not read.
        /// </summary>
        public override bool ParseMessage()
        {
            bool success = false;
            this.ParseIndex = 0;
            if (this.MessageText != null)
            {
                if (this.MessageID == 7)
                {
                    success = true;
                }
            }
            return success;
        }

        public override String ToString()
        {
            string output = "";
            if (PrintFormat == MessagePrintFormat.XML)
            {
                // The acknowledgement has no data, so both XML forms contain only the wrapper
                // element.
                output += "<ALPHAMSG TYPE=Alarm Msg Ack>";

                output += "</ALPHAMSG>";
            }
            else if (PrintFormat == MessagePrintFormat.XMLPretty)
            {
                output += "<ALPHAMSG TYPE=Alarm Msg Ack>\r\n";

                output += "</ALPHAMSG>";
            }
            else if (PrintFormat == MessagePrintFormat.Detailed)
            {
                output += "AlphaNet Message: Alarm Msg Ack\r\n";
            }
            else
            {
                //One line output
                output += String.Format("Alarm Msg Ack");
            }

            return output;
        }

        const short MESSAGEID = 0x07;

        /// <summary>
        /// PrintFormat stays OneLine from the base constructor.
        /// </summary>
        public AlarmMsgAck()
        {
        }
    }
}
