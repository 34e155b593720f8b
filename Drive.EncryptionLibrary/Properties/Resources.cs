namespace Drive.Encryption.Properties
{
    /// <summary>
    /// The key resources of the library. The vendor's keys are not in the repository: the entries are empty.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Parsed as RSA keys: the first two as XML, the third as PEM.
        /// </summary>
        internal static string PrivateKey { get { return ""; } }
        internal static string PublicKey { get { return ""; } }
        internal static string PEM { get { return ""; } }
    }
}
