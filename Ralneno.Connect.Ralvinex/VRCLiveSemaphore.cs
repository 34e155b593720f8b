/*
 * Streams live readings for two semaphores from a VRC device and raises an event per received
 * buffer. The constructor builds a streamer from fixed numeric start, stop and data command codes
 * on channel 0, and subscribes the caller's handlers. Start sends an empty request and, on
 * success, launches a thread that polls the streamer every 50 ms, wraps each buffer in
 * LiveSemaphoreEventArgs and raises LiveSemaphoreEvent. The args split each buffer into a right
 * and a left nested buffer and read the same tagged fields from both. Fields ending in 2 hold the
 * left side's values.
 */
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
using ntcpsdk.NET.Utils;
using System;
using System.Text;
using System.Threading;
using static Ralneno.Connect.Ralvinex.Internal;
using static Ralneno.Connect.Ralvinex.VRC;

namespace Ralneno.Connect.Ralvinex
{
    public class VRCLiveSemaphore
    {
        private VRCLibraryNET _vrc_client;
        private VRCClientStreamer _vrc_streamer;
        private Thread _receiver_thread;


        public delegate void LiveSemaphoreEventHandler(object sender, LiveSemaphoreEventArgs e);
        public delegate void LiveSemaphoreStoppedEventHandler(object sender, EventArgs e);

        private event LiveSemaphoreEventHandler LiveSemaphoreEvent;
        private event LiveSemaphoreStoppedEventHandler LiveSemaphoreStopped;

        protected virtual void OnLiveSemaphoreEvent(LiveSemaphoreEventArgs e)
        {
            if (LiveSemaphoreEvent != null)
                LiveSemaphoreEvent(this, e);
        }
        protected virtual void OnLiveSemaphoreStopped(EventArgs e)
        {
            if (LiveSemaphoreStopped != null)
                LiveSemaphoreStopped(this, e);
        }

        public class LiveSemaphoreEventArgs : EventArgs
        {
            private byte[] _rightSemBuffer;
            private byte[] _leftSemBuffer;
            private String _semaphoreAnalysis2;
            private String _semaphoreAnalysis;
            /// <summary>
            /// The status and timestamp fields have no initializer, so when a side is skipped or a
            /// read fails they keep 0 and default(DateTime). Other event args in this library
            /// default their timestamp to the construction time instead.
            /// </summary>
            private long _semaphoreGreenStatus2;
            private long _semaphoreYellowStatus2;
            private long _semaphoreRedStatus2;
            private long _semaphoreGreenStatus;
            private long _semaphoreYellowStatus;
            private long _semaphoreRedStatus;
            private DateTime _semaphoreTimestamp2;
            private DateTime _semaphoreTimestamp;
            private String _semaphoreIndex2;
            private String _semaphoreIndex;

            public byte[] RightSemBuffer
            {
                get { return _rightSemBuffer; }
            }
            public byte[] LeftSemBuffer
            {
                get { return _leftSemBuffer; }
            }

            public string SemaphoreAnalysis
            {
                get { return _semaphoreAnalysis; }
            }

            public string SemaphoreAnalysis2
            {
                get { return _semaphoreAnalysis2; }
            }

            public long SemaphoreGreenStatus
            {
                get { return _semaphoreGreenStatus; }
            }

            public long SemaphoreGreenStatus2
            {
                get { return _semaphoreGreenStatus2; }
            }

            public long SemaphoreYellowStatus
            {
                get { return _semaphoreYellowStatus; }
            }

            public long SemaphoreYellowStatus2
            {
                get { return _semaphoreYellowStatus2; }
            }

            public long SemaphoreRedStatus
            {
                get { return _semaphoreRedStatus; }
            }

            public long SemaphoreRedStatus2
            {
                get { return _semaphoreRedStatus2; }
            }

            public DateTime SemaphoreTimestamp
            {
                get { return _semaphoreTimestamp; }
            }

            public DateTime SemaphoreTimestamp2
            {
                get { return _semaphoreTimestamp2; }
            }

            public String SemaphoreIndex
            {
                get { return _semaphoreIndex; }
            }

            public String SemaphoreIndex2
            {
                get { return _semaphoreIndex2; }
            }

            /// <summary>
            /// Every read uses a numeric tag. 12530 and 12531 select the right and left nested
            /// buffers. Inside each of them, 12526 is the analysis string, 12532 the index, 12527
            /// to 12529 the green, yellow and red values, and the shared time code the timestamp.
            /// </summary>
            public LiveSemaphoreEventArgs(byte[] streamBuffer)
            {
                byte[] rightSemBuffer = null;
                byte[] leftSemBuffer = null;

                String semAnalysis = "";
                String semIndex = "";

                int greenStatus = 0;
                int yellowStatus = 0;
                int redStatus = 0;
                DateTime timestamp = DateTime.Now;

                // The nested buffer is stored in the field only when its read succeeds, but the
                // local is used for the reads below either way.
                if (ntcpsdk.NET.BufferInterface.Interpreter_GetBuffer(out rightSemBuffer, 12530, streamBuffer) == 0)
                    _rightSemBuffer = rightSemBuffer;

                if (ntcpsdk.NET.BufferInterface.Interpreter_GetBuffer(out leftSemBuffer, 12531, streamBuffer) == 0)
                    _leftSemBuffer = leftSemBuffer;

                semAnalysis = null;

                // Strings are decoded as ASCII. Values from the right buffer fill the fields
                // without the 2 suffix.
                if (ntcpsdk.NET.BufferInterface.Interpreter_GetString(out semAnalysis, 12526, rightSemBuffer, Encoding.ASCII) == 0)
                    _semaphoreAnalysis = semAnalysis;

                if (ntcpsdk.NET.BufferInterface.Interpreter_GetString(out semIndex, 12532, rightSemBuffer, Encoding.ASCII) == 0)
                    _semaphoreIndex = semIndex;

                // The three status values and the timestamp are read only when an analysis string
                // came back and is not exactly NODATA. For example, an analysis of NODATA still
                // sets SemaphoreAnalysis and SemaphoreIndex but leaves the three statuses at 0.
                if (semAnalysis != null && !semAnalysis.Equals("NODATA"))
                {
                    // The int locals are reused for both sides, but each field is written only
                    // after its own successful read, so a failed left read never copies a right
                    // value.
                    if (ntcpsdk.NET.BufferInterface.Interpreter_GetInt32(out greenStatus, 12527, rightSemBuffer) == 0)
                        _semaphoreGreenStatus = greenStatus;

                    if (ntcpsdk.NET.BufferInterface.Interpreter_GetInt32(out yellowStatus, 12528, rightSemBuffer) == 0)
                        _semaphoreYellowStatus = yellowStatus;

                    if (ntcpsdk.NET.BufferInterface.Interpreter_GetInt32(out redStatus, 12529, rightSemBuffer) == 0)
                        _semaphoreRedStatus = redStatus;

                    if (ntcpsdk.NET.BufferInterface.Interpreter_GetDateTime(out timestamp, (int)Codes.VrcDataCode.SC_DATA_CODE_TIME, rightSemBuffer) == 0)
                        _semaphoreTimestamp = timestamp;
                }


                semAnalysis = null;

                // The same sequence runs on the left buffer and fills the fields with the 2
                // suffix.
                if (ntcpsdk.NET.BufferInterface.Interpreter_GetString(out semAnalysis, 12526, leftSemBuffer, Encoding.ASCII) == 0)
                    _semaphoreAnalysis2 = semAnalysis;

                if (ntcpsdk.NET.BufferInterface.Interpreter_GetString(out semIndex, 12532, leftSemBuffer, Encoding.ASCII) == 0)
                    _semaphoreIndex2 = semIndex;

                // The same NODATA rule applies, tested against the string read from the left
                // buffer.
                if (semAnalysis != null && !semAnalysis.Equals("NODATA"))
                {
                    if (ntcpsdk.NET.BufferInterface.Interpreter_GetInt32(out greenStatus, 12527, leftSemBuffer) == 0)
                        _semaphoreGreenStatus2 = greenStatus;

                    if (ntcpsdk.NET.BufferInterface.Interpreter_GetInt32(out yellowStatus, 12528, leftSemBuffer) == 0)
                        _semaphoreYellowStatus2 = yellowStatus;

                    if (ntcpsdk.NET.BufferInterface.Interpreter_GetInt32(out redStatus, 12529, leftSemBuffer) == 0)
                        _semaphoreRedStatus2 = redStatus;

                    if (ntcpsdk.NET.BufferInterface.Interpreter_GetDateTime(out timestamp, (int)Codes.VrcDataCode.SC_DATA_CODE_TIME, leftSemBuffer) == 0)
                        _semaphoreTimestamp2 = timestamp;
                }
            }
        }

        public VRCLiveSemaphore(VRCLibraryNET vrc_client, LiveSemaphoreEventHandler LiveSemaphoreEvent, LiveSemaphoreStoppedEventHandler LiveSemaphoreStopped)
        {
            _vrc_client = vrc_client;
            this.LiveSemaphoreEvent += LiveSemaphoreEvent;
            this.LiveSemaphoreStopped += LiveSemaphoreStopped;

            // The start, stop and data commands are given as the literal codes 40001, 40002 and
            // 40003, with channel 0.
            _vrc_streamer = new VRCClientStreamer(_vrc_client.ConnectionHandle, 40001, 40002, 40003, 0);
        }

        public int Start()
        {
            int status = 0;
            int command_status = 0;

            int index = 0;
            byte[] buffer = null;

            // No parameters are sent: buffer is null and index is 0.
            status = _vrc_streamer.Start(buffer, index, 0, out command_status);
            // An internal camera error is replaced by the device's own command status.
            if (status == (int)NtcpError.NTCP_ERR_INTERNAL_CAMERA) return command_status;
            if (status == 0)
            {
                // The thread is created only on success, so a failed Start raises neither event.
                _receiver_thread = new Thread(StreamerThread);
                _receiver_thread.Start(_vrc_streamer);
            }

            return status;
        }

        public int Stop()
        {
            // Only forwards to the streamer; the receiver thread raises LiveSemaphoreStopped once
            // GetStream returns a status other than 0 or no-stream-available.
            return _vrc_streamer.Stop();
        }

        private void StreamerThread(object state)
        {
            VRCClientStreamer streamer = (VRCClientStreamer)state;
            int status = 0;
            byte[] streamBuffer = null;
            Console.WriteLine("StreamerThread Live Semaphore STARTED");
            // Status starts at 0 so the loop runs at least once; no-stream-available keeps
            // polling, and any other nonzero status ends the loop.
            while (status == (int)NtcpError.NTCP_ERR_STREAMING_NO_STREAM_AVAILABLE || status == 0)
            {
                System.Threading.Thread.Sleep(50);

                status = streamer.GetStream(out streamBuffer, true);
                if (status == 0)
                    OnLiveSemaphoreEvent(new LiveSemaphoreEventArgs(streamBuffer));
            }
            // Raised once, on the receiver thread, after polling ends.
            OnLiveSemaphoreStopped(new EventArgs());
        }
    }
}
