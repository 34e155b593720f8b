/*
 * Streams live images from one channel of a VRC device and raises an event for each frame. The
 * constructor subscribes the given handlers. It also builds a streamer with the live-video start
 * and stop commands, the get-stream command and the chosen channel. Start packs optional quality
 * and size fields into a request and starts the stream. It then launches a polling thread that
 * turns each buffer into LiveEventArgs, and that thread raises LiveStopped once polling fails.
 */
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
using System;
using System.Drawing;
using System.Threading;
using static Ralneno.Connect.Ralvinex.Internal;
using static Ralneno.Connect.Ralvinex.VRC;

namespace Ralneno.Connect.Ralvinex
{
    public class VRCLive
    {
        private VRCLibraryNET _vrc_client;
        private VRCClientStreamer _vrc_streamer;
        private Thread _receiver_thread;


        public delegate void LiveEventHandler(object sender, LiveEventArgs e);
        public delegate void LiveStoppedEventHandler(object sender, EventArgs e);

        private event LiveEventHandler LiveEvent;
        private event LiveStoppedEventHandler LiveStopped;

        protected virtual void OnLiveEvent(LiveEventArgs e)
        {
            if (LiveEvent != null)
                LiveEvent(this, e);
        }
        protected virtual void OnLiveStopped(EventArgs e)
        {
            if (LiveStopped != null)
                LiveStopped(this, e);
        }

        public class LiveEventArgs : EventArgs
        {
            private Bitmap _image;
            /// <summary>
            /// Defaults to the moment the args are built, so a buffer without an image-time field
            /// still yields a timestamp.
            /// </summary>
            private DateTime _timestamp = DateTime.Now;

            public DateTime Timestamp
            {
                get { return _timestamp; }
            }
            public Bitmap Image
            {
                get { return _image; }
            }

            /// <summary>
            /// Each field is read on its own and kept only when its read succeeds; a missing image
            /// leaves Image null while the timestamp may still be set from the buffer.
            /// </summary>
            public LiveEventArgs(byte[] streamBuffer)
            {
                DateTime timestamp = DateTime.Now;
                Bitmap image = null;

                if (ntcpsdk.NET.BufferInterface.Interpreter_GetDateTime(out timestamp, (int)Codes.VrcDataCode.SC_DATA_CODE_IMAGE_TIME, streamBuffer) == 0)
                    _timestamp = timestamp;
                if (ntcpsdk.NET.BufferInterface.Interpreter_GetImage(out image, (int)Codes.VrcDataCode.SC_DATA_CODE_IMAGE, streamBuffer) == 0)
                    _image = image;
            }
        }


        public VRCLive(VRCLibraryNET vrc_client, int channel, LiveEventHandler LiveEvent, LiveStoppedEventHandler LiveStopped)
        {
            _vrc_client = vrc_client;
            this.LiveEvent += LiveEvent;
            this.LiveStopped += LiveStopped;

            _vrc_streamer = new VRCClientStreamer(_vrc_client.ConnectionHandle, (int)Codes.VrcCommandCode.SC_CMD_LIVE_VIDEO_START, (int)Codes.VrcCommandCode.SC_CMD_LIVE_VIDEO_STOP, (int)Codes.VrcCommandCode.SC_CMD_GET_STREAM, channel);
        }

        public int Start(int JpegQuality)
        {
            // Width and height of 0 fail the positive check in the main overload, so no size is
            // sent.
            return Start(JpegQuality, 0, 0);
        }
        public int Start(int JpegQuality, int LiveWidth, int LiveHeight)
        {
            int status = 0;
            int command_status = 0;

            int index = 0;
            byte[] buffer = null;

            // A quality outside 5..100 is not an error: the field is simply left out of the
            // request, as happens with the 0 that the parameterless Start passes.
            if (JpegQuality >= 5 && JpegQuality <= 100)
            {
                status = BufferInterface.Interpreter_SetInt32(ref buffer, ref index, JpegQuality, (int)Codes.VrcDataCode.SC_DATA_CODE_JPEG_QUALITY);
                if (status != 0) return status;
            }

            // A size is sent only when both dimensions are positive; if either one is 0 or
            // negative, the other is ignored too.
            if (LiveWidth > 0 && LiveHeight > 0)
            {
                byte[] image_size = null;

                // Both dimensions must be multiples of 4: 640x480 passes, while 642x480 is
                // rejected before anything is sent.
                if (LiveWidth % 4 != 0 || LiveHeight % 4 != 0) return (int)NtcpError.NTCP_ERR_INVALID_PARAMETER;

                // The size struct is converted to bytes and appended as a nested buffer under the
                // point data code.
                if (!ntcpsdk.NET.Utils.StructParser.GetBytesFromStruct(out image_size, new Internal.Type_Image_Size() { width = LiveWidth, height = LiveHeight })) return (int)NtcpError.NTCP_ERR_STRUCT_CORRUPTED;

                status = BufferInterface.Interpreter_SetBuffer(ref buffer, ref index, image_size, (int)Codes.VrcDataCode.SC_DATA_CODE_POINT);
                if (status != 0) return status;
            }

            status = _vrc_streamer.Start(buffer, index, 0, out command_status);
            // An internal camera error is replaced by the device's own command status.
            if (status == (int)NtcpError.NTCP_ERR_INTERNAL_CAMERA) return command_status;
            if (status == 0)
            {
                _receiver_thread = new Thread(StreamerThread);
                _receiver_thread.Start(_vrc_streamer);
            }

            return status;
        }
        public int Start()
        {
            return Start(0);
        }

        public int Stop()
        {
            // The receiver thread is not joined; it ends on its own once GetStream returns a
            // status other than 0 or no-stream-available, and then it raises LiveStopped.
            return _vrc_streamer.Stop();
        }

        private void StreamerThread(object state)
        {
            VRCClientStreamer streamer = (VRCClientStreamer)state;
            int status = 0;
            byte[] streamBuffer = null;

            Console.WriteLine("StreamerThread Live STARTED");

            // Loops while GetStream returns 0 or no-stream-available, polling every 50 ms; each
            // success raises LiveEvent on this thread.
            while (status == (int)NtcpError.NTCP_ERR_STREAMING_NO_STREAM_AVAILABLE || status == 0)
            {
                System.Threading.Thread.Sleep(50);

                status = streamer.GetStream(out streamBuffer, true);
                if (status == 0) OnLiveEvent(new LiveEventArgs(streamBuffer));
            }

            OnLiveStopped(new EventArgs());
        }
    }
}
