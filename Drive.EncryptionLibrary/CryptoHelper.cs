using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;
using System.Management;
using Drive.Encryption.Properties;

namespace Drive.Encryption
{
    public class CryptoHelper
    {
        /// <summary>
        /// Text encoding used by the one-argument getSHA1Hash and by veriSig, so signatures made by
        /// createSignature(rsa, input) hash the same bytes that veriSig checks.
        /// </summary>
        public static Encoding ENCODING = Encoding.Default;
        /// <summary>
        /// Object identifier that SignHash and VerifyHash take to name SHA-1 as the hash algorithm.
        /// </summary>
        public const string SHA1_OID = "1.3.14.3.2.26";
        /// <summary>
        /// Shared private-key provider, filled lazily by createRsaCryptoServiceProvider() or
        /// createRsaCryptoServiceProviderFromPEM(); encodeDB returns an empty string while it is
        /// null.
        /// </summary>
        public static RSACryptoServiceProvider rsa = null;
        public static RSACryptoServiceProvider rsaPublic = null;
        public static string LicenceFile
        {
            get
            {
                // Licence file sits in the parent of the current working directory, not in the
                // working directory itself.
                return new DirectoryInfo(Environment.CurrentDirectory).Parent.FullName + "\\Drive.lic";
            }
        }
        static AESencryption aes = new AESencryption();
        public static byte[] getSHA1Hash(string text, Encoding enc)
        {

            // SHA1 is a crytographic service provider located inside the .NET Framework.
            // This class contains an algorithim that allows you to calculate hash values.
            SHA1 sha1 = SHA1.Create();

            // Convert the pass phrase into an array of bytes from the .NET framework
            byte[] myFHash = enc.GetBytes(text);

            // Calculate the hash values of the string
            byte[] hash = sha1.ComputeHash(myFHash);
            return hash;
        }

        public static string Licence
        {
            get
            {
                if (File.Exists(LicenceFile))
                {

                    // Open the file to read from.
                    StreamReader sr = File.OpenText(LicenceFile);
                    
                    // The first line of the file goes into policy and the second into Identifier;
                    // at end of file ReadLine yields null, so a one-line file leaves Identifier
                    // null.
                    policy = sr.ReadLine();
                    Identifier = sr.ReadLine();
                    sr.Close();
                    return Identifier;
                }
                return "";
            }
        }
        public static string Identifier { get; set; }
        public static string policy { get; set; }
        public static string productkey { get; set; }
        /// <summary>
        /// Maps character ranges onto other ranges and leaves digits and upper-case letters as they
        /// are: 'a' (97) becomes 'B' (66), ':' to '@' become 'N' to 'T', ')' to '/' become '1' to
        /// '7', and ' ' to '(' become '0' to '8'.
        /// </summary>
        static char encoded(char c)
        {
            char cOff = c;
            if (c > 'Z')
            {
                cOff = (char)(cOff - 31);
            }
            else if (c >= ':' && c <= '@')
            {
                cOff = (char)(cOff + 20);
            }
            else if (c >= ')' && c <= '/')
            {
                cOff = (char)(cOff + 8);
            }
            else if (c >= ' ' && c <= '(')
            {
                cOff = (char)(cOff + 16);
            }
            return cOff;
        }
        public static string MachineId
        {
            get
            {
                try
                {
                    // Loads the private key into rsa, which encodeDB needs to sign the result.
                    createRsaCryptoServiceProvider();

                    ManagementObjectSearcher moSearch = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor");
                    foreach (ManagementObject mob in moSearch.Get())
                    {
                        foreach (PropertyData pd in mob.Properties)
                        {
                            if (pd.Name == "ProcessorId")
                            {
                                String Id = Convert.ToString(pd.Value);
                                char[] ids = Id.ToCharArray();
                                byte[] t = new byte[25];
                                int idLen = ids.Length;

                                // Builds exactly 25 bytes: the id is copied as far as it goes,
                                // then the remaining slots take the id's characters from the end
                                // backwards; with a 20-character id, slots 20 to 24 take ids[19]
                                // down to ids[15], and longer ids are cut to 25.
                                for (int i = 0; i < 25; i++)
                                    if (i < ids.Length)
                                        t[i] = (byte)ids[i];
                                    else
                                        t[i] = (byte)ids[--idLen];

                                byte[] obuscate = obfuscate(t, t.Length);

                                var deenc = new ASCIIEncoding();
                                // ASCII decoding turns any shifted byte above 127 into '?'.
                                String deencryptedId = deenc.GetString(obuscate);
                                char[] id = deencryptedId.ToCharArray();

                                productkey = "";
                                for (int i = 0; i < id.Length; i++)
                                {
                                    // A dash before every fifth character groups the 25 characters
                                    // into five blocks of five.
                                    if (i % 5 == 0 && i > 0)
                                        productkey += "-";
                                    // Digits at even positions are lifted by 32 into 'P' to 'Y'
                                    // before encoded, so '3' at position 4 becomes 'S'.
                                    if (i % 2 == 0 && (id[i] >= '0' && id[i] <= '9') )
                                        id[i] += (char)(32);
                                    
                                    productkey += encoded(id[i]);
                                }
                                
                                Console.WriteLine(String.Format("{0} = {1} = {2}", Id, deencryptedId, productkey));

                                // Side effects that Check and other callers read: productkey holds
                                // the unsigned key and Identifier the raw processor id.
                                Identifier = Id;
                                return encodeDB(productkey);
                            }
                        }
                    }
                }
                catch { }
               // Any exception, or no processor reporting ProcessorId, ends here with the
               // signature of a fixed string instead of a machine key.
               return encodeDB("0000-1111-2222-4444-5555-6666");
            }
        }

        /// <summary>
        /// Shifts each byte by a step that repeats every three positions: +3, -4, -11; for example
        /// 65 at index 1 becomes 61. The byte cast wraps the result modulo 256.
        /// </summary>
        public static byte[] obfuscate(byte[] src, int len)
        {
            int i = 0;
            int j = 0;

    /* Allocate the target. */
            byte[] dst = new byte[len];

    /* Reverse map the characters. */
            i = 0; j = 0;
            for (; i < len; i++)
            {
                dst[j++] = (byte)(src[i]+3 - (i % 3) * 7);
            }

            return dst;
        }

        public static byte[] deobfuscate(byte[] src, int len)
        {
            int i = 0;
            int j = 0;

            /*Allocate the target. */
            byte [] dst = new byte[len];
            /* Map the characters. */
            i = 0;
            j = 0;
            for (; i < len; i++)
            {
                dst[j++] = (byte)(src[i] - 3 + (i % 3) * 7);
            }
            return dst;
        }
        

        public static bool Check( String ProductKey, String License )
        { 
            // Reading MachineId first is required, because it is what sets the static productkey
            // compared on the next line.
            String machineId = MachineId;

            if (productkey !=  ProductKey )
                return false;
            if (License != machineId)
                return false;
            return true;
        }

        public static byte[] getSHA1Hash(string text)
        {
         return getSHA1Hash(text, ENCODING);
        }

        /// <summary>
        /// Loads the private key only while rsa is null, but rebuilds rsaPublic from the public key
        /// resource on every call; the LicenceFile argument is not read on the CsXmlString path.
        /// </summary>
        public static RSACryptoServiceProvider createRsaCryptoServiceProvider()
        {
            String privateKey = "";
            try
            {
                if (rsa == null)
                {
                    rsa = new RSACryptoServiceProvider();

                    privateKey = Resources.PrivateKey;
                    rsa.FromXmlString(privateKey);
                }
            }
            catch (CryptographicException ce)
            {
                Console.WriteLine(ce.Message);
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            rsaPublic = createRsaCryptoServiceProvider(LicenceFile, KeyFileKind.CsXmlString);
            return rsa;
        }
        /// <summary>
        /// Alternative lazy loader that fills rsa from the PEM resource; whichever loader runs
        /// first decides the key, since both skip work once rsa is set.
        /// </summary>
        public static RSACryptoServiceProvider createRsaCryptoServiceProviderFromPEM()
        {
            try
            {
                if (rsa == null)
                {
                    rsa = opensslkey.DecodePEMKey(Resources.PEM);
                }
            }
            catch (CryptographicException ce)
            {
                Console.WriteLine(ce.Message);
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }

            return rsa;
        }

        /// <summary>
        /// Hashes the ASCII bytes of the input with SHA-1, signs the hash with the shared private
        /// key and returns it in Base64, or an empty string when no key is loaded.
        /// </summary>
        public static string encodeDB(string input)
        {
            string output = string.Empty;
            var inputData = getSHA1Hash(input, Encoding.ASCII);
            if (rsa != null)
            {
                var signedData = rsa.SignHash(inputData, SHA1_OID);
                output = Convert.ToBase64String(signedData);
            }
            return output;
        }
        public static decimal toTwoDigitDecimal(decimal aValue)
        {
            // Math.Round on a decimal rounds halves to the even neighbour, so 1.005 gives 1.00
            // while 1.015 gives 1.02.
            return Math.Round(aValue * 100) / 100;
        }
        public enum KeyFileKind :int { OpenSSL = 1, CsXmlString = 2 };
        public static string createSignature(string privateKeyFileName, KeyFileKind keyFileKind,  string input)
        {
            // Loads the key file through the OpenSSL import whatever keyFileKind is passed, then
            // signs with it.
            return createSignature( createRsaCryptoServiceProvider( privateKeyFileName, KeyFileKind.OpenSSL), input);
        }

        /// <summary>
        /// Uses the passed provider rather than the static rsa, and hashes with ENCODING so veriSig
        /// can check the result.
        /// </summary>
        public static string createSignature(RSACryptoServiceProvider rsa, string input)
        {
            string output = string.Empty;
            var inputData = getSHA1Hash(input);
            if (rsa != null)
            {
                var signedData = rsa.SignHash(inputData, SHA1_OID);
                output = Convert.ToBase64String(signedData);
            }
            return output;
        }
        public static RSACryptoServiceProvider createRsaCryptoServiceProvider(string keyFileName, KeyFileKind keyFileKind)
        {
            RSACryptoServiceProvider rsa = null;
            // Any other kind value returns null, which makes createSignature return an empty
            // string.
            if (keyFileKind == KeyFileKind.OpenSSL)
            {
                rsa = opensslkey.import(keyFileName, true);
            }
            else if (keyFileKind == KeyFileKind.CsXmlString)
            {
                rsa = new RSACryptoServiceProvider();

                string publicKey = Resources.PublicKey;
                rsa.FromXmlString(publicKey);
            }
            return rsa;
        }

        /// <summary>
        /// Returns false both for a signature that does not match and for any exception, such as
        /// input that is not valid Base64.
        /// </summary>
        public static bool veriSig(RSACryptoServiceProvider rsaPublic, string plainInput, string signedBase64Output)
        {
            bool match = false;
            try
            {
                byte[] signedData = Convert.FromBase64String(signedBase64Output);
                byte[] inputData = getSHA1Hash(plainInput, ENCODING);
                match = rsaPublic.VerifyHash(inputData, SHA1_OID, signedData);
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            return match;
        }

        public static string Name
        {
            get
                {
                    string addr = string.Empty;

                    // Returns the MACAddress of the first network adapter that reports a non-empty
                    // one, or an empty string if none do.
                    ManagementClass mc = new ManagementClass("Win32_NetworkAdapter");
                    foreach (ManagementObject mbo in mc.GetInstances())
                    {
                        if (mbo != null && mbo["MacAddress"] != null)
                        {
                            addr = mbo["MACAddress"].ToString();
                            if (addr != string.Empty)
                                break;
                        }
                    }
                    return addr;
                }
        }

    }

    public class Win32
    {
        /// <summary>
        /// Native crypt32 imports; SetLastError lets callers read the Win32 error code through
        /// Marshal.GetLastWin32Error after a failing call.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertCreateSelfSignCertificate(IntPtr hProv, ref CERT_NAME_BLOB pSubjectIssuerBlob, uint dwFlags, ref CRYPT_KEY_PROV_INFO pKeyProvInfo, IntPtr pSignatureAlgorithm, IntPtr pStartTime, IntPtr pEndTime, IntPtr other);

        [DllImport("crypt32.dll", EntryPoint = "CertStrToName", SetLastError = true)]
        public static extern bool CertStrToName(uint dwCertEncodingType, string pszX500, uint dwStrType, IntPtr pvReserved, [In, Out] byte[] pbEncoded, ref uint pcbEncoded, IntPtr other);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertFreeCertificateContext(IntPtr hCertStore);
    }
}
