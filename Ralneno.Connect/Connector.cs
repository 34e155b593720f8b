/*
 * Keeps one duplex WCF channel to the LPR service. Open builds an unsecured net.tcp factory with a
 * callback handler, opens the channel and registers the prog id; Close unregisters and closes it.
 * Channel events and open failures become ChannelState notifications, and failures raise
 * OnChannelDisplayError first.
 */
namespace Ralneno.Connect
{
  using System;
  using System.ServiceModel;

  using TELLERIO.Common.Tools;
  using Ralneno.Connect.LprWcfService;

  /// <summary>
  /// Client end of the duplex channel to the LPR service: registers the prog id once open,
  /// reports each state change of the channel.
  /// </summary>
  public class Connector
  {
    public delegate void delChannelStateChanged(ChannelState state);
    public event delChannelStateChanged OnChannelStateChanged;

    public delegate void delChannelDisplayError(string msg);
    public event delChannelDisplayError OnChannelDisplayError;

    public ILprService channel;

    string uri;
    string progid;
    DuplexChannelFactory<ILprService> factory;

    public Connector( string uri, string progid )
    {
      this.uri    = uri;
      this.progid = progid;
    }

    public void Open()
    {
      // Aborting any earlier factory lets Open be called again to reconnect.
      if( factory != null )
        factory.Abort();
      try
      {
        // Message and array limits are raised to int.MaxValue so large replies fit within the
        // quotas.
        var binding = new NetTcpBinding( SecurityMode.None ) { MaxReceivedMessageSize = int.MaxValue };
        binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
        factory = new DuplexChannelFactory<ILprService>( new InstanceContext( new CallbackHandler() ), binding, new EndpointAddress( uri ) );
        channel = factory.CreateChannel();

        var co = (ICommunicationObject)channel;
        // Handlers are attached before Open so the Opened transition is reported.
        co.Opened  += (s, e) => FireState( CommunicationState.Opened );
        co.Closed  += (s, e) => FireState( CommunicationState.Closed );
        co.Faulted += (s, e) => Fault( "Connection to " + uri + " faulted" );
        co.Open();

        channel.Register( progid );
      }
      catch( Exception e )
      {
        Log.WriteExc( "Connector.Open", e );
        Fault( e.Message );
      }
    }

    public void Close()
    {
      var co = (ICommunicationObject)channel;
      try
      {
        // Unregistering and closing happen only on an open channel; any failure aborts it instead,
        // and the factory is aborted in every case.
        if( co != null && co.State == CommunicationState.Opened )
        {
          channel.UnRegister( progid );
          co.Close( TimeSpan.FromSeconds( 2 ) );
        }
      }
      catch( Exception e )
      {
        Log.WriteExc( "Connector.Close", e );
        co.Abort();
      }
      if( factory != null )
        factory.Abort();
    }

    void Fault( string msg )
    {
      if( OnChannelDisplayError != null )
        OnChannelDisplayError( msg );
      FireState( CommunicationState.Faulted );
    }

    void FireState( CommunicationState state )
    {
      if( OnChannelStateChanged != null )
        OnChannelStateChanged( new ChannelState( TELLERIO.Common.Definitions.Enums.enServiceType.LprService, state, uri ) );
    }
  }
}
