/*
 * Constructing a DeviceManager stores it in the static _Instance, checks the database version,
 * loads the cameras into the static drvCameras and passes the resulting CamState list to
 * LprService.FireOnDevicesReady. ShutDown and UpdateCamCfg only forward to drvCameras, so they
 * need a constructed manager; before that, drvCameras is null.
 */
using System.Collections.Generic;

using TELLERIO.Common.Tools;
using static TELLERIO.Common.Definitions.Enums;

namespace Ralneno.Connect
{
    public class DeviceManager
    {
        public static DeviceManager _Instance = null;

        public static rsCameras drvCameras = null;

        public DeviceManager()
        {
            Log.Write("DeviceManager", enLogLevel.Trace, "Created, checking database");
            _Instance = this;

            LoadAll();
        }

        private void LoadAll()
        {
            // The version check runs before any camera is loaded.
            CheckDatabase.CheckVersion();

            drvCameras = new rsCameras();
            List<CamState> lCam =  drvCameras.LoadAll();
            LprService._Instance.FireOnDevicesReady(lCam);
        }

        public void ShutDown()
        {
            drvCameras.ShutDown();
        }

        public void UpdateCamCfg(CamState cs)
        {
            drvCameras.UpdateCamCfg(cs);
        }
    }
}
