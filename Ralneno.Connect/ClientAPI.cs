/*
 * Gives applications access to the plate-recognition service through one shared ClientAPI object,
 * reached by static methods and static events. Init sets the service URL and logging once. Open
 * then creates the instance and a Connector, routes the Connector's channel-state and
 * display-error events to static events, and opens it. Most static calls return early or return a
 * fallback when Instance is null. Otherwise they delegate to an underscore-prefixed instance
 * method that calls oConn.channel, logs any exception and returns a fallback value. Service
 * notifications arrive through CallbackHandler, which calls the Fire methods here. ShutDown closes
 * the connector, clears Instance and stops logging, after which Init may run again.
 */
using System;
using System.Collections.Generic;
using TELLERIO.Common.Tools;
using Ralneno.Connect.LprWcfService;
using System.Xml.Serialization;

namespace Ralneno.Connect
{
	public class ClientAPI
    {
      /// <summary>
      /// Set by _Open. Every service call goes through oConn.channel, so before _Open runs those
      /// calls throw inside their try blocks and return the fallback.
      /// </summary>
      public Connector oConn;

      /// <summary>
      /// Default endpoint, replaced by any non-null URL passed to Init. Because it is static, it
      /// keeps the last URL across ShutDown and a later Init(null).
      /// </summary>
      private static String UrlServer = "net.tcp://localhost:8735/ServiceLpr";

      #region Status-Event
      public delegate void delCommStateChanged(ChannelState state);
      public static event delCommStateChanged OnCommStateChanged;
      /// <summary>
      /// CommState is updated before subscribers run, so a handler that reads Instance.CommState
      /// already sees the new state.
      /// </summary>
      public  void FireStatusChanged(ChannelState state) { CommState = state.State; if( OnCommStateChanged != null ) OnCommStateChanged(state); }

      public delegate void delChannelDisplayError(string msg);
      public static event delChannelDisplayError OnChannelDisplayError;
      public void FireDisplayError(string msg) { if( OnChannelDisplayError == null) return; OnChannelDisplayError(msg); }
      #endregion


		/// <summary>
		/// Reads as Faulted until the connector reports its first state change through
		/// FireStatusChanged.
		/// </summary>
		public System.ServiceModel.CommunicationState CommState = System.ServiceModel.CommunicationState.Faulted;
		#region static members
		/// <summary>
		/// Any ClientAPI constructor call overwrites this, and ShutDown sets it back to null.
		/// </summary>
		public static ClientAPI Instance = null;
      public delegate void delClientChanged(List<string> clients);
      public static event delClientChanged OnClientChanged;

      public  void FireClientChanged(List<string> clients) { if( OnClientChanged != null ) OnClientChanged( clients ); }

      /// <summary>
      /// Uses a fixed program ID and creates a new logger.
      /// </summary>
      public static void Init(String urlServer)
      {
        Init( urlServer, "Ralneno.Connect" );
      }

      /// <summary>
      /// A second Init while an instance exists is ignored, including its URL and program ID.
      /// LogAlreadyRunning=true keeps the logger the host already installed instead of creating one
      /// at Information level.
      /// </summary>
      public static void Init(String urlServer, string ProgID, bool LogAlreadyRunning=false)
      {
        if( Instance != null )
          return;

        if( urlServer != null ) UrlServer = urlServer;

        if( LogAlreadyRunning == false )
          Log.SetLogger( new LoggerPure( "Ralneno.Connect", TELLERIO.Common.Definitions.Enums.enLogLevel.Information ) );

        Log.Write( "Init", TELLERIO.Common.Definitions.Enums.enLogLevel.Trace, string.Format("Ralneno.Connect.DLL Version {0} gestartet ================================================================", "6.2.17.700" ));

			  // Opens UrlServer, so Init(null) falls back to the default URL or to the URL from an
			  // earlier Init.
			  Open( UrlServer, ProgID );
      }

      public static void ShutDown()
      {
        if( Instance == null )
          return;
        // The connector is closed before Instance is cleared. Errors from closing, and later from
        // Log.ShutDown, are swallowed.
        Instance._ShutDown();
        Instance = null;
        Log.Write( "Ralneno.Connect.ShutDown", TELLERIO.Common.Definitions.Enums.enLogLevel.Trace, string.Format( "Ralneno.Connect.DLL  Version {0} regulär beendet ==============================================================", "6.2.17.700" ));
        try
        {
          Log.ShutDown();
        }
        catch {}
      }

      public static void ShowLog( bool bShow )
      {
				Log.Visible = bShow;
      }
      #endregion

			#region constructor/destructor
			/// <summary>
			/// Registers itself as the shared instance; Open relies on this when it creates an
			/// object without keeping the reference.
			/// </summary>
			public ClientAPI()
			{
				Instance	= this;
			}
			#endregion


      #region Connection (non App callable)
      public static void Open( string uri, string progid )
      {
        if( Instance == null ) new ClientAPI();
        Instance._Open( uri, progid );
      }
      public void _Open( string uri, string progid )
      {
        // Builds a fresh Connector. Its handlers are attached before oConn.Open(), so anything
        // Open reports already has a receiver.
        oConn = new Connector( uri, progid );
        oConn.OnChannelStateChanged += new Connector.delChannelStateChanged( oConn_OnChannelStateChanged );
        oConn.OnChannelDisplayError += new Connector.delChannelDisplayError( oConn_OnChannelDisplayError );
        oConn.Open();
      }

      void oConn_OnChannelDisplayError(string msg)
      {
        FireDisplayError( msg );
      }

      void oConn_OnChannelStateChanged(ChannelState cs)
      {
        FireStatusChanged( cs );
      }

      void _ShutDown()
      {
        // There is nothing to close if _Open never ran.
        if( oConn == null ) return;
        try
        {
          oConn.Close();
        }
        catch {}
      }
      #endregion


      #region Get license Plate with Images
      public delegate void delOnLp(string Kamera,string vrn, int idImage,string TransactionID);
      public delegate void delOnLpWithPic(string Kamera,string vrn, byte[] image,string TransactionID);
      public static event delOnLp       OnLp;
      public static event delOnLpWithPic OnLpWithPic;

      public void FireOnLp(string Kamera,string vrn, int idPicture,string TransactionID)
      {
        if( OnLp != null )
          OnLp( Kamera, vrn, idPicture, TransactionID );
      }
      public void FireOnLpWithPic(string Kamera,string vrn, byte[] Picture,string TransactionID)
      {
        if( OnLpWithPic != null )
          OnLpWithPic( Kamera, vrn, Picture, TransactionID );
      }

      class OnLpData
      {
        public string Kamera;
        public string vrn;
        public int    idPicture;
        public string TransactionID;
       
        public OnLpData(string cam,string kennz,int id, string trans)
        {
          Kamera    = cam;
          vrn       = kennz;
          idPicture = id;
          TransactionID = trans;
        }
        public override string ToString()
        {
          return string.Format("{0} | {1} | {2} | {3}", Kamera, vrn, idPicture, TransactionID );
        }
      }

      void threadSendLp(object state)
      {
        try
        {
          OnLpData olp = (OnLpData)state;
          foreach (delOnLp sink in OnLp.GetInvocationList())
          {
            try
            {
              sink.BeginInvoke(olp.Kamera, olp.vrn, olp.idPicture, olp.TransactionID, new AsyncCallback(callBackOnLp), sink.Target);
              Log.Write("callBackOnLp", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, olp.ToString());
            }
            catch (Exception e)
            {
              Log.WriteExc(Log.GetCurrentMethod(this), e);
              Log.Write("callBackOnLp", TELLERIO.Common.Definitions.Enums.enLogLevel.Error, olp.ToString());
            }
          }
        }
        catch(Exception e)
        {
          Log.WriteExc( "threadSendLp", e );
        }
      }
      void callBackOnLp( object state )
      {
        Log.Write("callBackOnLp", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, state.ToString() );
      }
      #endregion


      #region Get names of connected cameras
      public static List<string> GetCameraNames()
      {
        // This returns an empty list with no instance, but _GetCameraNames returns null when the
        // channel call fails, so callers must handle both cases.
        if( Instance == null ) return new List<string>();
        return Instance._GetCameraNames();
      }

      public List<string> _GetCameraNames()
      {
        try
        {
          return oConn.channel.GetCameraNames();
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return null;
      }
      #endregion

			#region Trigger (API)
			public static void Trigger(String NameCamera, string TransactionID)
			{
        // Before Init the trigger is dropped without any log entry.
        if( Instance == null )return;
				Instance._Trigger( NameCamera, TransactionID );
			}

			public void _Trigger(String NameCamera, string TransactionID)
			{
				try
				{
					oConn.channel.Trigger( NameCamera, TransactionID );
				}
				catch(Exception e)
				{
					Log.WriteExc( Log.GetCurrentMethod(this), e );
				}
			}
			#endregion


      #region GetKennzeichen
			public static string GetLp(String NameCamera)
			{
        // Returns "??" before Init and "Comms error" when the channel call fails. Callers can tell
        // these from a real result only by comparing against them.
        if( Instance == null )
          return "??";
        return Instance._GetLp( NameCamera );
			}

			public string _GetLp(String NameCamera)
			{
				try
				{
					return oConn.channel.GetLp( NameCamera );
				}
				catch(Exception e)
				{
					Log.WriteExc( Log.GetCurrentMethod(this), e );
				}
				return "Comms error";
			}
      #endregion


      #region Barrier
      public delegate void delCancel(String NameCamera,string TransactionID);
      public static event delCancel OnCancel;
      public void FireOnCancel(String NameCamera,string TransactionID)
      {
        if(OnCancel!=null)
          OnCancel( NameCamera, TransactionID );
      }

      /// <summary>
      /// Returns false both before Init and when the channel call throws. True means only that the
      /// request was sent without an exception.
      /// </summary>
      public static bool OpenBarrier(String NameCamera,string TransactionID)
      {
        if( Instance == null )
        {
          Log.Write( "ClientAPI.OpenBarrier", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, string.Format("OpenBarrier at {0} ID={1} failed, port not open", NameCamera, TransactionID));
          return false;
        }
        return Instance._OpenBarrier( NameCamera,TransactionID );
      }

      /// <summary>
      /// There is no static wrapper for this method, so call it through ClientAPI.Instance.
      /// </summary>
      public void SendCorrectedVrn(String KameraName, String Kennzeichen)
      {
        try
        {
          oConn.channel.SendCorrectedVrn( KameraName, Kennzeichen );
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
      }

      public bool _OpenBarrier(String NameCamera, string TransactionID)
      {
        // The request is logged before it is sent, so the log shows the attempt even when the call
        // then fails.
        Log.Write( Log.GetCurrentMethod(this), TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, string.Format("OpenBarrier at {0} ID={1}", NameCamera, TransactionID) );
        try
        {
          oConn.channel.OpenBarrier(  NameCamera, TransactionID );
          return true;
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return false;
      }

      
      public static string GetStatus(String NameCamera)
      {
        // "Too early!" marks a call before Init, and "Comms error" marks a failed channel call.
        if( Instance == null )
          return "Too early!";
        return Instance._GetStatus( NameCamera );
      }

      public string _GetStatus(String NameCamera)
      {
        try
        {
          return oConn.channel.GetStatus( NameCamera );
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return "Comms error";
      }

      public static enBarrierState GetBarrierState(String NameCamera)
      {
        // Undefined is returned both before Init and on channel failure. It cannot be told apart
        // from an Undefined state reported by the service.
        if( Instance == null )
          return enBarrierState.Undefined;
        return Instance._GetBarrierState( NameCamera );
      }

      public enBarrierState _GetBarrierState(String NameCamera)
      {
        try
        {
          return oConn.channel.GetBarrierState( NameCamera );
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return enBarrierState.Undefined;
      }

      public static enPresenceState GetPresence(String NameCamera)
      {
        // Same convention as GetBarrierState: Undefined stands for no instance, for a failed call,
        // or for the service's own answer.
        if( Instance == null ) return enPresenceState.Undefined;
            return Instance._GetPresence( NameCamera );
        }

      public enPresenceState _GetPresence(String NameCamera)
      {
        try
        {
          return oConn.channel.GetPresence( NameCamera );
        }
        catch (Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return enPresenceState.Undefined;
      }

      public static void Cancel(String NameCamera,string TransactionID)
      {
        if( Instance == null )return;
        Instance._Cancel( NameCamera, TransactionID );
      }

      public void _Cancel(String NameCamera,string TransactionID)
      {
        try
        {
          oConn.channel.Cancel( NameCamera, TransactionID );
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
      }

      public static void ConfirmLp(String NameCamera,String Lp,string TransactionID, bool Cancel)
      {
        if( Instance == null ) return;
        // The Cancel flag travels to the service together with the confirmed plate.
        Instance._ConfirmLp( NameCamera, Lp, TransactionID ,Cancel);
      }

      public void _ConfirmLp(String NameCamera,String Lp,string TransactionID, bool Cancel)
      {
        try
        {
          oConn.channel.ConfirmLp( NameCamera, Lp, TransactionID ,Cancel);
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
      }
      #endregion


      #region DriveIn Status (Camera license plate and TransactionID)
      public delegate void delOnCarPassed(string NameCamera, string LicensePlate, DateTime dt,string TransactionID);
      public delegate void delLpConfirmed(string NameCamera, string LicencePlate, string TransactionID,bool Cancel);
      public static event delOnCarPassed OnCarPassed;
      public static event delLpConfirmed OnLpConfirmed;

      public void FireOnLpConfirmed(string NameCamera, string LicencePlate,string TransactionID, bool Cancel)
      {
        if(OnLpConfirmed!=null)
          OnLpConfirmed( NameCamera, LicencePlate,TransactionID, Cancel);
      }

      public void FireOnCarPassed(string NameCamera, string LicensePlate, DateTime dt,string TransactionID)
      {
        if(OnCarPassed!=null)
          OnCarPassed( NameCamera, LicensePlate, dt ,TransactionID);
      }
      #endregion
      

      #region Camera State
      public static List<CamState> GetCameraStates()
      {
        // Unlike GetCameraNames, both the no-instance path and the failure path return an empty
        // list.
        if( Instance == null ) return new List<CamState>();
        return Instance._GetCameraStates();
      }

      public List<CamState> _GetCameraStates()
      {
        try
        {
          return oConn.channel.GetCameraStates();
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return new List<CamState>();
      }

      /// <summary>
      /// Has no static wrapper. It calls a separate service method and uses the same empty-list
      /// fallback.
      /// </summary>
      public List<CamState> _GetCameraStatesAll()
      {
        try
        {
          return oConn.channel.GetCameraStatesAll();
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return new List<CamState>();
      }

      /// <summary>
      /// Sends a single CamState to the service.
      /// </summary>
      public static void SetCameraStates(CamState cs)
      {
        if( Instance == null ) return;
        Instance._SetCameraState( cs );
      }

      public void _SetCameraState(CamState cs)
      {
        try
        {
          oConn.channel.SetCameraState(cs);
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
      }
      #endregion


      #region Uncontrolled Mode
      public delegate void delOnBarrierState(string Kamera, enBarrierState bs);
      public delegate void delOnPresenceState(string Kamera, enPresenceState bs);
      public delegate void delOnStatus(string Kamera, string bs);
      public  static event delOnBarrierState OnBarrierState;
      public  static event delOnPresenceState OnPresenceState;
      public  static event delOnStatus OnStatus;

      public delegate void delOnCamStateChanged(CamState cs);
      /// <summary>
      /// CallbackHandler raises this from a thread-pool thread, so UI subscribers have to marshal
      /// to their own thread.
      /// </summary>
      public static event delOnCamStateChanged OnCamStateChanged;
      public void FireOnBarrierState(string Kamera, enBarrierState bs)
      {
        if(OnBarrierState!=null)
          OnBarrierState( Kamera, bs );
      }
      public void FireOnPresenceState(string Kamera, enPresenceState bs)
      {
        if(OnPresenceState!=null)
          OnPresenceState( Kamera, bs );
      }
      public void FireOnStatus(string Kamera, string bs)
      {
        if(OnStatus!=null)
          OnStatus( Kamera, bs );
      }
      public void FireOnCamStateChanged(CamState cs)
      {
        if(OnCamStateChanged!=null)
          OnCamStateChanged( cs );
      }

      public delegate void delOnMotionChanged(CamStateMD md);
      /// <summary>
      /// This is also raised from a thread-pool thread by CallbackHandler.
      /// </summary>
      public static event delOnMotionChanged OnCamMotionChanged;
      public void FireOnMotionChanged(CamStateMD md)
      {
        if( OnCamMotionChanged != null )
          OnCamMotionChanged( md );
      }

      /// <summary>
      /// mode is forwarded unchanged, null included. False is returned both when the service
      /// answers false and when the call fails.
      /// </summary>
      public bool ModeUncontrolled(string NameCamera, bool? mode)
      {
        try
        {
          return oConn.channel.ModeUncontrolled(  NameCamera,  mode );
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return false;
      }

      public void IoStateChanged(string NameCamera,enBarrierState barrier,enPresenceState presence)
      {
        try
        {
          oConn.channel.IoStateChanged( NameCamera, barrier, presence );
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
      }
      #endregion


      #region ImageDB

      public delegate void delCleanupProgress(int steps);
      /// <summary>
      /// Unlike the other events, this one belongs to the instance. Handlers attached to
      /// ClientAPI.Instance are lost when ShutDown and Init create a new instance.
      /// </summary>
      public event delCleanupProgress OnCleanupProgress;
      public void FireCleanupProgress(int steps)
      {
        if(OnCleanupProgress!=null)
          OnCleanupProgress( steps );
      }
      /// <summary>
      /// The Img_ methods return null on failure, except Img_FindVrn, which returns a one-element
      /// list holding an error marker.
      /// </summary>
      public List<string> Img_GetVrnList(DateTime dtStart,DateTime dtEnd)
      {
        try
        {
          return oConn.channel.Img_GetVrnList(dtStart,dtEnd);
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return null;
      }

      public List<_PC_Images> Img_GetMovesForVrn(string vrn)
      {
        try
        {
          return oConn.channel.Img_GetMovesForVrn(vrn);
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return null;
      }

      public byte[] Img_GetImage(string path)
      {
        try
        {
          return oConn.channel.Img_GetImage(path);
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return null;
      }

      public List<_PC_Images> Img_GetMoves(DateTime dtStart,DateTime dtEnd)
      {
        try
        {
          return oConn.channel.Img_GetMoves(dtStart,dtEnd);
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return null;
      }

      public List<string> Img_FindVrn(string pattern)
      {
        try
        {
          return oConn.channel.Img_FindVrn(pattern);
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        // On failure the result is a list with this single marker entry, so callers detect the
        // error by checking for it.
        return new List<string>(){"FEHLER!"};
      }
      #endregion



      /// <summary>
      /// CtrlCommand and HwCommand pass the command text through unchanged. They return "ERROR" on
      /// failure, which looks the same as a service reply with that text.
      /// </summary>
      public string CtrlCommand(string CameraName, string cmd)
      {
        try
        {
          return oConn.channel.CtrlCommand( CameraName,  cmd );
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return "ERROR";
      }

      public string HwCommand(string CameraName, string cmd)
      {
        try
        {
          return oConn.channel.HwCommand( CameraName, cmd );
        }
        catch (Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
        return "ERROR";
      }

      public static event delOpenBarrier OnOpenBarrier;
      public delegate void delOpenBarrier(string NameCamera);

      public void FireOnOpenBarrier(string NameCamera)
      {
        // The null-conditional invoke reads the event field once, instead of the check-then-call
        // pattern the other Fire methods use.
        OnOpenBarrier?.Invoke( NameCamera );
      }

      /// <summary>
      /// Failures are only logged. Progress reported by the service comes back through
      /// CallbackHandler.OnCleanupProgress to the instance event OnCleanupProgress.
      /// </summary>
      public void Cleanup(DateTime DateLimit)
      {
        try
        {
          oConn.channel.Cleanup(DateLimit);
        }
        catch(Exception e)
        {
          Log.WriteExc( Log.GetCurrentMethod(this), e );
        }
      }
    }
}
