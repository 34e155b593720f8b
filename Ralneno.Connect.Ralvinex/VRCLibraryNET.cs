/*
 * Wraps one VRCClient for a single camera. OpenConnection replaces any earlier client. The output
 * commands pack the output number into a data buffer and send it. VRC_ReadIO fetches one reply and
 * decodes the input and output status from it. Each call returns an int: a transport error from
 * the client takes precedence, otherwise the camera's own error code is passed on, and with no
 * open client the NTCP no-connection code comes back.
 */
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
using System;
using static Ralneno.Connect.Ralvinex.VRC;

namespace Ralneno.Connect.Ralvinex
{
    /// <summary>
    /// Command connection to a VEGA camera, on the VRCClient of ntcpsdk.NET.
    /// </summary>
    public class VRCLibraryNET
    {
        public const int ConnectionTimeoutMs = 5000;

        public VRCClient ConnectionHandle { get; private set; }

        public int OpenConnection(string cameraIp, int port, bool keepAlive, string localIp)
        {
            // Closing first keeps only one client alive; its result is ignored.
            CloseConnection();
            ConnectionHandle = new VRCClient(localIp, cameraIp, (ushort)port, ConnectionTimeoutMs, keepAlive);
            return ConnectionHandle.Open();
        }

        public bool IsConnected()
        {
            return ConnectionHandle != null && ConnectionHandle.IsConnected();
        }

        public int CloseConnection()
        {
            // With no client this reports NTCP_OK; the handle is cleared even when Close fails.
            int ret = ConnectionHandle == null ? (int)NtcpError.NTCP_OK : ConnectionHandle.Close();
            ConnectionHandle = null;
            return ret;
        }

        public int VRC_OutputOn(int output)
        {
            return SendOutput(Codes.VrcCommandCode.SC_CMD_OUTPUT_ON, output);
        }

        public int VRC_OutputOff(int output)
        {
            return SendOutput(Codes.VrcCommandCode.SC_CMD_OUTPUT_OFF, output);
        }

        private int SendOutput(Codes.VrcCommandCode command, int output)
        {
            if (ConnectionHandle == null)
                return (int)NtcpError.NTCP_ERR_NO_CONNECTION_AVAILABLE;
            byte[] buffer = null;
            int used = 0;
            // The output number goes in under the digital-output selection data code; buffer
            // starts null and used at zero, and both are taken by ref.
            BufferInterface.Interpreter_SetInt32(ref buffer, ref used, output, (int)Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_OUTPUT_SEL_NUMBER);
            int ret = ConnectionHandle.SendBuffer((int)command, buffer, used, out int cameraError);
            return ret != (int)NtcpError.NTCP_OK ? ret : cameraError;
        }

        /// <summary>
        /// Reads the digital inputs and outputs; 0 is OK.
        /// </summary>
        public int VRC_ReadIO(ref C_IOStatus inputs, ref C_IOStatus outputs)
        {
            if (ConnectionHandle == null)
                return (int)NtcpError.NTCP_ERR_NO_CONNECTION_AVAILABLE;
            int ret = ConnectionHandle.ReceiveBuffer((int)Codes.VrcCommandCode.SC_CMD_READ_IO, out byte[] rx, out int cameraError);
            if (ret != (int)NtcpError.NTCP_OK)
                return ret;
            if (cameraError != (int)CameraError.ML_OK)
                return cameraError;
            // Inputs are decoded before outputs, and the first non-zero code stops the read.
            ret = ReadStatus(rx, inputs, Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_INPUT_NUMBER, Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_INPUT_STATUS);
            if (ret != 0)
                return ret;
            return ReadStatus(rx, outputs, Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_OUTPUT_NUMBER, Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_OUTPUT_STATUS);
        }

        private static int ReadStatus(byte[] rx, C_IOStatus io, Codes.VrcDataCode numberCode, Codes.VrcDataCode statusCode)
        {
            int ret = BufferInterface.Interpreter_GetInt32(out io.Number, (int)numberCode, rx);
            if (ret != 0)
                return ret;
            ret = BufferInterface.Interpreter_GetInt32(out int bits, (int)statusCode, rx);
            // Bit i of the status word sets Status[i]; for bits = 5 (binary 101), entries 0 and 2
            // become true and entry 1 false. Only as many bits as Status has entries are read.
            for (int i = 0; i < io.Status.Length; i++)
                io.Status[i] = (bits & (1 << i)) != 0;
            return ret;
        }
    }
}
