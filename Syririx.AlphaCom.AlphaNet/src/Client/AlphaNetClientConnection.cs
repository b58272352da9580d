/*
 * Defines the abstract contract for a client connection, which concrete subclasses implement.
 * Callers subscribe to events for connection up and down, incoming data messages, and completed
 * node or station state synchronisations. They drive the connection through methods that start and
 * stop listening, write commands and request synchronisation. Per-station state results are fed
 * back through the receive methods. The base class itself only keeps a protected connected flag
 * and a verbose print level.
 */
using Syririx.AlphaCom.AlphaNet.Properties;
using System;
using System.Collections.Generic;
using System.Timers;

namespace Syririx.AlphaCom.AlphaNet.Client
{
    internal abstract class AlphaNetClientConnection
    {
        #region Delegates
        public delegate void AlphaNetClientConnectionUpHandler(int status);

        public delegate void AlphaNetClientConnectionDownHandler(string message);

        public delegate void AlphaComDataMessageReceivedHandler(string message);

        /// <summary>
        /// Synch handlers deliver the synchronised set together with the bytes transferred and the
        /// elapsed time of that synchronisation.
        /// </summary>
        public delegate void AlphaComNodesStateSynchHandler(Nodes nodes, long bytesTransfered, TimeSpan synchTime);

        public delegate void AlphaComStationsStateSynchHandler(Stations stations, long bytesTransfered, TimeSpan synchTime);
        #endregion

        #region Events
        public abstract event AlphaNetClientConnectionUpHandler OnAlphaNetClientConnectionUp;

        public abstract event AlphaNetClientConnectionDownHandler OnAlphaNetClientConnectionDown;

        public abstract event AlphaComDataMessageReceivedHandler OnAlphaComDataMessageReceivedHandler;

        public abstract event AlphaComNodesStateSynchHandler OnAlphaComNodesStateSynched;

        public abstract event AlphaComStationsStateSynchHandler OnAlphaComStationsStatesSynched;
        #endregion

        #region Abstract Methods
        internal abstract void StartListening();

        internal abstract void StopListen();

        internal abstract void SafeStopListen();

        /// <summary>
        /// The source argument tells the implementation which caller issued the command.
        /// </summary>
        internal abstract bool Write(string cmd, WriteCommandSource source);

        public abstract void Dispose();

        public abstract void SynchronizeNodes(List<int> nodeList);
        public abstract void SynchronizeStations(int node);

        public abstract void SynchronizeFinished();

        public abstract void SynchStStateReceived(int node, ushort stPhyNo);
        /// <summary>
        /// Reports the node's station count and synch status through out parameters.
        /// </summary>
        public abstract void SynchStStateEolReceived(int node, out int stationCount, out StationsSynchStatus status);
        #endregion

        #region Accessors


        /// <summary>
        /// Protected, so only subclasses can read or change the connection state.
        /// </summary>
        protected bool IsConnected { get; set; }


        VerboseLevel _verbosePrintLevel;
        /// <summary>
        /// Plain get and set with no validation, so any VerboseLevel value is stored as given.
        /// </summary>
        public VerboseLevel VerbosePrintLevel
        {
            get { return _verbosePrintLevel; }
            set { _verbosePrintLevel = value; }
        }

        #endregion

    }
}
