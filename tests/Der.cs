using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Ralneno.Tests
{
    /// <summary>Writes an RSA key as PKCS#1 DER, as openssl does, for the key files the tests make.</summary>
    static class Der
    {
        static byte[] Tlv(byte tag, byte[] v)
        {
            var l = new List<byte> { tag };
            if (v.Length < 0x80) l.Add((byte)v.Length);
            else if (v.Length < 0x100) { l.Add(0x81); l.Add((byte)v.Length); }
            else { l.Add(0x82); l.Add((byte)(v.Length >> 8)); l.Add((byte)v.Length); }
            return l.Concat(v).ToArray();
        }

        static byte[] Int(byte[] v)
        {
            return Tlv(2, v[0] >= 0x80 ? new byte[] { 0 }.Concat(v).ToArray() : v);
        }

        public static byte[] Pkcs1Private(RSAParameters p)
        {
            return Tlv(0x30, new[] { Int(new byte[] { 0 }), Int(p.Modulus), Int(p.Exponent), Int(p.D), Int(p.P), Int(p.Q), Int(p.DP), Int(p.DQ), Int(p.InverseQ) }.SelectMany(b => b).ToArray());
        }
    }
}
