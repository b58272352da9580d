/*
 * Holds the remote IP address, port and connection type that describe one connection target.
 */
namespace Syririx.AlphaCom.AlphaNet.Client
{
    internal class AlphaComConnectionInfo
    {
        public string RemoteIP { get; set; }

        public int RemotePort { get; set; }

        public AlphaComConnectionType ConnectionType { get; set; }
    }
}
