/*
 * Native CryptoAPI structures laid out sequentially for interop: a byte-count-and-pointer blob,
 * and key-provider info whose strings marshal as UTF-16 because of CharSet.Unicode.
 */
using System;
using System.Runtime.InteropServices;

namespace Drive.Encryption
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_NAME_BLOB
    {
        public uint cbData;
        public IntPtr pbData;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CRYPT_KEY_PROV_INFO
    {
        public string pwszContainerName;
        public string pwszProvName;
        public uint dwProvType;
        public uint dwFlags;
        public uint cProvParam;
        public IntPtr rgProvParam;
        public uint dwKeySpec;
    }
}
