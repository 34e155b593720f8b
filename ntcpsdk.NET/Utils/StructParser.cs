using System;
using System.Runtime.InteropServices;

namespace ntcpsdk.NET.Utils
{
    /*Class StructParser
     * I metodi della seguente classe forniscono funzionalita' di parsing struttura C\C++ :
     * 
     * 1. Le conversioni strutture C\C++ <-> Array di Bytes (Byte[]) sono basati sul fatto che la classe Type struct e in particolare struct C\C++
     * puo' essere comunque vista come un array di bytes dove ogni campo ha una posizione limitata e ben definita all'interno dell'array; 
     * Ad esempio la funzione allocazione ptr = Marshal.AllocHGlobal() di fatto restituisce un puntatore un puntatore ad una coda
     * di bytes contigui all'indirizzo di memoria in cui sono state inizializzate o allocate le variabili della struttura C.
     * 
     * 2. Le conversioni Type struct <-> Array di Bytes (Byte[]) sono basati su una dichiarazione bidirezionale
     * della struttura C messa in relazione alla struttura C#.
     * 
     * Esempio: typedef struct 
     *          {
     *              unsigned int sn;
     *              unsigned int ip;
     *          } my_struct
     *          
     *   per gestire internamente la struct my_struct della libreria PROVA.dll in C#, andremo a definire
     *   
     *   
     *   PROVA.dll (C)            | PROVA.NET.CS (C#)
     *   _________________________|________________________
     *   
     *   typedef struct           |    public class
     *   {                        |    {
     *      unsigned int sn;      |       public UInt32 sn;
     *      unsigned int ip;      |       public UInt32 ip;
     *   }                        |    }
     * 
     *
     * */
	
	// @note: GetStructFromBytes returns false if str parameter is null
	public class StructParser
    {
        /// <summary>
        /// Marshals str into its unmanaged layout and copies those bytes into arr. Any exception
        /// returns false. For example, a null str makes Marshal.SizeOf throw. On failure arr is
        /// either null or a fully sized array that was never filled.
        /// </summary>
        static public bool GetBytesFromStruct<T>(out Byte[] arr, T str)
        {
            int objsize = 0;
            IntPtr buff;

            arr = null;

            try
            {
                objsize = Marshal.SizeOf(str);
                arr = new Byte[objsize];
                buff = Marshal.AllocHGlobal(objsize);
                // The fDeleteOld argument is false because buff was just allocated and holds no
                // earlier structure that would need releasing.
                Marshal.StructureToPtr(str, buff, false);
                Marshal.Copy(buff, arr, 0, objsize);
                Marshal.FreeHGlobal(buff);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// str supplies the target type through its runtime GetType, so T can be a base type or
        /// object. arr must hold at least Marshal.SizeOf(str) bytes, otherwise Marshal.Copy throws
        /// and false is returned. str is assigned only after PtrToStructure succeeds, so a failure
        /// leaves it unchanged.
        /// </summary>
        static public bool GetStructFromBytes<T>(ref T str, Byte[] arr)
        {
            // Both SizeOf and GetType need a live instance to find the layout, so the caller must
            // pass an allocated object to be replaced.
            if (str == null)
                return false;

            try
            {
                int objsize = Marshal.SizeOf(str);
                IntPtr buff = Marshal.AllocHGlobal(objsize);
                Marshal.Copy(arr, 0, buff, objsize);
                str = (T)Marshal.PtrToStructure(buff, str.GetType());
                Marshal.FreeHGlobal(buff);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as the overload above, but reading starts at offset. This requires offset +
        /// Marshal.SizeOf(str) &lt;= arr.Length, otherwise Copy throws and false is returned.
        /// </summary>
        static public bool GetStructFromBytes<T>(ref T str, Byte[] arr, int offset)
        {
            if (str == null)
                return false;

            try
            {
                int objsize = Marshal.SizeOf(str);
                IntPtr buff = Marshal.AllocHGlobal(objsize);
                Marshal.Copy(arr, offset, buff, objsize);
                str = (T)Marshal.PtrToStructure(buff, str.GetType());
                Marshal.FreeHGlobal(buff);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
