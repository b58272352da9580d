/*
 * Routes node, station, connection, call request and SIP phone state operations to one of two
 * stores, chosen once in the constructor: an in-memory object or a SQL Server database reached
 * through a data context. Nearly every operation first checks for the in-memory instance, then for
 * the flag that records a confirmed database, and otherwise returns a fixed default such as 0, -1,
 * false or null. A fresh data context is opened and disposed inside each database call, so no
 * connection or context is held between calls. Storage selection happens only in the constructor,
 * and both later checks depend on the state it leaves behind.
 */
using Syririx.AlphaCom.AlphaNet.Messages;
using Syririx.AlphaCom.Data.State.InMemory;
using Syririx.AlphaCom.Data.State.MSSQL;
using System;
using System.Collections.Generic;
using CallRequest = Syririx.AlphaCom.AlphaNet.Messages.CallRequest;

namespace Syririx.AlphaCom.Data.State
{
    /// <summary>
    /// Class for Alpha state: To account for different storages in the future (MSSQL, koha db or other).
    /// Utilize enumeration AlphaComStateStorage and constructor parameter to support this
    /// </summary>
    public class AlphaComState : IDisposable
    {
        /// <summary>
        /// Only IN_MEMORY and MSSQL select a store; any other value, such as NO_STATE_STORAGE,
        /// leaves the in-memory instance null and the database flag false, so every later call
        /// falls through to its final default return.
        /// </summary>
        public AlphaComState(AlphaComStateStorages storage)
        {
            acsStorage = storage;

            if (acsStorage == AlphaComStateStorages.IN_MEMORY)
                _acsInMemory = new AlphaComStateInMemory();
            else if (acsStorage == AlphaComStateStorages.MSSQL)
            {
                // The context is needed here only for the existence check and creation, and the
                // using block disposes it before the constructor returns.
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    if (!ascDB.DatabaseExists()) // If database does not exist, create database and followign tables
                        ascDB.CreateDatabase();
                    // The second check confirms that creation took effect; if the database still
                    // does not exist, the flag stays false and database-backed methods return
                    // their defaults.
                    if (ascDB.DatabaseExists())  // Check that new database has been created
                        ascMSSQLExists = true;  // Flag for checking that the database has been created
                }

            }
        }
               

        /// <summary>
        /// Get connection string that can be used for other modules. 
        /// This might be  awkward way to deal with the sql server connection, but at least common connection string is used by the different modules
        /// </summary>
        public string GetMSSQLConnectionString()
        {
            // This opens a context whatever storage the constructor chose, so the string is
            // returned in in-memory mode too; it is read before the using block disposes the
            // context.
            using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
            {
                return ascDB.Connection.ConnectionString;
            }
        }

        #region Disposable

        public void Dispose()
        {
                     

        }
        #endregion


        #region  AlphaNet nodes and stations overall state management
        /// <summary>
        /// Note this also removes the nodes, so anyway no other connection, message and state exists
        /// </summary>
        public int ClearAlphaComNodes()
        {
            // Nodes are handled only by the database store; with the in-memory store active, this
            // returns 0 without clearing anything.
            if (_acsInMemory != null)
                return 0;
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.ClearAlphaComNodes();
                }
            }
            return 0;
        }

        /// <summary>
        /// False comes back in in-memory mode, with no active store, or from the database itself,
        /// so a false result alone does not show which of these occurred.
        /// </summary>
        public bool AddNewNode(DeviceInfo di)
        {
            if (_acsInMemory != null)
                return false;
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.AddNewNode(di);
                }
            }
            return false;
        }

        /// <summary>
        /// A 0 result can come from the in-memory path, the no-store path or the database call, so
        /// callers cannot tell these apart by the value.
        /// </summary>
        public int GetNextUnconfiguredNode()
        {
            if (_acsInMemory != null)
                return 0;
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.GetNextUnconfiguredNode();
                }
            }
            return 0;
        }

        public bool SetConfiguredNode(int nodeID, int stationCount)
        {
            if (_acsInMemory != null)
                return false;
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.SetConfiguredNode(nodeID, stationCount);
                }
            }
            return false;
        }

        /// <summary>
        /// The byte node and status values and the short license count pass unchanged to the
        /// database store; no other store receives them.
        /// </summary>
        public bool SetNodeResetInfo(byte node, byte status, short licenseCount)
        {
            if (_acsInMemory != null)
                return false;
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.SetNodeResetInfo(node, status, licenseCount);
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the other node methods above, this one also reads from the in-memory store, so
        /// station counts are available in both modes.
        /// </summary>
        public int GetStationCount(int node)
        {
            if (_acsInMemory != null)
                return _acsInMemory.GetStationCount(node);
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.GetStationCount(node);
                }
            }
            return 0;
        }
        #endregion
        #region Station state

        public int ClearStations()
        {
            if (_acsInMemory != null)
                return _acsInMemory.ClearStations();
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.ClearStations();
                }
            }
            // -1 marks the case where neither store is active, as it does for AddNewStation and
            // UpdateStation.
            return -1;
        }

        public int AddNewStation(StationState st)
        {
            if (_acsInMemory != null)
                return _acsInMemory.AddNewStation(st);
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.AddNewStation(st);
                }
            }
            return -1;
        }


        /// <summary>
        /// Function returns value indicating whether new station is created or updated (1: new station created, 0: existing station updated, -1: error)
        /// </summary>
        public int UpdateStation(StationState st)
        {
            // These are the AlphaComStationStateUpdateCode values; the database store always
            // returns 0. The final -1 also covers the case where no store is active.
            if (_acsInMemory != null)
                return _acsInMemory.UpdateStation(st);
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.UpdateStation(st);
                }
            }
            return -1;
        }

        public bool IsInStations(StationState st)
        {
            if (_acsInMemory != null)
                return _acsInMemory.IsInStations(st);
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.IsInStations(st);
                }
            }
            return false;
        }

        /// <summary>
        /// Lookup by numeric id goes only to the database; in in-memory mode this returns null, and
        /// lookups there use the NetObjRef overload below.
        /// </summary>
        public StationState GetStationState(int stationID)
        {
            if (_acsInMemory != null)
                return null;
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.GetStationState(stationID);
                }
            }
            return null;
        }
        public StationState GetStationState(NetObjRef stationRef)
        {
            if (_acsInMemory != null)
                return _acsInMemory.GetStationState(stationRef);
            else if (ascMSSQLExists)
            {

            }
            return null;
        }

        public List<StationState> GetStationListMatchingDirnNo(string dirNo)
        {
            if (_acsInMemory != null)
                return _acsInMemory.GetStationListOnMatchingDirnNo(dirNo);
            else if (ascMSSQLExists)
            {

            }
            return null;
        }

        public List<StationState> GetStationListMathcingDisplayText(string text)
        {
            if (_acsInMemory != null)
                return _acsInMemory.GetStationListMatchingDisplayText(text);
            else if (ascMSSQLExists)
            {

            }
            return null;
        }

        public List<StationState> GetStationListWithCallRequests()
        {
            if (_acsInMemory != null)
                return _acsInMemory.GetStationListWithCallRequests();
            else if (ascMSSQLExists)
            {

            }
            return null;
        }
        #endregion
        #region Connection to call state
        /// <summary>
        /// Only the database flag is tested here; because the constructor sets that flag solely in
        /// its MSSQL branch, in-memory mode also ends at the -1 below.
        /// </summary>
        public int ClearConnections()
        {
            if (ascMSSQLExists) 
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.ClearConnections();
                }
            }
            return -1;
        }
        /// <summary>
        /// As with ClearConnections, connections are recorded only in the database, and -1 is
        /// returned whenever that store is not confirmed.
        /// </summary>
        public int AddConnection(StationConnect stc)
        {
            if (ascMSSQLExists) 
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.AddConnection(stc);
                }
            }
            return -1;
        }
        /// <summary>
        /// With the in-memory store active, this returns false without removing anything, because
        /// connections are kept only in the database.
        /// </summary>
        public bool RemoveCallConnection(StationDisconnect std)
        {
            if (_acsInMemory != null)
                return false; 
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.RemoveCallConnection(std);
                }
            }
            return false;
        }
        #endregion
        #region Call state
        /// <summary>
        /// The no-store default here is 0, not -1 as in ClearStations, so callers must not rely on
        /// -1 to detect a missing store in this method.
        /// </summary>
        public int ClearCallRequests()
        {
            if (_acsInMemory != null)
                return _acsInMemory.ClearCallRequests();
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.ClearCallRequests();
                }
            }
            return 0;
        }

        /// <summary>
        /// Add call request to store in store
        /// </summary>
        /// <param name="cr">Call request object to be stored (SIP callid part of object is overwritten with unique id)</param>
        public bool AddCallRequest(CallRequest cr)
        {
            if (_acsInMemory != null)
                return _acsInMemory.AddCallRequest(cr);
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.AddCallRequest(cr);
                }
            }
            return false;
        }

        /// <summary>
        /// The same CallRequest object is passed to whichever store is active; false comes back
        /// when neither store is active.
        /// </summary>
        public bool RemoveCallRequest(CallRequest cr)
        {
            if (_acsInMemory != null)
                return _acsInMemory.RemoveCallRequest(cr);
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.RemoveCallRequest(cr);
                }
            }
            return false;
        }

        public bool IsInCallRequests(QElementRemoved qer)
        {
            // The in-memory store is keyed by the mail id, while the database receives the whole
            // message.
            if (_acsInMemory != null)
                return _acsInMemory.IsInCallRequests(qer.UniqueMailID);
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.IsInCallRequests(qer);
                }
            }
            return false;
        }

        public List<CallRequest> GetCallRequestListOnReceivingStation(NetObjRef receivingSt)
        {
            if (_acsInMemory != null)
                return _acsInMemory.GetCallRequestListOnReceivingStation(receivingSt);
            else if (ascMSSQLExists)
            {

            }
            return null;
        }

        /// <summary>
        /// Lookup by numeric id is served only by the database; in in-memory mode null is returned,
        /// as it is when no store is active.
        /// </summary>
        public CallRequest GetCallRequest(int crID)
        {
            if (_acsInMemory != null)
                return null;
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    return ascDB.GetCallRequest(crID);
                }
            }
            return null;
        }

        /// <summary>
        /// station is passed by reference so the database store can replace it; on every other path
        /// it comes back unchanged.
        /// </summary>
        public bool GetNextMailRequest(ref NetObjRef station)
        {
            bool res = false;
            // res keeps its initial false here, so the caller's station reference is not touched
            // in in-memory mode.
            if (_acsInMemory != null)
                res = false;
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    res = ascDB.GetNextMailRequest(ref station);
                }
            }
            return res;
        }

        /// <summary>
        /// To synchronize call request in call and mail module: This sound rather clumsy and dumb, but requirements are not there yet for bidirectional call request storage
        /// Call request is actually added in call request after handshake with call router at call module is fetched and added to the call request store in state store
        /// </summary>
        /// <param name="em">incoming mail with minimum richness for extraction because some info is not there until handshake is completed in call module</param>
        /// <param name="cr">call request data with callid and servicetype populated</param>
        public bool AddCallRequestSync(ExtMail em, out CallRequest cr)
        {
            // res remains false on both non-database paths, so true can only come from the
            // database store.
            bool res = false;
            if (_acsInMemory != null)
            {
                // C# requires an out parameter to be assigned on every path before returning, so
                // each branch that skips the database sets cr itself.
                cr = null;
            }
            else if (ascMSSQLExists)
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    // The database store assigns cr through its own out parameter, and its return
                    // value becomes this method's result.
                    res = ascDB.AddCallRequestSync(em, out cr);
                }
            }
            else
            {
                cr = null;// Must set out variable
            }

            return res;
        }

        /// <summary>
        /// A count comes only from the in-memory store; in database mode 0 is returned without
        /// opening a context.
        /// </summary>
        public int GetCallRequestCount()
        {
            if (_acsInMemory != null)
                return _acsInMemory.GetCallRequestCount();
            else if (ascMSSQLExists)
            {
                return 0;
            }
            return 0;
        }
        #endregion
        #region Sip phone state
        /// <summary>
        /// The int result comes only from the database store; the in-memory and no-store paths both
        /// leave res at 0.
        /// </summary>
        public int IsSipPhoneInAlpaComConnection(SipPhone sp)
        {
            int res = 0;
            if (_acsInMemory != null)
                res = 0;
            else if (ascMSSQLExists) 
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    res = ascDB.IsSipPhoneInAlpaComConnection(sp);
                }
            }
            return res;
        }

        /// <summary>
        /// The SIP phone table is initialised only in the database; in in-memory mode, or with no
        /// active store, 0 is returned and nothing is done.
        /// </summary>
        public int InitSipPhoneTable()
        {
            int res = 0;
            if (_acsInMemory != null)
                res = 0;
            else if (ascMSSQLExists) 
            {
                using (AlphaComStateDBDataContext ascDB = new AlphaComStateDBDataContext())
                {
                    res = ascDB.InitSipPhoneTable();
                }
            }
            return res;
        }
        #endregion


        /// <summary>
        /// Non-null only when the constructor was given IN_MEMORY; every dispatching method tests
        /// it before the database flag, so it takes precedence.
        /// </summary>
        private AlphaComStateInMemory _acsInMemory = null;
        private AlphaComStateStorages acsStorage = AlphaComStateStorages.NO_STATE_STORAGE;
        /// <summary>
        /// Set to true only after the constructor confirms that the database exists; it stays false
        /// in in-memory and no-storage modes.
        /// </summary>
        private bool ascMSSQLExists = false;

    }
}
