// Stand-in for the ANPR engine plug-in (Ralneno.Connect.ArhPD.dll, a third-party recognition engine).
// It does no image recognition: it reads the plate that the LPR camera stand-in wrote into the JPEG's
// comment segment ("PLATE:<text>"). A trigger makes it report the plate of the camera's next frame.
using System;
using System.Collections.Generic;
using System.Text;
using TELLERIO.Common.CommonInterfaces;

namespace Ralneno.Stubs
{
    public class ArhPlugin : IARHplugin
    {
        private readonly HashSet<string> triggered = new HashSet<string>();

        public event delAnprReady OnAnprReady;

        public bool IsOk { get { return true; } }
        public string VersionString { get { return "ANPR stand-in 1.0"; } }
        public Dictionary<string, string> globalSettings { get; set; } = new Dictionary<string, string>();

        public void Init() { }
        public void ShutDown() { }
        public void UpdateCfg(ANPR_CAMERA_CFG cfg) { }

        public void OpenSettings()
        {
            Console.WriteLine("ANPR settings opened");
        }

        public void SuspendMotionDetect(string KameraName, bool bSuspend) { }

        public void TriggerReceived(string KameraName)
        {
            lock (triggered) triggered.Add(KameraName);
        }

        public int Recognize(ANPR_RESULT_STRUCT res)
        {
            lock (triggered)
                if (!triggered.Remove(res.name)) return 0;
            res.text = Recognize(res.name, res.jpeg);
            if (OnAnprReady != null) OnAnprReady(res);
            return 1;
        }

        public string Recognize(string KameraName, List<byte[]> jpeg)
        {
            return jpeg.Count == 0 ? "??" : Recognize(KameraName, jpeg[jpeg.Count - 1]);
        }

        /// <summary>The plate of the JPEG's comment segment, "??" where there is none.</summary>
        public string Recognize(string KameraName, byte[] jpeg)
        {
            for (int i = 2; i + 4 < jpeg.Length && jpeg[i] == 0xFF; i += 2 + (jpeg[i + 2] << 8 | jpeg[i + 3]))
            {
                if (jpeg[i + 1] != 0xFE) continue;
                string comment = Encoding.UTF8.GetString(jpeg, i + 4, (jpeg[i + 2] << 8 | jpeg[i + 3]) - 2);
                if (comment.StartsWith("PLATE:") && comment.Length > 6) return comment.Substring(6);
            }
            return "??";
        }

        public bool DetectMotion(byte[] rawJpeg, int MDSensitivity)
        {
            return false;
        }
    }
}
