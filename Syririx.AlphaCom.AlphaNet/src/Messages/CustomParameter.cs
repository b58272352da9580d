/*
 * Parses the body of a CustomParameter message into two station references followed by five 16-bit
 * values, and prints them on one line. ParseLine creates it for id 0x0C, sets the header fields
 * and MessageText, and then calls ParseMessage. The client raises OnCustomParameter with the
 * result.
 */
using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message CustomParameter: five parameters about two stations
    /// </summary>
    public class CustomParameter : ApplicationMessage
    {
        internal const short MESSAGEID = 0x0C;

        NetObjRef _directoryNumberA;
        NetObjRef _directoryNumberB;
        UInt16 _parameter1;
        UInt16 _parameter2;
        UInt16 _parameter3;
        UInt16 _parameter4;
        UInt16 _parameter5;

        public NetObjRef DirectoryNumberA
        {
            get { return _directoryNumberA; }
            set { _directoryNumberA = value; }
        }

        public NetObjRef DirectoryNumberB
        {
            get { return _directoryNumberB; }
            set { _directoryNumberB = value; }
        }

        public UInt16 Parameter1
        {
            get { return _parameter1; }
            set { _parameter1 = value; }
        }

        public UInt16 Parameter2
        {
            get { return _parameter2; }
            set { _parameter2 = value; }
        }

        public UInt16 Parameter3
        {
            get { return _parameter3; }
            set { _parameter3 = value; }
        }

        public UInt16 Parameter4
        {
            get { return _parameter4; }
            set { _parameter4 = value; }
        }

        public UInt16 Parameter5
        {
            get { return _parameter5; }
            set { _parameter5 = value; }
        }

        public override bool ParseMessage()
        {
            // Rejects a message with no text or a different id, and ParseLine turns that into
            // null.
            if (this.MessageText == null || this.MessageID != MESSAGEID)
                return false;
            // Reading restarts at the start of the body. The fields must be read in this order:
            // reference A, reference B, then the five parameters.
            this.ParseIndex = 0;
            _directoryNumberA = ParseNetObjRef();
            _directoryNumberB = ParseNetObjRef();
            _parameter1 = ParseUINT2();
            _parameter2 = ParseUINT2();
            _parameter3 = ParseUINT2();
            _parameter4 = ParseUINT2();
            _parameter5 = ParseUINT2();
            return true;
        }

        public override String ToString()
        {
            // The two references print in brackets through NetObjRef.ToString, and the parameters
            // print as decimal numbers.
            return String.Format("CustomParameter: ({0}) ({1}) {2} {3} {4} {5} {6}", _directoryNumberA, _directoryNumberB,
                _parameter1, _parameter2, _parameter3, _parameter4, _parameter5);
        }
    }
}
