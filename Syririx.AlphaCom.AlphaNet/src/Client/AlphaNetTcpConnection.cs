/*
 * Holds one TCP link to the exchange and the state of a station-state sync round. StartListening
 * opens the link with ISO-8859-1 reader and writer. StartMonitorThread then runs ReadLines on a
 * background thread, which hands each non-empty line to the received-line event and raises the
 * down event when the link ends without StopListen. SynchronizeStations starts or extends a round
 * and sends the request, and SynchStStateReceived and SynchStStateEolReceived track each node
 * until the last pending one ends, after which SynchronizeFinished reports counts, bytes and
 * elapsed time. The node list and counts are guarded by locking _synchNodes, and writes by
 * _writeLock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Syririx.AlphaCom.AlphaNet.Messages;

namespace Syririx.AlphaCom.AlphaNet.Client
{
    /// <summary>
    /// TCP link to the exchange, one message a line, with the bookkeeping of the station-state
    /// sync: the nodes asked for their stations, and the stations counted per node.
    /// </summary>
    internal class AlphaNetTcpConnection : AlphaNetClientConnection
    {
        AlphaComConnectionInfo _info;
        TcpClient _tcp;
        StreamReader _reader;
        StreamWriter _writer;
        /// <summary>
        /// Serializes WriteLine calls from the reading thread and application threads so that two
        /// commands never interleave on the stream.
        /// </summary>
        object _writeLock = new object();

        /// <summary>
        /// Set by StopListen, so the reading thread ends without the down event
        /// </summary>
        volatile bool _stopping;

        /// <summary>
        /// Holds the pending nodes and is also the lock object for them and for _synchStations.
        /// </summary>
        Nodes _synchNodes = new Nodes();
        Stations _synchStations = new Stations();
        Stopwatch _synchTime = new Stopwatch();
        /// <summary>
        /// Changed through Interlocked because the reading thread adds to it while
        /// SynchronizeStations resets it.
        /// </summary>
        long _bytesReceived;

        public AlphaNetTcpConnection(AlphaComConnectionInfo info)
        {
            _info = info;
        }

        #region Events
        public override event AlphaNetClientConnectionUpHandler OnAlphaNetClientConnectionUp;

        public override event AlphaNetClientConnectionDownHandler OnAlphaNetClientConnectionDown;

        public override event AlphaComDataMessageReceivedHandler OnAlphaComDataMessageReceivedHandler;

        public override event AlphaComNodesStateSynchHandler OnAlphaComNodesStateSynched;

        public override event AlphaComStationsStateSynchHandler OnAlphaComStationsStatesSynched;
        #endregion

        /// <summary>
        /// Opens the link; a refused link leaves it closed and raises nothing. A Login link logs
        /// in first, so the exchange pushes its events to it.
        /// </summary>
        internal override void StartListening()
        {
            try
            {
                // Reset before connecting, so a link reopened after StopListen reports its own
                // down event again.
                _stopping = false;
                _tcp = new TcpClient();
                _tcp.Connect(_info.RemoteIP, _info.RemotePort);
                Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
                _reader = new StreamReader(_tcp.GetStream(), latin1);
                // Reader and writer share one network stream; each command ends in a bare line
                // feed and AutoFlush sends it at once.
                _writer = new StreamWriter(_tcp.GetStream(), latin1) { NewLine = "\n", AutoFlush = true };
                IsConnected = true;
            }
            catch (Exception ex)
            {
                IsConnected = false;
                Console.WriteLine("AlphaNet link to {0}:{1} failed: {2}", _info.RemoteIP, _info.RemotePort, ex.Message);
                return;
            }
            // Written before the up event, so it precedes any command a subscriber writes from
            // that event.
            if (_info.ConnectionType == AlphaComConnectionType.Login)
                Write("$LOGIN", WriteCommandSource.Internal);
            if (OnAlphaNetClientConnectionUp != null)
                OnAlphaNetClientConnectionUp(1);
        }

        /// <summary>
        /// Starts the thread that hands each received line to OnAlphaComDataMessageReceivedHandler
        /// </summary>
        internal void StartMonitorThread()
        {
            if (!IsConnected)
                return;
            // The fields are copied so the thread keeps the link it started with, and ReadLines
            // compares it with _tcp to detect a replaced link.
            TcpClient tcp = _tcp;
            StreamReader reader = _reader;
            new Thread(() => ReadLines(tcp, reader)) { IsBackground = true, Name = "AlphaNet monitor" }.Start();
        }

        void ReadLines(TcpClient tcp, StreamReader reader)
        {
            string reason = "Connection closed by the exchange";
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // The one added is for the line end that ReadLine strips; a 30-character line
                    // adds 31.
                    Interlocked.Add(ref _bytesReceived, line.Length + 1);
                    // Empty lines are counted but not passed on.
                    if (line.Length > 0 && OnAlphaComDataMessageReceivedHandler != null)
                        OnAlphaComDataMessageReceivedHandler(line);
                }
            }
            catch (Exception ex)
            {
                // A read failure, such as one caused by Close, replaces the default reason.
                reason = ex.Message;
            }
            // A stopped or replaced link ends quietly.
            if (_stopping || tcp != _tcp)
                return;
            IsConnected = false;
            if (OnAlphaNetClientConnectionDown != null)
                OnAlphaNetClientConnectionDown(reason);
        }

        internal override void StopListen()
        {
            // Set before Close so the reading thread sees it when the closed socket ends its read,
            // and skips the down event.
            _stopping = true;
            IsConnected = false;
            if (_tcp != null)
                _tcp.Close();
        }

        internal override void SafeStopListen()
        {
            try
            {
                StopListen();
            }
            catch (Exception)
            {
            }
        }

        internal override bool Write(string cmd, WriteCommandSource source)
        {
            if (!IsConnected)
                return false;
            try
            {
                lock (_writeLock)
                    _writer.WriteLine(cmd);
            }
            catch (Exception)
            {
                // A failed write returns false but does not close the link; the down event comes
                // only from the reading thread.
                return false;
            }
            if (VerbosePrintLevel == VerboseLevel.Debug)
                Console.WriteLine("> {0}", cmd);
            return true;
        }

        public override void Dispose()
        {
            SafeStopListen();
        }

        public override void SynchronizeNodes(List<int> nodeList)
        {
            foreach (int node in nodeList)
                SynchronizeStations(node);
        }

        /// <summary>
        /// Asks a node for its station states; a new sync round starts when no node is pending
        /// </summary>
        public override void SynchronizeStations(int node)
        {
            lock (_synchNodes)
            {
                // When no node is pending a new round starts, with counts, byte counter and timer
                // reset. A node asked while others are pending joins the running round.
                if (_synchNodes.Count == 0)
                {
                    _synchStations.Clear();
                    Interlocked.Exchange(ref _bytesReceived, 0);
                    _synchTime.Restart();
                }
                if (!_synchNodes.Contains(node))
                    _synchNodes.Add(node);
                // Asking a pending node again resets its count to 0.
                _synchStations[node] = 0;
            }
            // Written after the lock is released, so the lock is not held during the socket write.
            Write(ApplicationMessage.GetCommandRoutingPrefix((UInt16)node, 0) + "$GSS", WriteCommandSource.Internal);
        }

        public override void SynchronizeFinished()
        {
            _synchTime.Stop();
            if (OnAlphaComStationsStatesSynched != null)
                OnAlphaComStationsStatesSynched(_synchStations, Interlocked.Read(ref _bytesReceived), _synchTime.Elapsed);
        }

        public override void SynchStStateReceived(int node, ushort stPhyNo)
        {
            lock (_synchNodes)
            {
                // Stations from a node that is not pending, or whose list already ended, are not
                // counted.
                if (_synchNodes.Contains(node))
                    _synchStations[node]++;
            }
        }

        /// <summary>
        /// Finished only when this node was pending and was the last one
        /// </summary>
        public override void SynchStStateEolReceived(int node, out int stationCount, out StationsSynchStatus status)
        {
            lock (_synchNodes)
            {
                // Remove returns true only the first time, so a repeated marker gives
                // Synchronizing and Finished is reported once per round.
                bool pending = _synchNodes.Remove(node);
                // A node that was never asked yields a count of 0.
                _synchStations.TryGetValue(node, out stationCount);
                status = pending && _synchNodes.Count == 0 ? StationsSynchStatus.Finished : StationsSynchStatus.Synchronizing;
            }
        }
    }
}
