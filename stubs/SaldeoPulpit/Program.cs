// Stand-in for the Saldeo Pulpit bridge and the Saldeo service behind it: the console program.
//
//   dotnet run --project stubs/SaldeoPulpit -- <store folder>
//
// Runs the bridge on UDP 127.0.0.1:28450 until Enter, Ctrl+C or the process is killed. The store
// folder keeps the service's state (layout in Store.cs); it defaults to ./saldeo-store.

using System;
using System.Threading;

namespace SaldeoPulpit
{
    internal static class Program
    {
        public static int Main(string[] args)
        {
            string store = args.Length > 0 ? args[0] : "saldeo-store";
            using (var bridge = new Bridge(store))
            {
                try
                {
                    bridge.Start();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Cannot listen on 127.0.0.1:{0}: {1}", Bridge.Port, e.Message);
                    return 1;
                }
                var done = new ManualResetEventSlim(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    done.Set();
                };
                var input = new Thread(() =>
                {
                    // Enter stops the bridge; without a console (stdin closed) it runs until killed.
                    if (Console.ReadLine() != null)
                    {
                        done.Set();
                    }
                }) { IsBackground = true };
                input.Start();
                Console.WriteLine("Saldeo Pulpit stand-in running. Press Enter to stop.");
                done.Wait();
            }
            return 0;
        }
    }
}
