/*
 * Owns the RalneNo instances for the cameras marked in use in the database, keyed by their
 * configured name. It routes traffic between them, the recognition plug-in and
 * LprService._Instance. Images from a camera go to the plug-in, and plate results come back
 * through PtrPlugin_OnAnprReady. They go out to the clients with the transaction ID stored earlier
 * by TriggerCam. Client requests name a camera; unknown names are ignored, return null, or return
 * "ERROR". LoadAll fills the table the lookups use, and ShutDown stops every camera and then the
 * plug-in.
 */
namespace Ralneno.Connect
{
    using TELLERIO.Common.CommonInterfaces;
    using static TELLERIO.Common.Definitions.Enums;
    using TELLERIO.Common.Tools;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The cameras in use (Cameras table), each a RalneNo, and the recognition plug-in between them and the clients.
    /// </summary>
    public class rsCameras
    {
        public Dictionary<String, RalneNo> cameras = new Dictionary<String, RalneNo>();

        public List<CamState> LoadAll()
        {
            // The plug-in type comes from the global setting; the result handler is attached
            // before Init.
            Arh.LoadInterface(rsGlobalSettings.ArhType);
            if (Arh.ptrPlugin != null)
            {
                Arh.ptrPlugin.OnAnprReady += PtrPlugin_OnAnprReady;
                Arh.ptrPlugin.Init();
            }

            List<CamState> list = new List<CamState>();
            foreach (Cameras c in CheckDatabase.GetConn().Cameras.Where(c => c.C_InUse).ToList())
            {
                RalneNo cam = new RalneNo();
                // Handlers are attached before SetConfig, and the camera is keyed by the name in
                // its config; a later camera with the same name replaces the earlier one in the
                // table while both stay in the returned list.
                cam.OnSerialPic += OnSerialPic;
                cam.OnCameraState += OnCameraState;
                cam.SetConfig(c);
                cameras[cam.m_Cfg.Name] = cam;
                list.Add(cam.m_Cfg);
                Log.Write("rsCameras", enLogLevel.Info, String.Format("{0} an <{1}> geladen", c.C_Name, c.C_IpAddress));
            }
            return list;
        }

        public void ShutDown()
        {
            foreach (RalneNo cam in cameras.Values)
                cam.ShutDown();
            if (Arh.ptrPlugin != null)
                Arh.ptrPlugin.ShutDown();
        }

        public List<String> Names
        {
            get { return cameras.Keys.ToList(); }
        }

        public RalneNo GetCam(String name)
        {
            RalneNo cam;
            return cameras.TryGetValue(name, out cam) ? cam : null;
        }

        public CamState GetCamState(String name)
        {
            RalneNo cam = GetCam(name);
            return cam == null ? null : cam.m_Cfg;
        }

        public void UpdateCamCfg(CamState cs)
        {
            CamState cfg = GetCamState(cs.Name);
            if (cfg == null) return;
            // The held state is updated in place, then written back to the database.
            cfg.UpdateFromCamState(cs);
            SaveConfig(cfg);
        }

        public void SaveConfig(CamState cs)
        {
            PCbaseEntities db = CheckDatabase.GetConn();
            // SingleOrDefault: no row with this name means nothing is saved, and more than one
            // makes it throw.
            Cameras cam = db.Cameras.Where(c => c.C_Name == cs.Name).SingleOrDefault();
            if (cam == null) return;
            cs.UpdateDb(ref cam);
            db.SaveChanges();
        }

        public void TriggerCam(String name, String TransactionID)
        {
            RalneNo cam = GetCam(name);
            if (cam == null) return;
            // The transaction ID is stored on the camera state so the plate result later sent by
            // PtrPlugin_OnAnprReady carries it.
            cam.m_Cfg.TransactionID = TransactionID;
            if (Arh.ptrPlugin != null) Arh.ptrPlugin.TriggerReceived(name);
        }

        public String GetLp(String name)
        {
            CamState cs = GetCamState(name);
            return cs == null ? null : cs.LastVrn;
        }

        public void OpenBarrier(String name, String TransactionID)
        {
            RalneNo cam = GetCam(name);
            if (cam != null) cam.OpenBarrier(TransactionID);
        }

        public void Cancel(String name, String TransactionID)
        {
            LprService._Instance.SendCancel(name, TransactionID);
        }

        public void ConfirmLp(String name, String Lp, String TransactionID, Boolean Cancel)
        {
            CamState cs = GetCamState(name);
            if (cs != null) cs.LastVrn = Lp;
            // The confirmation is forwarded to the clients even when the camera is unknown.
            LprService._Instance.SendConfirmLp(name, Lp, TransactionID, Cancel);
        }

        public void SendCorrectedVrn(String name, String Kennzeichen)
        {
            CamState cs = GetCamState(name);
            if (cs == null) return;
            cs.LastVrn = Kennzeichen;
            LprService._Instance.SendLp(name, Kennzeichen, 0, cs.TransactionID);
        }

        public void IoStateChanged(String name, enBarrierState barrier, enPresenceState presence)
        {
            RalneNo cam = GetCam(name);
            if (cam != null) cam.OnInputStateExternal(barrier, presence);
        }

        public String CtrlCommand(String name, String cmd)
        {
            RalneNo cam = GetCam(name);
            return cam == null ? "ERROR" : cam.CtrlCommand(cmd);
        }

        public String HwCommand(String name, String cmd)
        {
            RalneNo cam = GetCam(name);
            return cam == null ? "ERROR" : cam.HwCommand(cmd);
        }

        private void OnSerialPic(ANPR_RESULT_STRUCT pic)
        {
            // Only pictures with JPEG data reach the plug-in.
            if (Arh.ptrPlugin != null && pic.jpeg != null) Arh.ptrPlugin.Recognize(pic);
        }

        private void OnCameraState(RalneNo cam)
        {
            LprService._Instance.SendCameraState(cam.m_Cfg);
        }

        /// <summary>
        /// A plate read: stored with its image, then sent to the clients with the camera's transaction.
        /// </summary>
        public void PtrPlugin_OnAnprReady(ANPR_RESULT_STRUCT anpr)
        {
            RalneNo cam = GetCam(anpr.name);
            if (cam == null) return;
            cam.m_Cfg.LastVrn = anpr.text;
            // The plug-in's direction is converted through its integer value, so both enums must
            // share numbering.
            cam.m_Cfg.Direction = (enDirection)(int)anpr.Direction;
            cam.SavePic(anpr.jpeg);
            // Clients get the plate first without and then with the image, both tagged with the
            // camera's stored transaction ID.
            LprService._Instance.SendLp(anpr.name, anpr.text, 0, cam.m_Cfg.TransactionID);
            LprService._Instance.SendLpWithPic(anpr.name, anpr.text, anpr.jpeg, cam.m_Cfg.TransactionID);
        }
    }
}
