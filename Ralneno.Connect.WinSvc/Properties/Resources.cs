namespace Ralneno.Connect.Properties
{
    using System.Drawing;

    /// <summary>
    /// Resources of the service: the camera picture is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Every read builds a new 640x480 bitmap, so each caller owns and disposes its own
        /// instance.
        /// </summary>
        internal static Bitmap Ralneno_Kamera { get { return new Bitmap(640, 480); } }
    }
}
