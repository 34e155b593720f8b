/*
 * Receives notifications from the plate-recognition service through the ILprServiceCallback
 * interface and passes each one to the matching Fire method on the shared ClientAPI.Instance,
 * which raises the static event that application code subscribes to. Most handlers also write the
 * arguments to the Debug log and run subscribers on the calling thread. Camera-state and motion
 * changes are instead queued to the thread pool, so the callback returns before any subscriber
 * runs. Every handler wraps its work in try/catch and logs the exception, so a failing subscriber
 * never propagates back into the service channel.
 */
namespace Ralneno.Connect
{
  using System;
  using System.Collections.Generic;

  using TELLERIO.Common.Tools;
  using Ralneno.Connect.LprWcfService;

  public class CallbackHandler:ILprServiceCallback
  {
    void ILprServiceCallback.OnOpenBarrier(string NameCamera)
    {
      try
      {
        Log.Write( "OnOpenBarrier", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, NameCamera );
        // Before ClientAPI.Init, Instance is null. The NullReferenceException this raises is
        // caught and logged below, so the notification is dropped.
        ClientAPI.Instance.FireOnOpenBarrier( NameCamera );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnCleanupProgress(int steps)
    {
      try
      {
        // steps is written to the log as a percentage but is passed on unchanged; nothing is
        // scaled here.
        Log.Write( "OnCleanupProgress", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, string.Format( "Bereinigen Fortschritt {0} %", steps ));
        ClientAPI.Instance.FireCleanupProgress( steps );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnCamStateChanged(CamState cs)
    {
      try
      {
        // Reading cs.Name here means a null CamState throws before anything is queued; the catch
        // logs it and no worker starts.
        Log.Write( "OnCamStateChanged", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, cs.Name + " | "+cs.LastVrn+" | "+cs.TransactionID);
        // Queuing lets this callback return to the service at once. Subscribers to
        // ClientAPI.OnCamStateChanged therefore run on a pool thread, and the pool does not
        // guarantee they run in the order the notifications arrived.
        System.Threading.ThreadPool.QueueUserWorkItem( new System.Threading.WaitCallback( threadCamStateChanged ), cs );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    /// <summary>
    /// This needs its own try/catch because an unhandled exception on a thread-pool thread ends the
    /// process instead of reaching the caller's catch.
    /// </summary>
    void threadCamStateChanged(object state)
    {
      CamState cs = (CamState) state;
      try
      {
        ClientAPI.Instance.FireOnCamStateChanged( cs );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnCamStateMDChanged(CamStateMD md)
    {
      try
      {
        // Motion changes are not logged before queuing, so a null md is not caught here and is
        // passed on to subscribers.
        System.Threading.ThreadPool.QueueUserWorkItem( new System.Threading.WaitCallback( threadCamStateMDChanged ), md );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }
    void threadCamStateMDChanged(object state)
    {
      CamStateMD cs = (CamStateMD) state;
      try
      {
        ClientAPI.Instance.FireOnMotionChanged( cs );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnLpConfirmed(string NameCamera, string LicencePlate, string TransactionID, bool Cancel)
    {
      try
      {
        Log.Write( "OnLpConfirmed", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, NameCamera + " | "+LicencePlate+" | "+TransactionID+" | "+Cancel.ToString() );
        ClientAPI.Instance.FireOnLpConfirmed( NameCamera, LicencePlate, TransactionID, Cancel );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    /// <summary>
    /// This method is public rather than an explicit interface member, so it can also be called
    /// directly on a CallbackHandler.
    /// </summary>
    public void OnCancel(string NameCamera, string TransactionID)
    {
      try
      {
        Log.Write( "OnCancel", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, NameCamera + " | "+TransactionID );
        ClientAPI.Instance.FireOnCancel( NameCamera, TransactionID );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnCarPassed(string NameCamera, string LicensePlate, DateTime dt, string TransactionID)
    {
      try
      {
        Log.Write( "OnCarPassed", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, NameCamera + " | "+LicensePlate+" | "+TransactionID );
        ClientAPI.Instance.FireOnCarPassed( NameCamera, LicensePlate, dt, TransactionID );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnClientChanged(List<string> clients)
    {
      try
      {
        // The list is forwarded before it is logged. A null list still reaches subscribers and
        // then throws in the foreach, which the catch absorbs.
        ClientAPI.Instance.FireClientChanged( clients );
        foreach( string client in clients )
          Log.Write( "OnClientChanged", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, client );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnLp(string Kamera, string vrn, int idImage, string TransactionID)
    {
      try
      {
        Log.Write( "OnLp", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, Kamera + " | "+vrn+" | "+TransactionID  );
        ClientAPI.Instance.FireOnLp( Kamera, vrn, idImage, TransactionID );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnLpWithPic(string NameCamera, string LicensePlate, byte[] Picture, string TransactionID)
    {
      try
      {
        Log.Write( "OnLpWithPic", TELLERIO.Common.Definitions.Enums.enLogLevel.Debug, NameCamera + " | "+LicensePlate +" | "+TransactionID  );
        // The picture bytes go to subscribers as received; only the camera, plate and transaction
        // ID are logged.
        ClientAPI.Instance.FireOnLpWithPic( NameCamera, LicensePlate, Picture, TransactionID );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnBarrierState(string Kamera, enBarrierState bs)
    {
      try
      {
        // Barrier, presence and status notifications are forwarded on the calling thread without a
        // log entry.
        ClientAPI.Instance.FireOnBarrierState( Kamera, bs );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnPresence(string Kamera, enPresenceState bs)
    {
      try
      {
        ClientAPI.Instance.FireOnPresenceState( Kamera, bs );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }

    void ILprServiceCallback.OnStatus(string Kamera, string state)
    {
      try
      {
        ClientAPI.Instance.FireOnStatus( Kamera, state );
      }
      catch(Exception e)
      {
        Log.WriteExc( Log.GetCurrentMethod(this), e );
      }
    }
  }
}
