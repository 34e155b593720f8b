/*
 * Holds one row of the Cameras table that CheckDatabase.CheckDBVersion builds, with one property
 * for each column, using matching names and types.
 */
namespace Ralneno.Connect
{
    /// <summary>
    /// A new column needs both an upgrade step in CheckDBVersion and a property here. Every column
    /// is NOT NULL, and defaults such as frame rate 5 and plates-equal count 2 fill in rows that
    /// already exist.
    /// </summary>
    public class Cameras
    {
        public int C_Id { get; set; }
        public int C_Number { get; set; }
        public string C_Name { get; set; }
        public string C_IpAddress { get; set; }
        public int C_FrameRate { get; set; }
        public bool C_DigitIoOn { get; set; }
        public bool C_CameraOn { get; set; }
        public bool C_MotionDetect { get; set; }
        public int C_OutOpenBarrier { get; set; }
        public int C_OutOpenPulse { get; set; }
        public int C_InBarrierState { get; set; }
        public int C_InPresenceState { get; set; }
        public bool C_IsEntry { get; set; }
        public int C_MDSensitivity { get; set; }
        public int C_TriggerType { get; set; }
        public int C_DelayBarrier { get; set; }
        public bool C_LockParallel { get; set; }
        public bool C_InUse { get; set; }
        public bool C_FreePassage { get; set; }
        public string C_Location { get; set; }
        public int C_NumPlatesEqual { get; set; }
    }
}
