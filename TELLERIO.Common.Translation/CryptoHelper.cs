/*
 * Signs text with RSA over a SHA-1 hash and verifies it, keeping keys and data paths as static
 * state. CheckDirsAndFiles sets DataDirectory, from which AuditFileDirectory and PublicKeyFile are
 * derived, and writes the public key file if it is missing, so it should run before anything reads
 * those paths. The private key lives in the shared rsa field and is filled lazily from embedded
 * resources. Signing turns the hash signature into Base64; verification loads a key and checks a
 * Base64 signature against the same hash of the text.
 */
using System;
using System.Text;
using System.Security.Cryptography;

using Drive.Encryption;
using TELLERIO.Common.Translation;

namespace TELLERIO.Common.Translation
{
    public class CryptoHelper
    {
        public enum KeyFileKind { OpenSSL = 1, CsXmlString = 2 };
        /// <summary>
        /// Object identifier for SHA-1, passed to SignHash and VerifyHash so that the hash
        /// algorithm matches what getSHA1Hash computes.
        /// </summary>
        public const string SHA1_OID = "1.3.14.3.2.26";

        /// <summary>
        /// Rebuilt from DataDirectory on every read, so the path follows any later change to that
        /// field.
        /// </summary>
        public static string AuditFileDirectory
        {
            get
            {
                return DataDirectory + "\\XML";
            }
        }

        public static string PublicKeyFile
        {
            get
            {
                return AuditFileDirectory + "\\altemex_public.txt";
            }
        }

        /// <summary>
        /// Creates the XML and Keys folders under BaseDir. PublicKey is written to PublicKeyFile
        /// only when that file does not exist yet, so an existing key file is never overwritten.
        /// </summary>
        public static void CheckDirsAndFiles(string BaseDir, string PublicKey)
        {
            DataDirectory = BaseDir;
            if (!System.IO.Directory.Exists(AuditFileDirectory))
            {
                System.IO.Directory.CreateDirectory(AuditFileDirectory);
            }
            string DestDirectory = DataDirectory + "\\Keys";

            if (!System.IO.Directory.Exists(DestDirectory))
            {
                System.IO.Directory.CreateDirectory(DestDirectory);
            }
            if (!System.IO.File.Exists(PublicKeyFile))
            {
                System.IO.StreamWriter w = System.IO.File.CreateText(PublicKeyFile);
                w.Write(PublicKey);
                w.Flush();
                w.Close();
            }
        }

        /// <summary>
        /// Text encoding used for hashing; signer and verifier must hash with the same encoding or
        /// signatures will not verify.
        /// </summary>
        public static Encoding ENCODING = Encoding.Default;

        /// <summary>
        /// SHA-1 digest, 20 bytes, of the text encoded with the given encoding.
        /// </summary>
        public static byte[] getSHA1Hash(String text, Encoding enc)
        {
            byte[] tmpSource;
            byte[] tmpHash;
            tmpSource = enc.GetBytes(text);
            SHA1 sha = SHA1.Create();
            tmpHash = sha.ComputeHash(tmpSource);
            return tmpHash;
        }

        public static byte[] getSHA1Hash(String text)
        {
            return getSHA1Hash(text, ENCODING);
        }

        /// <summary>
        /// Erstelle einen neuen Provider mit privatem Schlüssel.
        /// </summary>
        /// <returns>Statische Referenz auf den Provider mit privatem Schlüssel.</returns>
        public static RSACryptoServiceProvider createRsaCryptoServiceProvider()
        {
            // Loads the private key from the embedded XML resource only while rsa is still null;
            // failures are written to the console and leave rsa null. Every call, whether or not
            // loading succeeded, reloads rsaPublic from PublicKeyFile as an OpenSSL key, so that
            // file must exist.
            try
            {
                if (rsa == null)
                {
                    rsa = new RSACryptoServiceProvider();
                    rsa.FromXmlString(Properties.Resources.PrivateKey);
                    string di = rsa.ToXmlString(true);
                }
            }
            catch (CryptographicException cex)
            {
                Console.WriteLine(cex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            rsaPublic = createRsaCryptoServiceProvider(PublicKeyFile, KeyFileKind.OpenSSL);
            return rsa;
        }
        /// <summary>
        /// Shared by both lazy initialisers: whichever of createRsaCryptoServiceProvider and
        /// createRsaCryptoServiceProviderFromPEM runs first decides which private key is used.
        /// </summary>
        public static RSACryptoServiceProvider rsa = null;
        public static RSACryptoServiceProvider rsaPublic = null;

        /// <summary>
        /// Default base folder, replaced by CheckDirsAndFiles.
        /// </summary>
        public static string DataDirectory = @"C:\Altemex\AuditFiscal\Data";

        /// <summary>
        /// Uses the embedded PEM resource instead, but only while rsa is still null. Errors go to
        /// the console, and the current rsa, possibly null, is returned.
        /// </summary>
        public static RSACryptoServiceProvider createRsaCryptoServiceProviderFromPEM()
        {
            try
            {
                if (rsa == null)
                {
                    rsa = opensslkey.DecodePEMKey(Properties.Resources.DRIVE_PEM);
                }
            }
            catch (CryptographicException cex)
            {
                Console.WriteLine(cex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return rsa;
        }

        /// <summary>
        /// Formats with exactly two decimals and replaces the culture's currency decimal separator
        /// with '.', so 12.5 under a comma culture becomes '12,50' and then '12.50'.
        /// </summary>
        public static string toTwoDigitString(decimal aValue)
        {
            string aTotalProvs = aValue.ToString("0.00");
            aTotalProvs = aTotalProvs.Replace(System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator, ".");
            return aTotalProvs;
        }

        /// <summary>
        /// Builds the signed text as invoice date, system entry date and time, document id and
        /// gross total, each followed by a semicolon. The id is 'FS ', the invoice year, '/' and
        /// ReceiptNum, so receipt '17' in year 2030 gives 'FS 2030/17'. A previous signature, when
        /// present, is appended right after the last semicolon, chaining each signature to the one
        /// before. Both the id and the signed text are returned through the out parameters.
        /// </summary>
        public static string createDgciSaftSignature(
            System.Decimal GrossTotals,
            Int32 DevID,
            Int32 BalID,
            System.DateTime BalanceStart,
            System.DateTime InvoiceDate,
            System.DateTime SystemEntryDate,
            string ReceiptNum,
            string formerSignature,
            out String qtgId,
            out String input)
        {
            string signature;
            bool bCsLib = true;

            qtgId = string.Format("FS {0:D02}/{1}", InvoiceDate.Year, ReceiptNum);
            input = InvoiceDate.ToString("yyyy-MM-dd") + ";"
                + SystemEntryDate.ToString("yyyy-MM-ddTHH:mm:ss") + ";"
                + qtgId + ";"
                + toTwoDigitString(GrossTotals) + ";";

            if (String.IsNullOrEmpty(formerSignature))
            {
                signature = createDgciSaftSignature(input);
            }
            else
            {
                signature = createDgciSaftSignature(input + formerSignature);
            }

            if (!bCsLib)
                return null;
            return signature;
        }

        /// <summary>
        /// Signs with the shared private key, creating it on first use; if the key still cannot be
        /// loaded, the result is an empty string rather than an exception.
        /// </summary>
        public static string createDgciSaftSignature(string input)
        {
            string signature = string.Empty;
            byte[] InputHash = getSHA1Hash(input, ENCODING);
            if (rsa == null)
            {
                createRsaCryptoServiceProvider();
            }
            if (rsa != null)
            {
                byte[] outputsignature = rsa.SignHash(InputHash, SHA1_OID);
                signature = System.Convert.ToBase64String(outputsignature);
            }
            return signature;
        }


        /// <summary>
        /// Hier muss eventuell gerundet werden
        /// </summary>
        public static decimal toTwoDigitDecimal(decimal aValue)
        {
            // Math.Round on a decimal rounds halves to the even neighbour, so 1.005 becomes 100.5,
            // then 100, then 1.00, while 1.015 becomes 101.5, then 102, then 1.02.
            return ((Math.Round(aValue * 100)) / 100);
        }


        /// <summary>
        /// Erstelle eine RSA-Signatur basierend auf einem privaten RSA-Schlüssel in einem OpenSSL-Format
        /// mit dem SHA1-Algorithmus.
        /// </summary>
        /// <param name="privateKeyFileName">PEM Datei mit einem RSA-Schlüsselpaar. Hier liegt der private Schlüssel.</param>
        /// <param name="input">Der String in Ansi-Encodierung, der signiert werden soll.</param>
        public static string createDgciSaftSignature(string privateKeyFileName, KeyFileKind keyFileKind, string input)
        {
            // Loads a key from the file for this call only; the shared rsa field is not touched.
            RSACryptoServiceProvider rsa = createRsaCryptoServiceProvider(privateKeyFileName, keyFileKind);
            string signature = createDgciSaftSignature(rsa, input);
            return signature;
        }

        /// <summary>
        /// Erstelle eine RSA-Signatur basierend auf einem RSA-Cryptoprovider und dem SHA1-Algorithmus.
        /// Diese Metode kann nur verwendet werden, wenn ein privater Schlüssel zur Signierung verwendet wird.
        /// </summary>
        /// <param name="rsa">Ein RSA-Crypto-Provider mit einem privaten Schlüssel zur Signierung.</param>
        /// <param name="input">Der String in Ansi-Encodierung, der signiert werden soll.</param>
        public static string createDgciSaftSignature(RSACryptoServiceProvider rsa, string input)
        {
            // A null provider yields an empty string.
            string signature = string.Empty;
            byte[] InputHash = getSHA1Hash(input);
            if (rsa != null)
            {
                byte[] outputsignature = rsa.SignHash(InputHash, SHA1_OID);
                signature = System.Convert.ToBase64String(outputsignature);
            }
            return signature;
        }

        /// <summary>
        /// OpenSSL files go through opensslkey.import, and CsXmlString files are read as XML in the
        /// ToXmlString format; any other kind returns null.
        /// </summary>
        public static RSACryptoServiceProvider createRsaCryptoServiceProvider(string keyFileName, KeyFileKind keyFileKind)
        {
            RSACryptoServiceProvider rsa = null;
            if (keyFileKind == KeyFileKind.OpenSSL)
            {
                rsa = opensslkey.import(keyFileName, true);
            }
            else
                if (keyFileKind == KeyFileKind.CsXmlString)
                {
                    rsa = new RSACryptoServiceProvider();
                    using (System.IO.StreamReader sr = System.IO.File.OpenText(keyFileName))
                    {
                        String input = sr.ReadToEnd();
                        rsa.FromXmlString(input);
                    }
                }
            return rsa;
        }

        /// <summary>
        /// Einen Plain-Text gegen eine Base64-kodierte Signatur testen.
        /// </summary>
        /// <returns>TRUE, falls die Signatur gültig ist.</returns>
        public static bool verifyDgciSaftSignature(
            string publicKeyFileName,
            KeyFileKind keyFileKind,
            string plainInput,
            string signedBase64Output)
        {
            // Loads the key file again on every call.
            RSACryptoServiceProvider rsa = createRsaCryptoServiceProvider(publicKeyFileName, keyFileKind);
            return verifyDgciSaftSignature(rsa, plainInput, signedBase64Output);
        }

        /// <summary>
        /// Einen Plain-Text gegen eine Base64-kodierte Signatur testen.
        /// </summary>
        /// <param name="rsaPublic">Der öffentliche Schlüssel.</param>
        /// <returns>TRUE, falls die Signatur gültig ist.</returns>
        public static bool verifyDgciSaftSignature(
            RSACryptoServiceProvider rsaPublic,
            string plainInput,
            string signedBase64Output)
        {
            // Base64 decoding throws on malformed input before the key is checked; a null key
            // gives false.
            bool verifyKeyPair = false;
            byte[] outputsignature = System.Convert.FromBase64String(signedBase64Output);
            byte[] InputHash = getSHA1Hash(plainInput, ENCODING);
            if (rsaPublic != null)
                verifyKeyPair = rsaPublic.VerifyHash(
                    InputHash,
                    SHA1_OID,
                    outputsignature);
            return verifyKeyPair;
        }
    }
}
