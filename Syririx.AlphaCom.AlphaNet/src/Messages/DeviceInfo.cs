/*
 * Parses a DeviceInfo body, made of four single-byte fields and then a name, and prints it with
 * the node taken from the header's source. The client raises no event for it and uses its source
 * node only to ask for station states when AutoGetStationState is set.
 */
using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message DeviceInfo: a node tells its type, software version and name.
    /// The node is the message's source node.
    /// </summary>
    public class DeviceInfo : ApplicationMessage
    {
        internal const short MESSAGEID = 0x01;

        byte _deviceType;
        byte _swMajor;
        byte _swMinor;
        byte _abilities;
        string _deviceName;

        public byte DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        public byte SwMajor
        {
            get { return _swMajor; }
            set { _swMajor = value; }
        }

        public byte SwMinor
        {
            get { return _swMinor; }
            set { _swMinor = value; }
        }

        public byte Abilities
        {
            get { return _abilities; }
            set { _abilities = value; }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; }
        }

        public override bool ParseMessage()
        {
            if (this.MessageText == null || this.MessageID != MESSAGEID)
                return false;
            // The fields are read from the start of the body in a fixed order: type, major, minor,
            // abilities, then the name.
            this.ParseIndex = 0;
            _deviceType = ParseUINT1();
            _swMajor = ParseUINT1();
            _swMinor = ParseUINT1();
            _abilities = ParseUINT1();
            _deviceName = ParseText16();
            return true;
        }

        public override String ToString()
        {
            // GetSourceNode reads the header, so this text shows the right node only after
            // ParseLine has set MessageSource.
            return String.Format("DeviceInfo: node {0} ({1}) type {2}, version {3}.{4}", GetSourceNode(), _deviceName, _deviceType, _swMajor, _swMinor);
        }
    }
}
