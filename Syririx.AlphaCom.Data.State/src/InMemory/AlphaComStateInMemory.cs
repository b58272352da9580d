/*
 * Keeps AlphaCom station states and call requests in two in-process lists and answers count,
 * lookup, add, update and remove queries against them. Stations are keyed by UniqueStationID and
 * call requests by UniqueCallRequestID. A duplicate key is either refused or turned into an
 * in-place update. Entries are stored as whatever GetObjectCopy returns for the caller's object,
 * while the list queries hand back the stored objects themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syririx.AlphaCom.AlphaNet.Messages;

namespace Syririx.AlphaCom.Data.State.InMemory
{
    class AlphaComStateInMemory
    {
        /// <summary>
        /// Station states; UpdateStation and AddNewStation both check UniqueStationID before
        /// appending, so each ID is held once.
        /// </summary>
        private List<StationState> _stations;
        /// <summary>
        /// Call requests; AddCallRequest checks UniqueCallRequestID before appending, so each ID is
        /// held once.
        /// </summary>
        private List<CallRequest> _callRequests;

        public AlphaComStateInMemory()
        {
            _stations = new List<StationState>();
            _callRequests = new List<CallRequest>();
        }

        #region Stations
        /// <summary>
        /// Node 0 means all nodes and returns the full count. Any other value counts only stations
        /// whose GetSourceNode returns it: three stations of which one reports node 2 give 1 for
        /// node 2.
        /// </summary>
        public int GetStationCount(int node)
        {
            
            if (node == 0)
                return _stations.Count();
            else
            {
                var s = _stations.Where(_ => _.GetSourceNode() == node);
                return s.Count();
            }

        }

        /// <summary>
        /// Returns how many stations were held just before clearing, 0 when the list was already
        /// empty.
        /// </summary>
        public int ClearStations()
        {
            int c = _stations.Count();
            _stations.Clear();
            return c;
        }

        /// <summary>
        /// Finds the stored station by UniqueStationID. A match is updated in place from st and 0
        /// (Updated) is returned; otherwise GetObjectCopy's result is appended and 1 (Added) is
        /// returned. Only the add branch is inside the try, so a throw there yields -1, while a
        /// throw from UpdatefromObject reaches the caller.
        /// </summary>
        public int UpdateStation(StationState st)
        {
            var stInMemory = _stations.Where(s => s.UniqueStationID == st.UniqueStationID).FirstOrDefault();
            if (stInMemory != null)
            {
                stInMemory.UpdatefromObject(st);
                return (int)AlphaComStationStateUpdateCode.Updated;
            }
            else
            {
                try
                {
                    _stations.Add(st.GetObjectCopy());
                    return (int)AlphaComStationStateUpdateCode.Added;
                }
                catch (Exception)
                {
                    return -1;
                }

            }


        }
        /// <summary>
        /// Returns 1 when appended and 0 when the UniqueStationID is already held; unlike
        /// UpdateStation it leaves an existing entry unchanged.
        /// </summary>
        public int AddNewStation(StationState st)
        {
            if (!IsInStations(st))
                _stations.Add(st.GetObjectCopy());
            else
                return 0;
            return 1;
        }

        public bool IsInStations(StationState st)
        {
            // The Select does not change the count, so this is true exactly when some stored
            // station has st's UniqueStationID.
            var s = _stations.Where(_ => _.UniqueStationID == st.UniqueStationID).Select(_ => _.DirectoryNumber);
            return s.Count() > 0;
        }

        /// <summary>
        /// Substring match on the digit string, so "12" matches both 112 and 1203. Returns null
        /// rather than an empty list when nothing matches.
        /// </summary>
        public List<StationState> GetStationListOnMatchingDirnNo(string dirNo)
        {
            var s = _stations.Where(_ => _.DirectoryNumber.DigitString.Contains(dirNo));
            if (s.Count() > 0)
            {
                List<StationState> list = new List<StationState>();
                foreach (var item in s)
                {
                    list.Add(item);
                }
                return list;
            }

            return null;
        }

        /// <summary>
        /// Same shape as the directory-number search but on DisplayText. It gives null on no match,
        /// and the listed objects are the stored ones, so editing them edits the store.
        /// </summary>
        public List<StationState> GetStationListMatchingDisplayText(string text)
        {
            var s = _stations.Where(_ => _.DisplayText.Contains(text));
            if (s.Count() > 0)
            {
                List<StationState> list = new List<StationState>();
                foreach (var item in s)
                {
                    list.Add(item);
                }
                return list;
            }
            

            return null;
        }


        public List<StationState> GetStationListWithCallRequests()
        {
            // Pairs stations with call requests whose ReceivingStation HashCode equals the
            // station's DirectoryNumber HashCode; a station with two requests appears twice in
            // this sequence.
            var s = _stations.Join(_callRequests, s => s.DirectoryNumber.HashCode, car => car.ReceivingStation.HashCode, (s, car)=>s);
            if (s.Count() > 0)
            {
                List<StationState> list = new List<StationState>();
                foreach(var st in s)
                {
                    // Drops the repeats the join produces, so a station with three requests is
                    // listed once.
                    if (!list.Contains(st))
                        list.Add(st);
                }

                return list;
            }

            return null;
        }

        
        

        /// <summary>
        /// Compares with NetObjRef's == operator and returns null when no station matches.
        /// </summary>
        public StationState GetStationState(NetObjRef st)
        {
            var s = _stations.Where(_ => _.DirectoryNumber == st).FirstOrDefault();
            return s;
        }
        #endregion stations


        #region CallRequests
        public int ClearCallRequests()
        {
            int c = _callRequests.Count();
            _callRequests.Clear();
            return c;
        }

        public bool AddCallRequest(CallRequest cr)
        {
            // A request whose UniqueCallRequestID is already held gets false, and the stored one
            // is left as is.
            if(!IsInCallRequests(cr.UniqueCallRequestID))
                _callRequests.Add( cr.GetObjectCopy());
            else
                return false;
            return true;
            
        }

        /// <summary>
        /// Matches on UniqueCallRequestID, so request need not be the stored instance; false when
        /// no entry has that ID.
        /// </summary>
        public bool RemoveCallRequest(CallRequest request)
        {
            var car = _callRequests.Where( cr=>cr.UniqueCallRequestID == request.UniqueCallRequestID ).FirstOrDefault();
            return ((car != null) && _callRequests.Remove(car));
        }
        
        public bool IsInCallRequests(int uniqueMailID)
        {
            // uniqueMailID is compared with UniqueCallRequestID; projecting to MailText does not
            // affect the count.
            var s = _callRequests.Where(cr => cr.UniqueCallRequestID == uniqueMailID).Select(cr => cr.MailText);
            return (s.Count() > 0);
        }

        /// <summary>
        /// Returns null rather than an empty list when no request's ReceivingStation equals st
        /// under NetObjRef's == operator.
        /// </summary>
        public List<CallRequest> GetCallRequestListOnReceivingStation(NetObjRef st)
        {
            var s = _callRequests.Where(cr => cr.ReceivingStation == st);
            if (s.Count() > 0)
            {
                List<CallRequest> list = new List<CallRequest>();
                foreach (var item in s)
                {
                    list.Add(item);
                }
                return list;
            }

            return null;
        }

        public int GetCallRequestCount()
        {
            return _callRequests.Count();

        }
        #endregion

    }
}
