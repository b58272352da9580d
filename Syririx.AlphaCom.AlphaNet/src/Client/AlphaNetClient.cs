/*
 * Wraps a line-based link to the exchange: the constructor subscribes to the connection's up,
 * down, received-line and sync-finished events, and ParseLine turns each received line into a
 * message object that is dispatched by type to one public event. StartListening must come before
 * StartMonitorThread, which does nothing on a closed link. OnTCPConnectionUp is raised on the
 * thread that calls StartListening, and the other events come from the connection's reading
 * thread. Every handler call goes through Raise, so a failing subscriber is logged and does not
 * end the reading. Station-state messages also feed the connection's sync bookkeeping, and the end
 * of a sync is reported as OnAllStationsAdded.
 */
using System;
using Syririx.AlphaCom.AlphaNet.Messages;

namespace Syririx.AlphaCom.AlphaNet.Client
{
    /// <summary>
    /// Client of the exchange network: opens the link, reads and parses what the exchange sends
    /// and raises an event for each message, and writes commands.
    /// </summary>
    public class AlphaNetClient
    {
        AlphaNetTcpConnection _connection;
        /// <summary>
        /// Applied to a message only when it is printed at Debug level; it has no effect on
        /// parsing.
        /// </summary>
        MessagePrintFormat _printFormat = MessagePrintFormat.OneLine;

        public AlphaNetClient(string ip, int port)
            : this(ip, port, AlphaComConnectionType.Normal)
        {
        }

        public AlphaNetClient(string ip, int port, AlphaComConnectionType type)
        {
            // The connection is created once here and every later call delegates to it, so a
            // client stays tied to one address, port and link type.
            _connection = new AlphaNetTcpConnection(new AlphaComConnectionInfo { RemoteIP = ip, RemotePort = port, ConnectionType = type });
            _connection.OnAlphaNetClientConnectionUp += Connection_Up;
            _connection.OnAlphaNetClientConnectionDown += Connection_Down;
            _connection.OnAlphaComDataMessageReceivedHandler += Connection_MessageReceived;
            // The sync results (counts per node, bytes, elapsed time) are dropped, so subscribers
            // only learn that the round ended.
            _connection.OnAlphaComStationsStatesSynched += (stations, bytes, time) => Raise(OnAllStationsAdded);
        }

        #region Events
        public event Action<int> OnTCPConnectionUp;
        public event Action<string> OnTCPConnectionDown;
        public event Action<StationState> OnStationStateReceived;
        public event Action OnAllStationsAdded;
        public event Action<StationBusy> OnStationBusyReceived;
        public event Action<StationFree> OnStationFreeReceived;
        public event Action<StationConnect> OnStationConnect;
        public event Action<StationDisconnect> OnStationDisconnect;
        public event Action<QElementAdded> OnQueueElementAdded;
        public event Action<QElementRemoved> OnQeueuElementRemoved;
        public event Action<CallRequest> OnCallRequest;
        public event Action<CustomParameter> OnCustomParameter;
        public event Action<CustomString> OnCustomString;
        #endregion

        public VerboseLevel VerboseLevel
        {
            // Stored on the connection, so one level controls both the "> command" lines that
            // Write prints and the "< message" lines printed here.
            get { return _connection.VerbosePrintLevel; }
            set { _connection.VerbosePrintLevel = value; }
        }

        /// <summary>
        /// When set, each DeviceInfo received asks its node for its station states
        /// </summary>
        public bool AutoGetStationState { get; set; }

        /// <summary>
        /// When set, the queued mails are asked for once the link is up, and each added queue
        /// element that is a call request also raises OnCallRequest
        /// </summary>
        public bool AutoSyncCallRequests { get; set; }

        public bool IsConnected { get; private set; }

        public void StartListening()
        {
            // On success this raises OnTCPConnectionUp before it returns; a failed open is only
            // logged, so check IsConnected afterwards.
            _connection.StartListening();
        }

        public void StartMonitorThread()
        {
            // Without a successful StartListening first, no thread starts and no message is ever
            // read.
            _connection.StartMonitorThread();
        }

        /// <summary>
        /// Closes the link without raising OnTCPConnectionDown; may be called from a handler
        /// </summary>
        public void StopListen()
        {
            // Cleared here because the connection's stop suppresses the down event that would
            // otherwise clear it in Connection_Down.
            IsConnected = false;
            _connection.StopListen();
        }

        public void BroadCastGetDevicInfo()
        {
            // The Write result is discarded, unlike in SendAlphaCommand, so a closed link goes
            // unnoticed here.
            _connection.Write("$GDI", WriteCommandSource.Internal);
        }

        public bool SendAlphaCommand(string command)
        {
            // False when the link is closed or the write throws.
            return _connection.Write(command, WriteCommandSource.Application);
        }

        public void SetMessagePrinformat(MessagePrintFormat format)
        {
            _printFormat = format;
        }

        void Connection_Up(int status)
        {
            // Set before the request and the event, so OnTCPConnectionUp handlers already see
            // IsConnected true.
            IsConnected = true;
            // Written from the connection's up event, so this request goes out before any
            // OnTCPConnectionUp subscriber runs.
            if (AutoSyncCallRequests)
                _connection.Write("$GCR", WriteCommandSource.Internal);
            Raise(OnTCPConnectionUp, status);
        }

        void Connection_Down(string message)
        {
            IsConnected = false;
            Raise(OnTCPConnectionDown, message);
        }

        void Connection_MessageReceived(string line)
        {
            ApplicationMessage msg;
            try
            {
                // ParseLine throws on a line shorter than the 20-character header or on non-hex
                // header digits; such a line is logged and skipped so it cannot end the reading
                // loop.
                msg = ParseLine(line);
            }
            catch (Exception ex)
            {
                Console.WriteLine("AlphaNet message not read: {0} ({1})", line, ex.Message);
                return;
            }
            // Null means an unknown id or a body its class rejected, and such a message is dropped
            // without a log line.
            if (msg == null)
                return;
            if (VerboseLevel == VerboseLevel.Debug)
            {
                msg.PrintFormat = _printFormat;
                Console.WriteLine("< {0}", msg);
            }

            if (msg is DeviceInfo)
            {
                // DeviceInfo raises no event of its own; it only starts a station-state sync of
                // its source node when AutoGetStationState is set.
                if (AutoGetStationState)
                    _connection.SynchronizeStations(msg.GetSourceNode());
            }
            else if (msg is StationState)
                StationStateReceived((StationState)msg);
            else if (msg is StationBusy)
                Raise(OnStationBusyReceived, (StationBusy)msg);
            else if (msg is StationFree)
                Raise(OnStationFreeReceived, (StationFree)msg);
            else if (msg is StationConnect)
                Raise(OnStationConnect, (StationConnect)msg);
            else if (msg is StationDisconnect)
                Raise(OnStationDisconnect, (StationDisconnect)msg);
            else if (msg is QElementAdded)
            {
                // For a call request both events fire: OnQueueElementAdded first, then
                // OnCallRequest. IsCallRequest is false for a null or Format 100 sending station,
                // so plain mails raise only the first event.
                QElementAdded added = (QElementAdded)msg;
                Raise(OnQueueElementAdded, added);
                if (AutoSyncCallRequests && added.IsCallRequest())
                    Raise(OnCallRequest, added.GetCallRequest());
            }
            else if (msg is QElementRemoved)
                Raise(OnQeueuElementRemoved, (QElementRemoved)msg);
            else if (msg is CustomParameter)
                Raise(OnCustomParameter, (CustomParameter)msg);
            else if (msg is CustomString)
                Raise(OnCustomString, (CustomString)msg);
        }

        /// <summary>
        /// An empty station reference ends a node's list; the last list ends the sync
        /// </summary>
        void StationStateReceived(StationState st)
        {
            int node = st.GetSourceNode();
            // The end marker is neither counted nor raised as OnStationStateReceived.
            if (st.DirectoryNumber.Format == 100)
            {
                int count;
                StationsSynchStatus status;
                // The count is not used here; only the status decides whether the round is over.
                _connection.SynchStStateEolReceived(node, out count, out status);
                // With nodes 1 and 2 pending, node 1's marker gives Synchronizing and node 2's
                // gives Finished, which ends up raising OnAllStationsAdded through the
                // connection's sync event.
                if (status == StationsSynchStatus.Finished)
                    _connection.SynchronizeFinished();
                return;
            }
            // The station is counted only while its node is pending, but the event is raised in
            // every case.
            _connection.SynchStStateReceived(node, st.MessageRef);
            Raise(OnStationStateReceived, st);
        }

        static void Raise(Action handler)
        {
            // The parameterless handler is wrapped so it shares the logging try/catch of Raise<T>.
            if (handler != null)
                Raise<object>(h => handler(), null);
        }

        static void Raise<T>(Action<T> handler, T arg)
        {
            // The event's delegate was copied into the parameter, so a subscriber removed after
            // this check cannot cause a null call.
            if (handler == null)
                return;
            try
            {
                handler(arg);
            }
            catch (Exception ex)
            {
                // Swallowed because an exception reaching the connection's reading loop would end
                // it and report the link down.
                Console.WriteLine("AlphaNet event handler failed: {0}", ex);
            }
        }

        /// <summary>
        /// Reads one line from the exchange: the header SSSSDDDDHHCCRRRRIIII in hex, then the body
        /// that the message class for the id parses. Null for an unknown id or an unread body.
        /// </summary>
        internal static ApplicationMessage ParseLine(string line)
        {
            ApplicationMessage msg;
            // The id is read first so an unknown message returns null before the other header
            // fields are parsed; for example, characters 16 to 19 "000A" give 0x0A, a
            // QElementAdded.
            UInt16 id = Convert.ToUInt16(line.Substring(16, 4), 16);
            // Cast to short to match the short MESSAGEID constants; ids of 0x8000 and above become
            // negative and fall to default.
            switch ((short)id)
            {
                case DeviceInfo.MESSAGEID: msg = new DeviceInfo(); break;
                case StationState.MESSAGEID: msg = new StationState(); break;
                case StationConnect.MESSAGEID: msg = new StationConnect(); break;
                case StationDisconnect.MESSAGEID: msg = new StationDisconnect(); break;
                case StationBusy.MESSAGEID: msg = new StationBusy(); break;
                case StationFree.MESSAGEID: msg = new StationFree(); break;
                case QElementAdded.MESSAGEID: msg = new QElementAdded(); break;
                case QElementRemoved.MESSAGEID: msg = new QElementRemoved(); break;
                case CustomParameter.MESSAGEID: msg = new CustomParameter(); break;
                case CustomString.MESSAGEID: msg = new CustomString(); break;
                default: return null;
            }
            // The header fields in order are source (4 hex characters), destination (4), hop count
            // (2), class (2) and reference (4), followed by the id; the body starts at character
            // 20.
            msg.MessageSource = Convert.ToUInt16(line.Substring(0, 4), 16);
            msg.MessageDestination = Convert.ToUInt16(line.Substring(4, 4), 16);
            msg.HopCount = Convert.ToByte(line.Substring(8, 2), 16);
            msg.MessageClass = Convert.ToByte(line.Substring(10, 2), 16);
            msg.MessageRef = Convert.ToUInt16(line.Substring(12, 4), 16);
            msg.MessageID = id;
            msg.MessageText = line.Substring(20);
            msg.FullACDPMessage = line;
            // A false ParseMessage (no text or wrong id) becomes null, which
            // Connection_MessageReceived drops.
            return msg.ParseMessage() ? msg : null;
        }
    }
}
