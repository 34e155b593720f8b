/*
 * Runs a WCF duplex service through which connected clients control license-plate cameras and
 * barriers and receive their events. Clients call Register with an id, and the callback channel
 * taken from the call context is stored in a dictionary guarded by lockerClients. Every Send
 * method and thread method loops over that dictionary and makes the same callback on each client;
 * several of them run on thread-pool work items so the caller does not wait. Incoming commands
 * such as Trigger, OpenBarrier, ConfirmLp and Cancel go to the static DeviceManager.drvCameras,
 * or, when Init has set TestMode, to simulated KameraStatus entries whose simulation feeds results
 * back through the same Send methods. Some notifications are also raised as local events for
 * in-process listeners, and a last group of methods reads and writes image records through
 * CheckDatabase.GetConn.
 */
using TELLERIO.AzureApi;
using static TELLERIO.Common.Definitions.Enums;
using TELLERIO.Common.Imaging;
using TELLERIO.Common.Tools;
using Ralneno.Connect.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Ralneno.Connect
{
    /// <summary>
    /// With InstanceContextMode.Single the WCF host uses one object of this class for every client
    /// session, so the clients dictionary, the event handlers and TestMode are shared by all
    /// callers.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class LprService : ILprService
    {
        /// <summary>
        /// The constructor overwrites this static field, so it refers to the most recently
        /// constructed instance; with the single-instance host that is the hosted service object.
        /// </summary>
        public static LprService _Instance;
        public LprService()
        {
            _Instance = this;
        }

        /// <summary>
        /// Calls straight through to Arh.ptrPlugin, with no test-mode check and no locking.
        /// </summary>
        public void ArhSettingsEdit()
        {
            Arh.ptrPlugin.OpenSettings();
        }

        /// <summary>
        /// Maps each id passed to Register to its callback channel, and a repeated id replaces the
        /// earlier channel. Every read and write holds lockerClients, and each broadcast keeps that
        /// lock for its whole loop, so one slow client callback holds up all other broadcasts and
        /// any Register or UnRegister call.
        /// </summary>
        private Dictionary<String, ILprServiceCallback> clients = new Dictionary<String, ILprServiceCallback>();
        private Object lockerClients = new Object();

        public delegate void delDevicesReady(List<CamState> cl);
        public event delDevicesReady OnDevicesReady;
        public void FireOnDevicesReady(List<CamState> cl)
        {
            if (OnDevicesReady != null) OnDevicesReady(cl);
        }
        /// <summary>
        /// Subscribes only while no handler is attached, so a second call is ignored and only the
        /// first listener is kept. It then fires once with an empty list to give that listener an
        /// initial notification.
        /// </summary>
        public void InstallDevicesReadyCallback(delDevicesReady fn)
        {
            if (OnDevicesReady == null)
            {
                OnDevicesReady += fn;
                FireOnDevicesReady(new List<CamState>());
            }
        }

        public delegate void delCamStateChanged(CamState cs);
        /// <summary>
        /// Raised from threadSendCameraState with a clone of the state, so local listeners do not
        /// get the same object that is sent to clients.
        /// </summary>
        public event delCamStateChanged OnCamStateChanged;
        public void FireOnCamStateChanged(CamState cs)
        {
            if (OnCamStateChanged != null) OnCamStateChanged(cs);
        }

        public delegate void delOnMotionChanged(CamStateMD md);
        /// <summary>
        /// Raised from threadSendMotionState with a clone, as for camera states.
        /// </summary>
        public event delOnMotionChanged OnCamMotionChanged;
        public void FireOnMotionChanged(CamStateMD md)
        {
            if (OnCamMotionChanged != null) OnCamMotionChanged(md);
        }

        public delegate void delOnPresenceChanged(String Kamera, enPresenceState ps);
        /// <summary>
        /// Raised synchronously by SendPresenceState on the caller's thread, before the client
        /// broadcast.
        /// </summary>
        public event delOnPresenceChanged OnPresenceChanged;
        public void FireOnPresenceChanged(String Kamera, enPresenceState ps)
        {
            if (OnPresenceChanged != null) OnPresenceChanged(Kamera, ps);
        }

        public delegate void delOnBarrierChanged(String Kamera, enBarrierState bs);
        /// <summary>
        /// Raised synchronously by SendBarrierState on the caller's thread, before the client
        /// broadcast.
        /// </summary>
        public event delOnBarrierChanged OnBarrierChanged;
        public void FireOnBarrierChanged(String Kamera, enBarrierState bs)
        {
            if (OnBarrierChanged != null) OnBarrierChanged(Kamera, bs);
        }

        public delegate void delClientChanged(List<String> cl);
        public event delClientChanged OnClientChanged;
        /// <summary>
        /// Called from SendClientList while lockerClients is held, so handlers run inside that
        /// lock.
        /// </summary>
        void FireClientChanged(List<String> cl)
        {
            if (OnClientChanged != null) OnClientChanged(cl);
        }
        /// <summary>
        /// Same single-listener rule as InstallDevicesReadyCallback, with an empty initial list.
        /// </summary>
        public void InstallClientsCallback(delClientChanged fn)
        {
            if (OnClientChanged == null)
            {
                OnClientChanged += fn;
                FireClientChanged(new List<string>());
            }
        }

        /// <summary>
        /// dictionary of the simulated cameras
        /// </summary>
        public Dictionary<String, KameraStatus> dicKameras
        {
            // Returns the static KameraStatus.dic object itself, so callers see and can change the
            // same entries that test_GetKameraNames enumerates.
            get { return KameraStatus.dic; }
        }

        /// <summary>
        /// cam status get from client
        /// </summary>
        private CamState csLocal;
        /// <summary>
        /// Cam motion status of client 
        /// </summary>
        private CamStateMD mdLocal;

        #region ILprService Members

        /// <summary>
        /// Sets TestMode before it starts the parameterless Init on a new Task, so the branch in
        /// Init sees the chosen mode. The call returns before device setup finishes.
        /// </summary>
        public void Init(Boolean testmode = false)
        {
            TestMode = testmode;
            Task t = new Task(Init);
            t.Start();
        }
        /// <summary>
        /// In normal mode it constructs a DeviceManager and drops the local reference; the other
        /// methods reach the devices only through the static DeviceManager._Instance and
        /// DeviceManager.drvCameras. A failure there is logged and not rethrown. In test mode
        /// KameraStatus.Create is called instead, and the test_ methods read what it fills.
        /// </summary>
        public void Init()
        {
            Log.Write("LprService", TELLERIO.Common.Definitions.Enums.enLogLevel.Verbose, String.Format("Init( {0} )", TestMode.ToString()));
            if (!TestMode)
            {
                try
                {
                    DeviceManager dm = new DeviceManager();
                }
                catch (Exception ex)
                {
                    Log.WriteExc(Log.GetCurrentMethod(this), ex);
                }
            }
            else
            {
                KameraStatus.Create();
            }
        }

        public void ShutDown()
        {
            // Goes to DeviceManager._Instance whether or not TestMode is set.
            DeviceManager._Instance.ShutDown();
        }

        public void Cleanup(System.DateTime DateLimit)
        {
            // Hands the date limit to CleanupThread.Start and returns at once; clients get step
            // counts through OnCleanupProgress.
            CleanupThread.Start(DateLimit);
        }

        /// <summary>
        /// Shows the broadcast pattern used throughout. Each client call has its own try/catch that
        /// logs the error and moves on, so one broken channel does not stop the others. The outer
        /// empty catch swallows anything else, such as an invalid cast of the state.
        /// </summary>
        public void OnCleanupProgress(int steps)
        {
            lock (lockerClients)
            {
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnCleanupProgress(steps);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Returns true for any id without looking it up in clients, so it only shows that the call
        /// reached the service.
        /// </summary>
        public Boolean Ping(string id)
        {
            return true;
        }
        public void Register(String id)
        {
            // OperationContext.Current exists only inside a WCF operation, so Register must be
            // called by a client over the duplex contract.
            ILprServiceCallback cb = OperationContext.Current.GetCallbackChannel<ILprServiceCallback>();

            lock (lockerClients)
            {
                clients[id] = cb;
            }
            Log.Write("ServiceLpr.Register", enLogLevel.Debug, "Client logged in: " + id);

            // Runs outside the lock above, and the broadcast includes the client that has just
            // registered.
            SendClientList();
        }
        /// <summary>
        /// An unknown id returns without any broadcast; otherwise the id is removed and the
        /// shortened list is sent to the remaining clients.
        /// </summary>
        public void UnRegister(String id)
        {
            lock (lockerClients)
            {
                if (!clients.ContainsKey(id)) return;
            }
            lock (lockerClients)
            {
                Log.Write("ServiceLpr.Unregister", enLogLevel.Debug, "Client logged out: " + id);
                clients.Remove(id);
            }
            SendClientList();
        }


        /// <summary>
        /// Builds the id list and sends the same list object to the local event and to every
        /// client. When no client is left it holds one placeholder entry, so listeners never get an
        /// empty list. After the lock is released, a LicenseEntity built from the product key and
        /// the DNS host name is passed to AzureChecking.Verify on every call.
        /// </summary>
        private void SendClientList()
        {
            List<string> cl = new List<string>();
            lock (lockerClients)
            {
                try
                {
                    foreach (var k in clients.Keys) cl.Add(k);

                    // For example, after the last client unregisters, the local listener receives
                    // a one-element list holding this text.
                    if (cl.Count == 0) cl.Add("No clients connected");
                    FireClientChanged(cl);

                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnClientChanged(cl);
                        }
                        catch (Exception ex)
                        {
                            Log.Write("", enLogLevel.Error, ex.Message);
                        }
                    }
                }
                catch { }
            }

            string MachineId = Drive.Encryption.CryptoHelper.MachineId;
            // If host name resolution throws, the exception leaves Register or UnRegister after
            // the dictionary has already changed. When this runs from threadSendMotionState, that
            // method's empty catch swallows it.
            var myHost = Dns.GetHostEntry(Dns.GetHostName());

            AzureChecking.Verify(new LicenseEntity("P-C", Drive.Encryption.CryptoHelper.productkey, myHost.HostName, "", "", "6.2.17.700"));
        }

        /// <summary>
        /// Broadcasts synchronously on the caller's thread. In test mode it is reached through
        /// threadCancel.
        /// </summary>
        public void SendCancel(String NameCamera, String TransactionID)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, NameCamera + " | " + TransactionID);
            lock (lockerClients)
            {
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnCancel(NameCamera, TransactionID);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Broadcasts synchronously; test_ConfirmLp calls it directly.
        /// </summary>
        public void SendConfirmLp(String NameCamera, String vrn, String TransactionID, Boolean Cancel)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, NameCamera + " | " + vrn + " | " + TransactionID + " | " + Cancel.ToString());
            lock (lockerClients)
            {
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnLpConfirmed(NameCamera, vrn, TransactionID, Cancel);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// A null transaction id is replaced with the text "&lt;null&gt;", so the log and the
        /// clients always get a string. idPic is only logged, and clients get 0 in its place. The
        /// broadcast is queued on the thread pool, which does not keep queue order, so two quick
        /// calls can reach clients in either order.
        /// </summary>
        public void SendLp(String Kamera, String vrn, int idPic, string TransactionID)
        {
            if (TransactionID == null) TransactionID = "<null>";
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " | " + vrn + " | " + idPic.ToString() + " | " + TransactionID);
            ThreadPool.QueueUserWorkItem(threadSendLp, new SendLpData(Kamera, vrn, TransactionID));
        }

        /// <summary>
        /// Carries the payload to the pool thread. The three-argument constructor used by SendLp
        /// leaves picture null, and the four-argument one is used by SendLpWithPic.
        /// </summary>
        private class SendLpData
        {
            public String camera;
            public Byte[] picture;
            public String vrn;
            public String transaction;
            public SendLpData(String cam, String v, String TransactionID) { camera = cam; vrn = v; transaction = TransactionID; }
            public SendLpData(String cam, Byte[] pic, String v, String TransactionID) { camera = cam; vrn = v; picture = pic; transaction = TransactionID; }
        }
        /// <summary>
        /// The cast sits inside the outer try, so a state of another type is swallowed silently.
        /// </summary>
        public void threadSendLp(Object state)
        {
            lock (lockerClients)
            {
                try
                {
                    SendLpData d = (SendLpData)state;
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnLp(d.camera, d.vrn, 0, d.transaction);//older version
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Same null substitution as SendLp. The single Picture array is passed to every client's
        /// callback.
        /// </summary>
        public void SendLpWithPic(String NameCamera, String LicensePlate, Byte[] Picture, string TransactionID)
        {
            if (TransactionID == null) TransactionID = "<null>";
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, NameCamera + " | " + LicensePlate + " | " + TransactionID);
            ThreadPool.QueueUserWorkItem(threadSendLpWithPic, new SendLpData(NameCamera, Picture, LicensePlate, TransactionID));
        }


        public void threadSendLpWithPic(Object state)
        {
            lock (lockerClients)
            {
                try
                {
                    SendLpData d = (SendLpData)state;
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnLpWithPic(d.camera, d.vrn, d.picture, d.transaction);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Unlike SendLp, TransactionID is passed on as given, null included, and only the camera
        /// and VRN are logged.
        /// </summary>
        public void SendCarPassage(String Kamera, String vrn, DateTime dt, string TransactionID)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " | " + vrn);
            lock (lockerClients)
            {
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnCarPassed(Kamera, vrn, dt, TransactionID);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// The local event fires before the client loop, so in-process listeners see the barrier
        /// change first.
        /// </summary>
        public void SendBarrierState(String Kamera, enBarrierState bs)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " | " + bs.ToString());
            FireOnBarrierChanged(Kamera, bs);
            lock (lockerClients)
            {
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnBarrierState(Kamera, bs);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Same order as SendBarrierState: local event first, then the client loop under the lock.
        /// </summary>
        public void SendPresenceState(String Kamera, enPresenceState ps)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " | " + ps.ToString());
            FireOnPresenceChanged(Kamera, ps);
            lock (lockerClients)
            {
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnPresence(Kamera, ps);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Sends the status text only to clients; there is no matching local event.
        /// </summary>
        public void SendKameraStatus(String Kamera, String cs)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " | " + cs);
            lock (lockerClients)
            {
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnStatus(Kamera, cs);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }

        public void SendCameraState(CamState cs)
        {
            // cs.ToString() runs on the caller's thread, so a null cs throws here, before anything
            // is queued.
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, cs.ToString());
            ThreadPool.QueueUserWorkItem(threadSendCameraState, cs);
        }

        /// <summary>
        /// The clone goes into csLocal and the local event while the original cs goes to clients.
        /// Both happen inside lockerClients, so the local handlers run before any client is called.
        /// </summary>
        private void threadSendCameraState(object state)
        {
            lock (lockerClients)
            {
                CamState cs = (CamState)state;
                csLocal = cs.Clone();
                FireOnCamStateChanged(csLocal);
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnCamStateChanged(cs);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// While a motion broadcast is in progress, SendMotionState drops new motion states instead
        /// of queueing them, so clients get only states that arrive between broadcasts.
        /// </summary>
        private Boolean bSemaThread = false;
        public void SendMotionState(CamStateMD md)
        {
            if (bSemaThread == true) return;
            ThreadPool.QueueUserWorkItem(threadSendMotionState, md);
        }

        /// <summary>
        /// This broadcast also drops clients whose callback throws. Their keys are collected during
        /// the loop because removing from a Dictionary while enumerating it throws
        /// InvalidOperationException; they are removed afterwards. SendClientList re-enters
        /// lockerClients on the same thread, which Monitor allows. For example, with three clients
        /// where one throws, that one is removed and the new two-entry list goes to the other two.
        /// </summary>
        private void threadSendMotionState(object state)
        {
            bSemaThread = true;
            lock (lockerClients)
            {
                CamStateMD csm = (CamStateMD)state;
                mdLocal = csm.Clone();
                FireOnMotionChanged(mdLocal);
                List<String> removelist = null;
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnCamStateMDChanged(csm);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                            if (removelist == null) removelist = new List<string>();
                            removelist.Add(item.Key);
                        }
                    }
                    if (removelist != null)
                    {
                        foreach (String key in removelist)
                        {
                            Log.Write("threadSendMotionState", enLogLevel.Error, String.Format("No response from client at {0}, removed from registration", key));
                            clients.Remove(key);
                        }
                        SendClientList();
                    }
                }
                catch { }
            }

            bSemaThread = false;
        }
        /// <summary>
        /// In test mode the simulated camera handles the cancel and no device is touched.
        /// </summary>
        public void Cancel(String KameraName, string TransactionID)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, KameraName + " | " + TransactionID);
            if (TestMode)
            {
                test_Cancel(KameraName, TransactionID);
                return;
            }
            DeviceManager.drvCameras.Cancel(KameraName, TransactionID);
        }
        /// <summary>
        /// Test mode updates the simulated camera and confirms back to clients itself; otherwise
        /// the driver handles it.
        /// </summary>
        public void ConfirmLp(String NameCamera, String Lp, String TransactionID, Boolean Cancel)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, NameCamera + " |  | " + Lp + " | " + TransactionID + " | " + Cancel.ToString());
            if (TestMode)
            {
                test_ConfirmLp(NameCamera, Lp, TransactionID, Cancel);
                return;
            }
            DeviceManager.drvCameras.ConfirmLp(NameCamera, Lp, TransactionID, Cancel);
        }
        /// <summary>
        /// Reads the endpoint from OperationContext.Current for the log, so it needs a WCF call
        /// context. In test mode the names come from the simulated cameras.
        /// </summary>
        public List<String> GetCameraNames()
        {
            EndpointAddress ea = OperationContext.Current.EndpointDispatcher.EndpointAddress;
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, ea.ToString());
            if (TestMode)
            {
                return test_GetKameraNames();
            }
            return DeviceManager.drvCameras.Names;
        }

        /// <summary>
        /// Starts false and is set by Init(bool) or the TestMode property; SetTestMode does not
        /// change it.
        /// </summary>
        private bool testMode = false;
        public bool TestMode
        {
            get { return testMode; }
            set { testMode = value; }
        }
        /// <summary>
        /// Follows the dictionary's enumeration order and returns an empty list when there are no
        /// simulated entries.
        /// </summary>
        public List<String> test_GetKameraNames()
        {
            List<String> cl = new List<string>();
            foreach (var item in KameraStatus.dic.Values)
            {
                cl.Add(item.Name);
            }
            return cl;
        }

        /// <summary>
        /// Kamera is cast to String in both branches, so a value of another type throws
        /// InvalidCastException to the caller.
        /// </summary>
        public void Trigger(object Kamera, string TransactionID)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " triggered");
            if (TestMode)
            {
                test_Trigger(Kamera, TransactionID);
                return;
            }
            DeviceManager.drvCameras.TriggerCam((String)Kamera, TransactionID);//begin trigger 
        }
        /// <summary>
        /// Synchronous, unlike Trigger: the test path blocks for about 1.5 s before returning the
        /// last VRN.
        /// </summary>
        public String GetLp(Object Kamera)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " :License plate requested");
            if (TestMode)
            {
                return test_GetLp(Kamera);
            }
            return DeviceManager.drvCameras.GetLp((String)Kamera);
        }
        public void OpenBarrier(Object Kamera, string TransactionID)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " :Open barrier");
            if (TestMode)
            {
                test_OpenBarrier(Kamera, TransactionID);
                return;
            }
            DeviceManager.drvCameras.OpenBarrier((String)Kamera, TransactionID);
        }
        /// <summary>
        /// Outside test mode no device is queried and the fixed text "&lt;N.A.&gt;" is returned;
        /// GetBarrierState and GetPresence likewise return Undefined.
        /// </summary>
        public String GetStatus(Object Kamera)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " :Status requested");
            if (TestMode)
            {
                return test_GetStatus(Kamera);
            }
            return "<N.A.>";
        }
        public enBarrierState GetBarrierState(Object Kamera)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " :Status barrier requested");
            if (TestMode)
            {
                return test_GetBarrierState(Kamera);
            }
            return enBarrierState.Undefined;
        }
        public enPresenceState GetPresence(Object Kamera)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, Kamera + " :Status requested");
            if (TestMode)
            {
                return test_GetPresence(Kamera);
            }
            return enPresenceState.Undefined;
        }
        public void SetTestMode(Boolean bSet)
        {
        }
        public void SetCameraNames(List<string> names)
        {
            EndpointAddress ea = OperationContext.Current.EndpointDispatcher.EndpointAddress;
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, ea.ToString());
        }

        /// <summary>
        /// Outside test mode this only logs. In test mode every simulated camera is reset.
        /// </summary>
        public void Start(string ipGateway)
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, ipGateway + " Ralneno.Connect service started");
            if (TestMode)
            {
                test_Start(ipGateway);
                return;
            }
        }
        public void Stop()
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, "Ralneno.Connect service stopped");
            if (TestMode)
            {
                test_Stop();
                return;
            }
        }
        /// <summary>
        /// Test mode gives an empty list. Otherwise each camera's own m_Cfg object is added without
        /// copying, and its LastVrn is set to null first, so the clearing also changes the state
        /// held by the driver.
        /// </summary>
        public List<CamState> GetCameraStates()
        {
            if (TestMode)
            {
                return new List<CamState>();
            }
            List<CamState> cl = new List<CamState>();
            foreach (var csi in DeviceManager.drvCameras.cameras.Values)
            {
                csi.m_Cfg.LastVrn = null;
                cl.Add(csi.m_Cfg);
            }
            return cl;
        }
        /// <summary>
        /// Works in either mode because it reads the Cameras table, not the live driver. If the
        /// query fails, the error is logged and an empty list is returned.
        /// </summary>
        public List<CamState> GetCameraStatesAll()
        {
            List<CamState> cl = new List<CamState>();
            var db = CheckDatabase.GetConn();
            List<Cameras> list = null;
            try
            {
                list = db.Cameras.ToList();
            }
            catch (Exception e)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), e);
            }
            if (list != null)
                foreach (var c in list)
                {
                    cl.Add(new CamState(c));
                }
            return cl;
        }
        public void SetCameraState(CamState cs)
        {
            DeviceManager._Instance.UpdateCamCfg(cs);
        }
        /// <summary>
        /// Returns nothing to the caller. The state arrives later through SendCameraState at every
        /// client and at local listeners, and an unknown camera name broadcasts a default CamState.
        /// </summary>
        public void GetCamState(String NameCamera)
        {
            CamState cs = DeviceManager.drvCameras.GetCamState(NameCamera);
            if (cs == null) cs = new CamState();
            SendCameraState(cs);
        }

        /// <summary>
        /// A null mode only reads the setting; a value sets C_FreePassage and saves the config. For
        /// example, ("A", true) saves and returns true, ("A", null) returns the current value, and
        /// an unknown camera returns false.
        /// </summary>
        public Boolean ModeUncontrolled(String NameCamera, bool? mode)
        {
            CamState cs = DeviceManager.drvCameras.GetCamState(NameCamera);
            if (cs == null) return false;
            if (mode != null)
            {
                cs.C_FreePassage = mode.Value;
                DeviceManager.drvCameras.SaveConfig(cs);
                Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, String.Format("{0}: ModeUncontrolled={1}", NameCamera, mode.ToString()));
            }
            return cs.C_FreePassage;
        }

        public enARHplugin GetAnprType()
        {
            return rsGlobalSettings.ArhType;
        }

        /// <summary>
        /// Forwards the I/O state to the driver and sends nothing to clients from here.
        /// </summary>
        public void IoStateChanged(String NameCamera, enBarrierState barrier, enPresenceState presence)
        {
            DeviceManager.drvCameras.IoStateChanged(NameCamera, barrier, presence);
        }

        /// <summary>
        /// Queues the broadcast so the caller does not wait on client callbacks.
        /// </summary>
        public void SendOpenBarrier(string NameCamera)
        {
            ThreadPool.QueueUserWorkItem(threadSendOpenBarrier, NameCamera);
        }

        private void threadSendOpenBarrier(object state)
        {
            lock (lockerClients)
            {
                string Camera = (string)state;
                try
                {
                    foreach (var item in clients)
                    {
                        try
                        {
                            item.Value.OnOpenBarrier(Camera);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteExc(Log.GetCurrentMethod(this), ex);
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// CtrlCommand, HwCommand and SendCorrectedVrn have no test-mode branch and always use
        /// DeviceManager.drvCameras.
        /// </summary>
        public string CtrlCommand(string KameraName, string cmd)
        {
            return DeviceManager.drvCameras.CtrlCommand(KameraName, cmd);
        }

        public string HwCommand(string KameraName, string cmd)
        {
            return DeviceManager.drvCameras.HwCommand(KameraName, cmd);
        }

        public void SendCorrectedVrn(string KameraName, string Kennzeichen)
        {
            DeviceManager.drvCameras.SendCorrectedVrn(KameraName, Kennzeichen);
        }

        #endregion

        #region Test methods
        /// <summary>
        /// Sets every simulated camera to barrier closed and presence inactive. The LastError text
        /// set here is what test_GetStatus returns.
        /// </summary>
        public void test_Start(string ipGateway)
        {
            foreach (var item in KameraStatus.dic.Values)
            {
                item.Barrier = enBarrierState.Closed;
                item.Presence = enPresenceState.Inactive;
                item.LastError = "Running in test mode";
            }
        }
        public void test_Stop()
        {
            Log.Write(Log.GetCurrentMethod(this), enLogLevel.Verbose, "TEST");
        }
        /// <summary>
        /// Stores the transaction on the KameraStatus object and queues threadCancel with that
        /// object. SendCancel therefore reads TransactionID when it runs, so a later call on the
        /// same camera before that changes the id it sends.
        /// </summary>
        public void test_Cancel(String KameraName, string TransactionID)
        {
            KameraStatus k = KameraStatus.Get(KameraName);
            k.TransactionID = TransactionID;
            k.Description = k.Description + String.Format("\r\n{0}: Cancel: {1}", KameraName, TransactionID);
            ThreadPool.QueueUserWorkItem(threadCancel, k);

        }
        private void threadCancel(Object state)
        {
            KameraStatus k = (KameraStatus)state;
            SendCancel(k.Name, k.TransactionID);
        }

        /// <summary>
        /// The description is appended before LastVrn is overwritten, so it records old and new;
        /// for example, LastVrn "AB123" and Lp "AB124" appends "AB123-&gt;AB124". Busy is cleared
        /// and the confirmation is sent synchronously.
        /// </summary>
        public void test_ConfirmLp(String NameCamera, String Lp, String TransactionID, Boolean Cancel)
        {
            KameraStatus k = KameraStatus.Get(NameCamera);
            k.Busy = false;
            k.Description = k.Description + String.Format("\r\n{0}: VRN manually changed {1}->{2}", NameCamera, k.LastVrn, Lp);
            k.LastVrn = Lp;
            SendConfirmLp(NameCamera, Lp, TransactionID, Cancel);
        }

        /// <summary>
        /// Replaces the description instead of appending, so each trigger starts a fresh log text;
        /// the read itself is simulated on a pool thread.
        /// </summary>
        public void test_Trigger(object Kamera, string TransactionID)
        {
            KameraStatus k = KameraStatus.Get((String)Kamera);
            k.TransactionID = TransactionID;
            k.Description = String.Format("{0}: Trigger for transaction {1} , reading car plate started", k.Name, TransactionID);
            ThreadPool.QueueUserWorkItem(SimulateTrigger, k);
        }
        /// <summary>
        /// The format uses {1} twice, so the same VRN appears in both appended lines; LastVrn is
        /// returned unchanged.
        /// </summary>
        public String test_GetLp(Object Kamera)
        {
            Thread.Sleep(1500);
            KameraStatus k = KameraStatus.Get((String)Kamera);
            k.Description = k.Description + String.Format("\r\n{0}: Sync reading {1}\r\nRecognize: {1}", k.Name, k.LastVrn);
            return k.LastVrn;
        }
        /// <summary>
        /// Busy stays true until SimulatePassage clears it after the simulated passage.
        /// </summary>
        public void test_OpenBarrier(Object Kamera, string TransactionID)
        {
            KameraStatus k = KameraStatus.Get((String)Kamera);
            k.TransactionID = TransactionID;
            k.Busy = true;
            ThreadPool.QueueUserWorkItem(SimulatePassage, k);
        }

        public String test_GetStatus(Object Kamera)
        {
            KameraStatus k = KameraStatus.Get((String)Kamera);
            return k.LastError;
        }
        public enBarrierState test_GetBarrierState(Object Kamera)
        {
            KameraStatus k = KameraStatus.Get((String)Kamera);
            return k.Barrier;
        }
        public enPresenceState test_GetPresence(Object Kamera)
        {
            KameraStatus k = KameraStatus.Get((String)Kamera);
            return k.Presence;
        }

        /// <summary>
        /// Timeline: barrier opens after 1 s, closes 5 s later, and the passage is sent 0.5 s after
        /// that, about 6.5 s in all. Barrier changes here only set the field and are not broadcast,
        /// so clients see them only through GetBarrierState.
        /// </summary>
        private void SimulatePassage(Object state)
        {
            KameraStatus k = (KameraStatus)state;
            k.Description = k.Description + String.Format("\r\n{0}: Open barrier: {1} Transaction {2}", k.Name, k.LastVrn, k.TransactionID);
            Thread.Sleep(1000);
            k.Barrier = enBarrierState.Open;
            Thread.Sleep(5000);
            k.Barrier = enBarrierState.Closed;
            k.Description = k.Description + String.Format("\r\n{0}: Barrier closed", k.Name);
            Thread.Sleep(500);
            SendCarPassage(k.Name, k.LastVrn, DateTime.Now, k.TransactionID);
            k.Busy = false;
            k.Description = k.Description + String.Format("\r\r{0}: Passage <{1}> Transaction finished {2}", k.Name, k.LastVrn, k.TransactionID);
        }
        /// <summary>
        /// Each trigger sends two notifications after 1 s: SendLp with text only, then
        /// SendLpWithPic with an image. The image is the embedded resource with the VRN drawn on
        /// it.
        /// </summary>
        private void SimulateTrigger(Object state)
        {
            KameraStatus k = (KameraStatus)state;
            Thread.Sleep(1000);

            SendLp(k.Name, k.LastVrn, 0, k.TransactionID);

            k.Description = k.Description + String.Format("\r\n{0}: Car plate read: {1} Transaction {2}", k.Name, k.LastVrn, k.TransactionID);

            Byte[] jpg = DBImages.GetJPEGBytes(Resources.Ralneno_Kamera);

            //Add VRN on image

            Bitmap vrnImage = DBImages.CreateFromJpegField(jpg);
            // Draws a 150 by 30 green frame at (80, 10) with a 5 px pen.
            Pen pen = new Pen(Color.Green, 5);
            Graphics gr = Graphics.FromImage(vrnImage);
            int x = 80;
            int y = 10;
            int width = 150;
            int height = 30;
            Rectangle r = new Rectangle(x, y, width, height);
            gr.DrawRectangle(pen, r);
            // Fills the inside starting 2 px in, at (82, 12) with size 147 by 27, so the VRN text
            // is drawn on white.
            gr.FillRectangle(new SolidBrush(Color.White), x + 2, y + 2, r.Width - 3, r.Height - 3);
            gr.DrawString(k.LastVrn, new Font("Arial", 20, FontStyle.Bold), new SolidBrush(Color.Black), new PointF(x, y));
            jpg = DBImages.GetJPEGBytes(vrnImage);

            SendLpWithPic(k.Name, k.LastVrn, jpg, k.TransactionID);//new version with image
        }
        #endregion

        #region Image Data

        /// <summary>
        /// The range is half-open, start included and end excluded. Distinct VRNs are capped at
        /// 2000 with no ordering, so which ones come back when more match is left to the database.
        /// </summary>
        public List<String> Img_GetVrnList(DateTime dtStart, DateTime dtEnd)
        {
            var checkDb = CheckDatabase.GetConn();
            var list = checkDb.Images.Where(v => v.I_Date >= dtStart && v.I_Date < dtEnd).Select(v => v.I_VRN).Distinct().Take(2000);
            List<String> vrns = new List<String>();
            foreach (var vrn in list)
            {
                vrns.Add(vrn);
            }
            return vrns;
        }

        /// <summary>
        /// Same half-open range, newest first, capped at 2000 rows.
        /// </summary>
        public List<_PC_Images> Img_GetMoves(DateTime dtStart, DateTime dtEnd)
        {
            var checkDb = CheckDatabase.GetConn();
            var list = checkDb.Images.Where(v => v.I_Date >= dtStart && v.I_Date < dtEnd).OrderByDescending(v => v.I_Date).Take(2000);
            List<_PC_Images> moves = new List<_PC_Images>();
            foreach (var m in list)
            {
                moves.Add(new _PC_Images(m));
            }
            return moves;
        }

        /// <summary>
        /// Exact VRN match, newest first, with no cap.
        /// </summary>
        public List<_PC_Images> Img_GetMovesForVrn(string vrn)
        {
            var checkDb = CheckDatabase.GetConn();
            var list = checkDb.Images.Where(v => v.I_VRN == vrn).OrderByDescending(v => v.I_Date).ToList();
            List<_PC_Images> moves = new List<_PC_Images>();
            foreach (var m in list)
            {
                moves.Add(new _PC_Images(m));
            }
            return moves;
        }

        /// <summary>
        /// Substring match on the VRN, up to 1000 distinct values. An empty result is replaced by
        /// one placeholder entry, so callers never get an empty list.
        /// </summary>
        public List<String> Img_FindVrn(string pattern)
        {
            var checkDb = CheckDatabase.GetConn();
            var list = checkDb.Images.Where(v => v.I_VRN.Contains(pattern)).Select(v => v.I_VRN).Distinct().Take(1000);
            List<String> vrns = new List<String>();
            foreach (var vrn in list)
            {
                vrns.Add(vrn);
            }
            if (vrns.Count == 0)
            {
                vrns.Add("Keine Treffer");
            }
            return vrns;
        }

        /// <summary>
        /// The path is taken as relative to an Images folder beside the executing assembly. The
        /// full path is compared against that folder's prefix, so a path such as "..\x.jpg" that
        /// resolves outside it returns null, as does a missing file. For example, "cam1\x.jpg"
        /// reads Images\cam1\x.jpg if it exists.
        /// </summary>
        public byte[] Img_GetImage(string path)
        {
            FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
            string file = String.Format("{0}\\Images\\{1}", fi.DirectoryName, path);
            // nur Dateien unterhalb von Images
            if (Path.GetFullPath(file.Replace('\\', '/')).StartsWith(Path.GetFullPath(String.Format("{0}/Images/", fi.DirectoryName))) && File.Exists(file))
            {
                return DBImages.ReadFromJPEGFile(file);
            }
            return null;
        }
        /// <summary>
        /// Copies the four fields into a new Images row and saves it. Any error is logged and not
        /// rethrown, so the caller is not told that saving failed.
        /// </summary>
        public void SaveImages(_PC_Images pci)
        {
            try
            {
                var checkDb = CheckDatabase.GetConn();
                Images tc = new Images();
                tc.I_Camera = pci.I_Camera;
                tc.I_Date = pci.I_Date;
                tc.I_ImagePath = pci.I_ImagePath;
                tc.I_VRN = pci.I_VRN;
                checkDb.Images.Add(tc);
                checkDb.SaveChanges();
            }
            catch (Exception ex)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), ex);
            }
        }

        #endregion
    }
}
