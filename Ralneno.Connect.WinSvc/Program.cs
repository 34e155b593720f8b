/*
 * Runs the LPR service in a console. It reads the test flag, sets up logging and hosts one
 * LprService instance in a WCF ServiceHost. It then installs the console callbacks, calls Init and
 * blocks until Enter or Ctrl+C before tearing down.
 */
using System;
using System.ServiceModel;
using System.Threading;

using TELLERIO.Common.Tools;
using static TELLERIO.Common.Definitions.Enums;

namespace Ralneno.Connect
{
    /// <summary>
    /// Start of the service: hosts LprService at the address of App.config until Enter or Ctrl+C.
    /// Ralneno.Connect.WinSvc.exe [test]  -  "test" starts the test mode with simulated cameras.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Leading and trailing '-' or '/' are trimmed and case is ignored, so "test", "-test"
            // and "/TEST" all select test mode.
            bool testmode = args.Length > 0 && args[0].Trim('-', '/').Equals("test", StringComparison.OrdinalIgnoreCase);
            Log.SetLogger(new LoggerPure("Ralneno.Connect.WinSvc", enLogLevel.L04_Debug));

            LprService service = new LprService();
            ServiceHost host = new ServiceHost(service);
            host.Open();
            foreach (var ep in host.Description.Endpoints)
                Console.WriteLine("LprService at {0}{1}", ep.Address, testmode ? " (test mode)" : "");

            service.InstallDevicesReadyCallback(cl => Console.WriteLine("Cameras ready: {0}", string.Join(", ", cl)));
            service.InstallClientsCallback(cl => Console.WriteLine("Clients: {0}", string.Join(", ", cl)));
            service.Init(testmode);

            ManualResetEvent stop = new ManualResetEvent(false);
            // Cancelling the event keeps the process alive, so the shutdown steps after WaitOne
            // still run.
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            // A background thread, so it cannot keep the process alive; a null read at end of
            // input leaves stopping to Ctrl+C.
            new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
            Console.WriteLine("Enter or Ctrl+C stops the service.");
            stop.WaitOne();

            if (!testmode)
                service.ShutDown();
            host.Close();
            Log.ShutDown();
        }
    }
}
