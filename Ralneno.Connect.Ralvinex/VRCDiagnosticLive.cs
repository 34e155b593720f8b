using ntcpsdk.NET;
using ntcpsdk.NET.Utils;
using System;
using System.Threading;
using static Ralneno.Connect.Ralvinex.Internal;
using static Ralneno.Connect.Ralvinex.VRC;

namespace Ralneno.Connect.Ralvinex
{
    public class VRCDiagnosticLive
    {
        private VRCLibraryNET _vrc_client;
        private VRCClientStreamer _vrc_streamer;
        private Thread _receiver_thread;

        public delegate void DiagnosticEventHandler(object sender, DiagnosticEventArgs e);
        public delegate void DiagnosticStoppedEventHandler(object sender, EventArgs e);

        private event DiagnosticEventHandler DiagnosticEvent;
        private event DiagnosticStoppedEventHandler DiagnosticStopped;

        protected virtual void OnDiagnosticEvent(DiagnosticEventArgs e)
        {
            if (DiagnosticEvent != null)
                DiagnosticEvent(this, e);
        }
        protected virtual void OnDiagnosticStopped(EventArgs e)
        {
            if (DiagnosticStopped != null)
                DiagnosticStopped(this, e);
        }

        public class DiagnosticEventArgs : EventArgs
        {
            private VRC.C_GetDiagnostic _diagnosticInfo;

            public C_GetDiagnostic DiagnosticInfo
            {
                get { return _diagnosticInfo; }
            }

            public DiagnosticEventArgs(byte[] streamBuffer)
            {
                int status = 0;
                int val = 0;
                _diagnosticInfo = new C_GetDiagnostic();

                status = BufferInterface.Interpreter_GetInt32(out val, 15300, streamBuffer);
                if (status != 0) return;
                _diagnosticInfo.DiaGlobal = (statusDiagnosticEnum)val;

                status = diagSubBuffer(ref _diagnosticInfo.DiagTemperature, streamBuffer, 15301);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagHumidity, streamBuffer, 15302);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagSecureDigital, streamBuffer, 15303);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagCurrMamp, streamBuffer, 15304);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagInclinometer, streamBuffer, 15305);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagMemoryStatus, streamBuffer, 15306);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagProcessStatus, streamBuffer, 15307);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagTimeSyncro, streamBuffer, 15308);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagCameraOCR, streamBuffer, 15309);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagCameraCTX, streamBuffer, 15311);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagPlateRead, streamBuffer, 15312);
                return;
            }
        }

        public VRCDiagnosticLive(VRCLibraryNET vrc_client, DiagnosticEventHandler DiagnosticEvent, DiagnosticStoppedEventHandler DiagnosticStopped)
        {
            _vrc_client = vrc_client;
            this.DiagnosticEvent += DiagnosticEvent;
            this.DiagnosticStopped += DiagnosticStopped;

            _vrc_streamer = new VRCClientStreamer(_vrc_client.ConnectionHandle, 25228, 25229, 25230, 0);
        }

        public int Start(int TimeoutMs)
        {
            int status = 0;
            int command_status = 0;

            int index = 0;
            byte[] buffer = null;

            if (TimeoutMs < 0) return 5;

            status = BufferInterface.Interpreter_SetInt32(ref buffer, ref index, TimeoutMs, 13245);
            if (status != 0) return status;

            status = _vrc_streamer.Start(buffer, index, 0, out command_status);
            if (status == 250) return command_status;
            if (status == 0)
            {
                _receiver_thread = new Thread(StreamerThread);
                _receiver_thread.Start(_vrc_streamer);
            }

            return status;
        }

        public int Stop()
        {
            return _vrc_streamer.Stop();
        }

        private void StreamerThread(object state)
        {
            VRCClientStreamer streamer = (VRCClientStreamer)state;
            int status = 0;
            byte[] streamBuffer = null;
            Console.WriteLine("StreamerThread Diagnostic STARTED");
            while (status == 53 || status == 0)
            {
                System.Threading.Thread.Sleep(50);

                status = streamer.GetStream(out streamBuffer, true);
                if (status == 0)
                    OnDiagnosticEvent(new DiagnosticEventArgs(streamBuffer));
            }

            OnDiagnosticStopped(new EventArgs());
        }
    }
}
