using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Ralneno.Tests
{
    /// <summary>Writes an RSA key as DER, as openssl does, for the key files the tests make.</summary>
    static class Der
    {
        /// <summary>
        /// Short-form length below 0x80, then 0x81 with one length byte, then 0x82 with two.
        /// Lengths must stay below 0x10000. Example: 300 bytes gives 82 01 2C.
        /// </summary>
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
            // A leading zero keeps a value whose top bit is set from reading as negative. Example:
            // 0x80 becomes 00 80.
            return Tlv(2, v[0] >= 0x80 ? new byte[] { 0 }.Concat(v).ToArray() : v);
        }

        public static byte[] Pkcs1Private(RSAParameters p)
        {
            // The leading 0 is the version. The field order is the one PKCS#1 fixes for
            // RSAPrivateKey.
            return Tlv(0x30, new[] { Int(new byte[] { 0 }), Int(p.Modulus), Int(p.Exponent), Int(p.D), Int(p.P), Int(p.Q), Int(p.DP), Int(p.DQ), Int(p.InverseQ) }.SelectMany(b => b).ToArray());
        }

        /// <summary>
        /// Both PKCS#8 and SubjectPublicKeyInfo use this algorithm identifier, so it is built once.
        /// </summary>
        static readonly byte[] RsaAlgorithm = Tlv(0x30, new byte[] { 6, 9, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 1, 1, 1, 5, 0 });

        /// <summary>"PRIVATE KEY" (PKCS#8), as openssl pkcs8 -topk8 writes it.</summary>
        public static byte[] Pkcs8Private(RSAParameters p)
        {
            // Version 0 and the algorithm come first, then the PKCS#1 key wrapped in an OCTET
            // STRING.
            return Tlv(0x30, Int(new byte[] { 0 }).Concat(RsaAlgorithm).Concat(Tlv(4, Pkcs1Private(p))).ToArray());
        }

        /// <summary>"PUBLIC KEY" (X.509 SubjectPublicKeyInfo), as openssl rsa -pubout writes it.</summary>
        public static byte[] X509Public(RSAParameters p)
        {
            var key = Tlv(0x30, Int(p.Modulus).Concat(Int(p.Exponent)).ToArray());
            // A BIT STRING starts with its count of unused bits, here 0.
            return Tlv(0x30, RsaAlgorithm.Concat(Tlv(3, new byte[] { 0 }.Concat(key).ToArray())).ToArray());
        }
    }
}
