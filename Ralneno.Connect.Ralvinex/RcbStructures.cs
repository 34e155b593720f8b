using ntcpsdk.NET;
using System;
using System.Drawing;
using System.IO;
using System.Net;

//-----------------------------------------------------------------------
namespace Ralneno.Connect.Ralvinex
{
    /// <summary>
    /// Data structures exchanged with the ANPR SDK
    /// </summary>
    public class VRC
    {
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //
        // PUBLIC DATA STRUCTURES
        //
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------

        //------------------------------------
        //
        // Configuration
        //
        //------------------------------------
        /// <summary>
        /// Common configuration strings arrays
        /// </summary>
        public struct C_Configuration
        {
            public string cfgDevice;

            public string cfgFramegrab;
            /// <summary>
            /// Fields follow the same order as in C_ConfigurationMetadata.
            /// </summary>
            public string cfgCtx;
            public string cfgEngine;
            public string cfgOcr;

            public string cfgEvtRead;
            public string cfgEvtNotRead;
            public string cfgEvtNoPlate;
            public string cfgEvtMatchA;
            public string cfgEvtNoMatchA;
            public string cfgEvtMatchB;
            public string cfgEvtNoMatchB;
            public string cfgEvtAlarm;
            public string cfgEvtTrStart;
            public string cfgEvtTrStop;
        }

        /// <summary>
        /// Configuration strings and associated metadata as received by the device
        /// </summary>
        public struct C_ConfigurationMetadata
        {
            public string metaDevice;

            public string metaFramegrab;
            public string metaCtx;
            public string metaEngine;
            public string metaOcr;

            public string metaEvtRead;
            public string metaEvtNotRead;
            public string metaEvtNoPlate;
            public string metaEvtMatchA;
            public string metaEvtNoMatchA;
            public string metaEvtMatchB;
            public string metaEvtNoMatchB;
            public string metaEvtAlarm;
            public string metaEvtTrStart;
            public string metaEvtTrStop;
        }

        /// <summary>
        /// Input/Output status
        /// </summary>
        public class C_IOStatus
        {
            public int       Number;
            /// <summary>
            /// Each instance gets its own 8-entry array, and Number is not checked against its
            /// length.
            /// </summary>
            public bool[] Status = new bool[8];
        }

        //------------------------------------
        //
        // Connection
        //
        //------------------------------------
        public const int SC_DEFAULT_PORT = 31000;

        //------------------------------------
        //
        // Status
        //
        //------------------------------------

        /// <summary>
        /// Device information structure
        /// </summary>
        public struct C_GetDeviceInfo
        {
            public int SerialNumber;
            public int BoardCode;
            public int BoardRevision;
            public int FPGAVersion;
            public int Temperature;
            public int NumHardwareChannel;
            public string Description;
        }

        /// <summary>
        /// Storage information structure
        /// </summary>
        public struct C_GetRcbInfo
        {
            public int TotalSize;
            public int UsedSize;
            public int NumberOfEvents;
        }


        /// <summary>
        /// Error counter structure
        /// </summary>
        public struct C_ErrorCounter
        {
            //-------------
            // File Transfer
            //-------------
            public int FTP_Image;
            public int FTP_DB;
            public int FTP_Log;

            //-------------
            // Alarm
            //-------------
            public int Image_Acquisition;
            public int GM_Alarm;

            //-------------
            // SNTP
            //-------------
            public int SNTP_Sync;

            //-------------
            // Image Recognition
            //-------------
            public int TCP_Message;
        }

        /// <summary>
        /// Device search result item
        /// </summary>
        public class C_SearchAllItem
        {
            /// <summary>
            /// This is a class, so copies share one instance, unlike the structs here.
            /// </summary>
            public string MacAddress;
            public int SerialNumber;
            public string IPAddress;
            public string NetMask;
            public string Gateway;
            public string NetbiosName;
            public int BoardCode;
            public int CountMs;
            public DateTime Timestamp;

            public int VersionHigh;
            public int VersionLow;

            public string SwDescription;
        }

        //--------------------------
        //
        // Strobe 
        //
        //--------------------------

        /// <summary>
        /// Strobe configuration
        /// </summary>
        public struct C_StroboConfig
        {
            public int InternalStroboStatus;
        }

        //--------------------------
        //
        // Gps
        //
        //--------------------------

        /// <summary>
        /// GPS status
        /// </summary>
        public struct C_GpsStatus
        {
            public bool DataValid;              // Specify if data is valid
            public bool InsVisibleSats;         // If true, Visible Sats member is populated. If false, TrackedSats e Speed_cms members are populated.
            public DateTime Time;               // GPS dateTime
            /// <summary>
            /// Worked values: latitude 45500000 is 45.5 degrees, altitude 12345 is 123.45 m, and a
            /// speed of 1000 cm/s is 36 km/h.
            /// </summary>
            public int Latitude_udeg;           // Latitude in micro degree
            public int Longitude_udeg;          // Longitude in micro degree
            public int Altitude_cm;             // Altitude in cm
            public int VisibleSats;             // Number of visible sats
            public int TrackedSats;             // Number of tracked sats
            public int Speed_cms;               // Speed in cm/s
        }

        //--------------------------
        //
        // Update device
        //
        //--------------------------
        /// <summary>
        /// Update type
        /// </summary>
        public enum UpdateTypeEnum
        {
            /// <summary>
            /// In these values bit 0 is set exactly for the default-settings variants and bit 1 for
            /// the FPGA variants.
            /// </summary>
            KEEPING_CURRENT_SETTINGS = 0,           // Update settings, keeping current network and port configuration
            DEFAULT_SETTINGS = 1,                   // Update and set default network and port configuration
            KEEPING_CURRENT_SETTINGS_FPGA = 2,      // Update both algorithm and FPGA, keeping current network and port configuration
            DEFAULT_SETTINGS_FPGA = 3,              // Update both algorithm and FPGA and set default network and port configuration
        }


        /// <summary>
        /// Update status
        /// </summary>
        public enum UpdateStatusEnum
        {
            UPDATE_COMPLETE = 0,                // Update complete
            UPDATE_IN_PROGRESS = 1,             // Update in progress
            UPDATE_ERROR = 2,                   // Update failed
        }

        //------------
        // Diagnostic (generic) Status

        public enum statusDiagnosticEnum
        {
            /// <summary>
            /// Device ints are cast to this enum unchecked, so the numbers must match the device.
            /// An unknown value becomes an unnamed member.
            /// </summary>
            DISABLED = 0,
            OK = 1,
            WARNING = 2,
            ALARM = 3,
            CONFIG = 4,
        };

        // Diagnostic (generic) structure
        public struct DiagnosticStruct
        {
            /// <summary>
            /// False when the component was absent or its parse failed; the other fields then carry
            /// no data. A zero subStatus reads as INTERNAL_ERROR, not DISABLED.
            /// </summary>
            public bool enabled;
            public statusDiagnosticEnum status;
            public subStatusDiagnosticEnum subStatus;
            public string descr;
        }

        /// <summary>
        /// Sub Status enum type
        /// </summary>
        public enum subStatusDiagnosticEnum
        {
            /// <summary>
            /// Names repeat statusDiagnosticEnum with other numbers (DISABLED 1 vs 0, OK 5 vs 1),
            /// so converting between the two by value mismatches them.
            /// </summary>
            INTERNAL_ERROR = 0,
            DISABLED = 1,
            UNKNOWN_STATUS = 2,
            NOT_YET_READY = 3,
            NOT_PRESENT = 4,
            OK = 5,
            WARNING = 6,
            ALARM = 7,
            LOW_MEMORY = 8,
            MEMORY_CORRUPT = 9,
            LAST_TIME_SYNC_FAILED = 10,
            NO_SYNC_TIME_SERVER = 11,
        }


        /// <summary>
        /// Structure containing the diagnostic
        /// </summary>
        public struct C_GetDiagnostic
        {
            /// <summary>
            /// DiagnosticEventArgs fills these in field order and stops at the first failure. Later
            /// entries stay default with enabled false.
            /// </summary>
            public statusDiagnosticEnum DiaGlobal;
            public DiagnosticStruct DiagTemperature;
            public DiagnosticStruct DiagHumidity;
            public DiagnosticStruct DiagSecureDigital;
            public DiagnosticStruct DiagCurrMamp;
            public DiagnosticStruct DiagInclinometer;
            public DiagnosticStruct DiagMemoryStatus;
            public DiagnosticStruct DiagProcessStatus;
            public DiagnosticStruct DiagTimeSyncro;
            public DiagnosticStruct DiagCameraOCR;
            public DiagnosticStruct DiagCameraCTX;
            public DiagnosticStruct DiagPlateRead;
        }
    }
}
