namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// How a message prints itself through ToString
    /// </summary>
    public enum MessagePrintFormat
    {
        OneLine,
        Short,
        Detailed,
        XML,
        XMLPretty,
        Custom,
        Terminal,
    }

    /// <summary>
    /// How a NetObjRef prints itself through ToString
    /// </summary>
    public enum StationIDFormat
    {
        /// <summary>
        /// Node and directory number, as GetNodeDirNoString gives them
        /// </summary>
        NodeDirNo,
        /// <summary>
        /// The directory number alone
        /// </summary>
        DirNo,
    }
}
