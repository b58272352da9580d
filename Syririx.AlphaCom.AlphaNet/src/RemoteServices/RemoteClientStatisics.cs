/*
 * Tracks one remote client's connection state, message counters and two state synchronisation
 * records. Setting IsConnected to false stamps the disconnect time, and IsReadyToBeRemoved uses it
 * to report entries that have been disconnected for more than ten seconds. Nothing here locks;
 * RemoteClientsStatistics wraps every access in its own lock.
 */
using System;

namespace Syririx.AlphaCom.AlphaNet.RemoteServices
{
    /// <summary>
    /// Class to hole information about the messages sent and received to remote clients
    /// </summary>
    class RemoteClientStatisics
    {
        bool _isConnected;
        /// <summary>
        /// This is assigned only when IsConnected is set to false, and it stays DateTime.MinValue
        /// until then.
        /// </summary>
        DateTime _disconnectTime;
        int _numberOfConnections;
        int _broadcastMessagesSent;
        int _addressedMessagesSent;
        int _receivedMessagesToAlphaCom;
        int _receivedMessagesInternal;
        StateSyncInfo _nodesStateSynchInfo;
        StateSyncInfo _stationsStateSynchInfo;

        public RemoteClientStatisics()
        {
            _isConnected = false;

            _numberOfConnections = 0;
            _broadcastMessagesSent = 0;
            _addressedMessagesSent = 0;

            // Both sync records are created up front, so callers can write their fields without
            // null checks. Their times start at DateTime.MinValue.
            _nodesStateSynchInfo = new StateSyncInfo();
            _stationsStateSynchInfo = new StateSyncInfo();
        }

        public bool IsConnected
        {
            get { return _isConnected;  }

            // Setting false again, even while already disconnected, refreshes the stamp and
            // restarts the ten-second window.
            set { 
                if( !value )
                {
                    _disconnectTime = DateTime.Now;
                }
                _isConnected = value; 
            }
        }

        /// <summary>
        /// For example, a client disconnected at t: at t+10 s the elapsed time is 10, which is not
        /// greater than 10, so the method returns false; at t+11 s it returns true. A connected
        /// client never qualifies.
        /// </summary>
        public bool IsReadyToBeRemoved()
        {
            if(IsConnected)
                return false;

            // Disconnectet over 10 sec
            return (DateTime.Now - _disconnectTime).TotalSeconds > 10;

        }
        public int NumberOfConnections
        {
            get { return _numberOfConnections; }
            set { _numberOfConnections = value; }
        }

        public int BroadcastMessagesSent
        {
            get { return _broadcastMessagesSent;  }
            set { _broadcastMessagesSent = value; }
        }

        public int AddressedMessagesSent
        {
            get { return _addressedMessagesSent; }
            set { _addressedMessagesSent = value; }
        }
        public int ReceivedMessagesToAlphaCom
        {
            get { return _receivedMessagesToAlphaCom; }
            set { _receivedMessagesToAlphaCom = value; }
        }
        public int ReceivedMessagesInternal
        {
            get { return _receivedMessagesInternal; }
            set { _receivedMessagesInternal = value; }
        }

        public StateSyncInfo NodesStateSynchInfo
        {
            get { return _nodesStateSynchInfo; }
            set { _nodesStateSynchInfo = value; }
        }
        public StateSyncInfo StationsStateSynchInfo
        {
            get { return _stationsStateSynchInfo; }
            set { _stationsStateSynchInfo = value; }
        }
    }

    /// <summary>
    /// Start is written when a sync begins and End when it is acknowledged, so End - Start is the
    /// sync duration only once End is at or after Start.
    /// </summary>
    public class StateSyncInfo
    {
        public long TransferedBytes;
        public DateTime StartSyncTime;
        public DateTime EndSyncTime;
    }
}
