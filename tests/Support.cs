using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Collects what is written to it line by line, so a test can wait for a line
    /// </summary>
    class LineRecorder : TextWriter
    {
        readonly StringBuilder _line = new StringBuilder();
        public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

        public override Encoding Encoding { get { return Encoding.UTF8; } }

        public override void Write(char value)
        {
            lock (_line)
            {
                if (value == '\n')
                {
                    Lines.Add(_line.ToString().TrimEnd('\r'));
                    _line.Clear();
                }
                else
                    _line.Append(value);
            }
        }

        /// <summary>
        /// Waits up to some seconds (5 unless given) for a line that holds the text
        /// </summary>
        public bool WaitFor(string text, int seconds = 5)
        {
            string line;
            while (Lines.TryTake(out line, seconds * 1000))
                if (line.Contains(text))
                    return true;
            return false;
        }
    }

    static class Net
    {
        /// <summary>
        /// A loopback port that nothing listens on
        /// </summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
