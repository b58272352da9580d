/*
 * Holds the details of a rejected connection and turns them into text; ToString picks one layout
 * from the inherited PrintFormat and reads only the four properties below. ParseMessage is not
 * overridden here, so the base version returns false and the properties must be assigned directly
 * on the instance. In the XML, custom and default layouts a null station is tolerated. Detailed
 * and Short pass the station objects straight to String.Format.
 */
using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message CallRejected(219)
    /// </summary>
    public class CallRejected : ApplicationMessage
    {
        UInt16 _connectionRef;
        DateTime _rejectTime;
        /// <summary>
        /// Either station may be null. The XML layouts then write an empty element, custom and
        /// default text print "(NN)", and Detailed and Short print nothing, because String.Format
        /// renders a null argument as an empty string.
        /// </summary>
        NetObjRef _stationA;
        NetObjRef _stationB;

        /// <summary>
        /// Gets or sets RejectTime, the time the connection was rejected
        /// </summary>
        public DateTime RejectTime
        {
            get { return _rejectTime; }
            set { _rejectTime = value; }
        }

        /// <summary>
        /// Gets or sets StationA, the 'A-part' of the requested connection
        /// NOTE: This station is not connected
        /// </summary>
        public NetObjRef StationA
        {
            get { return _stationA; }
            set { _stationA = value; }
        }

        /// <summary>
        /// Gets or sets StationB, the 'B-part' of the requested connection
        /// NOTE: This station is not connected
        /// </summary>
        public NetObjRef StationB
        {
            get { return _stationB; }
            set { _stationB = value; }
        }

        /// <summary>
        /// Get or sets ConnectionRef, a reference for the connection for sending 'hang-up'  command, 
        /// in pair with station A or B
        /// </summary>
        public UInt16 ConnectionRef
        {
            get { return _connectionRef; }
            set { _connectionRef = value; }
        }

        /// <summary>
        /// Each branch builds the whole result. The XML, XMLPretty, Detailed and Short branches
        /// append to the empty string, while Custom assigns its result.
        /// </summary>
        public override String ToString()
        {
            string output = "";
            if (PrintFormat == MessagePrintFormat.XML)
            {
                output += "<ALPHAMSG TYPE=CallRejected>";

                output += "<STATION_A>";
                // The STATION_A element is written even when StationA is null, so both station
                // elements are always present, just empty for a missing station.
                if (StationA != null)
                {
                    output += String.Format("<NODE>{0}</NODE>", StationA.Node);
                    output += String.Format("<DIRNO>{0}</DIRNO>", StationA.DigitString);
                }
                output += "</STATION_A>";
                output += "<STATION_B>";
                if (StationB != null)
                {
                    output += String.Format("<NODE>{0}</NODE>", StationB.Node);
                    output += String.Format("<DIRNO>{0}</DIRNO>", StationB.DigitString);
                }
                output += "</STATION_B>";
                // RejectTime and ConnectionRef use their default ToString, so the time text
                // follows the current culture's date and time format.
                output += String.Format("<TIME>{0}</TIME>", RejectTime);
                output += String.Format("<REF>{0}</REF>", ConnectionRef);
                output += "</ALPHAMSG>";
            }
            else if (PrintFormat == MessagePrintFormat.XMLPretty)
            {
                output += "<ALPHAMSG TYPE=CallRejected>\r\n";

                output += "\t<STATION_A>\r\n";
                if (StationA != null)
                {
                    output += String.Format("\t\t<NODE>{0}</NODE>\r\n", StationA.Node);
                    output += String.Format("\t\t<DIRNO>{0}</DIRNO>\r\n", StationA.DigitString);
                }
                output += "\t</STATION_A>\r\n";
                output += "\t<STATION_B>\r\n";
                if (StationB != null)
                {
                    output += String.Format("\t\t<NODE>{0}</NODE>\r\n", StationB.Node);
                    output += String.Format("\t\t<DIRNO>{0}</DIRNO>\r\n", StationB.DigitString);
                }
                output += "\t</STATION_B>\r\n";
                output += String.Format("\t<TIME>{0}</TIME>\r\n", RejectTime);
                output += String.Format("\t<REF>{0}</REF>\r\n", ConnectionRef);
                output += "</ALPHAMSG>\r\n";
            }
            else if (PrintFormat == MessagePrintFormat.Detailed)
            {
                output += "AlphaNet Message: Call Rejected\r\n";
                output += String.Format("Disconnection time: {0}\r\n", RejectTime);
                output += String.Format("Connection Ref: {0}\r\n", this.ConnectionRef);

                // These lines rely on the station objects' own ToString, and a null station gives
                // an empty value after the colon.
                output += String.Format("Station A: {0}\r\n", StationA);
                output += String.Format("Station B: {0}\r\n", StationB);

            }
            else if (PrintFormat == MessagePrintFormat.Short)
            {
                output += String.Format("CallReject({0})->({1})", StationA, StationB);
            }
            else if ( PrintFormat == MessagePrintFormat.Custom)
            {
                // CustomFormat starts empty from the base constructor and is normally filled by
                // SetCustomFormat. The format receives {0} as station A text, {1} as station B
                // text and {2} as RejectTime. ConnectionRef is not passed, so a {3} placeholder
                // raises FormatException, which is caught below. For example, "{0} rejected by {1}
                // at {2:HH:mm}" gives the two station strings and the hour and minute.
                if (CustomFormat.Length > 0)
                {
                    try
                    {
                        // "(NN)" stands in for a missing station so the format placeholders always
                        // receive a value.
                        string strStationA = "(NN)";
                        string strStationB = "(NN)";
                        if( StationA != null )
                            strStationA = StationA.ToString();
                        if( StationB != null )
                            strStationB = StationB.ToString();

                        output = String.Format(CustomFormat, strStationA, strStationB, RejectTime);
                    }
                    catch (Exception ex)
                    {
                        // A bad format string does not propagate out of ToString; the caller gets
                        // this prefix followed by the exception's full text.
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
                // Normal text
                string strStationA = "(NN)";
                string strStationB = "(NN)";
                if (StationA != null)
                    strStationA = StationA.ToString();
                if (StationB != null)
                    strStationB = StationB.ToString();

                // This branch covers OneLine and any format not handled above, for example
                // "CallRejected: (A)->(B) at <RejectTime>".
                output += String.Format("CallRejected: ({0})->({1}) at {2}", strStationA, strStationB, RejectTime);
            }

            return output;
        }
    }
}
