/*
 * Replays recorded video for a time range from a VRC device as a sequence of frame events. The
 * constructor builds a streamer from this class's own recording request, stop and data command
 * codes, and subscribes the caller's handlers. Start sends a request holding a request type and
 * the from and to times. It then launches a thread that polls every 10 ms and raises ArchiveEvent
 * with the frame bytes, size, timestamp and frame type read from each buffer. ArchiveStopped fires
 * once polling returns any status other than success or no-stream-available.
 */
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
using ntcpsdk.NET.Utils;
using System;
using System.Linq;
using System.Threading;
using static Ralneno.Connect.Ralvinex.Internal;
using static Ralneno.Connect.Ralvinex.VRC;

namespace Ralneno.Connect.Ralvinex
{
    public class VRCVideoArchive
    {
        /// <summary>
        /// Command codes used only by this class; they are cast to int when the streamer is built.
        /// </summary>
        private enum ArchiveCommand
        {
            SC_CMD_RECORDING_REQUEST = 25135,
            SC_CMD_RECORDING_STOP = 25136,
            SC_CMD_RECORDING_DATA = 25137
        }

        /// <summary>
        /// Tags for the fields of the archive request that Start builds.
        /// </summary>
        private enum ArchiveDataCode
        {
            SC_DATA_CODE_TIME_FROM = 10023,
            SC_DATA_CODE_TIME_TO = 10024,
            SC_DATA_CODE_REQUEST_TYPE = 10025
        }

        private VRCLibraryNET _vrc_client;
        private VRCClientStreamer _vrc_streamer;
        private Thread _receiver_thread;


        public delegate void VideoArchiveEventHandler(object sender, VideoArchiveFrameEventArgs e);
        public delegate void VideoArchiveStoppedEventHandler(object sender, EventArgs e);

        private event VideoArchiveEventHandler ArchiveEvent;
        private event VideoArchiveStoppedEventHandler ArchiveStopped;

        protected virtual void OnArchiveEvent(VideoArchiveFrameEventArgs e)
        {
            if (ArchiveEvent != null)
                ArchiveEvent(this, e);
        }
        protected virtual void OnArchiveStopped(EventArgs e)
        {
            if (ArchiveStopped != null)
                ArchiveStopped(this, e);
        }

        public class VideoArchiveFrameEventArgs : EventArgs
        {
            /// <summary>
            /// Holds the codes read from tag 2003. A code with no named member is kept as a bare
            /// number, and a failed read leaves 0, which also has no name.
            /// </summary>
            public enum VideoFrameType
            {
                SC_REC_CODE_VIDEO_H264_I = 10,
                SC_REC_CODE_VIDEO_H264_P = 11
            }

            private byte[] _frame;
            private VideoFrameType _frametype;
            private int _width;
            private int _height;
            /// <summary>
            /// Starts as the construction time, so frames without an image-time field still carry a
            /// timestamp.
            /// </summary>
            private DateTime _timestamp = DateTime.Now;
            

            public DateTime Timestamp
            {
                get { return _timestamp; }
            }
            public byte[] FrameStream
            {
                get { return _frame; }
            }

            public VideoFrameType FrameType
            {
                get { return _frametype; }
            }

            public int Width
            {
                get { return _width; }
            }

            public int Height
            {
                get { return _height; }
            }

            /// <summary>
            /// Frame bytes, time and type are read independently, and each is kept only when its
            /// own read succeeds.
            /// </summary>
            public VideoArchiveFrameEventArgs(byte[] streamBuffer)
            {
                int frametype = 0;
                DateTime timestamp = DateTime.Now;
                byte[] frame = null;

                // Width and height are passed straight into the fields as out arguments, so they
                // hold whatever Interpreter_GetImageBuffer writes, even when the read fails and
                // _frame stays null.
                if (ntcpsdk.NET.BufferInterface.Interpreter_GetImageBuffer(out frame, out _width, out _height, (int)Codes.VrcDataCode.SC_DATA_CODE_IMAGE, streamBuffer) == 0)
                    _frame = frame;
                if (ntcpsdk.NET.BufferInterface.Interpreter_GetDateTime(out timestamp, (int)Codes.VrcDataCode.SC_DATA_CODE_IMAGE_TIME, streamBuffer) == 0)
                    _timestamp = timestamp;
                if (ntcpsdk.NET.BufferInterface.Interpreter_GetInt32(out frametype, 2003, streamBuffer) == 0)
                    _frametype = (VideoFrameType)frametype;
            }
        }

        public VRCVideoArchive(VRCLibraryNET vrc_client, VideoArchiveEventHandler ArchiveEvent, VideoArchiveStoppedEventHandler ArchiveStopped)
        {
            _vrc_client = vrc_client;
            this.ArchiveEvent += ArchiveEvent;
            this.ArchiveStopped += ArchiveStopped;

            // The streamer is built from the private ArchiveCommand codes rather than the shared
            // Codes table.
            _vrc_streamer = new VRCClientStreamer(_vrc_client.ConnectionHandle, (int)ArchiveCommand.SC_CMD_RECORDING_REQUEST, (int)ArchiveCommand.SC_CMD_RECORDING_STOP, (int)ArchiveCommand.SC_CMD_RECORDING_DATA);
        }

        public int Start(DateTime from, DateTime to)
        {
            int status = 0;
            int command_status = 0;

            int index = 0;
            byte[] buffer = null;

            // The request type 11 is written first, then the from and to times, each under its own
            // ArchiveDataCode tag. Any failing write ends Start before anything is sent. The two
            // times are not compared with each other here.
            status = BufferInterface.Interpreter_SetInt32(ref buffer, ref index, 11, (int)ArchiveDataCode.SC_DATA_CODE_REQUEST_TYPE);
            if (status != 0) return status;

            status = BufferInterface.Interpreter_SetDateTime(ref buffer, ref index, from, (int)ArchiveDataCode.SC_DATA_CODE_TIME_FROM);
            if (status != 0) return status;

            status = BufferInterface.Interpreter_SetDateTime(ref buffer, ref index, to, (int)ArchiveDataCode.SC_DATA_CODE_TIME_TO);
            if (status != 0) return status;

            status = _vrc_streamer.Start(buffer, index, 0, out command_status);
            // An internal camera error is replaced by the device's own command status.
            if (status == (int)NtcpError.NTCP_ERR_INTERNAL_CAMERA) return command_status;
            if (status == 0)
            {
                // The receiver thread starts only after a successful stream start, so a failed
                // request raises no events.
                _receiver_thread = new Thread(StreamerThread);
                _receiver_thread.Start(_vrc_streamer);
            }

            return status;
        }

        public int Stop()
        {
            // Only forwards to the streamer; the receiver thread ends, and raises ArchiveStopped,
            // once GetStream returns a status other than 0 or no-stream-available.
            return _vrc_streamer.Stop();
        }

        private void StreamerThread(object state)
        {
            VRCClientStreamer streamer = (VRCClientStreamer)state;
            int status = 0;
            byte[] streamBuffer = null;

            Console.WriteLine("StreamerThread Archive STARTED");

            while (status == (int)NtcpError.NTCP_ERR_STREAMING_NO_STREAM_AVAILABLE || status == 0)
            {
                // Polls every 10 ms, faster than the 50 ms used by the live streams, and passes
                // false to GetStream where they pass true.
                System.Threading.Thread.Sleep(10);

                status = streamer.GetStream(out streamBuffer, false);
                if (status == 0) OnArchiveEvent(new VideoArchiveFrameEventArgs(streamBuffer));
            }

            // Raised once, on the receiver thread, after the polling loop exits.
            OnArchiveStopped(new EventArgs());
        }
    }
}
