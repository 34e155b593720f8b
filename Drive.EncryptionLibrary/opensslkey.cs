/*
 * Turns PEM text into an RSACryptoServiceProvider: the armour label picks one of four layouts, the
 * Base64 body becomes DER, and a forward-only DER reader walks it into RSAParameters. Tag and
 * Sequence consume only headers, so reading steps into nested elements, while Skip passes over a
 * whole element. An unknown label or a missing BEGIN line yields null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Drive.Encryption
{
    /// <summary>
    /// Reads RSA keys in OpenSSL PEM form (PKCS#1 and PKCS#8 private keys, PKCS#1 and X.509 public keys).
    /// </summary>
    public class opensslkey
    {
        public static RSACryptoServiceProvider import(string fileName, bool verbose)
        {
            string pem = File.ReadAllText(fileName);
            if (verbose)
                Console.WriteLine("Key file {0}: {1} characters", fileName, pem.Length);
            return DecodePEMKey(pem);
        }

        public static RSACryptoServiceProvider DecodePEMKey(string pem)
        {
            pem = pem.Trim();
            int begin = pem.IndexOf("-----BEGIN ");
            if (begin < 0)
                return null;
            // 11 is the length of "-----BEGIN ", so the label is the text up to the next dashes,
            // for example "RSA PRIVATE KEY".
            int eol = pem.IndexOf("-----", begin + 11);
            string kind = pem.Substring(begin + 11, eol - begin - 11);
            int end = pem.IndexOf("-----END ", eol);
            // The body runs from after the closing dashes of the BEGIN line to the END line; line
            // breaks are stripped before decoding.
            byte[] der = Convert.FromBase64String(pem.Substring(eol + 5, end - eol - 5).Replace("\r", "").Replace("\n", "").Trim());

            var reader = new DerReader(der);
            RSAParameters p = new RSAParameters();
            switch (kind)
            {
                case "RSA PRIVATE KEY":
                    ReadPrivate(reader, ref p);
                    break;
                // PKCS#8: after the version and the algorithm, the OCTET STRING header is consumed
                // and reading continues into the PKCS#1 key it holds.
                case "PRIVATE KEY":
                    reader.Sequence();
                    reader.Integer();      // version
                    reader.Skip();         // algorithm
                    reader.Tag(0x04);      // OCTET STRING holding the PKCS#1 key
                    ReadPrivate(reader, ref p);
                    break;
                case "RSA PUBLIC KEY":
                    reader.Sequence();
                    p.Modulus = reader.Integer();
                    p.Exponent = reader.Integer();
                    break;
                case "PUBLIC KEY":
                    reader.Sequence();
                    reader.Skip();         // algorithm
                    // The BIT STRING holds the PKCS#1 public key after one unused-bits byte.
                    reader.Tag(0x03);      // BIT STRING
                    reader.Byte();         // unused bits
                    reader.Sequence();
                    p.Modulus = reader.Integer();
                    p.Exponent = reader.Integer();
                    break;
                default:
                    return null;
            }

            var rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(p);
            return rsa;
        }

        private static void ReadPrivate(DerReader r, ref RSAParameters p)
        {
            r.Sequence();
            r.Integer();
            p.Modulus = r.Integer();
            p.Exponent = r.Integer();
            // ImportParameters wants D as long as the modulus and the other private parts half as
            // long; a 256-byte modulus gives half = 128, and shorter values are left-padded to
            // that.
            int half = (p.Modulus.Length + 1) / 2;
            p.D = r.Integer(p.Modulus.Length);
            p.P = r.Integer(half);
            p.Q = r.Integer(half);
            p.DP = r.Integer(half);
            p.DQ = r.Integer(half);
            p.InverseQ = r.Integer(half);
        }

        private class DerReader
        {
            private readonly byte[] data;
            private int pos;

            public DerReader(byte[] data)
            {
                this.data = data;
            }

            public byte Byte()
            {
                return data[pos++];
            }

            public int Tag(int tag)
            {
                if (Byte() != tag)
                    throw new CryptographicException("Unexpected DER tag at " + (pos - 1));
                int len = Byte();
                // Long form: the low seven bits count the length bytes that follow, big-endian;
                // 0x82 0x01 0x0A gives 266.
                if (len > 0x80)
                {
                    int n = len & 0x7f;
                    len = 0;
                    while (n-- > 0)
                        len = (len << 8) | Byte();
                }
                return len;
            }

            public void Sequence()
            {
                Tag(0x30);
            }

            public void Skip()
            {
                int len = Tag(data[pos]);
                pos += len;
            }

            public byte[] Integer(int size = 0)
            {
                int len = Tag(0x02);
                int start = pos;
                pos += len;
                // Leading zero bytes (sign padding) are dropped, keeping at least one, then the
                // value is right-aligned in a zero-filled array of at least size bytes.
                while (len > 1 && data[start] == 0)
                {
                    start++;
                    len--;
                }
                int outLen = Math.Max(len, size);
                byte[] value = new byte[outLen];
                Array.Copy(data, start, value, outLen - len, len);
                return value;
            }
        }
    }
}
