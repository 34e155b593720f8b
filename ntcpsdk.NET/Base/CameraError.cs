namespace ntcpsdk.NET.Base
{
    /// <summary>
    /// #define ML_OK                               0
    /// #define ML_ERR                              50000
    /// #define ML_ERR_INVALID_COMMAND_CODE         50001
    /// #define ML_ERR_NETWORK                      50002
    /// #define ML_ERR_INSUFFICIENT_MEMORY          50003
    /// #define ML_ERR_FILL_BUFFER                  50004
    /// #define ML_ERR_MISSING_PARAMETER            50005
    /// #define ML_ERR_FILE_DELETE                  50006
    /// #define ML_ERR_FILE_READ                    50007
    /// #define ML_ERR_FILE_WRITE                   50008
    /// #define ML_ERR_PARTITION_FORMAT             50009
    /// #define ML_ERR_ALREADY_DONE                 50010
    /// #define ML_ERR_DEVICE_BUSY                  50011
    /// #define ML_ERR_WRONG_PARAMETER              50012
    /// #define ML_ERR_SYS_EXECUTE                  50013
    /// #define ML_ERR_GET_IMAGE_FAILED             50014
    /// #define ML_ERR_IMAGE_SIZE                   50015
    /// #define ML_ERR_IMAGE_FORMAT                 50016
    /// #define ML_ERR_JPEG_ENCODE                  50017
    /// #define ML_ERR_NOT_ALLOWED                  50018
    /// #define ML_ERR_TOO_SOON                     50019
    /// #define ML_ERR_INVALID_DATA_RECEIVED        50100
    /// #define ML_ERR_INTERNAL_ERROR               50101
    /// #define ML_ERR_INVALID_STRING_KEY_VALUE     50102
    /// #define ML_ERR_INVALID_LONG_KEY_VALUE       50103
    /// #define ML_ERR_INI_FILE_WRITE               50104
    /// #define ML_ERR_INI_FILE_READ                50105
    /// #define ML_ERR_WRONG_PACKET_SIZE            50106
    /// #define ML_ERR_SIGNATURE_INVALID            50107
    /// #define ML_ERR_SIGNATURE_MISSING_FIELDS     50108
    /// #define ML_ERR_INI_WRONG_DATA               50109
    /// #define ML_ERR_INI_NEED_REBOOT              50110
    /// #define ML_ERR_TRIGGER_MSG_QUEUE_IS_FULL    50200
    /// #define ML_ERR_TRIGGER_MSG_QUEUE_SEND_FAILED 50201 
    /// #define ML_ERR_FTP_STORE                    50202
    /// #define ML_ERR_ENGINE_IS_STOP               50203
    /// #define ML_ERR_ENGINE_IS_NOT_CONFIGURED     50204
    /// #define ML_ERR_TRIGGER_INVALID              50205
    /// #define ML_ERR_WRONG_TRIGGER_MODE           50206
    /// #define ML_ERR_FTP_STORE_DISABLED           50300
    /// #define ML_ERR_IMAGE_OCR_NOT_AVAILABLE      50301
    /// #define ML_ERR_IMAGE_COL_NOT_AVAILABLE      50302
    /// #define ML_ERR_IMAGE_HQ_NOT_AVAILABLE       50303
    /// #define ML_ERR_NO_NEW_IMAGES                51000
    /// #define ML_ERR_NO_NEW_TRANSIT               51100
    /// </summary>
    public enum CameraError
    {
        /// <summary>
        /// Zero is the only success value, and it is also default(CameraError), so an unset field
        /// or a zeroed struct reads as success.
        /// </summary>
        ML_OK = 0,
        /// <summary>
        /// Each value must equal the matching #define in the summary. Casting an int that has no
        /// member here still succeeds but gives an unnamed value, so use Enum.IsDefined before
        /// relying on ToString().
        /// </summary>
        ML_ERR = 50000,
        ML_ERR_INVALID_COMMAND_CODE = 50001,
        ML_ERR_NETWORK = 50002,
        ML_ERR_INSUFFICIENT_MEMORY = 50003,
        ML_ERR_FILL_BUFFER = 50004,
        ML_ERR_MISSING_PARAMETER = 50005,
        ML_ERR_FILE_DELETE = 50006,
        ML_ERR_FILE_READ = 50007,
        ML_ERR_FILE_WRITE = 50008,
        ML_ERR_PARTITION_FORMAT = 50009,
        ML_ERR_ALREADY_DONE = 50010,
        ML_ERR_DEVICE_BUSY = 50011,
        ML_ERR_WRONG_PARAMETER = 50012,
        ML_ERR_SYS_EXECUTE = 50013,
        ML_ERR_GET_IMAGE_FAILED = 50014,
        ML_ERR_IMAGE_SIZE = 50015,
        ML_ERR_IMAGE_FORMAT = 50016,
        ML_ERR_JPEG_ENCODE = 50017,
        ML_ERR_NOT_ALLOWED = 50018,
        ML_ERR_TOO_SOON = 50019,

        /// <summary>
        /// Codes are grouped in blocks of a hundred. 50020 to 50099 have no member, so a received
        /// code in that gap maps to no name.
        /// </summary>
        ML_ERR_INVALID_DATA_RECEIVED = 50100,
        ML_ERR_INTERNAL_ERROR = 50101,
        ML_ERR_INVALID_STRING_KEY_VALUE = 50102,
        ML_ERR_INVALID_LONG_KEY_VALUE = 50103,
        ML_ERR_INI_FILE_WRITE = 50104,
        ML_ERR_INI_FILE_READ = 50105,
        ML_ERR_WRONG_PACKET_SIZE = 50106,
        ML_ERR_SIGNATURE_INVALID = 50107,
        ML_ERR_SIGNATURE_MISSING_FIELDS = 50108,
        ML_ERR_INI_WRONG_DATA = 50109,
        ML_ERR_INI_NEED_REBOOT = 50110,

        /// <summary>
        /// The trigger, engine and FTP store codes start a new block at 50200.
        /// </summary>
        ML_ERR_TRIGGER_MSG_QUEUE_IS_FULL = 50200,
        ML_ERR_TRIGGER_MSG_QUEUE_SEND_FAILED = 50201,
        ML_ERR_FTP_STORE = 50202,
        ML_ERR_ENGINE_IS_STOP = 50203,
        ML_ERR_ENGINE_IS_NOT_CONFIGURED = 50204,
        ML_ERR_TRIGGER_INVALID = 50205,
        ML_ERR_WRONG_TRIGGER_MODE = 50206,

        /// <summary>
        /// The disabled and not-available codes form their own block from 50300.
        /// </summary>
        ML_ERR_FTP_STORE_DISABLED       =50300,
        ML_ERR_IMAGE_OCR_NOT_AVAILABLE  =50301,
        ML_ERR_IMAGE_COL_NOT_AVAILABLE  =50302,
        ML_ERR_IMAGE_HQ_NOT_AVAILABLE   =50303,

        /// <summary>
        /// 51000 and 51100 lie outside the 500xx blocks, so a range test such as code &lt; 51000
        /// would miss them.
        /// </summary>
        ML_ERR_NO_NEW_IMAGES = 51000,

        ML_ERR_NO_NEW_TRANSIT = 51100,
    }
}
