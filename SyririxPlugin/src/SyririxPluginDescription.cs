/*
 * Connects the host to an intercom exchange through AlphaNetClient. It discovers the exchange's
 * stations as child devices and keeps one long-lived monitoring connection per exchange. Exchange
 * events become host device states, logged tasks and intercom queue entries. Initialize and
 * InitialiseQueueMonitoring must run first, because every static event handler reports through
 * HostInterface and IntercomInterface. BeginPersistedConnection registers a tracker and the child
 * address maps, then RestoreConnectionTracker opens a client; a tracker that fails or drops moves
 * to EndOfProgrammingList, which a timer retries. Station events update the shared ThisAlphaState,
 * and commands go out as formatted text over the persisted client or a temporary one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using IR.Integriti.Integration.Interface;
using IR.Integriti.Integration.Interface.InterfaceTypes;
using Syririx.AlphaCom.AlphaNet.Client;
using Syririx.AlphaCom.AlphaNet.Messages;
using Syririx.AlphaCom.Data.State;
using System.Linq;
using System.Reflection;
using System.Threading;
using DeviceInfo = IR.Integriti.Integration.Interface.DeviceInfo;




namespace SyririxPlugin
{    

    // This is the main plugin interface class.
    public class SyririxPluginDescription : IAdvancedCallCommandProvider, ICallCommandProvider, ICommandProvider,
        IPersistedConnection, IHasChildDevices, IHasIntercomQueue, 
        IIntercomDoorCommandProvider,IIntercomButtonSimulationCommandProvider, IPluginDescription
    {
        /// <summary>
        /// A new Guid is parsed from the same constant on every read, so the id stays the same
        /// across calls and restarts.
        /// </summary>
        public Guid PluginId { get { return new Guid("{7C2C67CB-15F2-4101-9C99-A7EC20037277}"); } }
        /// <summary>
        /// The name includes the path of the loaded assembly, so two copies loaded from different
        /// folders report different names.
        /// </summary>
        public string PluginName { get { return "Syririx " + Assembly.GetExecutingAssembly().Location; } }

        /// <summary>
        /// One station-state store shared by discovery and by every persisted connection. Whichever
        /// of RefreshChildDevices or RestoreConnectionTracker runs first creates it, and the
        /// handlers read a station's previous state from it.
        /// </summary>
        private static AlphaComState ThisAlphaState = null;

        /// <summary>
        /// Set in Initialize and read by the static event handlers, which run on client threads; a
        /// handler that fires before Initialize would find it null.
        /// </summary>
        private static IHostInterface s_HostInterface;
        public static IHostInterface HostInterface
        {
            get { return s_HostInterface; }
            private set { s_HostInterface = value; }
        }
        /// <summary>
        /// Set by InitialiseQueueMonitoring; ProcessQueueElement and RequestCurrentCallQueue push
        /// queue entries through it.
        /// </summary>
        private static IIntercomInterface s_IntercomInterface;
        public static IIntercomInterface IntercomInterface
        {
            get { return s_IntercomInterface; }
            private set { s_IntercomInterface = value; }
        }

        /// <summary>
        /// Signalled when the discovery client reports that all stations were added, which releases
        /// the wait in RefreshChildDevices.
        /// </summary>
        private AutoResetEvent ChildAr = new AutoResetEvent(false);
        /// <summary>
        /// Signalled when a command client's TCP link comes up. FormatAndSendCommand waits on it,
        /// and every command send on this instance shares it.
        /// </summary>
        private AutoResetEvent ConnectAr = new AutoResetEvent(false);
        public void Initialize(IHostInterface hostInterface)
        {
            HostInterface = hostInterface;
        }

        public DeviceType RetrieveNewDeviceType()
        {
            // Devices created through the host are exchanges; stations are created instead by
            // RefreshChildDevices as children of an exchange.
            return DeviceType.SyririxIDialog;
        }

        public void Unload()
        {

        }

        public Type RetrieveEditorType(DeviceInfo context)
        {
            // Only the exchange has a settings editor; stations and any other type get null.
            if (context.GetDeviceType() == DeviceType.SyririxIDialog)
                return typeof(ctlEditIntercomData);
            
            return null;
        }
        public string SerializePluginObject(object data)
        {
            // Connection settings and command data are the two object kinds serialized here; any
            // other object yields null.
            if (data is IntercomConnectionDetails)
            {
                return IntegrationSerializeHelper.SerializeItem(data as IntercomConnectionDetails);
            }
            else if (data is BaseCommand)
            {
                return IntegrationSerializeHelper.SerializeItem(data as BaseCommand);
            }
            return null;
        }

        public IDeviceConnection CreateDeviceConnection(DeviceInfo cameraInfo)
        {
            // No connection object is returned here; live links are kept by the
            // persisted-connection methods of this class.
            return null;
        }

        public Type RetrieveDeviceConnectionType(DeviceInfo deviceInfo)
        {
            return null;
        }

        public List<DeviceInfo> RefreshChildDevices(DeviceInfo parentInfo)
        {
            // The exchange device's settings supply the address and port for a one-off discovery
            // client.
            IntercomConnectionDetails loginDetails = IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(parentInfo.GetDeviceSettings());

            // The store is created lazily, with the same check that RestoreConnectionTracker
            // makes.
            if (ThisAlphaState == null)
                ThisAlphaState = new AlphaComState(AlphaComStateStorages.IN_MEMORY);
            // This client uses the constructor without a connection type, unlike the login client
            // of a persisted connection, and it is stopped when discovery ends.
            AlphaNetClient client = new AlphaNetClient(loginDetails.IPAddress, loginDetails.Port) { VerboseLevel = VerboseLevel.Debug };
            List<DeviceInfo> results = new List<DeviceInfo>();
            // With AutoGetStationState on, station states arrive through OnStationStateReceived
            // and are stored in ThisAlphaState. Both handlers are attached before listening
            // starts, so no reply arrives unhandled.
            client.AutoGetStationState = true;
            client.OnStationStateReceived += childClient_OnStationStateReceived;
            client.OnAllStationsAdded += client_OnAllStationsAdded;
            client.StartListening();
            client.StartMonitorThread();
            client.BroadCastGetDevicInfo();
            // Waits at most 10 seconds for OnAllStationsAdded. On a timeout the list is built from
            // whatever states have arrived, possibly none, and no error is raised.
            ChildAr.WaitOne(10000);

            var stationList = ThisAlphaState.GetStationListMathcingDisplayText("");
            foreach (var x in stationList)
            {
                // An existing child with the same address is reused, so its id stays the same and
                // so do the maps built from it in BeginPersistedConnection. The address is the
                // GetNodeDirNoString form that the station handlers also look up in Nodes.
                var existingDev = parentInfo.GetChildDevices().FirstOrDefault(i => i.GetDeviceAddress().Equals(x.DirectoryNumber.GetNodeDirNoString()));
                // Stations that match no child become new devices; existing children that are not
                // in the station list are left out of the result.
                if (existingDev == null)
                    existingDev = DeviceInfo.Create();


                existingDev.SetDeviceType(DeviceType.SyririxIDialogStation);
                existingDev.SetDeviceAddress(x.DirectoryNumber.GetNodeDirNoString());
                // Type, address and name are rewritten even on a reused device, so a renamed
                // station takes its new display text.
                existingDev.SetDeviceName(x.DisplayText);
                
                results.Add(existingDev);
            }
            client.StopListen();

            return results;
        }

        void childClient_OnStationStateReceived(StationState status)
        {
            // Stores each discovered state without the change detection and notifications that
            // client_OnStationStateReceived performs for persisted connections.
            ThisAlphaState.UpdateStation(status);
        }

        void client_OnAllStationsAdded()
        {
            // Releases the wait in RefreshChildDevices.
            ChildAr.Set();
        }


        public void InitialiseQueueMonitoring(IIntercomInterface intercomInterface)
        {
            IntercomInterface = intercomInterface;
        }

        /// <summary>
        /// Live trackers keyed by exchange device id. A tracker stays here while its client is
        /// expected to be connected and moves to EndOfProgrammingList when it fails.
        /// </summary>
        static Dictionary<Guid, PersistedConnection> OngoingConnections = new Dictionary<Guid, PersistedConnection>();

        public void RequestCurrentCallQueue(DeviceInfo device)
        {
            PersistedConnection tracker;
            // An exchange with no live tracker, for example one waiting for a retry, gets no
            // refresh at all.
            if (!OngoingConnections.TryGetValue(device.GetId(), out tracker))
                return;

            // Sends the whole cache built up by ProcessQueueElement, one element for each live
            // entry id.
            IntercomInterface.RefreshIntercomQueue(device.GetId(), tracker.CurrentCallQueue.Values.ToList());
        }


        /// <summary>
        /// Trackers whose connection failed or dropped, waiting for CheckEndOfProgram. The list is
        /// guarded by monitor because the timer callback runs on a thread-pool thread.
        /// </summary>
        static List<PersistedConnection> EndOfProgrammingList = new List<PersistedConnection>();
        static object monitor = new object();
        /// <summary>
        /// A due time of -1 creates the timer disabled. AddEndOfProgrammingListEntry arms it to
        /// fire after 10 seconds and then every 60 seconds, and nothing disarms it, so once the
        /// list is empty each tick simply does nothing.
        /// </summary>
        private static Timer endOfPrgramTimer = new Timer(CheckEndOfProgram, null, -1, 60000);
        static void CheckEndOfProgram(object obj)
        {
            List<PersistedConnection> allActive;
            // The list is copied under the lock, so the reconnect attempts, each of which can
            // block for up to 10 seconds, run without holding it.
            lock (monitor)
                allActive = EndOfProgrammingList.ToList();
            foreach (var x in allActive)
            {
                // RestoreConnectionTracker builds a fresh client on the same tracker; if it fails,
                // the entry stays in the list for the next tick.
                if (RestoreConnectionTracker(x))
                {
                    lock (monitor)
                        EndOfProgrammingList.Remove(x);
                    // Putting the tracker back lets ProcessQueueElement, RequestCurrentCallQueue
                    // and later drop handling find it again.
                    OngoingConnections[x.Id] = x;
                    HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Syririx, Reconnected in end of programming. {0}", x.Name), new List<DeviceInfo>(), EventCategory.Connection));
                }
            }  
        }
         

        /// <summary>
        /// Shared by all persisted clients. A connection-up from any client releases the waiting
        /// RestoreConnectionTracker, which then relies on its own client's IsConnected check.
        /// </summary>
        static AutoResetEvent connectedEvent = new AutoResetEvent(false);

        /// <summary>
        /// Maps a child station address to the child's device id, so each station's state is
        /// reported to its own host device.
        /// </summary>
        static Dictionary<string, Guid> Nodes = new Dictionary<string, Guid>();
        /// <summary>
        /// Maps a child station address to its parent exchange's device id, so ProcessQueueElement
        /// can find the owning tracker. Both maps are filled in BeginPersistedConnection, and when
        /// an address repeats the last device wins.
        /// </summary>
        static Dictionary<string, Guid> NodeToConnectionIds = new Dictionary<string, Guid>();


        static void client_OnTCPConnectionUp(int connNo)
        {
            connectedEvent.Set();
        }

        static void client_OnTCPConnectionDown(string alphaTreeNumber)
        {
            HostInterface.LogMessage(LoggingLevel.Normal,"TCP Connection Down: "+alphaTreeNumber);

            HostInterface.DispatchTask(HostInterface.CreateFailureTask("TCP Connection Down: "+alphaTreeNumber, new List<DeviceInfo>(), EventCategory.Connection));
            // The event names no tracker, so every live connection is checked, and each one whose
            // client reports disconnected moves to the retry list. The index counts down and each
            // entry is fetched afresh because AddEndOfProgrammingListEntry removes the entry from
            // OngoingConnections.
            for (int i = OngoingConnections.Values.Count - 1; i >= 0; i--)
            {
                var conn = OngoingConnections.Values.ElementAt(i);
                if (conn != null)
                {
                    if (!conn.Client.IsConnected)
                    {
                        AddEndOfProgrammingListEntry(conn);
                    }
                }
            }
        }

        static void client_OnStationStateReceived(StationState stationState)
        {
            // The previous state is read before UpdateStation runs near the end, so every
            // comparison below is against the last stored report; null means the station has not
            // been seen before.
            StationState currentState = ThisAlphaState.GetStationState(stationState.DirectoryNumber);
            string busyNotification = string.Empty;
            Guid connectionId;
            // exists means the station is a configured child with a host device. Notifications can
            // still be raised for other stations, but device states are reported only for
            // configured ones.
            var exists = Nodes.TryGetValue(stationState.DirectoryNumber.GetNodeDirNoString(), out connectionId);

            if (exists)
            {
                if (currentState != null)
                {
                    // Only a changed input bitmap is walked; FindAndMapChangedRciRcoEntries
                    // reports each differing bit separately.
                    if (stationState.RciBitmap != currentState.RciBitmap) //changed
                    {
                        FindAndMapChangedRciRcoEntries(currentState.RciBitmap, stationState.RciBitmap, "Rci", stationState, connectionId);
                    }

                }
            }

            // The same rule applies to the output bitmap. Both checks need a known previous state,
            // so a station's first report raises no bit changes.
            if (exists && currentState != null)
            {
                if (stationState.RcoBitmap != currentState.RcoBitmap) //changed
                {
                    FindAndMapChangedRciRcoEntries(currentState.RcoBitmap, stationState.RcoBitmap, "Rco", stationState, connectionId);
                }

            }

            // Back online is announced only on a change from not OK to OK. The device state is
            // also pushed on the first report of a configured station, with the text Busy or
            // Available taken from the new state.
            if (stationState.IsStationOK())
            {
                if (currentState != null)
                {
                    if (!currentState.IsStationOK())
                    {
                        busyNotification = string.Format("Station back online: {0} - {1}", stationState.DisplayText,
                            stationState.DirectoryNumber.GetDirNo());


                    }
                }
                if (exists)
                {
                    if (currentState == null || !currentState.IsStationOK())
                    {
                        HostInterface.ReportDeviceState(connectionId, DeviceState.Connected, stationState.IsBusy() ? "Busy" : "Available");


                    }
                }
            }
            else
            {
                // Going offline needs a configured station and is reported either on a change from
                // OK to not OK or on a first report that is already not OK.
                if (exists)
                {
                    if (!stationState.IsStationOK())
                    {
                        if (currentState == null || currentState.IsStationOK())
                        {
                            busyNotification = string.Format("Station off line: {0} - {1}", stationState.DisplayText,
                                stationState.DirectoryNumber.GetDirNo());

                            HostInterface.ReportDeviceState(connectionId, DeviceState.Disconnected, "Program Missing");

                        }
                    }
                }
            }


            // The result is compared with -1 and with the Added code. At most one notification is
            // dispatched per report, and a later assignment to busyNotification replaces an
            // earlier one.
            var result = ThisAlphaState.UpdateStation(stationState);
            if (result == -1)
            {
                HostInterface.LogMessage(
                    LoggingLevel.Normal,
                    "Unknown result from UpdateStation");
            }
            else if (result == (int)AlphaComStationStateUpdateCode.Added)
            {
                if (!Nodes.ContainsKey(stationState.DirectoryNumber.GetNodeDirNoString()))
                {
                    busyNotification = string.Format("Station Came Online after communications established: {0} - {1}",
                        stationState.DisplayText,
                        stationState.DirectoryNumber.GetDirNo());
                }
            }

            // The text is logged and also dispatched as a General task with no devices attached.
            if (!string.IsNullOrWhiteSpace(busyNotification))
            {
                HostInterface.LogMessage(LoggingLevel.Verbose, busyNotification);
                HostInterface.DispatchTask(HostInterface.CreateFailureTask(busyNotification, new List<DeviceInfo>(), EventCategory.General));
            }

        }


        static void client_OnStationConnect(StationConnect stationConnect)
        {
            Guid connectionId;
            // Both stations must already be in ThisAlphaState; if either is unknown, the event is
            // dropped without a log.
            var stationA = ThisAlphaState.GetStationState(stationConnect.StationA);
            var stationB = ThisAlphaState.GetStationState(stationConnect.StationB);
            if (stationA == null || stationB == null)
            {
                return;
            }
            HostInterface.LogMessage(LoggingLevel.Verbose, string.Format("Station Connect Message Received: {0} - {1} {2} - {3}", stationA.DisplayText, stationA.DirectoryNumber.GetDirNo(), stationB.DisplayText, stationB.DirectoryNumber.GetDirNo()));
            HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Station Connect Message Received: {0} - {1} {2} - {3}", stationA.DisplayText, stationA.DirectoryNumber.GetDirNo(), stationB.DisplayText, stationB.DirectoryNumber.GetDirNo()), new List<DeviceInfo>(), EventCategory.General));

            // Each station records its peer; client_OnStationDisconnect clears both links again.
            stationA.RelatedStation = stationConnect.StationB;
            stationB.RelatedStation = stationConnect.StationA;

            // Each side that is a configured child is marked Busy, with the other side named in
            // the text.
            if (Nodes.TryGetValue(stationA.DirectoryNumber.GetNodeDirNoString(), out connectionId))
            {
                HostInterface.ReportDeviceState(connectionId, DeviceState.Busy, string.Format("Connected to: {0} - {1}", stationB.DisplayText, stationB.DirectoryNumber.GetDirNo()));
            }
            if (Nodes.TryGetValue(stationB.DirectoryNumber.GetNodeDirNoString(), out connectionId))
            {
                HostInterface.ReportDeviceState(connectionId, DeviceState.Busy, string.Format("Connected to: {0} - {1}", stationA.DisplayText, stationA.DirectoryNumber.GetDirNo()));
            }
            
            // stationB is passed as the owner. ProcessQueueElement keeps the entry only when one
            // side is the master station, and the unique connection id becomes the element id, so
            // a disconnect carrying the same id removes it.
            ProcessQueueElement(stationB, stationA, stationConnect.GetUniqueConnectionID(), stationConnect.MessageText, QueueType.Current,false);

        }

        static void client_OnStationDisconnect(StationDisconnect stationDisconnect)
        {
            Guid connectionId;
            StationState stationA = ThisAlphaState.GetStationState(stationDisconnect.StationA);
            StationState stationB = ThisAlphaState.GetStationState(stationDisconnect.StationB);
            if (stationA == null || stationB == null)
            {
                return;
            }
            HostInterface.LogMessage(LoggingLevel.Verbose, string.Format("Station Disconnect Message Received: {0} - {1} {2} - {3}", stationA.DisplayText, stationA.DirectoryNumber.GetDirNo(), stationB.DisplayText, stationB.DirectoryNumber.GetDirNo()));
            HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Station Disconnect Message Received: {0} - {1} {2} - {3}", stationA.DisplayText, stationA.DirectoryNumber.GetDirNo(), stationB.DisplayText, stationB.DirectoryNumber.GetDirNo()), new List<DeviceInfo>(), EventCategory.General));

            stationA.RelatedStation = null;
            stationB.RelatedStation = null;

            if (Nodes.TryGetValue(stationA.DirectoryNumber.GetNodeDirNoString(), out connectionId))
            {
                // Both sides return to Connected with empty text rather than Available.
                HostInterface.ReportDeviceState(connectionId, DeviceState.Connected, string.Empty);
            }
            if (Nodes.TryGetValue(stationB.DirectoryNumber.GetNodeDirNoString(), out connectionId))
            {
                HostInterface.ReportDeviceState(connectionId, DeviceState.Connected, string.Empty);
            }
            
            // With removeEntry true, the element with this unique id is sent to the host marked
            // for removal and is dropped from the tracker's cache.
            ProcessQueueElement(stationB, stationA, stationDisconnect.GetUniqueConnectionID(), stationDisconnect.MessageText, QueueType.Normal,true);
        }

        static void client_OnStationFreeReceived(StationFree stationFree)
        {
            // An unknown station is ignored; otherwise its busy flag is updated in the store
            // before the host is told.
            var station = ThisAlphaState.GetStationState(stationFree.Station);
            if (station == null)
                return;

            station.SetBusyState(false);

            HostInterface.LogMessage(LoggingLevel.Verbose, string.Format("Station Free: {0} - {1}",
                           station.DisplayText,
                           station.DirectoryNumber.GetDirNo()));


            HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Station Free: {0} - {1}",
                         station.DisplayText,
                         station.DirectoryNumber.GetDirNo()), new List<DeviceInfo>(), EventCategory.General));


            Guid connectionId;
            if (Nodes.TryGetValue(station.DirectoryNumber.GetNodeDirNoString(), out connectionId))
            {
                HostInterface.ReportDeviceState(connectionId, DeviceState.Connected, "Available");
            }
        }

        static void client_OnStationBusyReceived(StationBusy stationBusy)
        {
            // Works the same way as client_OnStationFreeReceived, but sets the busy flag and
            // reports the device as Busy.
            var station = ThisAlphaState.GetStationState(stationBusy.Station);
            if (station == null)
                return;

            station.SetBusyState(true);

            HostInterface.LogMessage(LoggingLevel.Verbose, string.Format("Station Busy: {0} - {1}",
                           station.DisplayText,
                           station.DirectoryNumber.GetDirNo()));
            HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Station Busy: {0} - {1}",
               station.DisplayText,
               station.DirectoryNumber.GetDirNo()), new List<DeviceInfo>(), EventCategory.General));

            Guid connectionId;
            if (Nodes.TryGetValue(station.DirectoryNumber.GetNodeDirNoString(), out connectionId))
            {
                HostInterface.ReportDeviceState(connectionId, DeviceState.Busy, "Busy");
            }
        }

        static void client_OnCallRequest(CallRequest callRequest)
        {
            var receivingStation = ThisAlphaState.GetStationState(callRequest.ReceivingStation);
            var sendingStation = ThisAlphaState.GetStationState(callRequest.SendingStation);
            // Neither station is checked for null here. ProcessQueueElement returns on a null
            // owner and treats a null second station as an entry that has no other side; the
            // receiver is passed first as owner.
            ProcessQueueElement(receivingStation, sendingStation, callRequest.UniqueCallRequestID, callRequest.MailText, QueueType.CallRequest,false);
        }

        static void client_OnQueueElementAdded(QElementAdded queueAddedMessage)
        {
            var sendingStation = ThisAlphaState.GetStationState(queueAddedMessage.SendingStation);
            var receivingStation = ThisAlphaState.GetStationState(queueAddedMessage.ReceivingStation);


            // A call request between two known stations only updates device states: the sender's
            // device shows Calling and the receiver's shows Ringing. The method then returns
            // before any queue entry is made.
            if (queueAddedMessage.IsCallRequest())
            {
                if(sendingStation!=null && receivingStation!=null)
                {
                    HostInterface.LogMessage(LoggingLevel.Verbose,
                                   string.Format("Queue Added: Calling Station: {0} - {1}  Receiving Station: {2} - {3}",
                                   sendingStation.DisplayText, sendingStation.DirectoryNumber.GetDirNo(),
                                   receivingStation.DisplayText, receivingStation.DirectoryNumber.GetDirNo()));
                    HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Queue Added: Calling Station: {0} - {1}  Receiving Station: {2} - {3}", sendingStation.DisplayText, sendingStation.DirectoryNumber.GetDirNo(), receivingStation.DisplayText, receivingStation.DirectoryNumber.GetDirNo()), new List<DeviceInfo>(), EventCategory.General));


                    Guid connId;
                    if (Nodes.TryGetValue(sendingStation.DirectoryNumber.GetNodeDirNoString(), out connId))
                    {
                        HostInterface.ReportDeviceState(connId, DeviceState.Calling, string.Format("Station: {0} - {1} is calling you", receivingStation.DisplayText, receivingStation.DirectoryNumber.GetDirNo()));      
                    }
                    if (Nodes.TryGetValue(receivingStation.DirectoryNumber.GetNodeDirNoString(), out connId))
                    {
                        HostInterface.ReportDeviceState(connId, DeviceState.Ringing, string.Format("Your Call with: {0} - {1} will be released soon", sendingStation.DisplayText, sendingStation.DirectoryNumber.GetDirNo()));
                    }
                    return;
                }
            }

            // Other messages are logged with whichever stations are known. A message with an
            // unknown receiver is not logged, but it still goes to ProcessQueueElement, which
            // drops it.
            if (sendingStation != null && receivingStation != null)
            {
                HostInterface.LogMessage(LoggingLevel.Verbose,
                             string.Format("Queue Added: Receiving Station: {0} - {1} Sending Station: {2} - {3} MessageText: {4}",
                             receivingStation.DisplayText, receivingStation.DirectoryNumber.GetDirNo(),
                             sendingStation.DisplayText, sendingStation.DirectoryNumber.GetDirNo(), queueAddedMessage.MailText));

                HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Queue Added: Receiving Station: {0} - {1} Sending Station: {2} - {3} MessageText: {4}",
                             receivingStation.DisplayText, receivingStation.DirectoryNumber.GetDirNo(),
                             sendingStation.DisplayText, sendingStation.DirectoryNumber.GetDirNo(), queueAddedMessage.MailText), new List<DeviceInfo>(), EventCategory.General));
            }
            else if (receivingStation != null)
            {
                HostInterface.LogMessage(LoggingLevel.Verbose,
                          string.Format("Queue Added: Receiving Station: {0} - {1} MessageText: {2}",
                          receivingStation.DisplayText, receivingStation.DirectoryNumber.GetDirNo(),
                          queueAddedMessage.MailText));

                HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Queue Added: Receiving Station: {0} - {1} MessageText: {2}",
                          receivingStation.DisplayText, receivingStation.DirectoryNumber.GetDirNo(),
                          queueAddedMessage.MailText), new List<DeviceInfo>(), EventCategory.General));
            }
            
            // The receiver owns the entry, and the mail id becomes its element id.
            ProcessQueueElement(receivingStation, sendingStation, queueAddedMessage.UniqueMailID, queueAddedMessage.MailText, QueueType.Normal,false);
        }

        static void client_OnQeueuElementRemoved(QElementRemoved queueRemovedMessage)
        {
            // Only the receiver is looked up; an unknown receiver ends the method.
            var receivingStation = ThisAlphaState.GetStationState(queueRemovedMessage.ReceivingStation);
            if (receivingStation == null)
                return;

            Guid connId;
            // The receiver's device returns to Available or Program Missing according to the
            // stored state, not the message.
            if (Nodes.TryGetValue(receivingStation.DirectoryNumber.GetNodeDirNoString(), out connId))
            {
                if (receivingStation.IsStationOK())
                {
                    HostInterface.ReportDeviceState(connId, DeviceState.Connected, "Available");
                }
                else
                {
                    HostInterface.ReportDeviceState(connId, DeviceState.Disconnected, "Program Missing");
                }
            }

            // With no second station the master-station check is skipped, so the removal always
            // reaches the owner's tracker whenever that tracker is live.
            ProcessQueueElement(receivingStation, null, queueRemovedMessage.UniqueMailID, "", QueueType.Normal,true);
        }
        static void client_OnCustomParameter(CustomParameter customParameter)
        {
            // Custom parameters and custom strings are only logged and dispatched; they change no
            // state.
            HostInterface.LogMessage(LoggingLevel.Verbose, string.Format("Custom Parameter Message: {0} - Sending Station{1} - Receiving Station. Params: {2} {3} {4} {5} {6}", customParameter.DirectoryNumberA.GetNodeDirNoString(), customParameter.DirectoryNumberB.GetNodeDirNoString(), customParameter.Parameter1, customParameter.Parameter2, customParameter.Parameter3, customParameter.Parameter4, customParameter.Parameter5));
            HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Custom Parameter Message: {0} - Sending Station{1} - Receiving Station. Params: {2} {3} {4} {5} {6}", customParameter.DirectoryNumberA.GetNodeDirNoString(), customParameter.DirectoryNumberB.GetNodeDirNoString(), customParameter.Parameter1, customParameter.Parameter2, customParameter.Parameter3, customParameter.Parameter4, customParameter.Parameter5), new List<DeviceInfo>(), EventCategory.General));
        }

        static void client_OnCustomString(CustomString customString)
        {
            HostInterface.LogMessage(LoggingLevel.Verbose, "Received CustomString: " + customString.CustomAlphaNetString);
            HostInterface.DispatchTask(HostInterface.CreateFailureTask("Received CustomString: " + customString.CustomAlphaNetString, new List<DeviceInfo>(), EventCategory.General));
        }

        static void FindAndMapChangedRciRcoEntries(ushort oldBitmap, ushort newBitmap, string bitmapName, StationState stationState, Guid deviceId)
        {
            // Walks all 16 bits of the two ushort bitmaps. Example: old 0x0005 and new 0x0004
            // differ only in bit 0, so one message is built with bit number 1 and new value 0, and
            // bits 1 to 15 are skipped.
            for (int i = 0; i < 16; i++)
            {
                bool oldValue = (oldBitmap & (1 << i)) != 0;
                bool newValue = (newBitmap & (1 << i)) != 0;
                if (oldValue == newValue)
                    continue;

                // The format text comes from the string table. Its arguments are the bitmap name,
                // the one-based bit number, the station name, the directory number and the new bit
                // as 0 or 1.
                string message = string.Format(Support.StringTable.ReadString(2638), bitmapName, i + 1,
                    stationState.DisplayText, stationState.DirectoryNumber.GetDirNo(), Convert.ToInt16(newValue));
                HostInterface.LogMessage(LoggingLevel.Verbose, message);

                // Each task is attached to a device that carries only the child's id, which ties
                // the event to that station's device.
                var device = DeviceInfo.Create();
                device.SetId(deviceId);
                HostInterface.DispatchTask(HostInterface.CreateFailureTask(message, new List<DeviceInfo> { device }, EventCategory.General));
            }
        }



        /// <summary>
        /// The first station must be a child of a persisted connection, found through
        /// NodeToConnectionIds. Callers pass the station that owns the queue entry first, which is
        /// not always the one that sent it. An entry with a second station is kept only when one of
        /// the two is the connection's MasterStationDirectoryNumber; other entries are dropped.
        /// </summary>
        static void ProcessQueueElement(StationState sendingStation, StationState receivingStation, int connectionId,
            string text, QueueType queueType, bool removeEntry)
        {
            Guid id;
            // The owner's address must map to an exchange through NodeToConnectionIds; a station
            // that is not a configured child is ignored.
            if (sendingStation == null || !NodeToConnectionIds.TryGetValue(sendingStation.DirectoryNumber.GetNodeDirNoString(), out id))
            {
                return;
            }

            PersistedConnection conn;
            // The exchange must also be live; entries for an exchange on the retry list are
            // dropped, not queued.
            if (!OngoingConnections.TryGetValue(id, out conn))
            {
                return;
            }

            // Holds the address of whichever side is not the master station; when there is no
            // second station it keeps its initial value.
            string otherStationNodeString = "";

            if (receivingStation != null)
            {
                // Directory numbers are compared by GetDirNo, without node, against the configured
                // master number. When the owner is the master the other side is the receiver, and
                // the reverse case picks the owner.
                if (sendingStation.DirectoryNumber.GetDirNo().Equals(conn.LoginDetails.MasterStationDirectoryNumber))
                {
                    otherStationNodeString = receivingStation.DirectoryNumber.GetNodeDirNoString();
                }
                else if (receivingStation.DirectoryNumber.GetDirNo().Equals(conn.LoginDetails.MasterStationDirectoryNumber))
                {
                    otherStationNodeString = sendingStation.DirectoryNumber.GetNodeDirNoString();
                }
                else
                {
                    return; //Platform/general queue entry. Does not effect only this station.

                }
            }
            

            Guid destinationConnectionId;
            // The other side's own device id becomes the element's connection id when that side is
            // a configured child; otherwise Guid.Empty is used.
            if (!Nodes.TryGetValue(otherStationNodeString, out destinationConnectionId))
                destinationConnectionId = Guid.Empty;


            // The element records type, id, text, owning exchange id and removal flag. Source and
            // destination are filled only for stations that are present.
            var queueItem = DeviceIntercomQueueElement.Create();
            queueItem.SetQueueType(queueType);
            queueItem.SetElementId(connectionId);
            queueItem.SetTitle(text);
            queueItem.SetDeviceId(id);
            queueItem.SetConnectionId(destinationConnectionId);
            queueItem.SetRemoveEntry(removeEntry);

            if (receivingStation != null)
            {
                queueItem.SetDestinationAddress(receivingStation.DirectoryNumber.GetNodeDirNoString());
                queueItem.SetDestinationName(receivingStation.DisplayText);
            }
            if (sendingStation != null)
            {
                queueItem.SetSourceAddress(sendingStation.DirectoryNumber.GetNodeDirNoString());
                queueItem.SetSourceName(sendingStation.DisplayText);
            }

            // The host receives just this one element as a change, while the cache is updated so
            // that RequestCurrentCallQueue can send the full list later.
            IntercomInterface.RefreshIntercomQueue(id, new List<IntercomQueueElement> { queueItem });
            if (removeEntry)
            {
                // Removal and update are both keyed by element id, so a repeated add replaces the
                // earlier entry and removing an unknown id does nothing.
                conn.CurrentCallQueue.Remove(connectionId);
            }
            else
            {
                conn.CurrentCallQueue[connectionId] = queueItem;
            }
        }



        public void BeginPersistedConnection(DeviceInfo device)
        {
            // Stations have no connection of their own; only exchanges are persisted.
            if (device.GetDeviceType() != DeviceType.SyririxIDialog)
                return;
            IntercomConnectionDetails loginDetails = IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(device.GetDeviceSettings());

            //Prevent duplicate connections
            if (OngoingConnections.ContainsKey(device.GetId()))
                return;

            // The monitor flags are copied from the settings once, so a change to them takes
            // effect only after the connection is stopped and begun again.
            PersistedConnection connectionTracker = new PersistedConnection();
            connectionTracker.LoginDetails = loginDetails;
            connectionTracker.Id = device.GetId();
            connectionTracker.Name = device.GetDeviceName();
            connectionTracker.MonitorCalls = loginDetails.MonitorCalls;
            connectionTracker.MonitorIntercomState = loginDetails.MonitorIntercomState;
            connectionTracker.MonitorMessages = loginDetails.MonitorMessages;
            connectionTracker.MonitorCustomEvents = loginDetails.MonitorCustomEvents;
            connectionTracker.DeviceInfo = device;
            // The tracker is registered before connecting because AddEndOfProgrammingListEntry
            // ignores trackers that are not in OngoingConnections. Registering it later would
            // leave a failed first attempt without retries.
            OngoingConnections[connectionTracker.Id] = connectionTracker;
            foreach (var x in device.GetChildDevices())
            {

                // Each child address is mapped to the child's id and to this exchange's id, which
                // the static handlers need in order to route events.
                Nodes[x.GetDeviceAddress()] = x.GetId();

                NodeToConnectionIds[x.GetDeviceAddress()] = device.GetId();
            }


            // A failed first attempt moves the tracker to the retry list and arms the retry timer.
            if (!RestoreConnectionTracker(connectionTracker))
                AddEndOfProgrammingListEntry(connectionTracker);

        }
        static bool RestoreConnectionTracker(PersistedConnection connectionTracker)
        {
            bool result = false;
            try
            {
                if (ThisAlphaState == null)
                    ThisAlphaState = new AlphaComState(AlphaComStateStorages.IN_MEMORY);
                // A new login-type client is built on every attempt and replaces the tracker's
                // Client, so each retry works with a fresh client.
                var client = new AlphaNetClient(connectionTracker.LoginDetails.IPAddress, connectionTracker.LoginDetails.Port, AlphaComConnectionType.Login) { VerboseLevel = VerboseLevel.Debug };
                connectionTracker.Client = client;



                // The connection up and down handlers are always attached. The others depend on
                // the tracker's monitor flags, so a feature that is switched off leaves its events
                // unhandled.
                client.OnTCPConnectionUp += client_OnTCPConnectionUp;
                client.OnTCPConnectionDown += client_OnTCPConnectionDown;

                
                if (connectionTracker.MonitorIntercomState)
                {
                    client.AutoGetStationState = true;
                    client.OnStationStateReceived += client_OnStationStateReceived;
                }

                if (connectionTracker.MonitorCalls)
                {
                    // Calls and messages both switch on AutoSyncCallRequests, and each flag adds
                    // only its own handlers.
                    client.AutoSyncCallRequests = true;
                    client.OnStationFreeReceived += client_OnStationFreeReceived;
                    client.OnStationBusyReceived += client_OnStationBusyReceived;
                    client.OnStationConnect += client_OnStationConnect;
                    client.OnStationDisconnect += client_OnStationDisconnect;
                }
                if (connectionTracker.MonitorMessages)
                {
                    client.AutoSyncCallRequests = true;
                    client.OnQueueElementAdded += client_OnQueueElementAdded;
                    client.OnQeueuElementRemoved += client_OnQeueuElementRemoved;
                    client.OnCallRequest += client_OnCallRequest;
                }
                if (connectionTracker.MonitorCustomEvents)
                {
                    client.OnCustomParameter += client_OnCustomParameter;
                    client.OnCustomString += client_OnCustomString;
                }

                client.SetMessagePrinformat(MessagePrintFormat.Terminal);
                client.StartListening();
                client.StartMonitorThread();


                // Waits at most 10 seconds for any client's connection-up signal. IsConnected then
                // decides success, and a timeout without a connection raises the exception handled
                // below.
                connectedEvent.WaitOne(10000);


                if (!client.IsConnected)
                    throw new Exception("Failed to connect.");

                HostInterface.DispatchTask(HostInterface.CreateFailureTask("Syririx, connection started: ", new List<DeviceInfo>(), EventCategory.Connection));

                // Success is reported against the exchange's device id; the station devices get
                // their states from the station handlers.
                HostInterface.ReportDeviceState(connectionTracker.Id, DeviceState.Connected, "");
                result = true;
            }
            catch (Exception ex)
            {
                // Any failure, the timeout included, is logged and shown on the exchange device
                // with the exception text, and the method returns false instead of throwing.
                HostInterface.LogMessage(LoggingLevel.Normal, string.Format("Syririx plugin : Exception {0}", ex.Message));
                HostInterface.ReportDeviceState(connectionTracker.Id, DeviceState.Disconnected, ex.Message);
                // The client that failed is stopped, so the next retry does not leave it behind.
                if (connectionTracker.Client != null)
                    RemoveConnectionTracker(connectionTracker);
            }

            return result;
        }



        public void StopPersistedConnection(Guid deviceId)
        {
            PersistedConnection conn;
            // A device that is not live may still be waiting for a retry, so it is removed from
            // the retry list by id, which stops further attempts.
            if (!OngoingConnections.TryGetValue(deviceId, out conn))
            {
                lock (monitor)
                    EndOfProgrammingList.RemoveAll(i => i.Id.Equals(deviceId));
                return;
            }
            // The tracker leaves OngoingConnections before its client is stopped, so
            // client_OnTCPConnectionDown no longer finds it, even if stopping raises a
            // connection-down event.
            OngoingConnections.Remove(deviceId);

            RemoveConnectionTracker(conn);

            HostInterface.DispatchTask(HostInterface.CreateFailureTask("Syririx, Stop Persisted Connection", new List<DeviceInfo>(), EventCategory.Connection));
            HostInterface.ReportDeviceState(conn.Id, DeviceState.Disconnected, "");
            // Any retry entry with the same id is removed as well.
            lock(monitor)
                EndOfProgrammingList.RemoveAll(i => i.Id.Equals(deviceId));

        }

        static void RemoveConnectionTracker(PersistedConnection connectionTracker)
        {

            // Only the tracker's current client is stopped; the next RestoreConnectionTracker
            // builds a new one.
            connectionTracker.Client.StopListen();
        }

        

        static void AddEndOfProgrammingListEntry(PersistedConnection connectionTracker)
        {
            // A tracker that is not in OngoingConnections is ignored, so repeated drop events for
            // the same tracker move it only once.
            if (!OngoingConnections.ContainsKey(connectionTracker.Id))
                return;

            RemoveConnectionTracker(connectionTracker);
            HostInterface.ReportDeviceState(connectionTracker.Id, DeviceState.Disconnected, "");

            HostInterface.DispatchTask(HostInterface.CreateFailureTask(string.Format("Syririx, connection could not be started. End of programming, Name: {0}", connectionTracker.Name), new List<DeviceInfo>(), EventCategory.Failure));

            OngoingConnections.Remove(connectionTracker.Id);

            // Contains uses the Equals override below, so a second tracker with the same IP
            // address is not added.
            lock (monitor)
            {
                if (!EndOfProgrammingList.Contains(connectionTracker))
                    EndOfProgrammingList.Add(connectionTracker);
            }

            // The timer is re-armed on every failure: the first retry comes after 10 seconds, then
            // every 60 seconds.
            endOfPrgramTimer.Change(10000, 60000);
        }

        /// <summary>
        /// Per-exchange state: settings, device, current client, monitor flags and the cached
        /// queue.
        /// </summary>
        class PersistedConnection
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public IntercomConnectionDetails LoginDetails { get; set; }

            public DeviceInfo DeviceInfo { get; set; }
            public AlphaNetClient Client { get; set; }
            public bool MonitorCalls { get; set; }
            public bool MonitorIntercomState { get; set; }
            public bool MonitorMessages { get; set; }
            public bool MonitorCustomEvents { get; set; }

            /// <summary>
            /// Queue elements keyed by the unique mail or connection id from the exchange messages,
            /// maintained by ProcessQueueElement.
            /// </summary>
            public Dictionary<int, IntercomQueueElement> CurrentCallQueue { get; set; }

            public PersistedConnection()
            { 
                CurrentCallQueue = new Dictionary<int, IntercomQueueElement>();
            }
            /// <summary>
            /// Equality and hash use only the IP address, so trackers for the same address are
            /// equal in list lookups even when their ids differ. LoginDetails must be set before
            /// either method is called.
            /// </summary>
            public override bool Equals(object obj)
            {
                var tracker = obj as PersistedConnection;
                if (tracker == null)
                    return false;
                return tracker.LoginDetails.IPAddress.Equals(LoginDetails.IPAddress);
            }

            public override int GetHashCode()
            {
                return LoginDetails.IPAddress.GetHashCode();
            }

        }

        public Type RetrieveCommandEditorType(long commandId)
        {
            // No command has a custom editor.
            return null;
        }

        public List<PluginCommand> GetCommands(DeviceInfo device)
        {
            // Ids 1, 2 and 4 to 8 are offered on stations and 3, 9 and 10 on exchanges;
            // InvokeCommand switches on the same ids.
            var result = new List<PluginCommand>();
            if (device.GetDeviceType() == DeviceType.SyririxIDialogStation)
            {
                result.Add(new PluginCommand { CommandId = 1, CommandText = "Call To Station" });
                result.Add(new PluginCommand { CommandId = 2, CommandText = "Call From Station" });
                result.Add(new PluginCommand { CommandId = 4, CommandText = "Set Alarm Station Output" });
                result.Add(new PluginCommand { CommandId = 5, CommandText = "Set IP Station Output" });
                result.Add(new PluginCommand { CommandId = 6, CommandText = "Simulate M-Key Press" });
                result.Add(new PluginCommand { CommandId = 7, CommandText = "Dial" });
                result.Add(new PluginCommand { CommandId = 8, CommandText = "Custom Dial" });

            }
            else if (device.GetDeviceType() == DeviceType.SyririxIDialog)
            {
                result.Add(new PluginCommand { CommandId = 3, CommandText = "Initialize Call" });
                result.Add(new PluginCommand { CommandId = 9, CommandText = "Send Custom Parameter" });
                result.Add(new PluginCommand { CommandId = 10, CommandText = "Send Custom String" });
            }

            return result;
        }

        public object GetCommand(long commandId, string serializedCommandData)
        {
            // The stored data is deserialized once and kept if it has the type the id expects;
            // otherwise a fresh default object is returned for editing.
            BaseCommand cmd = IntegrationSerializeHelper.DeserializeItem<BaseCommand>(serializedCommandData);
            if (commandId == 1)
            {
                return cmd as SyririxCallToStationCommandData ?? new SyririxCallToStationCommandData();
            }
            else if (commandId == 2)
            {
                return cmd as SyririxCallFromStationCommandData ?? new SyririxCallFromStationCommandData();
            }
            else if (commandId == 3)
            {
                return cmd as SyririxInitializeCallCommandData ?? new SyririxInitializeCallCommandData();
            }
            else if (commandId == 4)
            {
                return cmd as SyririxSetIPStationOutputCommandData ?? new SyririxSetIPStationOutputCommandData();
            }
            else if (commandId == 6)
            {
                return cmd as SyririxSimulateMKeyPressCommandData ?? new SyririxSimulateMKeyPressCommandData();
            }
            else if (commandId == 7 || commandId == 8)
            {
                // Dial and Custom Dial share one data type and differ only in the command code
                // that InvokeCommand sends.
                return cmd as SyririxDialCommandData ?? new SyririxDialCommandData();
            }
            else if (commandId == 9)
            {
                return cmd as SyririxSendCustomParameterCommandData ?? new SyririxSendCustomParameterCommandData();
            }
            else if (commandId == 10)
            {
                return cmd as SyririxSendCustomStringCommandData ?? new SyririxSendCustomStringCommandData();
            }
            // Id 5 and unknown ids give null; InvokeCommand's case 5 reads no command data.
            return null;
        }

        public bool InvokeCommand(DeviceInfo deviceInfo, long commandId, string serializedCommandData)
        {
            // Commands on a station go out over its parent exchange's connection, while the
            // station's own address is placed in the command text.
            DeviceInfo exchangeDevice = deviceInfo.GetDeviceType() == DeviceType.SyririxIDialogStation ? deviceInfo.GetParent() : deviceInfo;


            // The data is deserialized without a type check. Each case casts it and returns false
            // when it is absent or of another type, before anything is sent.
            BaseCommand command = IntegrationSerializeHelper.DeserializeItem<BaseCommand>(serializedCommandData);
            switch (commandId)
            {
                case 1:
                    var c1 = command as SyririxCallToStationCommandData;
                    if (c1 == null)
                        return false;

                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            // Fields are joined without separators; for example StationFrom 101
                            // and device address 205 give CB101205.
                            client.SendAlphaCommand(string.Format("CB{0}{1}", c1.StationFrom,
                                deviceInfo.GetDeviceAddress()));
                        });


                    break;
                case 2:
                    var c2 = command as SyririxCallFromStationCommandData;
                    if (c2 == null)
                        return false;

                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            client.SendAlphaCommand(string.Format("CC{0}{1}", deviceInfo.GetDeviceAddress(),
                                c2.StationTo));
                        });

                    break;
                case 3:
                    var c3 = command as SyririxInitializeCallCommandData;
                    if (c3 == null)
                        return false;

                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            // This command uses only its own data fields; the device address is
                            // not part of the text.
                            client.SendAlphaCommand(string.Format("FP{0}-PRG-G{1};#", c3.StationFrom, c3.StationTo));
                        });


                    break;
                case 4:
                    var c4 = command as SyririxSetIPStationOutputCommandData;
                    if (c4 == null)
                        return false;

                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            // The output number and state follow the station address directly.
                            client.SendAlphaCommand(string.Format("FM{0}ZM{1}{2}", deviceInfo.GetDeviceAddress(), c4.OutputNumber, c4.State));
                        });


                    break;
                case 5:
                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            client.SendAlphaCommand(string.Format("CD{0}", deviceInfo.GetDeviceAddress()));
                        });


                    break;                    
                case 6:
                    var c6 = command as SyririxSimulateMKeyPressCommandData;
                    if (c6 == null)
                        return false;

                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            client.SendAlphaCommand(string.Format("FJ{0}{1}", c6.Press ? "1" : "0", deviceInfo.GetDeviceAddress()));
                        });
                    
                    
                    break;
                case 7:
                    var c7 = command as SyririxDialCommandData;
                    if (c7 == null)
                        return false;

                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            client.SendAlphaCommand(string.Format("FK{0}{1}", deviceInfo.GetDeviceAddress(), c7.Digits));
                        });

                    break;
                case 8:
                    var c8 = command as SyririxDialCommandData;
                    if (c8 == null)
                        return false;
                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            client.SendAlphaCommand(string.Format("FL{0}{1}", deviceInfo.GetDeviceAddress(), c8.Digits));
                        });

                    break;
                case 9:
                    var c9 = command as SyririxSendCustomParameterCommandData;
                    if (c9 == null)
                        return false;

                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            client.SendAlphaCommand(string.Format("CS{0}{1}{2}{3}{4}{5}{6}", c9.Node, c9.DirNo1, c9.Par1, c9.Par2, c9.Par3, c9.Par4, c9.Par5));
                        });

                    break;
                case 10:
                    var c10 = command as SyririxSendCustomStringCommandData;
                    if (c10 == null)
                        return false;
                    // The length is the custom string's length plus 3, cast to byte and written as
                    // hex without padding. A 5-character string gives 8 and a 13-character one
                    // gives 10; totals above 255 wrap.
                    var length = (byte )(c10.CustomString.Length + 3);
                    FormatAndSendCommand(exchangeDevice,
                        (client) =>
                        {
                            // The master station number is read from the exchange settings at send
                            // time, not from the command data.
                            client.SendAlphaCommand(string.Format("CV{0}{1}{2}{3}", length.ToString("X"), c10.Node, IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(exchangeDevice.GetDeviceSettings()).MasterStationDirectoryNumber, c10.CustomString));
                        });

                    break;                    
                default:
                    return false;

            }

            // true means the text was handed to a client; a failed connection throws out of
            // FormatAndSendCommand rather than returning false.
            return true;
        }

        void FormatAndSendCommand(DeviceInfo device, Action<AlphaNetClient> sendCommand)
        {
            // The settings are read even when a persisted client exists; they are used only to
            // build a temporary client.
            var loginDetails = IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(device.GetDeviceSettings());
            AlphaNetClient client;
            PersistedConnection connectionTracker;
            // A live tracker's client is reused; otherwise a temporary client is built for this
            // one command.
            if (OngoingConnections.TryGetValue(device.GetId(), out connectionTracker))
            {
                client = connectionTracker.Client;
            }
            else
            {
                client = new AlphaNetClient(loginDetails.IPAddress, loginDetails.Port) { VerboseLevel = VerboseLevel.Debug };
            }

            if (!client.IsConnected)
            {
                // The handler is removed before it is added, so repeated sends on the same
                // persisted client keep one subscription. The wait below then lasts at most 10
                // seconds.
                client.OnTCPConnectionUp -= commandClient_OnTCPConnectionUp;
                client.OnTCPConnectionUp += commandClient_OnTCPConnectionUp;
                client.StartListening();
                client.StartMonitorThread();
                
                ConnectAr.WaitOne(10000);
            }

            try
            {
                // If the client is still not connected after the wait, this throws and the caller
                // sees the exception.
                if (!client.IsConnected)
                    throw new Exception("Failed to connect.");

                sendCommand(client);
            }
            finally
            {
                // Only a temporary client is stopped here, also when it failed; a persisted one
                // stays listening.
                if (connectionTracker == null)
                    client.StopListen();
            }
        }
        void commandClient_OnTCPConnectionUp(int connNo)
        {
            ConnectAr.Set();
        }





        public bool InitialiseCall(DeviceInfo device)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation)
                return false;
            // Starting and answering send the same text: a call from the configured master station
            // to this station. The call id is not used.
            var loginDetails = IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(device.GetParent().GetDeviceSettings());

            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("CB{0}{1}", loginDetails.MasterStationDirectoryNumber,
                        device.GetDeviceAddress()));
                });

            return true;
        }

        public bool AnswerCall(DeviceInfo device, object callId)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation)
                return false;

            var loginDetails = IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(device.GetParent().GetDeviceSettings());

            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("CB{0}{1}", loginDetails.MasterStationDirectoryNumber,
                        device.GetDeviceAddress()));
                });

            return true;
        }

        public bool EndCall(DeviceInfo device, object callId)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation)
                return false;

            // Ending and holding address only the device's own address; callId is ignored.
            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("CD{0}", device.GetDeviceAddress()));
                });

            return true;
        }

        public bool HoldCall(DeviceInfo device, object callId)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation && 
                device.GetDeviceType() != DeviceType.SyririxIDialog)
                return false;
            // An exchange is also accepted here and is sent its own address, while a station goes
            // through its parent.
            DeviceInfo exchangeDevice = device.GetDeviceType() == DeviceType.SyririxIDialogStation ? device.GetParent() : device;

            FormatAndSendCommand(exchangeDevice,
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("CF{0}", device.GetDeviceAddress()));
                });

            return true;
        }


        public bool ForwardCall(DeviceInfo device, string forwardTo, object callId)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation)
                return false;

            // Forwarding is three separate sends, each with its own connection when no persisted
            // client exists. The first sets the forward target; the next two press and release as
            // in Simulate M-Key Press.
            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("FG{0}{1}", device.GetDeviceAddress(), forwardTo));
                });


            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("FJ{0}{1}", "1", device.GetDeviceAddress()));
                });

            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("FJ{0}{1}", "0", device.GetDeviceAddress()));
                });

            return true;
        }

        public bool MonitorIntercomPoint(DeviceInfo device)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation)
                return false;
            var loginDetails = IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(device.GetParent().GetDeviceSettings());


            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    // The text carries the master station, the configured silent-monitor event
                    // number and the station address, followed by a fixed 0. The press and release
                    // after it match those in ForwardCall.
                    client.SendAlphaCommand(String.Format("FH{0}{1}{2}0", loginDetails.MasterStationDirectoryNumber, loginDetails.SilentMonitorCustomEventNumber, device.GetDeviceAddress()));
                });

            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("FJ{0}{1}", "1", device.GetDeviceAddress()));
                });

            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("FJ{0}{1}", "0", device.GetDeviceAddress()));
                });

            return true;
        }

        public bool UnlockAssociatedDoor(DeviceInfo device)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation)
                return false;

            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    // Unlock and lock differ only in their command code.
                    client.SendAlphaCommand(String.Format("FF{0}", device.GetDeviceAddress()));
                });

            return true;
        }

        public bool LockAssociatedDoor(DeviceInfo device)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation)
                return false;

            FormatAndSendCommand(device.GetParent(),
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("FE{0}", device.GetDeviceAddress()));
                });

            return true;
        }

        public bool SimulatePTTButtonPress(DeviceInfo device, bool state)
        {
            if (device.GetDeviceType() != DeviceType.SyririxIDialogStation && 
                device.GetDeviceType() != DeviceType.SyririxIDialog)
                return false;


            // A station is routed through its parent, as in HoldCall, and the address placed in FJ
            // is the device's own.
            DeviceInfo exchangeDevice = device.GetDeviceType() == DeviceType.SyririxIDialogStation ? device.GetParent() : device;

            FormatAndSendCommand(exchangeDevice,
                (client) =>
                {
                    client.SendAlphaCommand(String.Format("FJ{0}{1}", state ? "1" : "0", device.GetDeviceAddress()));
                });

            return true;
        }
    }
}
