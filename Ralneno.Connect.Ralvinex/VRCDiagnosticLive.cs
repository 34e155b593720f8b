/*
 * Streams diagnostic reports from a VRC device and delivers each one as a parsed event. The
 * constructor subscribes the caller's two handlers. It also builds a streamer on the client's
 * connection handle with the diagnostic start, stop and data command codes. Start sends a
 * timeout-tagged request through that streamer and, on success, launches a thread that polls for
 * stream buffers, wraps each in DiagnosticEventArgs and raises DiagnosticEvent. When polling
 * returns any status other than success or no-stream-available, the thread raises
 * DiagnosticStopped and exits.
 */
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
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
        /// <summary>
        /// Assigned on each successful Start and not read again; Stop works through the streamer,
        /// not through this thread.
        /// </summary>
        private Thread _receiver_thread;

        public delegate void DiagnosticEventHandler(object sender, DiagnosticEventArgs e);
        public delegate void DiagnosticStoppedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Both events are private, so the only handlers are the ones passed to the constructor,
        /// and they run on the receiver thread, not on the caller's thread.
        /// </summary>
        private event DiagnosticEventHandler DiagnosticEvent;
        private event DiagnosticStoppedEventHandler DiagnosticStopped;

        protected virtual void OnDiagnosticEvent(DiagnosticEventArgs e)
        {
            // A null handler given to the constructor leaves the event null, and this check turns
            // the raise into a no-op.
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

            /// <summary>
            /// Reads the global status and then ten sub-sections, in a fixed order, from the same
            /// buffer. The first read that returns a nonzero status ends parsing, so every later
            /// section keeps the value a fresh C_GetDiagnostic gives it. For example, if the
            /// humidity read fails, DiagTemperature has been read but the sections from
            /// secure-digital through plate-reader are never touched.
            /// </summary>
            public DiagnosticEventArgs(byte[] streamBuffer)
            {
                int status = 0;
                int val = 0;
                _diagnosticInfo = new C_GetDiagnostic();

                status = BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_GLOBAL, streamBuffer);
                if (status != 0) return;
                // The raw Int32 is cast straight to statusDiagnosticEnum, so a value with no named
                // member is kept as a bare number.
                _diagnosticInfo.DiaGlobal = (statusDiagnosticEnum)val;

                status = diagSubBuffer(ref _diagnosticInfo.DiagTemperature, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_TEMPERATURE);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagHumidity, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_HUMIDITY);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagSecureDigital, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_SECURE_DIGITAL);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagCurrMamp, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_CURRENT_MAMP);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagInclinometer, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_INCLINOMETER);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagMemoryStatus, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_MEMORY);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagProcessStatus, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_PROCESS);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagTimeSyncro, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_TIMESYNCRO);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagCameraOCR, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_CAMERA_OCR);
                if (status != 0) return;

                status = diagSubBuffer(ref _diagnosticInfo.DiagCameraCTX, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_CAMERA_CTX);
                if (status != 0) return;

                // The status of this last read is discarded, and the args are built either way.
                status = diagSubBuffer(ref _diagnosticInfo.DiagPlateRead, streamBuffer, (int)Codes.VrcDataCode.SC_DATA_CODE_DIAGNOSTIC_PLATEREADER);
                return;
            }
        }

        public VRCDiagnosticLive(VRCLibraryNET vrc_client, DiagnosticEventHandler DiagnosticEvent, DiagnosticStoppedEventHandler DiagnosticStopped)
        {
            _vrc_client = vrc_client;
            this.DiagnosticEvent += DiagnosticEvent;
            this.DiagnosticStopped += DiagnosticStopped;

            // The final streamer argument is 0 here, where VRCLive passes its channel.
            _vrc_streamer = new VRCClientStreamer(_vrc_client.ConnectionHandle, (int)Codes.VrcCommandCode.SC_CMD_DIAGNOSTIC_START, (int)Codes.VrcCommandCode.SC_CMD_DIAGNOSTIC_STOP, (int)Codes.VrcCommandCode.SC_CMD_DIAGNOSTIC_DATA, 0);
        }

        public int Start(int TimeoutMs)
        {
            int status = 0;
            int command_status = 0;

            int index = 0;
            byte[] buffer = null;

            // Negative timeouts are rejected before anything is sent; zero passes and is sent as
            // is.
            if (TimeoutMs < 0) return (int)NtcpError.NTCP_ERR_INVALID_PARAMETER;

            // Interpreter_SetInt32 grows buffer and advances index, so afterwards index is the
            // number of bytes the request uses, and it is passed along with the buffer to the
            // streamer.
            status = BufferInterface.Interpreter_SetInt32(ref buffer, ref index, TimeoutMs, (int)Codes.VrcDataCode.SC_DATA_CODE_TIMEOUT);
            if (status != 0) return status;

            status = _vrc_streamer.Start(buffer, index, 0, out command_status);
            // When the streamer reports an internal camera error, the device's own command status
            // is returned in place of the streamer's error code.
            if (status == (int)NtcpError.NTCP_ERR_INTERNAL_CAMERA) return command_status;
            if (status == 0)
            {
                // The receiver thread starts only on success, so a failed Start raises neither
                // event.
                _receiver_thread = new Thread(StreamerThread);
                _receiver_thread.Start(_vrc_streamer);
            }

            return status;
        }

        public int Stop()
        {
            // Only forwards to the streamer. The receiver thread keeps polling until GetStream
            // returns a status other than 0 or no-stream-available, and only then raises
            // DiagnosticStopped.
            return _vrc_streamer.Stop();
        }

        private void StreamerThread(object state)
        {
            VRCClientStreamer streamer = (VRCClientStreamer)state;
            int status = 0;
            byte[] streamBuffer = null;
            Console.WriteLine("StreamerThread Diagnostic STARTED");
            // Starting status at 0 guarantees a first pass. No-stream-available means nothing is
            // ready yet, so both statuses keep the loop going and any other status ends it.
            while (status == (int)NtcpError.NTCP_ERR_STREAMING_NO_STREAM_AVAILABLE || status == 0)
            {
                // The 50 ms pause sets the polling rate: at most about twenty polls a second.
                System.Threading.Thread.Sleep(50);

                status = streamer.GetStream(out streamBuffer, true);
                if (status == 0)
                    OnDiagnosticEvent(new DiagnosticEventArgs(streamBuffer));
            }

            // Raised once per receiver thread, after the loop ends, on that thread.
            OnDiagnosticStopped(new EventArgs());
        }
    }
}
