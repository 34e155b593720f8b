/*
 * Reads and writes typed values (32-bit integers, byte blocks, NUL-terminated strings, dates and
 * images) inside a byte buffer, where each value is identified by an integer code, by calling the
 * native functions of WrapperNTCP.BufferInterface. The getters copy the managed array into
 * unmanaged memory, call the native reader, copy any result back into managed objects and free the
 * memory. The setters first grow the managed array with _CheckBufferSize, pass only its used part
 * to the native writer, and copy the updated bytes back. BufferSizeUsed is therefore the shared
 * cursor that successive Set calls advance. Each method returns the native result code.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ntcpsdk.NET
{
    /// <summary>
    /// Holds only static methods and no fields, so separate calls share nothing except the Buffer
    /// and BufferSizeUsed that callers pass in.
    /// </summary>
    public class BufferInterface
    {
        // Buffers
        public static int Interpreter_GetInt32(out Int32 value, int code, Byte[] Buffer)
        {
            int ret = 0;
            IntPtr ptrBuffer = IntPtr.Zero;

            value = 0;
            // The native reader needs a pointer and a length, so the whole array is copied into a
            // new unmanaged block of the same size. The block is freed right after the call, and
            // value keeps whatever the native call wrote.
            ptrBuffer = Marshal.AllocHGlobal(Buffer.Length);
            Marshal.Copy(Buffer, 0, ptrBuffer, Buffer.Length);

            ret = WrapperNTCP.BufferInterface.Interpreter_GetLong(ref value,  code, ptrBuffer, Buffer.Length);

            Marshal.FreeHGlobal(ptrBuffer);

            return ret;
        }

        public static int Interpreter_GetBuffer(out Byte[] Data, int code, Byte[] Buffer)
        {
            int ret = 0;
            int dataLength = 0;
            IntPtr ptrBuffer = IntPtr.Zero;
            IntPtr ptrData = IntPtr.Zero;

            Data = null;

            ptrBuffer = Marshal.AllocHGlobal(Buffer.Length);
            Marshal.Copy(Buffer, 0, ptrBuffer, Buffer.Length);

            ret = WrapperNTCP.BufferInterface.Interpreter_GetBufferPtr(ref ptrData, ref dataLength, code, ptrBuffer, Buffer.Length);

            // On failure only the input block is released and Data stays null, so callers must
            // check the return code before using Data.
            if (ret != (int)ntcpsdk.NET.WrapperNTCP.Errors.SC_ERR_NOERROR)
            {
                Marshal.FreeHGlobal(ptrBuffer);
                return ret;
            }

            Data = new Byte[dataLength];
            // The bytes are copied out of the native memory before the input block is freed, so
            // the result stays valid even if ptrData points inside that block.
            Marshal.Copy(ptrData, Data, 0, dataLength);

            Marshal.FreeHGlobal(ptrBuffer);

            return ret;
        }

        public static int Interpreter_GetString(out String str, int code, Byte[] Buffer, System.Text.Encoding encoding)
        {
            int ret = 0;
            int terminate = -1;
            Byte[] strBuffer = null;

            str = null;

            // Reuses Interpreter_GetBuffer, so a failed lookup returns the same native code and
            // leaves str null.
            ret  = Interpreter_GetBuffer(out strBuffer, code, Buffer);

            if (ret != (int)ntcpsdk.NET.WrapperNTCP.Errors.SC_ERR_NOERROR)
                return ret;

            // Decoding stops at the first zero byte. For example, {0x41, 0x42, 0x00, 0x43} gives
            // terminate = 2 and ASCII text "AB". If there is no zero byte, the whole array is
            // decoded.
            for (int i = 0; i < strBuffer.Length; i++)
            {
                if (strBuffer[i] == 0x00)
                {
                    terminate = i;
                    break;
                }
            }

            if (terminate == -1)
                str = encoding.GetString(strBuffer);
            else
                str = encoding.GetString(strBuffer,0,terminate);

            return ret;
        }

        public static int Interpreter_GetDateTime(out DateTime dt, int code, Byte[] Buffer)
        {
            int ret = 0;
            WrapperNTCP.Type_sc_date_time sc_dt = new WrapperNTCP.Type_sc_date_time();
            IntPtr ptrBuffer = IntPtr.Zero;

            dt = new DateTime();

            ptrBuffer = Marshal.AllocHGlobal(Buffer.Length);
            Marshal.Copy(Buffer, 0, ptrBuffer, Buffer.Length);

            ret = WrapperNTCP.BufferInterface.Interpreter_GetDateTime(ref sc_dt, code, ptrBuffer, Buffer.Length);

            Marshal.FreeHGlobal(ptrBuffer);

            if (ret != (int)ntcpsdk.NET.WrapperNTCP.Errors.SC_ERR_NOERROR)
                return ret;

            // The DateTime constructor throws ArgumentOutOfRangeException if the native fields are
            // out of range, for example a month of 0.
            dt = new DateTime(sc_dt.year, sc_dt.month, sc_dt.day, sc_dt.hour, sc_dt.min, sc_dt.sec, sc_dt.ms);

            return ret;
        }

        public static int Interpreter_GetImageBuffer(out Byte[] ImageData, out int width, out int height, int code, Byte[] Buffer)
        {
            int ret = 0;
            int imageLength = 0;
            IntPtr ptrBuffer = IntPtr.Zero;
            IntPtr ptrImage = IntPtr.Zero;

            ImageData = null;
            width = 0;
            height = 0;

            ptrBuffer = Marshal.AllocHGlobal(Buffer.Length);
            Marshal.Copy(Buffer, 0, ptrBuffer, Buffer.Length);

            // width and height are passed by ref, so the native call may write them even when it
            // fails. ImageData is filled only on success.
            ret = WrapperNTCP.BufferInterface.Interpreter_GetImagePtr(ref ptrImage, ref imageLength, ref width, ref height, code, ptrBuffer, Buffer.Length);

            if (ret != (int)ntcpsdk.NET.WrapperNTCP.Errors.SC_ERR_NOERROR)
            {
                Marshal.FreeHGlobal(ptrBuffer);
                return ret;
            }

            ImageData = new Byte[imageLength];
            Marshal.Copy(ptrImage, ImageData, 0, imageLength);

            Marshal.FreeHGlobal(ptrBuffer);

            return ret;
        }

        public static int Interpreter_GetImage(out System.Drawing.Bitmap image, int code, Byte[] Buffer)
        {
            int ret = 0;
            int width = 0;
            int height = 0;
            Byte[] ImageData = null;

            image = null;

            ret = Interpreter_GetImageBuffer(out ImageData, out width, out height, code, Buffer);

            if (ret != (int)ntcpsdk.NET.WrapperNTCP.Errors.SC_ERR_NOERROR)
                return ret;

            // The native width and height are discarded, and the bitmap size comes from decoding
            // the bytes. The MemoryStream is not disposed, because GDI+ needs the stream to stay
            // open for the bitmap's lifetime.
            image = (System.Drawing.Bitmap)System.Drawing.Bitmap.FromStream(new System.IO.MemoryStream(ImageData));

            return ret;
        }

        /// <summary>
        /// Reserves room for the next item: 8 extra bytes plus ObjSize. A null buffer starts at
        /// 4096 bytes. For example, with a length of 4096, 4090 bytes used and ObjSize 4, the need
        /// is 4102, which is at most 8192, so the buffer grows to 8192. With 0 bytes used and
        /// ObjSize 10000, the need is 10008, so the length becomes 4096 + 10000 + 1024 = 15120.
        /// That is always enough when BufferSizeUsed is at most the length.
        /// </summary>
        private static void _CheckBufferSize(ref Byte[] Buffer, int BufferSizeUsed, int ObjSize)
        {
            if (Buffer == null)
                Buffer = new Byte[4096];

            if ((BufferSizeUsed + 8 + ObjSize) > Buffer.Length)
            {
                if ((BufferSizeUsed + 8 + ObjSize) <= Buffer.Length + 4096)
                    Array.Resize(ref Buffer, Buffer.Length + 4096);
                else
                    Array.Resize(ref Buffer, Buffer.Length + ObjSize + 1024);
            }
        }

        public static int Interpreter_SetInt32(ref Byte[] Buffer, ref int BufferSizeUsed, Int32 value, int code)
        {
            int ret = 0;
            int newBufferLength = 0;
            IntPtr ptrBuffer = IntPtr.Zero;

            // The buffer must be resized before its length is read below, since that length is
            // passed to the native writer as capacity.
            _CheckBufferSize(ref Buffer, BufferSizeUsed, Marshal.SizeOf(value));

            newBufferLength = Buffer.Length;
            ptrBuffer = Marshal.AllocHGlobal(newBufferLength);
            // Only the bytes in use are copied. The rest of the unmanaged block is left
            // uninitialised, as free space for the native writer.
            Marshal.Copy(Buffer, 0, ptrBuffer, BufferSizeUsed);

            ret = WrapperNTCP.BufferInterface.Interpreter_SetLong(ref ptrBuffer, ref newBufferLength, ref BufferSizeUsed, value, code, 0);

            if (ret != (int)ntcpsdk.NET.WrapperNTCP.Errors.SC_ERR_NOERROR)
            {
                Marshal.FreeHGlobal(ptrBuffer);
                return ret;
            }

            // Only BufferSizeUsed bytes are copied back, and the native call may have advanced
            // that count. Bytes past it in Buffer are left as they were.
            Marshal.Copy(ptrBuffer, Buffer, 0, BufferSizeUsed); // Copio solo i dati effettivamente usati
            Marshal.FreeHGlobal(ptrBuffer);

            return ret;
        }

        public static int Interpreter_SetBuffer(ref Byte[] Buffer, ref int BufferSizeUsed, Byte[] Data, int code)
        {
            int ret = 0;
            int newBufferLength = 0;
            IntPtr ptrBuffer = IntPtr.Zero;
            IntPtr ptrData = IntPtr.Zero;

            _CheckBufferSize(ref Buffer, BufferSizeUsed, Data.Length);

            newBufferLength = Buffer.Length;
            ptrBuffer = Marshal.AllocHGlobal(newBufferLength);
            Marshal.Copy(Buffer, 0, ptrBuffer, BufferSizeUsed);

            ptrData = Marshal.AllocHGlobal(Data.Length);
            Marshal.Copy(Data, 0, ptrData, Data.Length);

            // ptrData is freed right after the call, on success and on failure alike, since the
            // native writer no longer needs it.
            ret = WrapperNTCP.BufferInterface.Interpreter_SetBuffer(ref ptrBuffer, ref newBufferLength, ref BufferSizeUsed, ptrData, Data.Length, code, 0);

            Marshal.FreeHGlobal(ptrData);

            if (ret != (int)ntcpsdk.NET.WrapperNTCP.Errors.SC_ERR_NOERROR)
            {
                Marshal.FreeHGlobal(ptrBuffer);
                return ret;
            }

            Marshal.Copy(ptrBuffer, Buffer, 0, BufferSizeUsed); // Copio solo i dati effettivamente usati
            Marshal.FreeHGlobal(ptrBuffer);

            return ret;
        }

        public static int Interpreter_SetString(ref Byte[] Buffer, ref int BufferSizeUsed, String str, int code, System.Text.Encoding encoding)
        {
            Byte[] strByte = null;

            strByte = encoding.GetBytes(str);
            // A zero byte is appended so that Interpreter_GetString can find the end. For example,
            // "AB" in ASCII is stored as {0x41, 0x42, 0x00}, which is 3 bytes.
            Array.Resize(ref strByte,strByte.Length+1);
            strByte[strByte.Length-1] = 0x00;

            return Interpreter_SetBuffer(ref Buffer, ref BufferSizeUsed, strByte, code);
        }

        public static int Interpreter_SetDateTime(ref Byte[] Buffer, ref int BufferSizeUsed, DateTime dt, int code)
        {
            int ret = 0;
            int newBufferLength = 0;
            IntPtr ptrBuffer = IntPtr.Zero;
            WrapperNTCP.Type_sc_date_time sc_dt = new WrapperNTCP.Type_sc_date_time();

            // Month and day fit in a byte, and year (at most 9999), hour, minute, second and
            // millisecond fit in a short, so none of these casts loses data.
            sc_dt.year = (short)dt.Year;
            sc_dt.month = (byte)dt.Month;
            sc_dt.day = (byte)dt.Day;
            sc_dt.hour = (short)dt.Hour;
            sc_dt.min = (short)dt.Minute;
            sc_dt.sec = (short)dt.Second;
            sc_dt.ms = (short)dt.Millisecond;

            // The space reserved is the marshalled size of the date structure, not the managed
            // DateTime.
            _CheckBufferSize(ref Buffer, BufferSizeUsed, Marshal.SizeOf(sc_dt));

            newBufferLength = Buffer.Length;
            ptrBuffer = Marshal.AllocHGlobal(newBufferLength);
            Marshal.Copy(Buffer, 0, ptrBuffer, BufferSizeUsed);

            ret = WrapperNTCP.BufferInterface.Interpreter_SetDateTime(ref ptrBuffer, ref newBufferLength, ref BufferSizeUsed, ref sc_dt, code, 0);

            if (ret != (int)ntcpsdk.NET.WrapperNTCP.Errors.SC_ERR_NOERROR)
            {
                Marshal.FreeHGlobal(ptrBuffer);
                return ret;
            }

            Marshal.Copy(ptrBuffer, Buffer, 0, BufferSizeUsed); // Copio solo i dati effettivamente usati
            Marshal.FreeHGlobal(ptrBuffer);

            return ret;
        }
    }
}
