using System.Security.Cryptography;

namespace Drive.Encryption
{
    /// <summary>
    /// AES engine held by CryptoHelper.
    /// </summary>
    public class AESencryption
    {
        private readonly Aes aes = Aes.Create();
    }
}
