using System;
using System.Text;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Representations of the message format
    /// </summary>
    [Serializable]
    public abstract class ApplicationMessage
    {
        /// <summary>
        /// The complete ACDP message as a string (in hex format)
        /// </summary>
        string _fullACDPMessage;

        /// <summary>
        /// The source of the message
        /// </summary>
        UInt16 _messageSource;

        /// <summary>
        /// The destination of the message
        /// </summary>
        UInt16 _messageDestination;

        byte _hopCount;

        byte _messageClass;

        /// <summary>
        /// The reference of the message
        /// </summary>
        UInt16 _messageRef;

        /// <summary>
        /// The message ID of the message
        /// </summary>
        UInt16 _messageID;

        /// <summary>
        /// The message text its self
        /// </summary>
        string _messageText;

        /// <summary>
        /// Use by the parse function to know which byte is it is at
        /// </summary>
        private int _parseIndex;

        /// <summary>
        /// Set the standard printformat for the class
        /// </summary>
        MessagePrintFormat _printFormat;

        /// <summary>
        ///Set a custom print format for this class
        /// </summary>
        string _customFormat;

        /// <summary>
        /// Set the format off how the netobjref should be printed
        /// </summary>
        StationIDFormat _printStationIDFormat;

        /// <summary>
        /// Gets or sets the message ID
        /// </summary>
        public UInt16 MessageID
        {
            get { return _messageID; }
            set { _messageID = value; }
        }

        /// <summary>
        /// Gets or sets the message text
        /// </summary>
        public string MessageText
        {
            get { return _messageText; }
            set { _messageText = value; }
        }

        /// <summary>
        /// Don't set in the constructor se ParseMessage
        /// </summary>
        protected int ParseIndex
        {
            // Position in MessageText counted in hex characters, two per byte. Parsers reset it to
            // 0 before reading.
            get { return _parseIndex; }
            set { _parseIndex = value; }
        }

        /// <summary>
        /// Gets or sets the print out format of the class
        /// </summary>
        public MessagePrintFormat PrintFormat
        {
            get { return _printFormat; }
            set { _printFormat = value; }
        }

        /// <summary>
        /// Gets or sets the output format of the station ID
        /// </summary>
        public StationIDFormat PrintStationIDFormat
        {
            get { return _printStationIDFormat; }
            set { _printStationIDFormat = value; }
        }

        /// <summary>
        /// Gets or sets the print out format of the class
        /// </summary>
        public string CustomFormat
        {
            get { return _customFormat; }
            set { _customFormat = value; }
        }

        /// <summary>
        /// Gets or sets the message source property
        /// </summary>
        public UInt16 MessageSource
        {
            get { return _messageSource; }
            set { _messageSource = value; }
        }

        /// <summary>
        /// Gets or sets the message destination property
        /// </summary>
        public UInt16 MessageDestination
        {
            get { return _messageDestination; }
            set { _messageDestination = value; }
        }

        /// <summary>
        /// Gets or sets the hop count property
        /// </summary>
        public byte HopCount
        {
            get { return _hopCount; }
            set { _hopCount = value; }
        }

        /// <summary>
        /// Gets or sets the message class property
        /// </summary>
        public byte MessageClass
        {
            get { return _messageClass; }
            set { _messageClass = value; }
        }

        /// <summary>
        /// Gets or sets the message ref property
        /// </summary>
        public UInt16 MessageRef
        {
            get { return _messageRef; }
            set { _messageRef = value; }
        }

        /// <summary>
        /// Gets or sets the full ACDP message
        /// </summary>
        public string FullACDPMessage
        {
            get { return _fullACDPMessage; }
            set { _fullACDPMessage = value; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        protected ApplicationMessage()
        {
            _parseIndex = 0;
            PrintStationIDFormat = StationIDFormat.NodeDirNo;
            _printFormat = MessagePrintFormat.OneLine;
            _customFormat = "";
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="DoPrintLongFormat"></param>
        protected ApplicationMessage(bool DoPrintLongFormat)
        {
            // true selects Detailed and false selects Short; the parameterless constructor uses
            // OneLine.
            _parseIndex = 0;
            PrintStationIDFormat = StationIDFormat.NodeDirNo;
            if (DoPrintLongFormat)
                _printFormat = MessagePrintFormat.Detailed;
            else
                _printFormat = MessagePrintFormat.Short;
            _customFormat = "";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="format"></param>
        protected ApplicationMessage(MessagePrintFormat format)
        {
            _parseIndex = 0;
            PrintStationIDFormat = StationIDFormat.NodeDirNo;
            _printFormat = format;
            _customFormat = "";
        }


        /// <summary>
        /// generic parser function
        /// </summary>
        /// <returns>Returns if the parser succeded or not</returns>
        public virtual bool ParseMessage()
        {
            // The base type recognises nothing; derived messages override this.
            return false;
        }

        /// <summary>
        /// Generates a SLL command from this message
        /// </summary>
        /// <returns></returns>
        public virtual String ToSLLCommand()
        {
            return "Not Impemented";
        }

        /// <summary>
        /// parsing function to parse a NetObjRef in a message text
        /// </summary>
        /// <returns>Returns the parsed NetObjRef</returns>
        protected NetObjRef ParseNetObjRef()
        {
            NetObjRef ref1 = new NetObjRef(this.PrintStationIDFormat);

            // Header is one hex digit for the body length in bytes, then one hex digit for the
            // format. A non-hex character throws FormatException, and text that is too short
            // throws ArgumentOutOfRangeException.
            byte length = Convert.ToByte(_messageText.Substring(_parseIndex++, 1), 16);
            byte format = Convert.ToByte(_messageText.Substring(_parseIndex++, 1), 16);
            //Set correct format, 0 means no NetObjRef in this instance of the NetObjRef
            if (length == 0)
                format = 100;

            //calculates where the NetObjRef is ending
            int end = _parseIndex + length * 2;

            ref1.Format = format;

            switch (format)
            {
                case 0:
                    break;
                case 2:
                    ref1.Node = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
                    _parseIndex += 2;
                    ref1.DigitString = _messageText.Substring(_parseIndex, length * 2 - 2).TrimEnd('F');
                    break;
                case 3:
                    // Format 3 body is node (2 chars), entity class (2), internal ID (4), and a
                    // subclass (2) only if the body length is at least 5 bytes.
                    ref1.Node = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
                    _parseIndex += 2;
                    ref1.EntityClass = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
                    _parseIndex += 2;
                    // Convert.ToInt16 with base 16 reads two's complement, so "FFFF" gives -1.
                    ref1.InternalID = Convert.ToInt16(_messageText.Substring(_parseIndex, 4), 16);
                    _parseIndex += 4;
                    if (_parseIndex < end)
                    {
                        ref1.EntitySubClass = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
                        _parseIndex += 2;
                    }
                    else
                        ref1.EntitySubClass = 0;
                    break;
                case 4:
                    break;
                case 100:
                    break;
                default:
                    format = 15;
                    break;
            }

            // Jumping to end skips whatever a case did not read, so formats 0, 4 and unknown
            // formats consume their whole body.
            _parseIndex = end;
            ref1.Format = format;
            // Called after every field, including Format, has been set.
            ref1.MakeHash();

            return ref1;
        }

        /// <summary>
        /// Parsing function to parse a DateTime time stamp 
        /// </summary>
        /// <returns>Returns a C# datetime object</returns>
        protected DateTime ParseClock()
        {
            // Reads 14 hex characters: year (4), then month, day, hour, minute and second (2
            // each). Example: "07E80C1F173B3B" is 2024-12-31 23:59:59. Invalid values such as
            // month 0 make the DateTime constructor throw.
            Int16 year = Convert.ToInt16(_messageText.Substring(_parseIndex, 4), 16);
            _parseIndex += 4;
            Int16 month = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
            _parseIndex += 2;
            Int16 day = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
            _parseIndex += 2;
            Int16 hour = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
            _parseIndex += 2;
            Int16 min = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
            _parseIndex += 2;
            Int16 sec = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
            _parseIndex += 2;
            DateTime dt = new DateTime(year, month, day, hour, min, sec);

            return dt;
        }

        /// <summary>
        /// Parsing function to parse 16 byte string
        /// </summary>
        /// <returns>Returns a string with a legth of 16, usually it is filled with spaces</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1719:ParameterNamesShouldNotMatchMemberNames", MessageId = "0#")]
        protected string ParseText16()
        {
            string text = null;

            // Two encodings. A quoted form is 18 characters (quote, 16 characters, quote), with
            // quotes and padding spaces trimmed. Otherwise it is 32 hex characters for 16 bytes in
            // ISO-8859-1.
            if (_messageText[_parseIndex] == '"')
            {

                text = _messageText.Substring(_parseIndex, 18);
                _parseIndex += 18;
                text = text.Trim(new char[] { '"' });
                text = text.Trim();
            }
            else
            {
                string tmp = _messageText.Substring(_parseIndex, 32);
                _parseIndex += 32;
                Byte[] b = new Byte[16];
                int i;
                for (i = 0; i < 16; i++)
                {
                    b[i] = Convert.ToByte(tmp.Substring(i * 2, 2), 16);
                }

                //Translate to UTF8
                Encoding utf8 = Encoding.UTF8;
                // The result is the same as decoding the bytes as Latin-1 directly. Zero bytes
                // become '\0' characters, and this branch does not trim anything.
                Byte[] utf8Bytes = Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, b);
                Char[] utf8Chars = new Char[utf8.GetCharCount(utf8Bytes, 0, utf8Bytes.Length)];
                utf8.GetChars(utf8Bytes, 0, utf8Bytes.Length, utf8Chars, 0);

                text = new string(utf8Chars);
            }

            return text;
        }

        /// <summary>
        /// Parsing function to just parse a byte and update the parsing logic
        /// </summary>
        /// <returns>Return the parsed byte (UInt8)</returns>
        protected byte ParseUINT1()
        {
            // Fixed widths: 2 characters here, 4 in ParseUINT2 and 8 in ParseUINT4, read most
            // significant first. For example, "01F4" gives 500.
            byte value = Convert.ToByte(_messageText.Substring(_parseIndex, 2), 16);
            _parseIndex += 2;

            return value;
        }

        /// <summary>
        /// Parsing function to just parse 2 bytes and update the parsing logic 
        /// </summary>
        /// <returns>Returns the parsed 2 bytes (2*UInt8)</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "1")]
        protected UInt16 ParseUINT2()
        {
            UInt16 value = Convert.ToUInt16(_messageText.Substring(_parseIndex, 4), 16);
            _parseIndex += 4;

            return value;
        }

        /// <summary>
        /// Parsing function to just parse 4 bytes and update the parsing logic 
        /// </summary>
        /// <returns>Returns the parsed 4 bytes (4*UInt8)</returns>
        protected uint ParseUINT4()
        {
            UInt32 value = Convert.ToUInt32(_messageText.Substring(_parseIndex, 8), 16);
            _parseIndex += 8;

            return value;

        }

        /// <summary>
        /// Clone the base members from another messege object
        /// </summary>
        /// <param name="msg"></param>
        protected void CloneBaseMembers(ApplicationMessage msg)
        {
            // Copies every base field except the parse position and the custom format string.
            _messageDestination = msg.MessageDestination;
            _messageSource = msg.MessageSource;
            _messageID = msg.MessageID;
            _messageRef = msg.MessageRef;
            _messageText = msg.MessageText;
            _messageClass = msg.MessageClass;
            _hopCount = msg.HopCount;
            _printFormat = msg.PrintFormat;
            _printStationIDFormat = msg.PrintStationIDFormat;
            _fullACDPMessage = msg.FullACDPMessage;
        }

        /// <summary>
        /// Method to set the custom print format.
        /// Setting this format will set the PrintFormat to custom
        /// The string has to be formatted correctly use: string.format
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public bool SetCustomFormat(string format)
        {
            // Switches to Custom even for an empty string; the message ToString methods then print
            // "Custom format not set or invalid".
            _customFormat = format;
            PrintFormat = MessagePrintFormat.Custom;

            return true;
        }

        /// <summary>
        /// Sets the print format
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public bool SetPrintFormat(MessagePrintFormat format)
        {
            this.PrintFormat = format;

            return true;
        }

        /// <summary>
        /// Sets the station ID format
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public bool SetStationIDFormat(StationIDFormat format)
        {
            this.PrintStationIDFormat = format;

            return true;
        }


        /// <summary>
        /// Returns the source node of the message
        /// </summary>
        /// <returns></returns>
        public UInt16 GetSourceNode()
        {
            // The high byte is the node, e.g. source 0x0512 gives 5.
            return (UInt16)((this.MessageSource & 0xFF00) >> 8);
        }

        public static string GetCommandRoutingPrefix( UInt16 destination, UInt16 reference )
        {
            string cmd = "";

            if (destination != 0)
            {
                // Use node id as destination
                if (destination > 255)
                    destination = (UInt16)(destination >> 8);

                cmd += String.Format("@{0:X} ", destination);
            }
            if (reference != 0)
            {
                cmd += String.Format("R{0:X4} ", reference);
            }

            return cmd;
        }
    }
}
