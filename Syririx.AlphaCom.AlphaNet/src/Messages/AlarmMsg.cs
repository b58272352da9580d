using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// This message is sent to raise a playback from one station and broadcast it to one directory number range.
    ///!A alarm recording could also be named beep/playback, as more than a recording!B is possible as playback. <br>
    /// 
    /// This command is referred to the station specified as the Alarm Source Station. The ACM must be capable
    /// of providing a connection towards all defined desination stations in the administration.
    /// 
    /// If the AlarmMessage definition is ’Used’ in the Alarm Broadcast Definition but the playback PlaybackObject is not defined, the
    /// system will return an error: PlaybackObject not defined.
    ///
    /// </summary>
    public class AlarmMsg : ApplicationMessage
    {
        const short MESSAGEID = 0x09;

        NetObjRef _playbackObject;
        byte _whichMessage;

        /// <summary>
        /// Gets or sets the playback object
        /// </summary>
        public NetObjRef PlaybackObject
        {
            get { return _playbackObject; }
            set { _playbackObject = value; }
        }

        /// <summary>
        ///  Gets or sets which message
        /// </summary>
        public byte WhichMessage
        {
            get { return _whichMessage; }
            set { _whichMessage = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AlarmMsg()
        {
            // Destination 0 makes GetCommandRoutingPrefix emit no "@" routing part.
            MessageDestination = 0x00;
        }

        /// <summary>
        /// For sending to specific node
        /// </summary>
        /// <param name="node"></param>
        public AlarmMsg(byte node)
        {
            // A byte node is at most 255, so the prefix uses it directly as the node ID.
            MessageDestination = node;
        }

        public override string ToSLLCommand()
        {
            // Reference 0 means no "R" part in the command.
            return FormatCommandAlarmMsg(MessageDestination, 0, PlaybackObject, _whichMessage);
        }

        public static string FormatCommandAlarmMsg(UInt16 destination, UInt16 reference, NetObjRef playbackObject, Int32 messageNumber)
        {
            string cmd = GetCommandRoutingPrefix(destination, reference);
            cmd += String.Format("$ALRM L{0} N!{1}", playbackObject.GetDirNo(), messageNumber);
            return cmd;
        }
    }
}
