// Stand-in for the Saldeo Pulpit bridge and the Saldeo service behind it: the UDP side.
//
// It listens on UDP 127.0.0.1:28450 and answers as the add-in expects:
//   SEND_ECHO=<user>      → the datagram "OK", sent from this same socket back to the sender
//   IS_LOGGED=<path>      → writes the file "<path>.log" holding LOGGED (NOT_LOGGED when LoggedIn is false)
//   SEARCH_NUMBER=<nr>&NIP=<nip> → no reply; the document is looked up and "printed" (Service.Search)
//   any other command KEY=<request file>&... → the service does the work (Service.Execute), then the
//       response "<file minus its last 4 chars>-response.xml" is written first and the log
//       "<file minus its last 4 chars>.log" holding READY_FILE=<response path> after it.
// Every path is used verbatim: on Linux the add-in's backslashes are ordinary file-name characters.
//
// In-process use (tests):
//   using (var bridge = new SaldeoPulpit.Bridge(storeFolder)) { bridge.Start(); ... }   // Dispose stops it

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SaldeoPulpit
{
    public sealed class Bridge : IDisposable
    {
        /// <summary>The fixed port the add-in talks to.</summary>
        public const int Port = 28450;

        private readonly Service service;
        private Socket socket;
        private Thread thread;
        private volatile bool stopping;

        public Bridge(string storeFolder)
        {
            Store = new Store(storeFolder);
            service = new Service(Store, Write);
        }

        /// <summary>The service's state (file layout in Store.cs).</summary>
        public Store Store { get; }

        /// <summary>What IS_LOGGED reports; false simulates a user not logged in to the bridge.</summary>
        public bool LoggedIn { get; set; } = true;

        /// <summary>Where the bridge reports what it receives and does (the console by default).</summary>
        public TextWriter Log { get; set; } = Console.Out;

        public bool Running => socket != null;

        /// <summary>Binds 127.0.0.1:28450 (throws if it is taken) and starts answering.</summary>
        public void Start()
        {
            if (socket != null)
            {
                return;
            }
            var s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                s.Bind(new IPEndPoint(IPAddress.Loopback, Port));
                s.ReceiveTimeout = 200;
            }
            catch
            {
                s.Dispose();
                throw;
            }
            stopping = false;
            socket = s;
            thread = new Thread(() => Loop(s)) { IsBackground = true, Name = "SaldeoPulpit bridge" };
            thread.Start();
            Write(string.Format("listening on 127.0.0.1:{0}, store {1}", Port, Store.Folder));
        }

        /// <summary>Stops answering and frees the port.</summary>
        public void Stop()
        {
            Socket s = socket;
            if (s == null)
            {
                return;
            }
            stopping = true;
            thread.Join();
            s.Dispose();
            socket = null;
            thread = null;
            Write("stopped");
        }

        public void Dispose() => Stop();

        private void Loop(Socket s)
        {
            var buffer = new byte[65536];
            while (!stopping)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try
                {
                    n = s.ReceiveFrom(buffer, ref from);
                }
                catch (SocketException)
                {
                    // The receive timeout (to notice Stop), or a reset reported for an earlier send.
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                string text = Encoding.UTF8.GetString(buffer, 0, n);
                try
                {
                    Handle(s, text, from);
                }
                catch (Exception e)
                {
                    Write("error handling '" + text + "': " + e.Message);
                }
            }
        }

        private void Handle(Socket s, string text, EndPoint from)
        {
            Request r = Request.Parse(text);
            if (r == null)
            {
                return;
            }
            Write("<- " + r.Text);
            switch (r.Command)
            {
                case "SEND_ECHO":
                    s.SendTo(Encoding.UTF8.GetBytes("OK"), from);
                    return;
                case "IS_LOGGED":
                    Xml.WriteTextAtomic(r.File + ".log", (LoggedIn ? "LOGGED" : "NOT_LOGGED") + "\n");
                    return;
                case "SEARCH_NUMBER":
                    lock (Store.Gate)
                    {
                        service.Search(r);
                    }
                    return;
            }

            // A file command: its reply goes next to the request file.
            string file = r.File;
            if (file.Length <= 4)
            {
                Write("ignored: no request file name in '" + r.Text + "'");
                return;
            }
            string name = file.Substring(0, file.Length - 4);
            string response = name + "-response.xml";
            XDocument reply;
            lock (Store.Gate)
            {
                reply = service.Execute(r);
            }
            Xml.WriteAtomic(response, reply);
            Xml.WriteTextAtomic(name + ".log", "READY_FILE=" + response + "\n");
            XElement status = reply.Root.Element("STATUS");
            XElement code = reply.Root.Element("ERROR_CODE");
            Write(string.Format("-> {0} {1}{2}", response, status?.Value,
                code == null ? "" : " " + code.Value + " " + reply.Root.Element("ERROR_MESSAGE")?.Value));
        }

        private void Write(string line)
        {
            TextWriter w = Log;
            if (w == null)
            {
                return;
            }
            lock (w)
            {
                w.WriteLine("[SaldeoPulpit] " + line);
                w.Flush();
            }
        }
    }
}
