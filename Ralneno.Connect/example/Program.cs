namespace Ralneno.Connect.Example
{
  using System;
  using System.Threading;

  /// <summary>
  /// Example caller of the client DLL: connects to the running service, lists the cameras,
  /// triggers the first and prints what the callbacks bring.
  /// Ralneno.Connect.Example.exe [net.tcp://host:port/ServiceLpr]
  /// </summary>
  class Program
  {
    static void Main( string[] args )
    {
      // Handlers are attached before Init so that events raised from the connection onward reach
      // them.
      ClientAPI.OnCommStateChanged += cs => Console.WriteLine( "Channel: {0}", cs );
      ClientAPI.OnClientChanged    += cl => Console.WriteLine( "Clients: {0}", string.Join( ", ", cl ) );
      ClientAPI.OnLp               += ( cam, vrn, id, tid ) => Console.WriteLine( "OnLp: {0} {1} ({2})", cam, vrn, tid );
      ClientAPI.OnLpWithPic        += ( cam, vrn, pic, tid ) => Console.WriteLine( "OnLpWithPic: {0} {1}, image {2} bytes ({3})", cam, vrn, pic == null ? 0 : pic.Length, tid );

      // Without an address argument, null is passed.
      ClientAPI.Init( args.Length > 0 ? args[0] : null, "Ralneno.Connect.Example" );

      var names = ClientAPI.GetCameraNames();
      Console.WriteLine( "Cameras: {0}", names == null ? "(none)" : string.Join( ", ", names ) );
      if( names != null && names.Count > 0 )
      {
        ClientAPI.Trigger( names[0], "T-1" );
        // Gives the trigger's callbacks three seconds to print before GetLp and ShutDown run.
        Thread.Sleep( 3000 );
        Console.WriteLine( "GetLp: {0}", ClientAPI.GetLp( names[0] ) );
      }
      ClientAPI.ShutDown();
    }
  }
}
