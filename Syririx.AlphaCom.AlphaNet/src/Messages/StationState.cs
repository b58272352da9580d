using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message StationState: the state of one station. A message whose
    /// DirectoryNumber is empty (Format 100) carries nothing else and ends a node's station list.
    /// </summary>
    [Serializable]
    public class StationState : ApplicationMessage
    {
        internal const short MESSAGEID = 0x02;

        NetObjRef _directoryNumber;
        byte _lineState;
        UInt32 _stateBitmap;
        byte _udpBitmap;
        UInt16 _rciBitmap;
        UInt16 _rcoBitmap;
        string _displayText;
        NetObjRef _relatedStation;

        public NetObjRef DirectoryNumber
        {
            get { return _directoryNumber; }
            set { _directoryNumber = value; }
        }

        public byte LineState
        {
            get { return _lineState; }
            set { _lineState = value; }
        }

        /// <summary>
        /// Bit 1 busy, bit 2 off line (program missing), bit 32 call request waiting
        /// </summary>
        public UInt32 StateBitmap
        {
            get { return _stateBitmap; }
            set { _stateBitmap = value; }
        }

        public byte UdpBitmap
        {
            get { return _udpBitmap; }
            set { _udpBitmap = value; }
        }

        public UInt16 RciBitmap
        {
            get { return _rciBitmap; }
            set { _rciBitmap = value; }
        }

        public UInt16 RcoBitmap
        {
            get { return _rcoBitmap; }
            set { _rcoBitmap = value; }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }

        /// <summary>
        /// Gets or sets the station this one is connected to (not part of the message)
        /// </summary>
        public NetObjRef RelatedStation
        {
            get { return _relatedStation; }
            set { _relatedStation = value; }
        }

        /// <summary>
        /// Gets the id of the station, the hash of its DirectoryNumber
        /// </summary>
        public int UniqueStationID
        {
            get { return _directoryNumber.HashCode; }
        }

        public int GetUniqueStationID()
        {
            return UniqueStationID;
        }

        public bool IsBusy()
        {
            return (_stateBitmap & 1) == 1;
        }

        public void SetBusyState(bool busy)
        {
            if (busy)
                _stateBitmap |= 1;
            else
                _stateBitmap &= ~(UInt32)1;
        }

        /// <summary>
        /// False when the station is off line or its program is missing
        /// </summary>
        public bool IsStationOK()
        {
            return (_stateBitmap & 2) == 0;
        }

        public override bool ParseMessage()
        {
            if (this.MessageText == null || this.MessageID != MESSAGEID)
                return false;
            this.ParseIndex = 0;
            _directoryNumber = ParseNetObjRef();
            if (_directoryNumber.Format == 100)
                return true;
            _lineState = ParseUINT1();
            _stateBitmap = ParseUINT4();
            _udpBitmap = ParseUINT1();
            _rciBitmap = ParseUINT2();
            _rcoBitmap = ParseUINT2();
            _displayText = ParseText16();
            return true;
        }

        /// <summary>
        /// Copies the message fields and the base members of another state into this one
        /// </summary>
        /// <param name="st"></param>
        public void UpdatefromObject(StationState st)
        {
            CloneBaseMembers(st);
            _directoryNumber = st.DirectoryNumber;
            _lineState = st.LineState;
            _stateBitmap = st.StateBitmap;
            _udpBitmap = st.UdpBitmap;
            _rciBitmap = st.RciBitmap;
            _rcoBitmap = st.RcoBitmap;
            _displayText = st.DisplayText;
        }

        public StationState GetObjectCopy()
        {
            StationState copy = new StationState();
            copy.UpdatefromObject(this);
            copy.RelatedStation = _relatedStation;
            return copy;
        }

        public override String ToString()
        {
            return String.Format("StationState: {0} ({1}) State={2:X}, Rci={3:X}, Rco={4:X}", _directoryNumber, _displayText, _stateBitmap, _rciBitmap, _rcoBitmap);
        }
    }
}
