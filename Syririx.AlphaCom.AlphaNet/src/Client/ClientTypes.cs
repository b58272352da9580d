using System.Collections.Generic;

namespace Syririx.AlphaCom.AlphaNet.Client
{
    /// <summary>
    /// How much a client writes to the console; Debug writes each command and received message
    /// </summary>
    public enum VerboseLevel
    {
        None,
        Debug,
    }

    /// <summary>
    /// Who wrote a command: the application, or the client for its own requests
    /// </summary>
    public enum WriteCommandSource
    {
        Application,
        Internal,
    }

    /// <summary>
    /// Outcome of a node's ended station list: other nodes still sending, or all finished
    /// </summary>
    public enum StationsSynchStatus
    {
        Synchronizing,
        Finished,
    }

    /// <summary>
    /// What a link is reading: plain messages or one of the two state syncs
    /// </summary>
    public enum ConnectionReadMode
    {
        Normal,
        SynchNodeStates,
        SynchStationStates,
    }

    /// <summary>
    /// Normal links get answers to their requests; Login links also get every pushed event
    /// </summary>
    public enum AlphaComConnectionType
    {
        Normal,
        Login,
    }

    /// <summary>
    /// Nodes whose station states are being synchronized
    /// </summary>
    public class Nodes : List<int>
    {
    }

    /// <summary>
    /// Count of synchronized stations, keyed by node
    /// </summary>
    public class Stations : Dictionary<int, int>
    {
    }
}
