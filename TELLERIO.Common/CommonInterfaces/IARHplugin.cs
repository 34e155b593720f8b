using System.Collections.Generic;

namespace TELLERIO.Common.CommonInterfaces
{
    /// <summary>
    /// Each alias below shares the value of one of the first three members, so comparing against
    /// either name gives the same result. Inserting a new member among the first three would shift
    /// the values of both names.
    /// </summary>
    public enum enDirection
    {
        still,
        forward,
        backwards,
        Undefined = still, Dir_Approach = forward, Dir_GoAway = backwards
    }
    
    /// <summary>
    /// state has impact to the ARH (visualization only or processing motion detects)
    /// idle: ARH does not process any single detection and ignore every motion detection, show/spotter has no impact to ARH
    /// waitingMotionOrTrigger: ARH does not process any single detection, but as soon one occurs show and/or spotted will be opened
    /// started: raw picture will be processed during this state, a vehicle moves into the lane and stops
    /// finished: ARH continues to process raw pictures, vehicle is recognized but does now leave the lane again
    /// result: ARH calculates the overall recognition result and reports back to Eat (fire event)
    /// </summary>
    public enum enSequenceState
    {
        /// <summary>
        /// The numbers are fixed explicitly, so reordering the members does not change their
        /// values.
        /// </summary>
        Idle = 0,    
        WaitMotionOrTrigger = 1, // this is the old "Waiting" state
        Started = 2, // were the detection start, the vehicle looking to the camera
        Finished = 3, // vehicle has left, new detection can be started, beginning return result
        Recognition = 4, // waiting for all results
    };

    public enum enTriggerType
    {
        Bewegungssensor = 0,
        KommandoExtern = 1,
        TriggerSchleife = 2
    };

    /// <summary>
    /// every license plate recognition SDK to be implemented has to inherit from this interface
    /// </summary>
    public delegate void delAnprReady(ANPR_RESULT_STRUCT anpr);

    /// <summary>
    /// one picture of a camera and, once recognized, its plate
    /// </summary>
    public class ANPR_RESULT_STRUCT
    {
        public int number;
        public string name;
        public byte[] jpeg;
        public string text;
        public enDirection Direction;
        public int MotionSensitivity;
        /// <summary>
        /// Every new result starts as true. The constructor does not touch this.
        /// </summary>
        public bool IsRalneno = true;

        /// <summary>
        /// Only number, name and jpeg are set here. text stays null until a recognition fills it,
        /// Direction defaults to still (value 0), and MotionSensitivity defaults to 0.
        /// </summary>
        public ANPR_RESULT_STRUCT(int number, string name, byte[] jpeg)
        {
            this.number = number;
            this.name = name;
            this.jpeg = jpeg;
        }
    }

    /// <summary>
    /// camera settings handed to the plugin
    /// </summary>
    public class ANPR_CAMERA_CFG
    {
    }

    /// <summary>
    /// Contract that every plate recognition plugin implements.
    /// </summary>
    public interface IARHplugin
    {
        bool IsOk { get; }
        void SuspendMotionDetect(string KameraName, bool bSuspend);
        void Init();
        void ShutDown();
        void OpenSettings();
        string VersionString { get; }

        // a license plate recognition based on a ANPR_RESULT_STRUCT (internal type)
        int Recognize(ANPR_RESULT_STRUCT res);

        // a license plate recognition based on a JPEG image list in memory
        string Recognize(string KameraName, List<byte[]> jpeg);

        //licence plate recognition based on a single jpeg image
        string Recognize(string KameraName, byte[] jpeg);

        // check a raw image if a something has changed (determine if a vehicle has entered the lane)
        bool DetectMotion(byte[] rawJpeg, int MDSensitivity);

        // might be removed, under operation cannot be called, it works only when the objects are instantiated from within minos2
        // objects created here always get the event NULL
        event delAnprReady OnAnprReady;

        // default settings of the vendor should be overridden within the plugin config file
        Dictionary<string, string> globalSettings { get; set; }

        // notifies the plugin that a trigger was received for the camera
        void TriggerReceived(string KameraName);
        void UpdateCfg(ANPR_CAMERA_CFG cfg);
    }
}
