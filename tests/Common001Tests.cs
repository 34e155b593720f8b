/*
 * Checks RSA signing and verification in CryptoHelper using key files that the Der helper writes
 * as PEM. Each test makes a fresh 1024-bit key and writes its DER form between PEM header lines.
 * The key is then loaded back through createRsaCryptoServiceProvider or used by createSignature,
 * and the result is checked with veriSig.
 */
using System.IO;
using System.Security.Cryptography;
using Drive.Encryption;
using Xunit;

namespace Ralneno.Tests
{
    public class Common001Tests
    {
        /// <summary>
        /// Wraps DER bytes as PEM: base64 with a line break every 76 characters, between BEGIN and
        /// END lines that name the kind, such as RSA PRIVATE KEY.
        /// </summary>
        static string Pem(string kind, byte[] der)
        {
            return "-----BEGIN " + kind + "-----\n" + System.Convert.ToBase64String(der, System.Base64FormattingOptions.InsertLineBreaks) + "\n-----END " + kind + "-----\n";
        }

        [Fact]
        public void SignatureWithKeyFileVerifiesAgainstItsPublicKeyOnly()
        {
            var key = new RSACryptoServiceProvider(1024);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, Pem("RSA PRIVATE KEY", Der.Pkcs1Private(key.ExportParameters(true))));

            var rsa = CryptoHelper.createRsaCryptoServiceProvider(file, CryptoHelper.KeyFileKind.OpenSSL);
            string sig = CryptoHelper.createSignature(file, CryptoHelper.KeyFileKind.OpenSSL, "Kennzeichen;M-AB 123");

            Assert.True(CryptoHelper.veriSig(rsa, "Kennzeichen;M-AB 123", sig));
            // Changing one character of the text must fail, so the signature covers the whole
            // string.
            Assert.False(CryptoHelper.veriSig(rsa, "Kennzeichen;M-AB 124", sig));
            // A different fresh key must also fail, which shows the provider loaded from the file
            // holds the signing key.
            Assert.False(CryptoHelper.veriSig(new RSACryptoServiceProvider(1024), "Kennzeichen;M-AB 123", sig));
        }

        [Fact]
        public void SignatureWithPkcs8KeyFileVerifiesWithX509PublicKeyFile()
        {
            var key = new RSACryptoServiceProvider(1024);
            string priv = Path.GetTempFileName(), pub = Path.GetTempFileName();
            File.WriteAllText(priv, Pem("PRIVATE KEY", Der.Pkcs8Private(key.ExportParameters(true))));
            File.WriteAllText(pub, Pem("PUBLIC KEY", Der.X509Public(key.ExportParameters(false))));

            string sig = CryptoHelper.createSignature(priv, CryptoHelper.KeyFileKind.OpenSSL, "Kennzeichen;M-AB 123");
            // Only the public key file is loaded here, so verification must work without the
            // private parameters.
            var rsaPublic = CryptoHelper.createRsaCryptoServiceProvider(pub, CryptoHelper.KeyFileKind.OpenSSL);

            Assert.True(CryptoHelper.veriSig(rsaPublic, "Kennzeichen;M-AB 123", sig));
        }

        [Fact]
        public void MachineIdWithoutWmiIsTheFixedIdSignedWithTheKey()
        {
            // The test expects MachineId to be a signature over this fixed ID made with the shared
            // CryptoHelper.rsa key, and expects productkey to stay null.
            string id = CryptoHelper.MachineId;
            Assert.True(CryptoHelper.veriSig(CryptoHelper.rsa, "0000-1111-2222-4444-5555-6666", id));
            Assert.Null(CryptoHelper.productkey);
        }
    }
}
