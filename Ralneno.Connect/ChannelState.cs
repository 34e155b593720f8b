/*
 * Holds a communication state and an info text for one service type, as the connector passes them
 * through ClientAPI to status subscribers.
 */
namespace Ralneno.Connect
{
	using System.ServiceModel;

  public class ChannelState
  {
    TELLERIO.Common.Definitions.Enums.enServiceType srvType;

    public CommunicationState State;
    public string Info;

    public ChannelState(TELLERIO.Common.Definitions.Enums.enServiceType srvtype, CommunicationState newState,string info )
    {
      srvType = srvtype;
      State   = newState;
      Info    = info;
    }
    public override string ToString()
    {
      return srvType.ToString() + " = " + State.ToString();
    }
  }
}
