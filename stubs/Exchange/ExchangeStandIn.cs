// Stand-in for the intercom exchange, a device these machines do not have. It serves the link of
// ../shared/DESIGN.md ("The exchange link") on 127.0.0.1 for one node (1) with the stations given
// to it, prints every command a client sends, answers the client's requests and pushes the events
// typed to it to the links that logged in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Exchange
{
    public class ExchangeStandIn
    {
        public const string Usage = "events: busy <st> | free <st> | connect <a> <b> | disconnect <a> <b> | state <st> <rci> <rco> [off] | "
            + "mail <to> <from|-> <text> | unmail <to> <tag> | param <a> <b> <p1> <p2> <p3> <p4> <p5> | string <text> | drop";

        const byte Node = 1;
        const int DeviceInfoId = 0x01, StationStateId = 0x02, StationConnectId = 0x03, StationDisconnectId = 0x04, StationBusyId = 0x05,
            StationFreeId = 0x06, QElementAddedId = 0x0A, QElementRemovedId = 0x0B, CustomParameterId = 0x0C, CustomStringId = 0x0D;

        class Station { public string DirNo, Name; public uint State; public ushort Rci, Rco; }
        class Mail { public string To, From, Text; public ushort Tag; public DateTime Time; }
        class Link { public TcpClient Tcp; public StreamWriter Writer; public bool LoggedIn; public int Number; }

        readonly List<Station> _stations = new List<Station>();
        readonly List<Mail> _mails = new List<Mail>();
        readonly Dictionary<string, ushort> _connections = new Dictionary<string, ushort>();
        readonly List<Link> _links = new List<Link>();
        readonly object _lock = new object();
        ushort _nextTag = 1, _nextRef = 1;
        int _linkCount;
        TcpListener _listener;

        /// <summary>
        /// Where the stand-in prints the links' commands
        /// </summary>
        public TextWriter Output = Console.Out;

        /// <summary>
        /// Stations as "101=Front Door", or "101" alone (named "Station 101")
        /// </summary>
        public ExchangeStandIn(IEnumerable<string> stations)
        {
            foreach (string s in stations)
            {
                string[] parts = s.Split(new[] { '=' }, 2);
                _stations.Add(new Station { DirNo = parts[0], Name = parts.Length > 1 ? parts[1] : "Station " + parts[0] });
            }
        }

        /// <summary>
        /// Listens on 127.0.0.1 and the port (0 takes a free one); returns the port
        /// </summary>
        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(AcceptLinks) { IsBackground = true }.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            _listener.Stop();
            Execute("drop");
        }

        void AcceptLinks()
        {
            try
            {
                while (true)
                {
                    TcpClient tcp = _listener.AcceptTcpClient();
                    Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
                    Link link = new Link { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), latin1) { NewLine = "\n", AutoFlush = true } };
                    lock (_lock)
                    {
                        link.Number = ++_linkCount;
                        _links.Add(link);
                    }
                    Output.WriteLine("[link {0}] connected", link.Number);
                    new Thread(() => ReadCommands(link, new StreamReader(tcp.GetStream(), latin1))) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        void ReadCommands(Link link, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Answer(link, line.Trim());
                    Output.WriteLine("[link {0}] {1}", link.Number, line);
                }
            }
            catch (Exception)
            {
            }
            lock (_lock)
                _links.Remove(link);
            Output.WriteLine("[link {0}] closed", link.Number);
        }

        void Answer(Link link, string command)
        {
            string gss = command.StartsWith("@") ? command.Substring(command.IndexOf(' ') + 1) : command;
            lock (_lock)
            {
                if (command == "$LOGIN")
                    link.LoggedIn = true;
                if (command == "$LOGIN" || command == "$GDI")
                    Send(link, Message(DeviceInfoId, 0, U1(1) + U1(1) + U1(0) + U1(0) + Text16("Exchange node 1")));
                else if (gss == "$GSS" && (gss == command || Convert.ToInt32(command.Substring(1, command.IndexOf(' ') - 1), 16) == Node))
                {
                    for (int i = 0; i < _stations.Count; i++)
                        Send(link, Message(StationStateId, (ushort)(i + 1), StateBody(_stations[i])));
                    Send(link, Message(StationStateId, 0, "00"));
                }
                else if (command == "$GCR")
                {
                    foreach (Mail m in _mails)
                        Send(link, Message(QElementAddedId, 0, MailBody(m)));
                }
            }
        }

        /// <summary>
        /// Runs one typed event; returns what to print
        /// </summary>
        public string Execute(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                return "";
            lock (_lock)
            {
                try
                {
                    switch (w[0])
                    {
                        case "busy":
                        case "free":
                            Station station = Find(w[1]);
                            station.State = w[0] == "busy" ? station.State | 1 : station.State & ~1u;
                            return Push(w[0] == "busy" ? StationBusyId : StationFreeId, Ref(station.DirNo));
                        case "connect":
                            ushort newRef = _nextRef++;
                            _connections[w[1] + " " + w[2]] = newRef;
                            return Push(StationConnectId, Ref(Find(w[1]).DirNo) + Ref(Find(w[2]).DirNo) + U2(newRef) + Clock(DateTime.Now));
                        case "disconnect":
                            ushort oldRef;
                            _connections.TryGetValue(w[1] + " " + w[2], out oldRef);
                            _connections.Remove(w[1] + " " + w[2]);
                            return Push(StationDisconnectId, Ref(Find(w[1]).DirNo) + Ref(Find(w[2]).DirNo) + U2(oldRef));
                        case "state":
                            Station st = Find(w[1]);
                            st.Rci = ushort.Parse(w[2]);
                            st.Rco = ushort.Parse(w[3]);
                            st.State = w.Length > 4 && w[4] == "off" ? st.State | 2 : st.State & ~2u;
                            return Push(StationStateId, StateBody(st));
                        case "mail":
                            Mail m = new Mail { To = Find(w[1]).DirNo, From = w[2] == "-" ? null : Find(w[2]).DirNo, Tag = _nextTag++,
                                Text = string.Join(" ", w.Skip(3)), Time = DateTime.Now };
                            _mails.Add(m);
                            return Push(QElementAddedId, MailBody(m)) + ", tag " + m.Tag;
                        case "unmail":
                            string to = Find(w[1]).DirNo;
                            ushort tag = ushort.Parse(w[2]);
                            _mails.RemoveAll(x => x.To == to && x.Tag == tag);
                            return Push(QElementRemovedId, Ref(to) + U2(tag));
                        case "param":
                            return Push(CustomParameterId, Ref(Find(w[1]).DirNo) + Ref(Find(w[2]).DirNo)
                                + string.Concat(w.Skip(3).Take(5).Select(p => U2(ushort.Parse(p)))));
                        case "string":
                            return Push(CustomStringId, string.Concat(Encoding.GetEncoding("iso-8859-1").GetBytes(line.Trim().Substring(7)).Select(b => U1(b))));
                        case "drop":
                            foreach (Link link in _links)
                                link.Tcp.Close();
                            return "dropped " + _links.Count + " link(s)";
                    }
                }
                catch (Exception ex)
                {
                    return ex.Message + "\n" + Usage;
                }
            }
            return Usage;
        }

        Station Find(string dirNo)
        {
            Station st = _stations.FirstOrDefault(s => s.DirNo == dirNo);
            if (st == null)
                throw new ArgumentException("unknown station " + dirNo);
            return st;
        }

        string Push(int id, string body)
        {
            string message = Message(id, 0, body);
            int sent = 0;
            foreach (Link link in _links.Where(l => l.LoggedIn))
            {
                Send(link, message);
                sent++;
            }
            return string.Format("sent {0} to {1} link(s)", message, sent);
        }

        static void Send(Link link, string message)
        {
            try
            {
                link.Writer.WriteLine(message);
            }
            catch (Exception)
            {
                // The link is closing.
            }
        }

        string StateBody(Station st)
        {
            return Ref(st.DirNo) + U1(0) + st.State.ToString("X8") + U1(0) + U2(st.Rci) + U2(st.Rco) + Text16(st.Name);
        }

        string MailBody(Mail m)
        {
            return Ref(m.To) + (m.From == null ? "00" : Ref(m.From)) + U2(m.Tag) + U1(100) + Clock(m.Time) + Text16(m.Text);
        }

        /// <summary>
        /// Header: source (node in the high byte), destination, hop count, class, reference, id
        /// </summary>
        static string Message(int id, ushort reference, string body)
        {
            return U2((ushort)(Node << 8)) + U2(0) + U1(0) + U1(0) + U2(reference) + U2((ushort)id) + body;
        }

        /// <summary>
        /// NETOBJREF format 2: length, format, node, then the digits padded with F to whole bytes
        /// </summary>
        static string Ref(string dirNo)
        {
            string digits = dirNo.Length % 2 == 1 ? dirNo + "F" : dirNo;
            return (1 + digits.Length / 2).ToString("X") + "2" + U1(Node) + digits;
        }

        static string Text16(string text)
        {
            return "\"" + text.PadRight(16).Substring(0, 16) + "\"";
        }

        static string Clock(DateTime t)
        {
            return t.Year.ToString("X4") + U1((byte)t.Month) + U1((byte)t.Day) + U1((byte)t.Hour) + U1((byte)t.Minute) + U1((byte)t.Second);
        }

        static string U1(byte value)
        {
            return value.ToString("X2");
        }

        static string U2(ushort value)
        {
            return value.ToString("X4");
        }
    }
}
