namespace Ralneno.Connect
{
    /// <summary>
    /// State of a camera's digital output.
    /// </summary>
    public enum GpioState
    {
        /// <summary>
        /// Inactive is 0, so a default-initialised GpioState reads as inactive.
        /// </summary>
        Inactive = 0,
        Active = 1
    }
}
