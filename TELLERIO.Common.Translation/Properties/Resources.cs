namespace TELLERIO.Common.Translation.Properties
{
    using System.Drawing;

    /// <summary>
    /// Resources of the library: the warning image is a blank placeholder; the key entries are empty (the vendor's keys are not in the repository).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap _2_Warning { get { return new Bitmap(32, 32); } }
        internal static string PrivateKey { get { return ""; } }
        internal static string DRIVE_PEM { get { return ""; } }
    }
}
