/*
 * Keeps per-client statistics in a dictionary keyed by remote ID. Internal callbacks for connect,
 * disconnect, traffic and state sync update the entries, and the data is read back as text
 * summaries or a Windows Forms tree. Every method that touches the dictionary holds one lock
 * object, so callbacks and display calls may come from different threads. Entries are created only
 * by RemoteClientConnected, and the other callbacks ignore unknown IDs. CleanUpClients drops
 * entries whose client has been disconnected for more than ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Syririx.AlphaCom.AlphaNet.Client;

namespace Syririx.AlphaCom.AlphaNet.RemoteServices
{
    /// <summary>
    /// Class to keep statistics for the remote clients
    /// </summary>
    public class RemoteClientsStatistics
    {
        /// <summary>
        /// RemoteClientConnected always sets this to true, and the other callbacks set it only for
        /// a known ID. No member of this class sets it back to false.
        /// </summary>
        bool _isModified;
        /// <summary>
        /// This is the one lock shared by all members. Holding it while enumerating keeps a
        /// callback from changing the dictionary mid-loop, which would make the enumeration throw.
        /// </summary>
        object _statisticsLock;

        /// <summary>
        /// The remote ID string is the key here and is also used as the TreeNode Name in
        /// RefreshClientsNodeTree.
        /// </summary>
        Dictionary<string, RemoteClientStatisics> _statistics = new Dictionary<string, RemoteClientStatisics>();

        public RemoteClientsStatistics()
        {
            _isModified = false;
            _statisticsLock = new object();
        }

        public bool IsModified
        {
            get { return _isModified; }
        }
        /// <summary>
        /// Gets the number of remote clients/dakboards
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfClients()
        {
            lock (_statisticsLock)
            {
                // This count includes disconnected entries that are still waiting for
                // CleanUpClients, unlike the client count in GetSummaryText.
                return _statistics.Count();
            }         
        }

        /// <summary>
        /// Removes clients that are not connected anymore
        /// </summary>
        public void CleanUpClients()
        {
            lock (_statisticsLock)
            {
                // Keys are collected first and removed afterwards, because removing from a
                // Dictionary while enumerating it throws InvalidOperationException.
                List<string> removedClients = new List<string>();
                foreach (KeyValuePair<string, RemoteClientStatisics> s in _statistics)
                    if (s.Value.IsReadyToBeRemoved())
                        removedClients.Add(s.Key);

                if (removedClients.Count > 0)
                {
                    foreach (String k in removedClients)
                        _statistics.Remove(k);
                }
            }

        }


        public override string ToString()
        {
            String s = "";
            lock (_statisticsLock)
            {

                // The "no clients" text is used only when the dictionary is empty. Otherwise one
                // CRLF-terminated line is appended per client.
                if (_statistics.Count() == 0)
                    s = "No Remote clients registered";

                foreach (KeyValuePair<string, RemoteClientStatisics> dict in _statistics)
                {
                    RemoteClientStatisics info = dict.Value;
                    // A disconnected client gets a "-" prefix. For example, 3 addressed, 5
                    // broadcast, 2 to AlphaCom and 4 internal give "id - Sent: 8(A:3/B:5) -
                    // Received: 6(A:2/I:4)".
                    s += String.Format("{0}{1} - Sent: {2}(A:{3}/B:{4}) - Received: {5}(A:{6}/I:{7})\r\n",
                        (info.IsConnected ? "" : "-"),
                        dict.Key, info.AddressedMessagesSent + info.BroadcastMessagesSent, info.AddressedMessagesSent, info.BroadcastMessagesSent,
                        info.ReceivedMessagesToAlphaCom + info.ReceivedMessagesInternal, info.ReceivedMessagesToAlphaCom, info.ReceivedMessagesInternal);
                }
            }
            return s;
        }

        public string GetSummaryText(bool indented)
        {
            string s = "";
            string indent = "";

            if( indented )
                indent = "  ";

            lock (_statisticsLock)
            {
                if (_statistics.Count() == 0)
                {
                    s = indent + "No Remote clients registered";
                }
                else
                {
                    // Only connected clients count toward the totals. If every entry is
                    // disconnected but not yet cleaned up, the output reads "0 Clients Registred"
                    // with zero totals instead of the "no clients" text.
                    int numberOfClients = 0;
                    int numberOfSentMsg = 0;
                    int numberOfRcvMsg = 0;

                    foreach (KeyValuePair<string, RemoteClientStatisics> dict in _statistics)
                    {
                        RemoteClientStatisics info = dict.Value;
                        if (info.IsConnected)
                        {
                            numberOfClients++;
                            numberOfSentMsg += info.AddressedMessagesSent + info.BroadcastMessagesSent;
                            numberOfRcvMsg += info.ReceivedMessagesInternal + info.ReceivedMessagesToAlphaCom;
                        }
                    }

                    // The plural "s" is dropped only when exactly one client is counted.
                    s += String.Format("{0}{1} Client{2} Registred\r\n", indent, numberOfClients, numberOfClients == 1 ? "" : "s");
                    s += String.Format("{0}Number of Messages Sent: {1}\r\n", indent, numberOfSentMsg);
                    s += String.Format("{0}Number of Messages Received: {1}\r\n", indent, numberOfRcvMsg);
                }
            }
            return s;
        }

        /// <summary>
        /// Mirrors the dictionary into the tree's top-level nodes, keyed by remote ID. It removes
        /// nodes without an entry, adds missing ones with six named children, and then rewrites all
        /// texts on every call. The TreeView is updated while the statistics lock is held. The
        /// method always returns true.
        /// </summary>
        public bool RefreshClientsNodeTree( ref TreeView treeView )
        {
            lock ( _statisticsLock)
            {
                if(_statistics.Count > 0)
                {
                    if (treeView.Nodes.Count > 0 )
                    {
                        // Remove 
                        List<String> removeNodes = new List<string>();
                        // Names are gathered first, so the Nodes collection is not modified while
                        // the foreach walks it.
                        foreach (TreeNode sub in treeView.Nodes)
                        {
                            if( !_statistics.ContainsKey( sub.Name ))
                                removeNodes.Add( sub.Name );
                        }

                        if( removeNodes.Count > 0 )
                        {
                            foreach( string k in removeNodes )
                            {
                                treeView.Nodes.RemoveByKey( k );
                            }
                        }
                    }

                    foreach (KeyValuePair<string, RemoteClientStatisics> dict in _statistics)
                    {
                        TreeNode n;
                        if (treeView.Nodes.ContainsKey(dict.Key))
                            n = treeView.Nodes[dict.Key];
                        else
                        {
                            // The child keys NodeSynch, StationSynch, SentBC, SentAd, RecAC and
                            // RecInt are looked up by name further down, so a rename here needs
                            // the matching change there. The "New Node" and "xx" texts are
                            // replaced in the same pass.
                            n = treeView.Nodes.Add(dict.Key, "New Node");
                            n.Nodes.Add("NodeSynch", "Nodes State Not Synchronized");
                            n.Nodes.Add("StationSynch", "Stations State Not Synchronized");
                            n.Nodes.Add("SentBC", "xx");
                            n.Nodes.Add("SentAd", "xx");
                            n.Nodes.Add("RecAC", "xx");
                            n.Nodes.Add("RecInt", "xx");
                        }

                        int sent = dict.Value.AddressedMessagesSent + dict.Value.BroadcastMessagesSent;
                        int received = dict.Value.ReceivedMessagesInternal + dict.Value.ReceivedMessagesToAlphaCom;

                        String nodeName = (dict.Value.IsConnected ? dict.Key : "-" + dict.Key );
                        n.Text = String.Format("{0} - Messages: Sent To {1}, Received From {2}", nodeName, sent, received);
                        // The colour repeats the connection state shown by the "-" prefix: green
                        // for connected, red for disconnected.
                        n.ForeColor = dict.Value.IsConnected ? System.Drawing.Color.Green : System.Drawing.Color.Red;
                        
                        // Synchronisation data
                        StateSyncInfo nodesInfo = dict.Value.NodesStateSynchInfo;
                        StateSyncInfo stationsInfo = dict.Value.StationsStateSynchInfo;
                        if (nodesInfo != null)
                        {
                            // While a sync has started but is not yet acknowledged, Start is later
                            // than End, so the previous text is kept. Before any sync both times
                            // are DateTime.MinValue, so the condition holds and the node reads 0
                            // bytes in 0 ms.
                            if (nodesInfo.EndSyncTime >= nodesInfo.StartSyncTime)
                                n.Nodes["NodeSynch"].Text = string.Format("Nodes State Synchronized, {0} bytes in {1} ms", nodesInfo.TransferedBytes,
                                   (nodesInfo.EndSyncTime - nodesInfo.StartSyncTime).TotalMilliseconds);
                        }
                        if (stationsInfo != null)
                        {
                            if (stationsInfo.EndSyncTime >= stationsInfo.StartSyncTime)
                                n.Nodes["StationSynch"].Text = string.Format("Stations State Synchronized, {0} bytes in {1} ms", stationsInfo.TransferedBytes,
                                    (stationsInfo.EndSyncTime - stationsInfo.StartSyncTime).TotalMilliseconds);
                        }

                        n.Nodes["SentBC"].Text = String.Format("Broadcast Messages : {0}", dict.Value.BroadcastMessagesSent);
                        n.Nodes["SentAd"].Text = String.Format("Addressed Messages : {0}", dict.Value.AddressedMessagesSent);
                        n.Nodes["RecAC"].Text = String.Format("Sent to ICX/AlphaCom : {0}", dict.Value.ReceivedMessagesToAlphaCom);
                        n.Nodes["RecInt"].Text = String.Format("Internal Messages : {0}", dict.Value.ReceivedMessagesInternal);
                    }
                }
                else
                {
                    // With no entries left, all tree nodes are removed at once instead of through
                    // the per-node removal above.
                    treeView.Nodes.Clear();
                }
            }
            return true;
        }

        /// <summary>
        /// Called when a client is connected
        /// </summary>
        /// <param name="remoteID"></param>
        internal void RemoteClientConnected(string remoteID)
        {
            lock (_statisticsLock)
            {
                _isModified = true;
                // A known ID keeps its counters and gets one more connection. A new ID starts a
                // fresh entry with NumberOfConnections = 1. Either way IsConnected becomes true,
                // which stops CleanUpClients from removing the entry.
                if (_statistics.ContainsKey(remoteID))
                {
                    _statistics[remoteID].NumberOfConnections++;
                    _statistics[remoteID].IsConnected = true;
                }
                else
                {
                    _statistics[remoteID] = new RemoteClientStatisics() { NumberOfConnections = 1 };
                    _statistics[remoteID].IsConnected = true;
                }
            }
        }

        /// <summary>
        /// Called when a client is disconnected
        /// </summary>
        /// <param name="remoteID"></param>
        internal void RemoteClientDisconnected(string remoteID)
        {
            lock (_statisticsLock)
            {
                // An unknown ID is ignored and IsModified is left unchanged. Setting IsConnected
                // to false stamps the disconnect time and starts the ten-second window used by
                // CleanUpClients.
                if (_statistics.ContainsKey(remoteID))
                {
                    _isModified = true;
                    _statistics[remoteID].IsConnected = false;
                }
            }
        }

        /// <summary>
        /// A messages was received from remote client
        /// </summary>
        /// <param name="remoteID"></param>
        /// <param name="msgToAlphaCom"></param>
        internal void RemoteClientMessageReceived(string remoteID, bool msgToAlphaCom)
        {
            lock (_statisticsLock)
            {
                if (_statistics.ContainsKey(remoteID))
                {
                    _isModified = true;
                    // The flag picks the counter: messages forwarded to AlphaCom or messages
                    // handled internally.
                    if (msgToAlphaCom)
                        _statistics[remoteID].ReceivedMessagesToAlphaCom++;
                    else
                        _statistics[remoteID].ReceivedMessagesInternal++;
                }
            }
        }

        /// <summary>
        /// Messages were sent to a remote client
        /// </summary>
        /// <param name="remoteID"></param>
        /// <param name="addressedMsg"></param>
        /// <param name="count"></param>
        internal void SentAlphaNetMessage(string remoteID, bool addressedMsg, int count)
        {
            lock (_statisticsLock)
            {
                if (_statistics.ContainsKey(remoteID))
                {
                    _isModified = true;
                    // The whole count is added, so one call can record a batch. For example, count
                    // 4 with addressedMsg false raises BroadcastMessagesSent by 4.
                    if (addressedMsg)
                        _statistics[remoteID].AddressedMessagesSent += count;
                    else
                        _statistics[remoteID].BroadcastMessagesSent += count;
                }
            }
        }

        internal void RemoteClientSynchingNodes(string remoteID, long bytes)
        {
            lock (_statisticsLock)
            {
                if (_statistics.ContainsKey(remoteID))
                {
                    _isModified = true;
                    // Each new node sync overwrites the byte count and start time. EndSyncTime is
                    // left alone, so it stays earlier than the start until RemoteClientSynchAcked
                    // runs.
                    _statistics[remoteID].NodesStateSynchInfo.TransferedBytes = bytes;
                    _statistics[remoteID].NodesStateSynchInfo.StartSyncTime = DateTime.Now;
                }
            }
        }

        internal void RemoteClientSynchingStations(string remoteID, long bytes)
        {
            lock (_statisticsLock)
            {
                if (_statistics.ContainsKey(remoteID))
                {
                    _isModified = true;
                    _statistics[remoteID].StationsStateSynchInfo.TransferedBytes = bytes;
                    _statistics[remoteID].StationsStateSynchInfo.StartSyncTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Stamps the end time of the record matching the mode. Any other ConnectionReadMode value
        /// changes no time, yet IsModified is still set for a known ID.
        /// </summary>
        internal void RemoteClientSynchAcked(string remoteID, ConnectionReadMode mode)
        {
            lock (_statisticsLock)
            {
                if (_statistics.ContainsKey(remoteID))
                {
                    _isModified = true;
                    switch (mode)
                    {
                        case ConnectionReadMode.SynchNodeStates:
                            _statistics[remoteID].NodesStateSynchInfo.EndSyncTime = DateTime.Now;
                            break;

                        case ConnectionReadMode.SynchStationStates:
                            _statistics[remoteID].StationsStateSynchInfo.EndSyncTime = DateTime.Now;
                            break;
                    }
                }
            }
        }
    }

}
