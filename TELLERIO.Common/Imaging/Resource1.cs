namespace TELLERIO.Common.Imaging
{
    using System.Drawing;

    /// <summary>
    /// The images of the library; the original art is not in the repository, these are blank placeholders.
    /// </summary>
    internal static class Resource1
    {
        /// <summary>
        /// Every access creates a new blank bitmap, so each caller owns and disposes the instance
        /// it gets.
        /// </summary>
        internal static Bitmap ImageEmpty { get { return new Bitmap(64, 48); } }
        internal static Bitmap CriticalError { get { return new Bitmap(16, 16); } }
        internal static Bitmap OK { get { return new Bitmap(16, 16); } }
        internal static Bitmap Warning { get { return new Bitmap(16, 16); } }
    }
}
