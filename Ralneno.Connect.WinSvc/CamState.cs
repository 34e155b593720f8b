/*
 * A serializable snapshot of one camera's configuration and live status. The constructor builds it
 * from a Cameras database row. UpdateFromCamState takes edited configuration from another
 * instance. UpdateDb writes the configuration back into a row. Property initializer defaults apply
 * only when an instance is created with new. DataContractSerializer does not run constructors or
 * initializers, so on a deserialized instance a member missing from the data keeps its type
 * default.
 */
using System.Runtime.Serialization;

using static TELLERIO.Common.Definitions.Enums;

namespace Ralneno.Connect
{
    [DataContract]
    public class CamState
    {
        [DataMember]
        public int Number { get; set; }
        
        [DataMember]
        public string Name { get; set; } = "ERROR";
        
        [DataMember]
        public string LastVrn { get; set; } = "??";
        
        [DataMember]
        public string LastError { get; set; } = "TestMode";
        
        [DataMember]
        public bool Busy { get; set; }

        /// <summary>
        /// Backing field for JpgImg. The image bytes are exposed as-is, with no copy on get or set.
        /// </summary>
        private byte[] jpgImg;
        [DataMember]
        public byte[] JpgImg
        {
            get {
                return jpgImg;
            }
            set {
                jpgImg = value;
            }
        }
        
        [DataMember]
        public enBarrierState Barrier { get; set; } = enBarrierState.Undefined;
        
        [DataMember]
        public enPresenceState Presence { get; set; } = enPresenceState.Undefined;
        
        [DataMember]
        public string TransactionID { get; set; } = "<null>";
        
        [DataMember]
        public int ConnectionState { get; set; }
        
        [DataMember]
        public string Description { get; set; } = "";
        
        [DataMember]
        public string C_IpAddress { get; set; } = "192.0.2.3";
        
        [DataMember]
        public int C_FrameRate { get; set; } = 4;

        [DataMember]
        public enLaneType C_IsEntry { get; set; } = enLaneType.Einfahrt;

        [DataMember]
        public bool C_InUse { get; set; } = true;

        [DataMember]
        public int C_OutOpenBarrier { get; set; } = 1;

        [DataMember]
        public int C_OutOpenPulse { get; set; } = 500;

        [DataMember]
        public int C_MDSensitivity { get; set; } = 15;

        [DataMember]
        public int MDMaxDiffValue { get; set; }
        
        [DataMember]
        public bool SaveSequence { get; set; } = false;

        [DataMember]
        public int BrightnessTarget { get; set; } = 0;

        [DataMember]
        public bool IRFilter { get; set; } = false;

        [DataMember]
        public string C_Location { get; set; } ="---";

        [DataMember]
        public int C_NumPlatesEqual { get; set; } = 2;
        
        [DataMember]
        public enDirection Direction { get; set; }

        [DataMember]
        public enTriggerType C_TriggerType { get; set; }

        [DataMember]
        public int C_InBarrier { get; set; }

        [DataMember]
        public int C_InPresence { get; set; }

        [DataMember]
        public int C_DelayBarrier { get; set; }

        [DataMember]
        public bool C_LockParallel { get; set; }
  
        [DataMember]
        public bool C_FreePassage { get; set; } = false;

        /// <summary>
        /// Leaves every property at its initializer default, for example Name "ERROR" and
        /// C_FrameRate 4.
        /// </summary>
        public CamState()
        {

        }

        /// <summary>
        /// Copies the identity and configuration of the row and resets the runtime text fields to
        /// their start values. Busy, JpgImg, Barrier, Presence, Direction, SaveSequence and the
        /// brightness fields are not set here, so they keep their initializer or type defaults.
        /// </summary>
        public CamState(Cameras cam)
        {
            Number = cam.C_Number;
            C_IpAddress = cam.C_IpAddress;
            C_FrameRate = cam.C_FrameRate;
            Name = cam.C_Name;
            C_Location = cam.C_Location;

            TransactionID = "<null>";
            LastError = "Started...";
            LastVrn = "??";
            // The row stores the lane as a bool: true maps to Einfahrt and false to Ausfahrt.
            // UpdateDb reverses this mapping.
            C_IsEntry = cam.C_IsEntry ? enLaneType.Einfahrt : enLaneType.Ausfahrt;
            C_InUse = cam.C_InUse;
            C_OutOpenBarrier = cam.C_OutOpenBarrier;
            C_OutOpenPulse = cam.C_OutOpenPulse;
            C_InBarrier = cam.C_InBarrierState;
            C_InPresence = cam.C_InPresenceState;
            ConnectionState = 0;
            C_MDSensitivity = cam.C_MDSensitivity;
            // A plain integer cast that is not range-checked, so a stored number outside the
            // enum's named values passes through unchanged.
            C_TriggerType = (enTriggerType)cam.C_TriggerType;
            C_DelayBarrier = cam.C_DelayBarrier;
            C_LockParallel = cam.C_LockParallel;
            C_FreePassage = cam.C_FreePassage;
            C_NumPlatesEqual = cam.C_NumPlatesEqual;
        }

        /// <summary>
        /// Copies only the configuration fields and SaveSequence. Number, Name and all runtime
        /// status (LastVrn, LastError, Busy, image, barrier and presence state) stay as they are,
        /// so live status survives a configuration edit.
        /// </summary>
        public void UpdateFromCamState(CamState cs)
        {
            C_OutOpenBarrier = cs.C_OutOpenBarrier;
            C_OutOpenPulse = cs.C_OutOpenPulse;
            C_Location = cs.C_Location;
            C_InBarrier = cs.C_InBarrier;
            C_InPresence = cs.C_InPresence;
            C_IpAddress = cs.C_IpAddress;
            C_TriggerType = cs.C_TriggerType;
            C_FrameRate = cs.C_FrameRate;
            // Clamps the frame rate to 1..8. For example, 0 becomes 3, 12 becomes 8 and 5 stays 5.
            if (C_FrameRate < 1) {C_FrameRate = 3;}
            if (C_FrameRate > 8) { C_FrameRate = 8; }
            C_DelayBarrier = cs.C_DelayBarrier;
            C_MDSensitivity = cs.C_MDSensitivity;
            C_IsEntry = cs.C_IsEntry;
            C_LockParallel = cs.C_LockParallel;
            C_InUse = cs.C_InUse;
            SaveSequence = cs.SaveSequence;
            C_FreePassage = cs.C_FreePassage;
            C_Location = cs.C_Location;
            C_NumPlatesEqual = cs.C_NumPlatesEqual;
        }

        /// <summary>
        /// Writes the configuration fields into the caller's row and maps the lane enum back to a
        /// bool. Number, Name, SaveSequence and the runtime status are not written to the row.
        /// </summary>
        public void UpdateDb(ref Cameras cam)
        {
            cam.C_IpAddress = C_IpAddress;
            cam.C_IsEntry = C_IsEntry == enLaneType.Einfahrt;
            cam.C_InUse = C_InUse;
            cam.C_OutOpenBarrier = C_OutOpenBarrier;
            cam.C_OutOpenPulse = C_OutOpenPulse;
            cam.C_InBarrierState = C_InBarrier;
            cam.C_InPresenceState = C_InPresence;
            cam.C_MDSensitivity = C_MDSensitivity;
            cam.C_FrameRate = C_FrameRate;
            cam.C_TriggerType = (int)C_TriggerType;
            cam.C_DelayBarrier = C_DelayBarrier;
            cam.C_LockParallel = C_LockParallel;
            cam.C_FreePassage = C_FreePassage;
            cam.C_Location = C_Location;
            cam.C_NumPlatesEqual = C_NumPlatesEqual;
        }

        /// <summary>
        /// A shallow copy: the clone shares the same JpgImg array, so changing bytes inside it
        /// affects both objects.
        /// </summary>
        public CamState Clone()
        {
            return (CamState)MemberwiseClone();
        }

        public override string ToString()
        {
            // For example, Number 2, lane Ausfahrt and Name "Gate" give "2 - Ausfahrt  Gate", with
            // two spaces before the name.
            return string.Format("{0} - {1}  {2}", Number, C_IsEntry.ToString(), Name);
        }
    }
}
