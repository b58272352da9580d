// Console start of the exchange stand-in: port and stations on the command line, events on
// standard input.
using System;
using System.Linq;
using System.Threading;

namespace Exchange
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: Exchange <port> <dirno>[=<name>] ...");
                return;
            }
            ExchangeStandIn exchange = new ExchangeStandIn(args.Skip(1));
            Console.WriteLine("Exchange stand-in, node 1, listening on 127.0.0.1:{0}", exchange.Start(port));
            Console.WriteLine(ExchangeStandIn.Usage);
            string line;
            while ((line = Console.ReadLine()) != null)
                Console.WriteLine(exchange.Execute(line));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
