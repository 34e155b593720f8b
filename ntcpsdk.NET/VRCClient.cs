/*
 * Wraps one native ntcp client handle for request and response commands to a remote device, and
 * adds static UDP broadcast queries that need no handle. The constructors only store settings, and
 * Open turns them into the native handle that every send method passes on. Outgoing payloads are
 * copied into unmanaged memory allocated here and freed after the native call. Response buffers
 * are allocated by the native side, copied into managed arrays and released through vrc_free. Each
 * call returns the transport result, and a device status, where given, comes back separately
 * through CameraError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ntcpsdk.NET.Base;

namespace ntcpsdk.NET
{
    public class VRCClient
    {
        string remote_ip = "";
        ushort remote_port;
        string local_ip = "";
        /// <summary>
        /// Native client handle, where IntPtr.Zero means no open connection; IsConnected, Close and
        /// the Channel setter test for it.
        /// </summary>
        IntPtr vrc_client = IntPtr.Zero;
        int connection_timeout_ms;
        int channel;
        bool run_keep_alive;

        /// <summary>
        /// Lets VRCClientStreamer pass this same native handle to the streaming functions.
        /// </summary>
        internal IntPtr ClientHandle { get { return vrc_client; } }

        public int Channel
        {
            get { return channel; }
            // When a handle is open the new channel is applied to the live connection at once;
            // otherwise the stored value is used by the next Open.
            set 
            { 
                channel = value;
                if (this.vrc_client != IntPtr.Zero)
                    WrapperNTCP.VrcClient.vrcClient_SetChannel(this.vrc_client, channel);
            }
        }

        public VRCClient(string local_ip, string remote_ip, ushort remote_port, int connection_timeout_ms)
        {
            this.local_ip = local_ip;
            this.remote_ip = remote_ip;
            this.remote_port = remote_port;
            this.connection_timeout_ms = connection_timeout_ms;
            this.run_keep_alive = false;
            this.channel = 0;
        }

        public VRCClient(string local_ip, string remote_ip, ushort remote_port, int connection_timeout_ms, bool run_keep_alive)
        {
            this.local_ip = local_ip;
            this.remote_ip = remote_ip;
            this.remote_port = remote_port;
            this.connection_timeout_ms = connection_timeout_ms;
            this.run_keep_alive = run_keep_alive;
            this.channel = 0;
        }

        public VRCClient(string local_ip, string remote_ip, ushort remote_port, int connection_timeout_ms, bool run_keep_alive, int channel)
        {
            this.local_ip = local_ip;
            this.remote_ip = remote_ip;
            this.remote_port = remote_port;
            this.connection_timeout_ms = connection_timeout_ms;
            this.run_keep_alive = run_keep_alive;
            this.channel = channel;
        }

        /// <summary>
        /// Closes any existing handle first, so calling Open twice replaces the connection instead
        /// of keeping two. On failure vrcClient_Open returns IntPtr.Zero and writes its error into
        /// retValue, which is returned; on success NTCP_OK is returned.
        /// </summary>
        public int Open()
        {
            int retValue = 0;

            Close();
            vrc_client = WrapperNTCP.VrcClient.vrcClient_Open(local_ip, remote_ip, remote_port, connection_timeout_ms, channel, (run_keep_alive == true) ? 30000 : 0, ref retValue);

            if (vrc_client == IntPtr.Zero)
                return retValue;
            return (int)NtcpError.NTCP_OK;
        }

        /// <summary>
        /// The handle is passed by reference so the native close can update the stored field; with
        /// no handle nothing is called and NTCP_OK is returned.
        /// </summary>
        public int Close()
        {
            if (vrc_client != IntPtr.Zero)
            {
                return WrapperNTCP.VrcClient.vrcClient_Close(ref vrc_client);
            }
            return (int)NtcpError.NTCP_OK;
        }

        /// <summary>
        /// Returns false when no handle exists, when the native query itself returns non-zero, or
        /// when it reports a zero flag; only a successful query with a non-zero flag gives true.
        /// </summary>
        public bool IsConnected()
        {
            int res = 0;

            if (vrc_client == IntPtr.Zero)
                return false;

            if (WrapperNTCP.VrcClient.vrcClient_IsConnected(vrc_client, ref res) != 0)
                return false;

            return (res == 0) ? false : true;
        }

        public int NOP()
        {
            return WrapperNTCP.VrcClient.vrcClient_NOP(vrc_client);
        }

        public int SendCommand(int command, out int CameraError)
        {
            return SendBuffer(command, null, 0, out CameraError);
        }

        /// <summary>
        /// Sends a command without collecting a response: the vrcClient_SendCommandForNullRx alias
        /// gives the native call a zero response pointer and size 0. CameraError receives the
        /// device status written by the native call, separate from the returned transport result.
        /// </summary>
        public int SendBuffer(int command, byte[] TxBuffer, int TxBufferUsedSize, out int CameraError)
        {
            //send buffer
            int retValue = 0;
            IntPtr TxBufferInterop = IntPtr.Zero;
            CameraError = 0;

            //from byte[] to IntPtr
            if (TxBuffer != null && TxBufferUsedSize > 0)
            {
                TxBufferInterop = Marshal.AllocHGlobal(TxBufferUsedSize);
                Marshal.Copy(TxBuffer, 0, TxBufferInterop, TxBufferUsedSize);
            }
            else
                TxBufferUsedSize = 0;


            //send command
            retValue = WrapperNTCP.VrcClient.vrcClient_SendCommandForNullRx(vrc_client, command, TxBufferInterop, TxBufferUsedSize, IntPtr.Zero, 0, ref CameraError);


            if (TxBufferInterop != IntPtr.Zero)
                Marshal.FreeHGlobal(TxBufferInterop);

            return retValue;
        }

        public int ReceiveBuffer(int command, out byte[] RxBuffer, out int CameraError)
        {
            return SendReceiveBuffer(command, null, 0, out RxBuffer, out CameraError);
        }

        /// <summary>
        /// RxBuffer is filled only when the transport result is NTCP_OK and CameraError is ML_OK,
        /// and otherwise stays null. For example, a transport OK with CameraError 50011 leaves
        /// RxBuffer null, while full success with RxBufferSize 0 yields an empty array.
        /// </summary>
        public int SendReceiveBuffer(int command,byte[] TxBuffer, int TxBufferUsedSize, out byte[] RxBuffer, out int CameraError)
        {
            //send buffer
            int retValue = 0;
            int RxBufferSize = 0;
            IntPtr RxBufferInterop = IntPtr.Zero;
            IntPtr TxBufferInterop = IntPtr.Zero;
            CameraError = 0;
            RxBuffer = null;

            //from byte[] to IntPtr
            if (TxBuffer != null && TxBufferUsedSize > 0)
            {
                TxBufferInterop = Marshal.AllocHGlobal(TxBufferUsedSize);
                Marshal.Copy(TxBuffer, 0, TxBufferInterop, TxBufferUsedSize);
            }
            else
                TxBufferUsedSize = 0;

            //send command
            retValue = WrapperNTCP.VrcClient.vrcClient_SendCommand(vrc_client, command, TxBufferInterop, TxBufferUsedSize, ref RxBufferInterop, ref RxBufferSize, ref CameraError);


            //free memory
            if (TxBufferInterop != IntPtr.Zero)
                Marshal.FreeHGlobal(TxBufferInterop);

            //retrieve buffer
            if (retValue == (int)NtcpError.NTCP_OK && CameraError == (int)Base.CameraError.ML_OK)
            {
                RxBuffer = new byte[RxBufferSize];
                // The native response buffer is released with vrc_free after this block in every
                // outcome, including the error cases where it is not copied.
                if (RxBufferInterop != IntPtr.Zero && RxBufferSize > 0)
                    Marshal.Copy(RxBufferInterop, RxBuffer, 0, RxBufferSize);
            }

            //free buffer
            if (RxBufferInterop != IntPtr.Zero)
                WrapperNTCP.VrcClient.vrc_free(ref RxBufferInterop);

            return retValue;
        }


        // UDP Broadcast functions

        public static int SendReceiveBufferBroadcast(string LocalIP, int RemotePort, int TimeoutMs, int command, byte[] TxBuffer, int TxBufferUsedSize, out List<byte[]> RxBuffers)
        {
            // Sends one command as a UDP broadcast from LocalIP and gathers one response buffer
            // per answering device, up to Max_camera_discovery of them.
            int retValue = 0;
            int camError = 0;
            int cameraCount = 0;
            IntPtr TxBufferInterop = IntPtr.Zero;
            // Passed to the native call as buffer_rx_max; the two arrays below are sized to match
            // so the native side has one pointer and one size slot per response.
            int Max_camera_discovery = 30;

            IntPtr[] buffer_rx_interop = new IntPtr[Max_camera_discovery];
            int[] buffer_rx_size = new int[Max_camera_discovery];

            RxBuffers = null;

            //from byte[] to IntPtr
            if (TxBuffer != null && TxBufferUsedSize > 0)
            {
                TxBufferInterop = Marshal.AllocHGlobal(TxBufferUsedSize);
                Marshal.Copy(TxBuffer, 0, TxBufferInterop, TxBufferUsedSize);
            }
            else
                TxBufferUsedSize = 0;


            retValue = WrapperNTCP.VrcClient.vrcClient_SendCommandBroadcast(LocalIP, (short)RemotePort, TimeoutMs, command, TxBufferInterop, TxBufferUsedSize, buffer_rx_interop, buffer_rx_size, ref cameraCount, Max_camera_discovery, ref camError);


            //free memory
            if (TxBufferInterop != IntPtr.Zero)
                Marshal.FreeHGlobal(TxBufferInterop);

            // On failure RxBuffers stays null and no slots are copied.
            if (retValue != (int)NtcpError.NTCP_OK)
                return retValue;

            RxBuffers = new List<byte[]>();
            // Copies the first cameraCount slots in order and frees each native buffer right after
            // it is copied. For example, three responses give cameraCount 3, and RxBuffers holds
            // three arrays taken from slots 0, 1 and 2.
            for (int i = 0; i < cameraCount; i++)
            {
                byte[] tmpBuffer = new byte[buffer_rx_size[i]];
                Marshal.Copy(buffer_rx_interop[i], tmpBuffer, 0, buffer_rx_size[i]);
                RxBuffers.Add(tmpBuffer);
                WrapperNTCP.VrcClient.vrc_free(ref buffer_rx_interop[i]);
            }

            return retValue;
        }

        public static int ReceiveBufferBroadcast(string LocalIP, int RemotePort, int TimeoutMs, int command, out List<byte[]> RxBuffers)
        {
            return SendReceiveBufferBroadcast(LocalIP, RemotePort, TimeoutMs, command, null, 0, out RxBuffers);
        }

    }
}
