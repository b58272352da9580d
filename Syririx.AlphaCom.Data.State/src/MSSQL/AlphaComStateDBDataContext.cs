/*
 * Keeps the live state of an AlphaCom network in a SQL Server database through LINQ to SQL: nodes,
 * stations, active connections between stations, queued call requests and SIP phone state. Network
 * messages such as DeviceInfo, StationState, StationConnect, StationDisconnect, CallRequest and
 * ExtMail are turned into rows, and rows are turned back into message objects on request. Stations
 * are the hub: connections and call requests store station IDs, so each of them first looks up a
 * station by node number and directory number, and a lookup that finds nothing yields 0, which
 * callers treat as missing. The Clear methods and InitSipPhoneTable reset tables with direct SQL,
 * while the add, update and remove methods submit through this one context, catch exceptions from
 * SubmitChanges, log them to the console and report them only through their return values.
 */
namespace Syririx.AlphaCom.Data.State.MSSQL
{
    using System;
    using System.Data;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Linq;
    using System.Linq.Expressions;
    using Syririx.AlphaCom.AlphaNet.Messages;

    /// <summary>
    /// Each method queries and submits through this one context, so entities it has loaded stay
    /// tracked, and a later SubmitChanges sends any change still pending on them.
    /// </summary>
    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="AlphaComStateDB")]
    internal class AlphaComStateDBDataContext : System.Data.Linq.DataContext
    {
        #region AlphaComNodes (clear)
        /// <summary>
        /// Deletes every row of AlphaComNodes with one SQL statement sent straight to the database,
        /// outside the change tracker, and returns the row count the database reports; after a
        /// logged error it returns 0, so 0 means either an empty table or a failure.
        /// </summary>
        public int ClearAlphaComNodes()
        {
            int result = 0;
            try
            {
                result = this.ExecuteCommand("delete from AlphaComNodes");
            }
            catch (Exception eX)
            {
                Console.WriteLine("AlphaComNodes clear DB Exeption: " + eX.Message);
            }
            return result;
        }
        #endregion

        #region AlphaComNodes (add & update) DeviceInfo
        public bool AddNewNode(DeviceInfo di)
        {
            bool result = false;

            // Only devices whose DeviceType is 1 become node rows; any other device returns false
            // and the database is not touched.
            if (di.DeviceType == 1)
            {
                AlphaComNode ac = new AlphaComNode();

                // SoftwareVersion packs major into the high byte and minor into the low byte, so
                // major 3 and minor 12 give 3*256+12 = 780. New nodes start with ResetStatus and
                // HandleState 0, so GetNextUnconfiguredNode skips them until SetNodeResetInfo sets
                // ResetStatus to 1.
                ac.NodeID = (byte)di.GetSourceNode();
                ac.Type = di.DeviceType;
                ac.Name = di.DeviceName;
                ac.SoftwareVersion = (short)(di.SwMajor * 256 + di.SwMinor);
                ac.Abilities = di.Abilities;
                ac.RegistredStations = 0;
                ac.ResetStatus = 0;
                ac.HandleState = 0;
                ac.LicensedStations = 0;
                this.AlphaComNodes.InsertOnSubmit(ac);
                // If SubmitChanges throws, the insert is taken back, so it is not sent again with
                // the next SubmitChanges on this context.
                try
                {
                    this.SubmitChanges();
                    result = true;
                }
                catch (Exception Ex)
                {
                    this.AlphaComNodes.DeleteOnSubmit(ac);
                    Console.WriteLine("ST DB Add Exeption: " + Ex.Message);
                    result = false;
                }
            }
            return result;
        }
        #endregion

        #region AlphaComNodes (SetConfigState) on start NresetInfo
        public int GetNextUnconfiguredNode()
        {
            int result = 0;
            // Picks a node that has reported a reset (ResetStatus 1) but has not been handled
            // (HandleState 0). With no ordering, the database decides which matching node comes
            // first; when none matches, FirstOrDefault on the byte column gives 0, so 0 means no
            // node is waiting.
            result = this.AlphaComNodes.Where(n => n.ResetStatus == 1 && n.HandleState == (byte)0).Select(n => n.NodeID).FirstOrDefault();
            return result;
        }
        /// <summary>
        /// Marks a node handled and stores its station count; HandleState 1 takes the node out of
        /// GetNextUnconfiguredNode, so calling the two in turn walks through the waiting nodes. An
        /// unknown node ID returns false without a write.
        /// </summary>
        public bool SetConfiguredNode(int nodeID, int stationCount)
        {
            bool result = false;
            AlphaComNode ac = this.AlphaComNodes.Where(n => n.NodeID == nodeID).FirstOrDefault();
            if (ac != null)
            {
                ac.HandleState = 1;
                // stationCount is narrowed to short. If SubmitChanges fails, the changed values
                // stay tracked in this context and go out with its next SubmitChanges.
                ac.RegistredStations = (short)stationCount;
                try
                {
                    this.SubmitChanges();
                    result = true;
                }
                catch (Exception eX)
                {
                    Console.WriteLine("AlphaComNodes Update Exeption: " + eX.Message);
                    result = false;
                }
            }
            return result;
        }
        #endregion

        #region AlphaComNodes (SetResetStatus) on start NresetInfo
        /// <summary>
        /// Records a node's reset status and licence count; a status of 1 is what makes the node
        /// eligible in GetNextUnconfiguredNode. A node not in the table returns false.
        /// </summary>
        public bool SetNodeResetInfo(byte node, byte status, short licenseCount)
        {
            bool result = false;

            AlphaComNode ac = this.AlphaComNodes.Where(n => n.NodeID == node).FirstOrDefault();
            if (ac != null)
            {
                ac.ResetStatus = status;
                ac.LicensedStations = licenseCount;
                try
                {
                    this.SubmitChanges();
                    result = true;
                }
                catch (Exception eX)
                {
                    Console.WriteLine("AlphaComNodes ResetInfo Update Exeption: " + eX.Message);
                    result = false;
                }
            }
            return result;
        }
        #endregion

        #region Stations (clear)
        /// <summary>
        /// Same pattern as ClearAlphaComNodes, for the Stations table: returns the deleted row
        /// count, or 0 after a logged error.
        /// </summary>
        public int ClearStations()
        {
            int result = 0;
            try
            {
                result = this.ExecuteCommand("delete from Stations");
            }
            catch (Exception eX)
            {
                Console.WriteLine("Stations clear DB Exeption: " + eX.Message);
            }
            return result;
        }
        #endregion

        #region Stations (add & update) StationState
        /// <summary>
        /// Inserts one station row keyed by the station's unique ID and returns 1 on success, or 0
        /// when SubmitChanges throws.
        /// </summary>
        public int AddNewStation(StationState st)
        {
            int result = 0;

            Station s = new Station();

            s.StationID = st.GetUniqueStationID();
            s.NodeNumber = (byte)st.GetSourceNode();
            s.DirectoryNumber = st.DirectoryNumber.DigitString;
            s.Text = st.DisplayText;
            s.LineState = st.LineState;
            // StateBitmap and RciBitmap are narrowed to short for storage; GetStationState casts
            // them back through ushort, so bits above 15 are not kept.
            s.StateBitMap = (short)st.StateBitmap;
            s.UDPBitMap = st.UdpBitmap;
            s.RCIBitMap = (short)st.RciBitmap;
            // HandleStatus starts at 0, so a new station whose state bitmap has the bit of value
            // 32 set is at once a candidate for GetNextMailRequest and for the sync branch of
            // AddCallRequestSync.
            s.HandleStatus = 0;
            this.Stations.InsertOnSubmit(s);
            try
            {
                this.SubmitChanges();
                result = 1;
            }
            catch (Exception Ex)
            {
                this.Stations.DeleteOnSubmit(s);
                Console.WriteLine("ST DB Add Exeption: " + Ex.Message);
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Copies every message field onto the existing row but leaves HandleStatus as it is, so a
        /// station already marked by AddCallRequestSync stays marked. An unknown ID is inserted
        /// through AddNewStation instead, which resets HandleStatus to 0. Errors are only logged,
        /// and 0 is returned on every path, so the result says nothing about success.
        /// </summary>
        public int UpdateStation(StationState st)
        {
            Station station = this.Stations.Where(s => s.StationID == st.GetUniqueStationID()).FirstOrDefault();
            if (station != null)
            {
                station.NodeNumber = (byte)st.GetSourceNode();
                station.DirectoryNumber = st.DirectoryNumber.DigitString;
                station.Text = st.DisplayText;
                station.LineState = st.LineState;
                station.StateBitMap = (short)st.StateBitmap;
                station.UDPBitMap = st.UdpBitmap;
                station.RCIBitMap = (short)st.RciBitmap;
                try
                {
                    this.SubmitChanges();
                }
                catch (Exception Ex)
                {
                    Console.WriteLine("ST DB Update Exeption: " + Ex.Message);
                }
            }
            else
            {
                AddNewStation(st);
            }
            return 0;
        }

        /// <summary>
        /// Count() runs in the database, so no station row is loaded; true when any row has the
        /// station's unique ID.
        /// </summary>
        public bool IsInStations(StationState st)
        {
            if (this.Stations.Where(s => s.StationID == st.GetUniqueStationID()).Select(s => s.StationID).Count() > 0) return true;
            else return false;
        }

        /// <summary>
        /// Rebuilds a StationState from the stored row, with the directory number made again from
        /// node number and digit string. Casting through ushort restores the bit pattern of the
        /// short columns: a StateBitmap of 32800, stored as -32736, comes back as 32800.
        /// </summary>
        public StationState GetStationState(int stationID)
        {
            Station station = this.Stations.Where(s => s.StationID == stationID).FirstOrDefault();
           
            // As in the in-memory store, an unknown station gives null.
            if (station == null)
                return null;
            StationState tempSt = new StationState();
            tempSt.DirectoryNumber = new NetObjRef(station.NodeNumber, station.DirectoryNumber);
            tempSt.DisplayText = station.Text;
            tempSt.LineState = station.LineState;
            tempSt.StateBitmap = (ushort)station.StateBitMap;
            tempSt.UdpBitmap = station.UDPBitMap;
            tempSt.RciBitmap = (ushort)station.RCIBitMap;

            return tempSt;
        }

        #endregion

        #region Connections (clear)
        /// <summary>
        /// Empties the Connections table with direct SQL; returns the deleted row count, or 0 after
        /// a logged error.
        /// </summary>
        public int ClearConnections()
        {
            int result = 0;
            try
            {
                result = this.ExecuteCommand("delete from Connections");
            }
            catch (Exception eX)
            {
                Console.WriteLine("CONN DB Clear Exeption: " + eX.Message);
            }
            return result;
        }
        #endregion

        #region Connections (add) SiteConnect
        /// <summary>
        /// Stores a connection as a pair of station IDs. Each side is first looked up as an
        /// ordinary station by node and directory number, and selecting the int ID makes
        /// FirstOrDefault give 0 when no station matches.
        /// </summary>
        public int AddConnection(StationConnect stc)  // call from NET to inform on active station connections
        {
            int staIDA = 0;
            int staIDB = 0;
            int returnResult = 0;
            string SIPPhoneID = "";

            staIDA = this.Stations.Where(s => s.NodeNumber == stc.StationA.Node && s.DirectoryNumber == stc.StationA.DigitString).Select(s => s.StationID).FirstOrDefault();
            if (staIDA <= 0)
            {   // check if the station is SIP phone
                // A side not found directly is tried as a SIP phone. A SipPhones row whose
                // TrunkNode and PhoneNumber equal the side's node and digits points through
                // AlphaStationID to the station that stands for it, and that station's ID and the
                // phone's SipPhoneID are used. The cast to int? lets the nullable AlphaStationID
                // join the int StationID, and phones with a null AlphaStationID never join.
                var tempA = (from sp in this.SipPhones
                             join st in this.Stations on sp.AlphaStationID equals (int?)st.StationID
                             where sp.TrunkNode == (int)stc.StationA.Node && sp.PhoneNumber == stc.StationA.DigitString
                             select new { st, sp }).FirstOrDefault();
                if (tempA != null)
                {
                    staIDA = tempA.st.StationID;
                    SIPPhoneID = tempA.sp.SipPhoneID;
                }
            }

            staIDB = this.Stations.Where(s => s.NodeNumber == stc.StationB.Node && s.DirectoryNumber == stc.StationB.DigitString).Select(s => s.StationID).FirstOrDefault();
            if (staIDB <= 0)
            {   // check if the station is SIP phone
                var tempB = (from sp in this.SipPhones
                             join st in this.Stations on sp.AlphaStationID equals (int?)st.StationID
                             where sp.TrunkNode == (int)stc.StationB.Node && sp.PhoneNumber == stc.StationB.DigitString
                             select new { st, sp }).FirstOrDefault();
                if (tempB != null)
                {
                    staIDB = tempB.st.StationID;
                    // SIPPhoneID holds one value, so when both sides resolve through SIP phones,
                    // side B's phone ID is the one stored.
                    SIPPhoneID = tempB.sp.SipPhoneID;
                }
            }

            // A row is written only when both sides resolved to a positive ID; otherwise a warning
            // with the message text is printed and 0 is returned.
            if ((staIDA > 0) && (staIDB > 0))
            {
                Connection conn = new Connection();

                conn.Time = stc.ConnectTime;
                conn.StationA = staIDA;
                conn.StationB = staIDB;

                conn.SIPPhoneID = SIPPhoneID;

                this.Connections.InsertOnSubmit(conn);

                // The result is set to 1 before SubmitChanges and put back to 0 in the catch. The
                // catch also withdraws the insert from the context, so the next SubmitChanges does
                // not send it again.
                returnResult = 1;
                try
                {
                    this.SubmitChanges();
                }
                catch (Exception Ex)
                {
                    returnResult = 0;
                    this.Connections.DeleteOnSubmit(conn);
                    Console.WriteLine("CONN DB Add Exeption: " + Ex.Message);
                }

                Console.WriteLine("Add ConnID({0}) - StationA ({1}) - StationB ID ({2})", conn.ConnectionID, staIDA, staIDB);
            }
            else
            {
                Console.WriteLine("WARNING: Sending or Receiving Station could not be found in Table Stations");
                Console.WriteLine("  " + stc.ToString());
            }

            return returnResult;
        }
        #endregion

        #region Connections (remove) SiteDisconnect
        /// <summary>
        /// Resolves both stations of the disconnect message to IDs and deletes every connection row
        /// whose StationA equals the first ID or whose StationB equals the second, so one message
        /// can remove several rows.
        /// </summary>
        public bool RemoveCallConnection(StationDisconnect std)
        {
            bool res = false;
            int staAID = this.GetStationIDFromNetObjRef(std.StationA);
            int staBID = this.GetStationIDFromNetObjRef(std.StationB);

            IQueryable<Connection> conns = this.Connections.Where(conn => conn.StationA == staAID || conn.StationB == staBID);
            if (conns != null)
            {   // for the case we have couple of conection with such staIDA or staIDB
                // Enumerating conns runs the query. Each row is logged and queued for deletion,
                // and all the deletes go out in the one SubmitChanges below; with no matching rows
                // there is nothing to send and the result is still true.
                foreach (Connection con in conns)
                {
                    Console.WriteLine("Remove ConnID({0}) - StationAID ({1}) - StationBID ID ({2})", con.ConnectionID, con.StationA, con.StationB);
                    this.Connections.DeleteOnSubmit(con);
                }
                res = true;
                    try
                {
                    this.SubmitChanges();
                }
                catch (Exception Ex)
                {
                    Console.WriteLine("Conn DB Remove Exeption: " + Ex.Message);
                    res = false;
                }
            }
            
            return res;
        }
        #endregion

        #region CallRequests (clear)
        /// <summary>
        /// Empties CallRequests with direct SQL; returns the deleted row count, or 0 after a logged
        /// error.
        /// </summary>
        public int ClearCallRequests()
        {
            int result = 0;

            try
            {
                result = this.ExecuteCommand("delete from CallRequests");
            }
            catch (Exception eX)
            {
                Console.WriteLine("CR DB Clear Exeption: " + eX.Message);
            }
            return result;
        }
        #endregion

        #region CallRequests (add) CallRequest
        /// <summary>
        /// Turns a network CallRequest into a row that refers to its sending and receiving stations
        /// by station ID. Both must resolve to a positive ID; otherwise nothing is written, a
        /// warning is printed and false is returned.
        /// </summary>
        public bool AddCallRequest(global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest cr)  // call from NET to add a new Call Request
        {
            bool result = false;

            int senStaID = GetStationIDFromNetObjRef(cr.SendingStation);
            int recStaID = GetStationIDFromNetObjRef(cr.ReceivingStation);

            if ((senStaID > 0) && (recStaID > 0))
            {
                Console.WriteLine("Add CallRequest - SendingID ({0}) - Receiving ID ({1})", senStaID, recStaID);

                global::Syririx.AlphaCom.Data.State.MSSQL.CallRequest crDB = new global::Syririx.AlphaCom.Data.State.MSSQL.CallRequest();

                crDB.MailTag = cr.MailTag;
                crDB.SendingID = senStaID;
                crDB.ReceivingID = recStaID;
                crDB.Text = cr.MailText;
                crDB.TimeStamp = cr.TimeStamp;
                crDB.Pri = cr.MailPri;
                // Pos, Length and HandleStatus start at 0 for every new request.
                crDB.Pos = 0;
                crDB.Length = 0;
                crDB.HandleStatus = 0;

                this.CallRequests.InsertOnSubmit(crDB);
                try
                {
                    this.SubmitChanges();
                    result = true;
                }
                catch (Exception Ex)
                {
                    this.CallRequests.DeleteOnSubmit(crDB);
                    Console.WriteLine("CR DB Add Exeption: " + Ex.Message);
                    result = false;
                }
            }
            else
            {
                Console.WriteLine("WARNING: Sending or Reciving Station could not be found in Table Stations");
                Console.WriteLine("  " + cr.ToString());
            }

            return result;
        }
        #endregion

        #region CallRequests (add Sync) ExtMail callRequestSync
        /// <summary>
        /// MailTag chooses between two paths. A nonzero tag carries an asynchronous call request,
        /// which is stored through AddCallRequest when IsCallRequest says the mail holds one; cr
        /// then holds that request, and it stays null otherwise. A tag of 0 stores no request and
        /// claims one waiting station instead.
        /// </summary>
        public bool AddCallRequestSync(ExtMail em, out global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest cr)  // call from NET with a sync set if MailTag=0 or Async
        {
            bool result = false;

            cr = null;
            if (em.MailTag != 0) // ASYNC call requests
            {
                if (em.IsCallRequest())
                {
                    cr = new global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest();
                    cr = em.GetCallRequest();

                    result = AddCallRequest(cr);
                }
            }
            else
            {
                // The waiting station is the first whose state bitmap has the bit of value 32 set
                // and whose HandleStatus bit of value 1 is clear, the same test GetNextMailRequest
                // uses. Setting HandleStatus to 1 takes it out of both queries: a station with
                // StateBitMap 0x0021 and HandleStatus 0 matches once, but not after this update.
                // With no such station, false is returned.
                Station s = this.Stations.Where(st => ((st.StateBitMap & 32) == 32) && !((st.HandleStatus & 1) == 1)).FirstOrDefault();
                if (s != null)
                {
                    s.HandleStatus = 1;
                    try
                    {
                        this.SubmitChanges();
                        result = true;
                    }
                    catch (Exception Ex)
                    {
                        Console.WriteLine("CR Sync Update Exeption: " + Ex.Message);
                        result = false;
                    }
                }
            }
            return result;
        }
        #endregion

        #region CallRequest (pop CallRequest)
        /// <summary>
        /// Finds a stored request by the request's MailTag and the receiving station's ID, copies
        /// its stations, text, time and priority into a new message and deletes the row. The
        /// station values come from the row's ReceivingStation and SendingStation associations. The
        /// returned object is never null: when no row matches, it is a freshly constructed
        /// CallRequest, so a miss is not signalled by null.
        /// </summary>
        public global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest PopCallRequest(global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest request)
        {
            global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest tempcr = new global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest();
            
            int recStaID = GetStationIDFromNetObjRef(request.ReceivingStation);
            
            global::Syririx.AlphaCom.Data.State.MSSQL.CallRequest crDB = this.CallRequests.Where(cr => ((cr.MailTag == request.MailTag) && (cr.ReceivingID == recStaID))).FirstOrDefault();
            if (crDB != null)
            {
                tempcr.ReceivingStation = new NetObjRef(crDB.ReceivingStation.NodeNumber, crDB.ReceivingStation.DirectoryNumber);
                tempcr.SendingStation = new NetObjRef(crDB.SendingStation.NodeNumber, crDB.SendingStation.DirectoryNumber);
                tempcr.MailText = crDB.Text;
                tempcr.TimeStamp = crDB.TimeStamp;
                tempcr.MailPri = crDB.Pri;

                // A failed delete is only logged, and the copied request is still returned.
                this.CallRequests.DeleteOnSubmit(crDB);
                try
                {
                    this.SubmitChanges();
                }
                catch (Exception Ex)
                {
                    Console.WriteLine("CR DB Remove Exeption: " + Ex.Message);
                }
            }
            global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest crTemp = tempcr;
            return crTemp;
        }
        #endregion

        #region CallRequests (remove) - QElementRemoved
        /// <summary>
        /// Deletes the request that matches MailTag and receiving station ID, the same key as
        /// PopCallRequest and IsInCallRequests. Returns false when no row matches or when
        /// SubmitChanges throws.
        /// </summary>
        public bool RemoveCallRequest(global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest request)
        {
            bool result = false;
            int recStaID = GetStationIDFromNetObjRef(request.ReceivingStation);

            global::Syririx.AlphaCom.Data.State.MSSQL.CallRequest crDB = this.CallRequests.Where(cr => ((cr.MailTag == request.MailTag) && (cr.ReceivingID == recStaID))).FirstOrDefault();
            if (crDB != null)
            {
                this.CallRequests.DeleteOnSubmit(crDB);
                try
                {
                    result = true;
                    this.SubmitChanges();
                }
                catch (Exception eX)
                {
                    result = false;
                    Console.WriteLine("RemoveCallRequest Exeption: " + eX.Message);
                }
            }
            return result;
        }
        #endregion

        #region CallRequests (get) - CallRequestID
        /// <summary>
        /// Reads one request by its primary key and converts it back to a message, narrowing
        /// MailTag to ushort. Unlike PopCallRequest, an unknown ID returns null.
        /// </summary>
        public global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest GetCallRequest(int crID)
        {
            global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest retCR = new global::Syririx.AlphaCom.AlphaNet.Messages.CallRequest();
            global::Syririx.AlphaCom.Data.State.MSSQL.CallRequest crDB = this.CallRequests.Where(cr => (cr.CallRequestID == crID)).FirstOrDefault();
            if (crDB != null)
            {
                retCR.MailTag = (ushort)crDB.MailTag;
                retCR.ReceivingStation = new NetObjRef(crDB.ReceivingStation.NodeNumber, crDB.ReceivingStation.DirectoryNumber);
                retCR.SendingStation = new NetObjRef(crDB.SendingStation.NodeNumber, crDB.SendingStation.DirectoryNumber);
                retCR.MailText = crDB.Text;
                retCR.TimeStamp = crDB.TimeStamp ;
                retCR.MailPri = crDB.Pri;
                return retCR;
            }
            else return null;
        }
        /// <summary>
        /// Reports the next station waiting for mail handling through the ref parameter, with the
        /// same test as the sync branch of AddCallRequestSync, but does not mark it. Repeated calls
        /// therefore return the same station until AddCallRequestSync with MailTag 0 marks it. On
        /// false, station is left unchanged.
        /// </summary>
        public bool GetNextMailRequest(ref NetObjRef station)
        {
            Station s = this.Stations.Where(st => ((st.StateBitMap & 32) == 32) && !((st.HandleStatus & 1) == 1)).FirstOrDefault();
            if (s != null)
            {
                station = new NetObjRef(s.NodeNumber, s.DirectoryNumber);
                return true;
            }
            else return false;
        }
        /// <summary>
        /// The count runs in the database; true when any request row matches the MailTag and
        /// receiving station ID.
        /// </summary>
        public bool IsInCallRequests(QElementRemoved qer)
        {
            int recStaID = GetStationIDFromNetObjRef(qer.ReceivingStation);
            if (this.CallRequests.Where(cr => ((cr.MailTag == qer.MailTag) && (cr.ReceivingID == recStaID))).Select(cr => cr.CallRequestID).Count() > 0) return true;
            else return false;
        }
        #endregion

        #region Get StationID from StationNetObjRef
        /// <summary>
        /// The lookup from node number and digit string to station ID, used by the call request and
        /// disconnect methods. Because the int column is selected, FirstOrDefault returns 0 for an
        /// unknown station, which is why callers test for an ID above 0.
        /// </summary>
        public int GetStationIDFromNetObjRef(NetObjRef nor)
        {
            int staID = this.Stations.Where(st => st.NodeNumber == nor.Node && st.DirectoryNumber == nor.DigitString).Select(st => st.StationID).FirstOrDefault();
            return staID;
        }
        #endregion

        #region Get Stations count
        public int GetStationCount(int node)
        {
            int res;

            // Node 0 counts every station; any other value counts only the stations on that node,
            // and a node with no stations gives 0.
            if (node == 0)
            {
                res = this.Stations.Select(st => st).Count();
            }
            else
            {
                res = this.Stations.Where(st => st.NodeNumber == node).Count();
            }
            return res;
        }
        #endregion

        #region Get Alpha Connections count SIP Phone included
        /// <summary>
        /// A nonzero result is the ID of a connection that records this SIP phone's ID; when
        /// several match, no ordering decides which one is returned.
        /// </summary>
        public int IsSipPhoneInAlpaComConnection(SipPhone sp) // when 0 then SIP Phone do not have connections 
        {
            Connection ac = Connections.Where(sc => sc.SIPPhoneID == sp.SipPhoneID).FirstOrDefault();
            if (ac != null)
            {
                return ac.ConnectionID;
            }

            return 0;
        }
        #endregion

        #region Init SipPahone Table on start
        /// <summary>
        /// Resets the State column of every SIP phone to 0 with one direct SQL statement and
        /// returns the number of rows updated, or 0 after a logged error.
        /// </summary>
        public int InitSipPhoneTable()
        {
            int result = 0;
            try
            {
                result = this.ExecuteCommand("UPDATE SipPhones SET State=0");
            }
            catch (Exception eX)
            {
                Console.WriteLine("CR DB Clear Exeption: " + eX.Message);
            }
            return result;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Takes the connection string named AlphaComConfigDBConnectionString from the application
        /// settings. Every constructor without a MappingSource argument uses the shared static
        /// attribute mapping.
        /// </summary>
        public AlphaComStateDBDataContext() :
                base(global::Syririx.AlphaCom.Data.Properties.Settings.Default.AlphaComConfigDBConnectionString, mappingSource)
        {
        }

        public AlphaComStateDBDataContext(string connection) :
                base(connection, mappingSource)
        {
        }

        public AlphaComStateDBDataContext(System.Data.IDbConnection connection) :
                base(connection, mappingSource)
        {
        }

        public AlphaComStateDBDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) :
                base(connection, mappingSource)
        {
        }

        public AlphaComStateDBDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) :
                base(connection, mappingSource)
        {
        }
        #endregion

        #region Tables
        /// <summary>
        /// Each table property returns the context's table for that entity type from GetTable.
        /// Queries on it are translated to SQL and run when enumerated or when a method such as
        /// FirstOrDefault or Count is called.
        /// </summary>
        public System.Data.Linq.Table<global::Syririx.AlphaCom.Data.State.MSSQL.CallRequest> CallRequests
        {
            get
            {
                return this.GetTable<global::Syririx.AlphaCom.Data.State.MSSQL.CallRequest>();
            }
        }

        public System.Data.Linq.Table<Station> Stations
        {
            get
            {
                return this.GetTable<Station>();
            }
        }

        public System.Data.Linq.Table<AlphaComNode> AlphaComNodes
        {
            get
            {
                return this.GetTable<AlphaComNode>();
            }
        }

        public System.Data.Linq.Table<Connection> Connections
        {
            get
            {
                return this.GetTable<Connection>();
            }
        }

        public System.Data.Linq.Table<SipPhone> SipPhones
        {
            get
            {
                return this.GetTable<SipPhone>();
            }
        }

        public System.Data.Linq.Table<AlphaMainConifg> AlphaMainConifgs
        {
            get
            {
                return this.GetTable<AlphaMainConifg>();
            }
        }
        #endregion

        /// <summary>
        /// Built once and shared by every instance; it reads the LINQ to SQL mapping attributes on
        /// the entity classes.
        /// </summary>
        private static System.Data.Linq.Mapping.MappingSource mappingSource = new System.Data.Linq.Mapping.AttributeMappingSource();

    }
}
