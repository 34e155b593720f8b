/*
 * Declares the P/Invoke entry points of the native ntcp library and the packed structures
 * exchanged with it, all with the Cdecl calling convention. Handles are opaque IntPtr values.
 * Functions that hand back data give native-allocated buffers, which the callers in this library
 * release with vrc_free. Parameters declared ref IntPtr let the native side overwrite the caller's
 * variable. The nested classes group buffer field helpers, client commands, streaming and the
 * incoming connection receiver.
 */
using System;
using System.Runtime.InteropServices;

namespace ntcpsdk.NET
{
    class WrapperNTCP
    {
        public WrapperNTCP()
        {

        }

        public enum Errors
        {
            SC_ERR_NOERROR = 0
        }

        /// <summary>
        /// The Set functions take the buffer pointer and both sizes by reference, so the native
        /// side may replace the pointer and change the sizes. The Get functions take the buffer and
        /// its size by value and return results through ref arguments.
        /// </summary>
        public class BufferInterface
        {
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_SetBuffer(ref IntPtr pBuffer, ref int BufferSize, ref int BufferSizeUsed,
            IntPtr pdata, int datasize, int code, int AllowRealloc);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_SetLong(ref IntPtr pBuffer, ref int BufferSize, ref int BufferSizeUsed,
            int value, int code, int AllowRealloc);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_SetDateTime(ref IntPtr pBuffer, ref int BufferSize, ref int BufferSizeUsed, 
            ref Type_sc_date_time dt, int code, int AllowRealloc);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_GetBufferPtr(ref IntPtr pData, ref int DataWritten,
            int code, IntPtr pBuffer, int BufferSize);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_GetImagePtr(ref IntPtr pData, ref int DataWritten, ref int sizeX, ref int sizeY,
            int code, IntPtr pBuffer, int BufferSize);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_GetLong(ref int value, int code, IntPtr pBuffer, int BufferSize);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_GetDateTime(ref Type_sc_date_time dt, 
            int code, IntPtr pBuffer, int BufferSize);

        }

        public class VrcClient
        {
            /// <summary>
            /// Releases a buffer allocated by the library; callers use it after copying a response
            /// into a managed array.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern void vrc_free(ref IntPtr ptr);

            /// <summary>
            /// VRCClient.Open treats an IntPtr.Zero result as failure and returns socketError in
            /// that case.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr vrcClient_Open(String localIP, String remoteIP, UInt16 remotePort, int timeoutMs, int channel, int runKeepAlive, ref int socketError);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_Close(ref IntPtr socket);
            
            /// <summary>
            /// The call result and the connection flag are separate: VRCClient reads a non-zero
            /// result as a failed query, and isConnected as the state.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_IsConnected(IntPtr socket, ref int isConnected);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_SetChannel(IntPtr socket, int channel);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_NOP(IntPtr socket);

            /// <summary>
            /// The response pointer and size are passed by reference so the native side can return
            /// a buffer it allocated.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
	        public static extern int vrcClient_SendCommand(IntPtr socket, int command, IntPtr buffer_tx, int buffer_tx_size, 
            ref IntPtr buffer_rx, ref int buffer_rx_size, ref int internal_error);

            /// <summary>
            /// Binds the same native vrcClient_SendCommand export under a second name, with the
            /// response pointer and size passed by value, so callers can pass IntPtr.Zero and 0
            /// when no response is wanted.
            /// </summary>
            [DllImport("ntcp.dll", EntryPoint = "vrcClient_SendCommand", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_SendCommandForNullRx(IntPtr socket, int command, IntPtr buffer_tx, int buffer_tx_size,
            IntPtr buffer_rx, int buffer_rx_size, ref int internal_error);

            //UDP Broadcast
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_SendCommandBroadcast(String localIP, Int16 remotePort, int timeoutMs, int command, IntPtr buffer_tx, int buffer_tx_size,
            IntPtr[] buffer_rx, int[] buffer_rx_size, ref int buffer_rx_count, int buffer_rx_max, ref int internal_error);

        }

        public class VrcStreamer
        {
            /// <summary>
            /// streamID and internalError are written back by the native side; VRCClientStreamer
            /// passes 50 as fifoSize.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NTCP_client_stream_start(IntPtr client, int startCommandCode, IntPtr startPayload, int startPayloadSize,
            int stopCommandCode, int streamCommandCode, int channel, int fifoSize, ref int streamID, ref int internalError);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NTCP_client_stream_stop(IntPtr client, int streamID);

            /// <summary>
            /// Both get functions return a native-allocated payload through ref arguments, which
            /// the caller releases with vrc_free.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NTCP_client_stream_get(IntPtr client, int streamID, ref IntPtr streamPayload, ref int streamPayloadSize);
        
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NTCP_client_stream_get_newest(IntPtr client, int streamID, ref IntPtr streamPayload, ref int streamPayloadSize);
        }

        public class VrcReceiver
        {
            /// <summary>
            /// VRCReceiver.Start reads socketError when the returned handle is IntPtr.Zero.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr vrcReceiver_Open(String localIP, UInt16 localPort, int timeoutMs, ref int socketError);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcReceiver_Close(ref IntPtr socket);

            /// <summary>
            /// With an IntPtr.Zero result, socketError tells VRCReceiver whether to keep polling or
            /// to stop.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr vrcReceiver_WaitConnection(IntPtr socket, ref int socketError);

            /// <summary>
            /// Return codes drive the connection loop: NTCP_OK comes with a buffer,
            /// NTCP_ERR_NO_NEW_MESSAGES means poll again, and anything else closes the connection.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcReceiver_RetrieveEventFromConnection(IntPtr connection, ref IntPtr buffer_rx, ref int buffer_rx_size);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcReceiver_CloseAcceptedConnection(ref IntPtr connection);
        }

        // ******* CLASSES and STRUCTURES

        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct Type_Tbanco
        {
            /// <summary>
            /// With Pack = 1 and ten int fields the structure takes 40 bytes with no padding.
            /// </summary>
            public int codice_oggetto; // 0x00001234 (uguale per tutte le immagini infrarosso LWIR)(non puo' essere zero)
            public int numero_oggetto; // n. progressivo immagine
            public int dim_head_byte; // dimensione di Type_Tbanco (sizeof(Type_Tbanco))
            public int dim_oggetto_byte; // dimensione del tipo immagine (x_banco * y_banco * sizeof(pixel_type))
            public int dim_x_banco; // dimensione dell'immagine in pixel
            public int dim_y_banco; // dimensione dell'immagine in pixel
            public int tipo_immagine; // IMAGE_BYTE, IMAGE_WORD, IMAGE_LONG, IMAGE_DOUBLE
            public int bits_pixel; // 8, 16, 32, 64
            public int pixel_ptr; // offset dall'inizio del buffer dell'immagine
            public int image_format; // NI_FMT_Y800
        };

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Type_Tpoint
        {
            /// <summary>
            /// With Pack = 1 the two ints take 8 bytes; both fields are private, so only
            /// marshalling sets them.
            /// </summary>
            int width; // dimensione banco
            int height; // dimensione banco
        };

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Type_sc_date_time
        {
            /// <summary>
            /// With Pack = 1 the layout is two bytes followed by five Int16 values, 12 bytes in
            /// total, with year at offset 2.
            /// </summary>
            public byte day; // [1-31]
            public byte month; // [1-12]
            public Int16 year; // [1900-length of the Earth rotation]
            public Int16 hour; // [0-23]
            public Int16 min; // [0-60]
            public Int16 sec; // [0-59]
            public Int16 ms; // [0-999]
        };
    }
}
