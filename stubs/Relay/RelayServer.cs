// Stand-in for the game's online match server (which can't be had here):
// a small relay that pairs players two by two and passes their lines to each other.
// Not the real server.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Relay
{
    public sealed class RelayServer
    {
        private sealed class Client
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public readonly object WriteLock = new object();
            public string Name;
            public Client Partner;
            public bool Gone;

            public void Send(string line)
            {
                lock (WriteLock)
                {
                    try { Writer.Write(line + "\n"); Writer.Flush(); }
                    catch (Exception) { } // the reader thread notices the broken connection
                }
            }
        }

        private readonly IPAddress host;
        private readonly int requestedPort;
        private readonly object gate = new object();
        private readonly List<Client> clients = new List<Client>();
        private readonly List<Client> waiting = new List<Client>();
        private TcpListener listener;

        public RelayServer(string host, int port)
        {
            this.host = IPAddress.Parse(host);
            requestedPort = port;
        }

        public int Port { get; private set; }

        public void Start()
        {
            listener = new TcpListener(host, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            try { listener?.Stop(); } catch (Exception) { }
            List<Client> all;
            lock (gate) { all = new List<Client>(clients); clients.Clear(); waiting.Clear(); }
            foreach (Client c in all) c.Tcp.Close();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = listener.AcceptTcpClient(); }
                catch (Exception) { return; } // listener stopped
                Client c = new Client { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) };
                lock (gate) clients.Add(c);
                new Thread(() => Serve(c)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Client c)
        {
            try
            {
                StreamReader reader = new StreamReader(c.Tcp.GetStream(), new UTF8Encoding(false));
                string first = reader.ReadLine();
                if (first == null || !first.StartsWith("NAME ")) return;
                c.Name = first.Substring(5);
                Console.WriteLine("relay: " + c.Name + " connected");
                lock (gate)
                {
                    if (c.Gone) return;
                    waiting.Add(c);
                    if (waiting.Count >= 2)
                    {
                        Client a = waiting[0], b = waiting[1];
                        waiting.RemoveRange(0, 2);
                        a.Partner = b;
                        b.Partner = a;
                        Console.WriteLine("relay: paired " + a.Name + " with " + b.Name);
                        a.Send("PAIRED " + b.Name);
                        b.Send("PAIRED " + a.Name);
                    }
                }
                string line;
                while ((line = reader.ReadLine()) != null && line != "QUIT")
                {
                    Client p;
                    lock (gate) p = c.Partner;
                    p?.Send(line);
                }
            }
            catch (Exception) { } // treated as a disconnect
            finally { Leave(c); }
        }

        private void Leave(Client c)
        {
            Client partner;
            lock (gate)
            {
                if (c.Gone) return;
                c.Gone = true;
                clients.Remove(c);
                waiting.Remove(c);
                partner = c.Partner;
                c.Partner = null;
                if (partner != null) partner.Partner = null;
            }
            c.Tcp.Close();
            if (c.Name != null) Console.WriteLine("relay: " + c.Name + " left");
            if (partner != null) partner.Send("LEFT");
        }

        public static void Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[1], out port))
            {
                Console.Error.WriteLine("usage: Relay HOST PORT");
                Environment.Exit(2);
                return;
            }
            RelayServer server = new RelayServer(args[0], port);
            server.Start();
            Console.WriteLine("relay: listening on " + args[0] + ":" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
