/*
 * Tests RemoteClientsStatistics, which counts messages sent to and received from each remote
 * client and renders the counts as text and as a TreeView. Clients stay listed after they
 * disconnect, marked with a "-" prefix, and a reconnect keeps their counters.
 */
using System.Windows.Forms;
using Syririx.AlphaCom.AlphaNet.Client;
using Syririx.AlphaCom.AlphaNet.RemoteServices;
using Xunit;

namespace Tests
{
    public class StatisticsTests
    {
        [Fact]
        public void ClientsMessagesAndTexts()
        {
            RemoteClientsStatistics stats = new RemoteClientsStatistics();
            Assert.Equal("No Remote clients registered", stats.ToString());
            Assert.Equal("  No Remote clients registered", stats.GetSummaryText(true));

            // A message from an unregistered client is ignored and leaves the statistics
            // unmodified.
            stats.RemoteClientMessageReceived("unknown", true);
            Assert.False(stats.IsModified);

            stats.RemoteClientConnected("a");
            stats.RemoteClientConnected("b");
            stats.SentAlphaNetMessage("a", true, 3);
            stats.SentAlphaNetMessage("a", false, 2);
            stats.RemoteClientMessageReceived("a", true);
            stats.RemoteClientMessageReceived("a", false);
            stats.SentAlphaNetMessage("unknown", true, 5);
            // A disconnected client is still counted by GetNumberOfClients but not in the
            // summary's "Registred" count.
            stats.RemoteClientDisconnected("b");
            Assert.True(stats.IsModified);
            Assert.Equal(2, stats.GetNumberOfClients());

            Assert.Equal("a - Sent: 5(A:3/B:2) - Received: 2(A:1/I:1)\r\n-b - Sent: 0(A:0/B:0) - Received: 0(A:0/I:0)\r\n", stats.ToString());
            Assert.Equal("1 Client Registred\r\nNumber of Messages Sent: 5\r\nNumber of Messages Received: 2\r\n", stats.GetSummaryText(false));

            // A reconnect keeps the counters.
            stats.RemoteClientConnected("b");
            stats.RemoteClientConnected("a");
            Assert.StartsWith("2 Clients Registred\r\nNumber of Messages Sent: 5\r\n", stats.GetSummaryText(false));
            // With both clients connected, clean-up removes neither.
            stats.CleanUpClients();
            Assert.Equal(2, stats.GetNumberOfClients());
        }

        [Fact]
        public void TreeViewFollowsTheClients()
        {
            RemoteClientsStatistics stats = new RemoteClientsStatistics();
            TreeView tree = new TreeView();
            // A node that matches no client is removed when the tree is refreshed.
            tree.Nodes.Add("gone", "old");
            stats.RemoteClientConnected("a");
            stats.SentAlphaNetMessage("a", false, 4);
            stats.RemoteClientSynchingStations("a", 2048);
            // Only the station sync is acknowledged, so the node sync still reads "Not
            // Synchronized". The 4 messages sent with false are shown as broadcasts.
            stats.RemoteClientSynchAcked("a", ConnectionReadMode.SynchStationStates);
            stats.RemoteClientSynchingNodes("a", 10);

            Assert.True(stats.RefreshClientsNodeTree(ref tree));
            Assert.Single(tree.Nodes);
            TreeNode a = tree.Nodes["a"];
            Assert.Equal("a - Messages: Sent To 4, Received From 0", a.Text);
            Assert.StartsWith("Stations State Synchronized, 2048 bytes in ", a.Nodes["StationSynch"].Text);
            Assert.Equal("Nodes State Not Synchronized", a.Nodes["NodeSynch"].Text);
            Assert.Equal("Broadcast Messages : 4", a.Nodes["SentBC"].Text);

            stats.RemoteClientDisconnected("a");
            stats.RefreshClientsNodeTree(ref tree);
            // A disconnected client keeps its node, prefixed with "-" and drawn in red.
            Assert.Equal("-a - Messages: Sent To 4, Received From 0", tree.Nodes["a"].Text);
            Assert.Equal(System.Drawing.Color.Red, tree.Nodes["a"].ForeColor);
        }
    }
}
