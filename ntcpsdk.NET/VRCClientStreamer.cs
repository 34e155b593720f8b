/*
 * Runs one stream over an existing VRCClient connection, using three caller-supplied command codes
 * to start, stop and feed the stream. Start opens the client if needed and gets a stream id from
 * the native library, GetStream pulls single payloads using that id, and Stop ends the stream. The
 * stream id field is the only state kept between calls.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ntcpsdk.NET.Base;

namespace ntcpsdk.NET
{
    public class VRCClientStreamer
    {
        VRCClient _vrc_client;
        int _start_code;
        int _stop_code;
        int _stream_code;
        /// <summary>
        /// -1 means no active stream; the native start call sets the id, and Stop, or a fetch that
        /// reports NTCP_ERR_STREAMING_STOPPED, sets it back to -1 so Start can run again.
        /// </summary>
        int _stream_id = -1;

        public VRCClientStreamer(VRCClient client, int startCommandCode, int stopCommandCode, int streamCommandCode)
        {
            this._vrc_client = client;
            this._start_code = startCommandCode;
            this._stop_code = stopCommandCode;
            this._stream_code = streamCommandCode;
        }

        /// <summary>
        /// Setting Channel here pushes the channel to the native connection at once if the client
        /// is already open.
        /// </summary>
        public VRCClientStreamer(VRCClient client, int startCommandCode, int stopCommandCode, int streamCommandCode, int channel)
        {
            this._vrc_client = client;
            this._start_code = startCommandCode;
            this._stop_code = stopCommandCode;
            this._stream_code = streamCommandCode;
            this._vrc_client.Channel = channel;
        }

        public int Start(out int CameraError)
        {
            return Start(null, 0, 0, out CameraError);
        }

        /// <summary>
        /// Returns NTCP_ERR_STREAMING_IN_PROGRESS while the id is non-negative. The payload copy
        /// takes payloadLength bytes starting at payloadOffset, and Marshal.Copy throws if offset
        /// plus length runs past the end of the array.
        /// </summary>
        public int Start(Byte[] startPayload, int payloadLength, int payloadOffset, out int CameraError)
        {
            int retValue = 0;
            IntPtr start_payload_ptr = IntPtr.Zero;
            CameraError = 0;


            if (_stream_id >= 0)
                return (int)NtcpError.NTCP_ERR_STREAMING_IN_PROGRESS;


            if (!_vrc_client.IsConnected())
            {
                retValue = this._vrc_client.Open();
                if (retValue != 0)
                    return retValue;
            }
                

            //from byte[] to IntPtr
            if (startPayload != null && payloadLength > 0)
            {
                start_payload_ptr = Marshal.AllocHGlobal(payloadLength);
                Marshal.Copy(startPayload, payloadOffset, start_payload_ptr, payloadLength);
            }
            else
                payloadLength = 0;

            // The client's current channel is passed, and 50 goes to the native fifoSize
            // parameter.
            retValue = WrapperNTCP.VrcStreamer.NTCP_client_stream_start(_vrc_client.ClientHandle, _start_code, start_payload_ptr, payloadLength, _stop_code, _stream_code, this._vrc_client.Channel, 50, ref _stream_id, ref CameraError);

            if (start_payload_ptr != IntPtr.Zero)
                Marshal.FreeHGlobal(start_payload_ptr);


            return retValue;
        }

        /// <summary>
        /// The id is cleared even if the native stop fails, so a later Start is not blocked.
        /// </summary>
        public int Stop()
        {
            int retValue = WrapperNTCP.VrcStreamer.NTCP_client_stream_stop(_vrc_client.ClientHandle, _stream_id);
            _stream_id = -1;
            return retValue;
        }

        /// <summary>
        /// getNewest selects NTCP_client_stream_get_newest instead of NTCP_client_stream_get.
        /// StreamBuffer is set only on NTCP_OK, after which the native payload is freed; on any
        /// other result it stays null.
        /// </summary>
        public int GetStream(out byte[]StreamBuffer, bool getNewest)
        {
            IntPtr retStreamBuffer = IntPtr.Zero;
            int streamRetValue = 0;
            int streamRetSize = 0;

            StreamBuffer = null;

            if (getNewest == true)
                streamRetValue = WrapperNTCP.VrcStreamer.NTCP_client_stream_get_newest(_vrc_client.ClientHandle, _stream_id, ref retStreamBuffer, ref streamRetSize);
            else
                streamRetValue = WrapperNTCP.VrcStreamer.NTCP_client_stream_get(_vrc_client.ClientHandle, _stream_id, ref retStreamBuffer, ref streamRetSize);

            if (streamRetValue == (int)NtcpError.NTCP_ERR_STREAMING_STOPPED)
                _stream_id = -1;

            if (streamRetValue == (int)NtcpError.NTCP_OK)
            {
                StreamBuffer = new Byte[streamRetSize];
                Marshal.Copy(retStreamBuffer, StreamBuffer, 0, streamRetSize);
                WrapperNTCP.VrcClient.vrc_free(ref retStreamBuffer);
            }

            return streamRetValue;
        }


    }
}
