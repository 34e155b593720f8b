/*
 * Defines the integer identifiers of the protocol: base offsets as public constants, command codes
 * in VrcCommandCode, and data item codes in VrcDataCode. Many enum members are written as a base
 * constant plus an offset, so changing a base moves every member built on it. Other members are
 * plain literals and do not move. Both enums are int-backed, so a member needs an explicit cast to
 * int wherever an int code is expected, such as the code parameter of the BufferInterface methods.
 */
using System;

namespace ntcpsdk.NET
{
    /// <summary>
    /// Holds only constants and nested enums and is never needed as an instance. Members are
    /// reached as Codes.SC_CMD_BASE or Codes.VrcDataCode.SC_DATA_CODE_IP.
    /// </summary>
    public class Codes
    {
        // Plate readers commands base code
        public const int SC_CMD_BASE                    = 25000;
        /// <summary>
        /// This base is 1000 above SC_CMD_BASE. Command offsets from SC_CMD_BASE reach 230 at most
        /// (25230), so they stay below 26000.
        /// </summary>
        public const int SC_CMD_BASE_SERVICE            = 26000;
        /// <summary>
        /// Vega commands use offsets 0 to 25 from 35000. The Vega service base at 36000 keeps them
        /// apart.
        /// </summary>
        public const int SC_CMD_BASE_VEGA               = 35000;
        public const int SC_CMD_BASE_VEGA_SERVICE       = 36000;
        /// <summary>
        /// The traffic-light range starts at 40000 and currently holds offsets 0 and 1.
        /// </summary>
        public const int SC_CMD_BASE_TRAFFIC_LIGHT      = 40000;

        // Plate readers generic data code
        public const int SC_DATA_CODE_IMAGES            = 2000;
        /// <summary>
        /// Generic data offsets reach 112 (10112) and global offsets reach 521 (12521), so both
        /// stay below the Vega data base of 13200.
        /// </summary>
        public const int SC_DATA_CODE_GENERIC           = 10000;
        public const int SC_DATA_CODE_GLOBAL            = 12000;
        /// <summary>
        /// Vega data offsets reach 45 (13245), which is below the TCP message tags starting at
        /// 14000.
        /// </summary>
        public const int SC_DATA_CODE_VEGA              = 13200;
        /// <summary>
        /// The diagnostic members of VrcDataCode are written as literals 15300 to 15315 and do not
        /// use this constant, so changing it does not move them.
        /// </summary>
        public const int SC_DATA_CODE_DIAGNOSTIC        = 15300;
        /// <summary>
        /// This base is used only by SC_DATA_CODE_VAR_DAILY_HOUR, which gives 200600.
        /// </summary>
        public const int SC_VAR_BASE_DATA_CODE          = 200000;

        // FFS generic data code range
        public const int FFSG_CUSTOM_BASE_DATA_CODE     = 0x200000;
        /// <summary>
        /// 0x300000 is 3145728 and the FFSG base 0x200000 is 2097152. Both hex bases lie far above
        /// every decimal range here, so their members cannot clash with them.
        /// </summary>
        public const int REVOXID_BASE_DATA_CODE     = 0x300000;

        /// <summary>
        /// The values are computed at compile time from the constants above. Listing order is free,
        /// and each name maps to its computed int.
        /// </summary>
        public enum VrcCommandCode
        {
            /// <summary>
            /// This is 25000 + 4 = 25004.
            /// </summary>
            SC_CMD_GET_PARAMETERS           = (SC_CMD_BASE + 4),
            /// <summary>
            /// The on and off commands are 25051 and 25052. SC_CMD_SET_OUTPUT (25151) is a separate
            /// code further on.
            /// </summary>
            SC_CMD_OUTPUT_ON                = (SC_CMD_BASE + 51),
            SC_CMD_OUTPUT_OFF               = (SC_CMD_BASE + 52),
            /// <summary>
            /// The start and stop codes are not adjacent: start is 25120 and stop is 25131.
            /// </summary>
            SC_CMD_LIVE_VIDEO_START         = (SC_CMD_BASE + 120),
            SC_CMD_LIVE_VIDEO_STOP          = (SC_CMD_BASE + 131),
            SC_CMD_READ_IO                  = (SC_CMD_BASE + 134),				//25134
            SC_CMD_GET_STREAM               = (SC_CMD_BASE + 145),				//25145 legge il flusso di immagini del DFSEye300
            SC_CMD_NO_OP                    = (SC_CMD_BASE + 150),				//25150
            SC_CMD_SET_OUTPUT               = (SC_CMD_BASE + 151),				//25151
            SC_CMD_GET_JPEG_IMAGE           = (SC_CMD_BASE + 166),				//25166
            SC_CMD_GET_GPS_STATUS           = (SC_CMD_BASE + 190),				//25190
            SC_CMD_READ_CONFIG              = (SC_CMD_BASE + 215),				//25215
            SC_CMD_WRITE_CONFIG             = (SC_CMD_BASE + 216),				//25216
            SC_CMD_TRANSITS_START           = (SC_CMD_BASE + 219),				//25219
            SC_CMD_TRANSITS_STOP            = (SC_CMD_BASE + 220),				//25220
            SC_CMD_TRANSITS_DATA            = (SC_CMD_BASE + 221),				//25221
            SC_CMD_WRITE_CAM_SIGNATURE      = (SC_CMD_BASE + 224),				//25224
            SC_CMD_READ_CAM_SIGNATURE       = (SC_CMD_BASE + 225),				//25225
            SC_CMD_DIAGNOSTIC_START         = (SC_CMD_BASE + 228),				//25228
            SC_CMD_DIAGNOSTIC_STOP          = (SC_CMD_BASE + 229),				//25229
            SC_CMD_DIAGNOSTIC_DATA          = (SC_CMD_BASE + 230),				//25230
            /// <summary>
            /// Offset 0 makes this command equal to the service base itself, 26000.
            /// </summary>
            SC_CMD_REBOOT                   = (SC_CMD_BASE_SERVICE + 0),
            SC_CMD_FILE_READ 				= (SC_CMD_BASE_SERVICE + 1),		//26001
            SC_CMD_FILE_WRITE 				= (SC_CMD_BASE_SERVICE + 2),		//26002
            SC_CMD_FILE_DELETE 				= (SC_CMD_BASE_SERVICE + 3),		//26003
            SC_CMD_WRITE_TSK 				= (SC_CMD_BASE_SERVICE + 4),		//26004
            SC_CMD_READ_TSK 				= (SC_CMD_BASE_SERVICE + 5),		//26005
            SC_CMD_GET_STATE 				= (SC_CMD_BASE_SERVICE + 6),		//26006
            SC_CMD_WRITE_DATE_TIME 			= (SC_CMD_BASE_SERVICE + 10),		//26010
            SC_CMD_READ_DATE_TIME 			= (SC_CMD_BASE_SERVICE + 11),		//26011
            SC_CMD_WRITE_INSTALL_PACK       = (SC_CMD_BASE_SERVICE + 28),		//26028
            SC_CMD_DISCOVER 				= (SC_CMD_BASE_SERVICE + 32),		//26032
            SC_CMD_NETWORK_SET 				= (SC_CMD_BASE_SERVICE + 35),		//26035
            SC_CMD_REBOOT_BC				= (SC_CMD_BASE_SERVICE + 36),		//26036
            SC_CMD_GET_DIAGNOSTIC			= (SC_CMD_BASE_SERVICE + 38),        //26038 lettura diagnostica
            SC_CMD_GET_DAILY_STATISTICS     = (SC_CMD_BASE_SERVICE + 39),        //26039
            SC_CMD_READ_INSTALL_PACK        = (SC_CMD_BASE_SERVICE + 40),        //26040
            /* Queste sono tutte relative ai comandi specifici dei VEGA */
            VEGA_CMD_RELOAD_LIST_A 			= (SC_CMD_BASE_VEGA + 0),			//35000
            /// <summary>
            /// The list A and list B commands alternate: reload is 35000 and 35001, and get is
            /// 35002 and 35003.
            /// </summary>
            VEGA_CMD_RELOAD_LIST_B 			= (SC_CMD_BASE_VEGA + 1),			//35001
            VEGA_CMD_GET_LIST_A				= (SC_CMD_BASE_VEGA + 2),			//35002
            VEGA_CMD_GET_LIST_B				= (SC_CMD_BASE_VEGA + 3),			//35003
            VEGA_CMD_ENABLE_ENGINE 			= (SC_CMD_BASE_VEGA + 4),			//35004
            VEGA_CMD_DISABLE_ENGINE 		= (SC_CMD_BASE_VEGA + 5),			//35005
            VEGA_CMD_GET_ERR_COUNTERS 		= (SC_CMD_BASE_VEGA + 6),			//35006
            VEGA_CMD_RESET_ERR_COUNTERS		= (SC_CMD_BASE_VEGA + 7),			//35007
            VEGA_CMD_NET_TRIGGER_START 		= (SC_CMD_BASE_VEGA + 8),			//35008
            VEGA_CMD_NET_TRIGGER_STOP  		= (SC_CMD_BASE_VEGA + 9),			//35009
            VEGA_CMD_GET_DEVICE_INFO 		= (SC_CMD_BASE_VEGA + 10),			//35010
            /// <summary>
            /// Offsets 11 to 15 are unused here, so the RCB commands resume at 35016.
            /// </summary>
            VEGA_CMD_RCB_FORMAT 			= (SC_CMD_BASE_VEGA + 16),			//35016
            VEGA_CMD_RCB_GET_INFO 			= (SC_CMD_BASE_VEGA + 17),			//35017
            VEGA_CMD_RESET_TI_DATA 			= (SC_CMD_BASE_VEGA + 22),			//35022
            VEGA_CMD_SET_STROBO_CONFIG 		= (SC_CMD_BASE_VEGA + 24),			//35024
            VEGA_CMD_GET_STROBO_CONFIG 		= (SC_CMD_BASE_VEGA + 25),			//35025
            /// <summary>
            /// This is the only command built on the Vega service base, with offset 0, so it equals
            /// 36000.
            /// </summary>
            VEGA_CTX_CMD_GET_DATA_TIME_IMG	= (SC_CMD_BASE_VEGA_SERVICE + 0),	//36000
            /* Semaforo ROSSO */
            TRAFFIC_LIGHT_SET_FORCE_ALWAYS_RED  = (SC_CMD_BASE_TRAFFIC_LIGHT + 0), //40000
            /// <summary>
            /// This is 40000 + 1.
            /// </summary>
            TRAFFIC_LIGHT_GET_INFO              = (SC_CMD_BASE_TRAFFIC_LIGHT + 1), //40001
        }

        /// <summary>
        /// Declaration order is not numeric order. For example, SC_DATA_CODE_BOOT_VERSION (12167)
        /// is listed before SC_DATA_CODE_DEVICE_TYPE (12152). Code that relies on the numbers must
        /// therefore not rely on the listing.
        /// </summary>
        public enum VrcDataCode
        {
            /// <summary>
            /// The image codes are 2000 + 0 = 2000 and 2001 for the image time.
            /// </summary>
            SC_DATA_CODE_IMAGE                   = (SC_DATA_CODE_IMAGES + 0),
            SC_DATA_CODE_IMAGE_TIME              = (SC_DATA_CODE_IMAGES + 1),
            /// <summary>
            /// This is 10000 + 4 = 10004. Generic data codes run from here up to 10112.
            /// </summary>
            SC_DATA_CODE_DEVICE_INFO             = (SC_DATA_CODE_GENERIC + 4),
            SC_DATA_CODE_IMAGE_FORMAT            = (SC_DATA_CODE_GENERIC + 13),
            /// <summary>
            /// The image format is 10013 and the JPEG quality is 10015.
            /// </summary>
            SC_DATA_CODE_JPEG_QUALITY            = (SC_DATA_CODE_GENERIC + 15),
            SC_DATA_CODE_LIGHT_STATUS            = (SC_DATA_CODE_GENERIC + 17),
            /// <summary>
            /// The time zone is 10037 and the DST value is 10041.
            /// </summary>
            SC_DATA_CODE_TIME_ZONE               = (SC_DATA_CODE_GENERIC + 37),
            SC_DATA_CODE_TIME_DST_VALUE          = (SC_DATA_CODE_GENERIC + 41),
            /// <summary>
            /// The point code is 10069, the strobe status 10080 and the completion status 10082.
            /// </summary>
            SC_DATA_CODE_POINT                   = (SC_DATA_CODE_GENERIC + 69),
            SC_DATA_CODE_STROBO_STATUS           = (SC_DATA_CODE_GENERIC + 80),
            SC_DATA_CODE_COMPLETION_STATUS       = (SC_DATA_CODE_GENERIC + 82),
            /// <summary>
            /// The install pack is 10087 and the reboot flag is 10092.
            /// </summary>
            SC_DATA_CODE_INSTALLPACK             = (SC_DATA_CODE_GENERIC + 87),
            SC_DATA_CODE_NEED_REBOOT             = (SC_DATA_CODE_GENERIC + 92),
            /// <summary>
            /// The high and low firmware version codes are adjacent: 10111 and 10112.
            /// </summary>
            SC_DATA_CODE_FIRMWARE_VERSION_HIGH   = (SC_DATA_CODE_GENERIC + 111),
            SC_DATA_CODE_FIRMWARE_VERSION_LOW    = (SC_DATA_CODE_GENERIC + 112),
            /// <summary>
            /// The serial number takes the global base itself, 12000, and the MAC address is 12001.
            /// </summary>
            SC_DATA_CODE_SERIAL_NUMBER           = (SC_DATA_CODE_GLOBAL + 0),
            SC_DATA_CODE_MAC_ADDRESS             = (SC_DATA_CODE_GLOBAL + 1),
            SC_DATA_CODE_IP                      = (SC_DATA_CODE_GLOBAL + 2),		//12002
            SC_DATA_CODE_NETMASK                 = (SC_DATA_CODE_GLOBAL + 3),		//12003
            SC_DATA_CODE_GATEWAY                 = (SC_DATA_CODE_GLOBAL + 4),		//12004
            SC_DATA_CODE_DNS                     = (SC_DATA_CODE_GLOBAL + 5),		//12005
            SC_DATA_CODE_WINS                    = (SC_DATA_CODE_GLOBAL + 6),		//12006
            SC_DATA_CODE_DHCP                    = (SC_DATA_CODE_GLOBAL + 7),		//12007
            SC_DATA_CODE_NETBIOSNAME             = (SC_DATA_CODE_GLOBAL + 8),		//12008
            SC_DATA_CODE_DESCRIPTION             = (SC_DATA_CODE_GLOBAL + 10),		//12010
            SC_DATA_CODE_BOARD_CODE              = (SC_DATA_CODE_GLOBAL + 13),		//12013
            SC_DATA_CODE_BOARD_REVISION          = (SC_DATA_CODE_GLOBAL + 14),		//12014
            SC_DATA_CODE_FFS_TOTAL_SIZE          = (SC_DATA_CODE_GLOBAL + 15), 	//12015
            SC_DATA_CODE_FFS_USED_SIZE           = (SC_DATA_CODE_GLOBAL + 16), 	//12016
            SC_DATA_CODE_FFS_FREE_SIZE           = (SC_DATA_CODE_GLOBAL + 17), 	//12017
            SC_DATA_CODE_FFS_DEAD_SIZE           = (SC_DATA_CODE_GLOBAL + 18), 	//12018
            SC_DATA_CODE_TEMPERATURE             = (SC_DATA_CODE_GLOBAL + 19), 	//12019
            SC_DATA_CODE_FPGA_VERSION            = (SC_DATA_CODE_GLOBAL + 20), 	//12020
            SC_DATA_CODE_CPU_TIME                = (SC_DATA_CODE_GLOBAL + 21), 	//12021
            SC_DATA_CODE_MEMORY_TOTAL_SIZE       = (SC_DATA_CODE_GLOBAL + 22),  //12022
            SC_DATA_CODE_MEMORY_USED_SIZE        = (SC_DATA_CODE_GLOBAL + 23), 	//12023
            SC_DATA_CODE_MEMORY_FREE_SIZE        = (SC_DATA_CODE_GLOBAL + 24), 	//12024
            SC_DATA_CODE_TIME                    = (SC_DATA_CODE_GLOBAL + 26), 	//12026
            SC_DATA_CODE_DEVICE_STATUS           = (SC_DATA_CODE_GLOBAL + 33), 	//12033
            SC_DATA_CODE_TSK                     = (SC_DATA_CODE_GLOBAL + 34), 	//12034
            SC_DATA_CODE_FILE_NAME               = (SC_DATA_CODE_GLOBAL + 38), 	//12038
            SC_DATA_CODE_FILE_DATA               = (SC_DATA_CODE_GLOBAL + 39), 	//12039
            SC_DATA_CODE_NUM_HW_CHANNEL          = (SC_DATA_CODE_GLOBAL + 40), 	//12040
            SC_DATA_CODE_DIGITAL_INPUT_NUMBER    = (SC_DATA_CODE_GLOBAL + 41), 	//12041
            SC_DATA_CODE_DIGITAL_OUTPUT_NUMBER   = (SC_DATA_CODE_GLOBAL + 42), 	//12042
            SC_DATA_CODE_DIGITAL_INPUT_STATUS    = (SC_DATA_CODE_GLOBAL + 43), 	//12043
            SC_DATA_CODE_DIGITAL_OUTPUT_STATUS   = (SC_DATA_CODE_GLOBAL + 44), 	//12044
            SC_DATA_CODE_DIGITAL_OUTPUT_SEL_NUMBER = (SC_DATA_CODE_GLOBAL + 62), 	//12062
            SC_DATA_CODE_DIGITAL_OUTPUT_SEL_STATUS = (SC_DATA_CODE_GLOBAL + 63), 	//12063
            SC_DATA_CODE_DIGITAL_OUTPUT_SEL_TIME   = (SC_DATA_CODE_GLOBAL + 64), 	//12064
            SC_DATA_CODE_SUB_OPTIONS             = (SC_DATA_CODE_GLOBAL + 67),  //12067
            SC_DATA_CODE_FAULT_TYPE              = (SC_DATA_CODE_GLOBAL + 139), //12139
            SC_DATA_CODE_BOOT_VERSION            = (SC_DATA_CODE_GLOBAL + 167), //12167
            SC_DATA_CODE_DEVICE_TYPE             = (SC_DATA_CODE_GLOBAL + 152), //12152
            SC_DATA_CODE_INTERFACE               = (SC_DATA_CODE_GLOBAL + 258), //12258
            /// <summary>
            /// This is 12000 + 274 = 12274.
            /// </summary>
            SC_DATA_CODE_TIME_PREV               = (SC_DATA_CODE_GLOBAL + 274),
            SC_DATA_CODE_DIGITAL_OUTPUT_SEL_DELAY = (SC_DATA_CODE_GLOBAL + 329), 	//12329


            /* GPS DATA CODE */
            SC_DATA_CODE_GPS_VALID               = (SC_DATA_CODE_GLOBAL + 306), //12306
            /// <summary>
            /// The GPS codes fall into two runs: 12306 to 12315, then 12395 to 12405 after a gap.
            /// </summary>
            SC_DATA_CODE_GPS_LATITUDE_UDEG       = (SC_DATA_CODE_GLOBAL + 307), //12307
            SC_DATA_CODE_GPS_LONGITUDE_UDEG      = (SC_DATA_CODE_GLOBAL + 308), //12308
            SC_DATA_CODE_GPS_HEIGHT_CM           = (SC_DATA_CODE_GLOBAL + 309), //12309
            SC_DATA_CODE_GPS_HEADING_DDEG        = (SC_DATA_CODE_GLOBAL + 310), //12310
            SC_DATA_CODE_GPS_SPEED_CMS           = (SC_DATA_CODE_GLOBAL + 311), //12311
            SC_DATA_CODE_GPS_SATELLITE_TRACKED   = (SC_DATA_CODE_GLOBAL + 312), //12312
            SC_DATA_CODE_GPS_SATELLITE_VISIBLE   = (SC_DATA_CODE_GLOBAL + 313), //12313
            SC_DATA_CODE_GPS_SATELLITE_INSUFFICIENT = (SC_DATA_CODE_GLOBAL + 314), //12314
            SC_DATA_CODE_GPS_IDTAG               = (SC_DATA_CODE_GLOBAL + 315),	//12315
            SC_DATA_CODE_GPS_ANTENNA_SENSE       = (SC_DATA_CODE_GLOBAL + 395),	//12395
            SC_DATA_CODE_GPS_CODE_LOCATION       = (SC_DATA_CODE_GLOBAL + 396),	//12396
            SC_DATA_CODE_GPS_COLD_START          = (SC_DATA_CODE_GLOBAL + 397),	//12397
            SC_DATA_CODE_GPS_FIX_TYPE            = (SC_DATA_CODE_GLOBAL + 398),	//12398
            SC_DATA_CODE_GPS_SVID                = (SC_DATA_CODE_GLOBAL + 399),	//12399
            SC_DATA_CODE_GPS_STRENGTH            = (SC_DATA_CODE_GLOBAL + 400),	//12400
            SC_DATA_CODE_GPS_IODE                = (SC_DATA_CODE_GLOBAL + 401),	//12401
            SC_DATA_CODE_GPS_MODE                = (SC_DATA_CODE_GLOBAL + 402),	//12402
            SC_DATA_CODE_GPS_STATUS              = (SC_DATA_CODE_GLOBAL + 403),	//12403
            SC_DATA_CODE_GPS_MODE_CODE           = (SC_DATA_CODE_GLOBAL + 404),	//12404
            SC_DATA_CODE_SATELLITE_DATA          = (SC_DATA_CODE_GLOBAL + 405),	//12405
            /// <summary>
            /// The camera signature and fault codes sit near the top of the global range, at 12518
            /// to 12522.
            /// </summary>
            SC_DATA_CODE_CAMERA_SIGNATURE        = (SC_DATA_CODE_GLOBAL + 518),	//12518
            SC_DATA_CODE_FAULT_MASK              = (SC_DATA_CODE_GLOBAL + 520),	//12520
            SC_DATA_CODE_FAULT_STR               = (SC_DATA_CODE_GLOBAL + 521),	//12521
            SC_DATA_CODE_FAULT_START_TIME        = (SC_DATA_CODE_GLOBAL + 522),	//12522, informazioni sulla data e l'ora in cui e' avvenuto l'ultimo evento di guasto della SC_DATA_CODE_FAULT_STR
            /* Linux OS */
            SC_DATA_CODE_LINUX_KERNEL_0            = (15200),	//15200
            /// <summary>
            /// Like the kernel code above it, this is a literal (15202) and uses no base constant.
            /// It lies between the Vega data range and the diagnostic codes.
            /// </summary>
            SC_DATA_CODE_LINUX_FILESYSTEM_0            = (15202),	//15202
            /* Vega */
            SC_DATA_CODE_VEGA_ERR_FTP_IMAGE 			= (SC_DATA_CODE_VEGA + 0),	//13200
            /// <summary>
            /// These are consecutive Vega offsets from 13201 to 13210.
            /// </summary>
            SC_DATA_CODE_VEGA_ERR_FTP_DB 				= (SC_DATA_CODE_VEGA + 1), 	//13201
            SC_DATA_CODE_VEGA_ERR_PNS_ALARM 			= (SC_DATA_CODE_VEGA + 2), 	//13202
            SC_DATA_CODE_VEGA_ERR_FTP_LOG 				= (SC_DATA_CODE_VEGA + 3), 	//13203
            SC_DATA_CODE_VEGA_ERR_IMAGE_ACQUISITION 	= (SC_DATA_CODE_VEGA + 4), 	//13204
            SC_DATA_CODE_VEGA_ERR_SNTP_SYNC 			= (SC_DATA_CODE_VEGA + 5), 	//13205
            SC_DATA_CODE_VEGA_NET_TRIG_ID_STRING			= (SC_DATA_CODE_VEGA + 6), 	//13206
            SC_DATA_CODE_VEGA_NET_TRIG_GATE_TIME			= (SC_DATA_CODE_VEGA + 7), 	//13207
            SC_DATA_CODE_VEGA_NUM_PLATE_IN_LIST 		= (SC_DATA_CODE_VEGA + 8), 	//13208, Totale targhe in Lista A e lista B
            SC_DATA_CODE_VEGA_PLATE_LIST_STRING 		= (SC_DATA_CODE_VEGA + 9), 	//13209, Array di num. list in cui la targa e' presente (utilizzare QaPLATES_MAX_LIST per definire lungezza massima utilizzata)
            SC_DATA_CODE_VEGA_DAYLIGHT_AUTO 			= (SC_DATA_CODE_VEGA + 10), 	//13210
            /// <summary>
            /// Offset 11 (13211) is unused, so this code jumps to offset 12.
            /// </summary>
            SC_DATA_CODE_VEGA_ERR_TCP_MSG               = (SC_DATA_CODE_VEGA + 12), 	//13212
            SC_DATA_CODE_VEGA_RCB_TOTAL_SIZE_KB 		= (SC_DATA_CODE_VEGA + 13), 	//13213, in kbytes
            SC_DATA_CODE_VEGA_RCB_USED_SIZE_KB 			= (SC_DATA_CODE_VEGA + 14), 	//13214, in kbytes
            SC_DATA_CODE_VEGA_RCB_NUM_STORED_EVENTS 	        = (SC_DATA_CODE_VEGA + 15), 	//13215, numero di eventi in memoria
            /// <summary>
            /// After the RCB codes at offsets 13 to 15, the numbering resumes at offset 38 (13238).
            /// </summary>
            SC_DATA_CODE_VEGA_NUM_READ 				= (SC_DATA_CODE_VEGA + 38), 	//13238
            SC_DATA_CODE_VEGA_NUM_NOTREAD 			= (SC_DATA_CODE_VEGA + 39), 	//13239
            SC_DATA_CODE_VEGA_NUM_NOPLATE 			= (SC_DATA_CODE_VEGA + 40), 	//13240
            SC_DATA_CODE_VEGA_NUM_ACQ_POINT_0 		        = (SC_DATA_CODE_VEGA + 41), 	//13241, punti di acquisizione studio del traffico. Questo punto, 
            SC_DATA_CODE_VEGA_NUM_ACQ_POINT_1 		        = (SC_DATA_CODE_VEGA + 42), 	//13242, cosi come le code realtive come le code relative, 
            SC_DATA_CODE_VEGA_NUM_ACQ_POINT_2 		        = (SC_DATA_CODE_VEGA + 43), 	//13243, se non utilizzate, dovranno essere settate  il valore
            SC_DATA_CODE_VEGA_NUM_ACQ_POINT_3 		        = (SC_DATA_CODE_VEGA + 44), 	//13244, 0xFFFFFFFF
            /// <summary>
            /// This is 13200 + 45 = 13245, the highest Vega data code.
            /// </summary>
            SC_DATA_CODE_TIMEOUT                                = (SC_DATA_CODE_VEGA + 45), 	//13245 QaCDFK_DATA_CODE_TIMEOUT

            /* Vega - TCP messages code */
            TCP_MSG_TAG_DATE_CODE				= 14000,
            /// <summary>
            /// All TCP message tags are plain literals from 14000 upward and use no base constant,
            /// so moving a base does not shift them.
            /// </summary>
            TCP_MSG_TAG_TIME_CODE				= 14001,
            TCP_MSG_TAG_NETBIOSNAME_CODE		= 14002,
            TCP_MSG_TAG_PLATE_CODE				= 14003,		// targa stringa encodata secondo lo standard alpr
            TCP_MSG_TAG_PLATE_STRING_CODE		= 14004,		// targa stringa encodata secondo lo standard alpr -> (deprecata da usare la 14003)
            TCP_MSG_TAG_PLATE_COUNTRY_CODE		= 14005,
            TCP_MSG_TAG_NUM_READ_CODE			= 14006,
            TCP_MSG_TAG_IMAGENAME_CODE			= 14007,
            TCP_MSG_TAG_IMAGEPATH_CODE			= 14008,
            TCP_MSG_TAG_TRANSIT_ID_CODE			= 14009,
            TCP_MSG_TAG_PLATE_MIN_X_CODE		= 14010,
            TCP_MSG_TAG_PLATE_MIN_Y_CODE		= 14011,
            TCP_MSG_TAG_PLATE_MAX_X_CODE		= 14012,
            TCP_MSG_TAG_PLATE_MAX_Y_CODE		= 14013,
            /// <summary>
            /// The speed, class and class string tags are 14014, 14015 and 14016.
            /// </summary>
            TCP_MSG_TAG_SPEED_CODE				= 14014,
            TCP_MSG_TAG_CLASS_CODE				= 14015,
            TCP_MSG_TAG_CLASS_STRING_CODE		= 14016,
            TCP_MSG_TAG_BOARD_SN_CODE			= 14017,
            TCP_MSG_TAG_DIRECTION_CODE			= 14018,
            TCP_MSG_TAG_NET_TRIG_ID_CODE		= 14019,
            TCP_MSG_TAG_IMAGE_BW_CODE			= 14020,
            TCP_MSG_TAG_IMAGE_COL_CODE			= 14021,
            TCP_MSG_TAG_OCRSCORE_CODE			= 14022,
            /// <summary>
            /// The two plate description tags are adjacent, 14023 and 14024, followed by the
            /// acquisition mode at 14025.
            /// </summary>
            TCP_MSG_TAG_PLATE_DESC_A_CODE		= 14023,
            TCP_MSG_TAG_PLATE_DESC_B_CODE		= 14024,
            TCP_MSG_TAG_ACQUISITION_MODE_CODE	= 14025,
            TCP_MSG_TAG_PLATE_STD_CODE			= 14026,
            TCP_MSG_TAG_PLATE_TRL_CODE			= 14027,
            TCP_MSG_TAG_PLATE_ADR_CODE			= 14028,
            /// <summary>
            /// The shutter, gain and strobe tags are consecutive: 14029, 14030 and 14031.
            /// </summary>
            TCP_MSG_TAG_SHUTTER_CODE            = 14029,
            TCP_MSG_TAG_GAIN_CODE               = 14030,
            TCP_MSG_TAG_STROBO_CODE             = 14031,
            TCP_MSG_TAG_VEHICLE_TYPE_CODE       = 14032,
            TCP_MSG_TAG_PLATE_PLUS_ADR_CODE     = 14033,
            TCP_MSG_TAG_DIAGNOSTIC_MASK			= 14034,// QaCDFK_TCP_MSG_TAG_DIAGNOSTIC_MASK
            TCP_MSG_TAG_DIAGNOSTIC_START_DATE   = 14035,// QaCDFK_TCP_MSG_TAG_DIAGNOSTIC_START_DATE
            TCP_MSG_TAG_DIAGNOSTIC_START_TIME   = 14036,// QaCDFK_TCP_MSG_TAG_DIAGNOSTIC_START_TIME
            TCP_MSG_TAG_DIAGNOSTIC_STATUS	    = 14037,// QaCDFK_TCP_MSG_TAG_DIAGNOSTIC_STATUS
            TCP_MSG_TAG_DIAGNOSTIC_STRING	    = 14038,// QaCDFK_TCP_MSG_TAG_DIAGNOSTIC_STRING
            TCP_MSG_TAG_SITE_ADDRESS			= 14039,// QaCDFK_TCP_MSG_TAG_SITE_ADDRESS
            TCP_MSG_TAG_PLATE_NOT_READ_CODE		= 14040,// l'evento trasferito contiene una non lettura con ocr_score non nullo (lo score è quello raggiunto dall'engine di lettura)
            TCP_MSG_TAG_LANE_ID_CODE			= 14041,// QaCDFK_TCP_MSG_TAG_LANE_ID_CODE
            /* Vega - TCP messages code (parte 3) */
            TCP_MSG_TAG_TRIGGER_TIME_CODE       = 14042,	// QaCDFK_TCP_MSG_TAG_TRIGGER_TIME_CODE
            /// <summary>
            /// The three light-phase time tags follow the trigger time in order: green 14043,
            /// yellow 14044 and red 14045.
            /// </summary>
            TCP_MSG_TAG_GREEN_TIME_CODE         = 14043,	// QaCDFK_TCP_MSG_TAG_GREEN_TIME_CODE
            TCP_MSG_TAG_YELLOW_TIME_CODE        = 14044,	// QaCDFK_TCP_MSG_TAG_YELLOW_TIME_CODE
            TCP_MSG_TAG_RED_TIME_CODE           = 14045,	// QaCDFK_TCP_MSG_TAG_RED_TIME_CODE
            TCP_MSG_TAG_VIOLATION_TYPE_CODE     = 14046,	// QaCDFK_TCP_MSG_TAG_VIOLATION_TYPE_CODE
            TCP_MSG_TAG_EVENT_TYPE_CODE         = 14047,	// QaCDFK_TCP_MSG_TAG_EVENT_TYPE_CODE
            /// <summary>
            /// The latitude and longitude tags are adjacent, 14048 and 14049.
            /// </summary>
            TCP_MSG_TAG_LATITUDE_CODE           = 14048,	// QaCDFK_TCP_MSG_TAG_LATITUDE_CODE
            TCP_MSG_TAG_LONGITUDE_CODE          = 14049,	// QaCDFK_TCP_MSG_TAG_LONGITUDE_CODE
            TCP_MSG_TAG_TR_TIME_CODE            = 14050,	// QaCDFK_TCP_MSG_TAG_TR_TIME_CODE
            TCP_MSG_TAG_TR_DATE_CODE            = 14051,	// QaCDFK_TCP_MSG_TAG_TR_DATE_CODE
            TCP_MSG_TAG_TEMPERATURE_CODE        = 14052,	// QaCDFK_TCP_MSG_TAG_TEMPERATURE_CODE
            TCP_MSG_TAG_IMAGE_ID_CODE           = 14053,	// QaCDFK_TCP_MSG_TAG_IMAGE_ID_CODE
            TCP_MSG_TAG_IP_ADDRESS_CODE         = 14054,	// QaCDFK_TCP_MSG_TAG_IP_ADDRESS_CODE
            TCP_MSG_TAG_VEHICLE_TYPE_NUM_CODE   = 14055,	// QaCDFK_TCP_MSG_TAG_VEHICLE_TYPE_NUM_CODE 
            TCP_MSG_TAG_GRAB_WORK_MODE          = 14056,	// QaCDFK_TCP_MSG_TAG_GRAB_WORK_MODE 
            TCP_MSG_TAG_CAMERA_TILT_ANGLE       = 14057,	// QaCDFK_TCP_MSG_TAG_CAMERA_TILT_ANGLE 
            TCP_MSG_TAG_CAMERA_ROLL_ANGLE       = 14058,	// QaCDFK_TCP_MSG_TAG_CAMERA_ROLL_ANGLE

            // [Vega-3ATRC] Check id code
            TCP_MSG_TAG_CHECK_ID_INDEX              = 14059,// QaCDFK_TCP_MSG_TAG_CHECK_ID_INDEX
            /// <summary>
            /// The check id tags continue the TCP tag run at 14059, 14060 and 14061.
            /// </summary>
            TCP_MSG_TAG_CHECK_ID_DELAY_LAST_CHANGE  = 14060,// QaCDFK_TCP_MSG_TAG_CHECK_ID_DELAY_LAST_CHANGE
            TCP_MSG_TAG_CHECK_ID_EVENT              = 14061,// QaCDFK_TCP_MSG_TAG_CHECK_ID_EVENT
            TCP_MSG_TAG_ID0_STATUS                  = 14062,// QaCDFK_TCP_MSG_TAG_IDx_STATUS
            TCP_MSG_TAG_ID1_STATUS                  = 14062,// QaCDFK_TCP_MSG_TAG_IDx_STATUS
            TCP_MSG_TAG_ID2_STATUS                  = 14062,// QaCDFK_TCP_MSG_TAG_IDx_STATUS
            TCP_MSG_TAG_ID3_STATUS                  = 14062,// QaCDFK_TCP_MSG_TAG_IDx_STATUS      
            /* Vega - Diagnostic */
            SC_DATA_CODE_DIAGNOSTIC_GLOBAL          = 15300,// QaCDFK_DATA_CODE_DIAGNOSTIC_GLOBAL
            /// <summary>
            /// The diagnostic literals run from 15300 to 15315 with no gaps.
            /// </summary>
            SC_DATA_CODE_DIAGNOSTIC_TEMPERATURE     = 15301,// QaCDFK_DATA_CODE_DIAGNOSTIC_TEMPERATURE
            SC_DATA_CODE_DIAGNOSTIC_HUMIDITY        = 15302,// QaCDFK_DATA_CODE_DIAGNOSTIC_HUMIDITY
            SC_DATA_CODE_DIAGNOSTIC_SECURE_DIGITAL  = 15303,// QaCDFK_DATA_CODE_DIAGNOSTIC_SECURE_DIGITAL
            SC_DATA_CODE_DIAGNOSTIC_CURRENT_MAMP    = 15304,// QaCDFK_DATA_CODE_DIAGNOSTIC_CURRENT_MAMP
            SC_DATA_CODE_DIAGNOSTIC_INCLINOMETER    = 15305,// QaCDFK_DATA_CODE_DIAGNOSTIC_INCLINOMETER
            SC_DATA_CODE_DIAGNOSTIC_MEMORY          = 15306,// QaCDFK_DATA_CODE_DIAGNOSTIC_MEMORY
            SC_DATA_CODE_DIAGNOSTIC_PROCESS         = 15307,// QaCDFK_DATA_CODE_DIAGNOSTIC_PROCESS
            SC_DATA_CODE_DIAGNOSTIC_TIMESYNCRO      = 15308,// QaCDFK_DATA_CODE_DIAGNOSTIC_TIMESYNCRO
            SC_DATA_CODE_DIAGNOSTIC_CAMERA_OCR      = 15309,// QaCDFK_DATA_CODE_DIAGNOSTIC_CAMERA_OCR
            SC_DATA_CODE_DIAGNOSTIC_CAMERA_OCR2     = 15310,// QaCDFK_DATA_CODE_DIAGNOSTIC_CAMERA_OCR2
            SC_DATA_CODE_DIAGNOSTIC_CAMERA_CTX      = 15311,// QaCDFK_DATA_CODE_DIAGNOSTIC_CAMERA_CTX
            SC_DATA_CODE_DIAGNOSTIC_PLATEREADER     = 15312,// QaCDFK_DATA_CODE_DIAGNOSTIC_PLATEREADER
            SC_DATA_CODE_DIAGNOSTIC_COMP_STATUS     = 15313,// QaCDFK_DATA_CODE_DIAGNOSTIC_COMP_STATUS
            SC_DATA_CODE_DIAGNOSTIC_DESCR           = 15314,// QaCDFK_DATA_CODE_DIAGNOSTIC_DESCR
            SC_DATA_CODE_DIAGNOSTIC_COMP_SUB_STATUS = 15315,// QaCDFK_DATA_CODE_DIAGNOSTIC_COMP_SUB_STATUS
            /* Variabili - 64bit */
            SC_DATA_CODE_VAR_DAILY_HOUR         = (SC_VAR_BASE_DATA_CODE+600),//200600
            /* Secure core communication data code */
            FFSG_DATA_CODE_P                    = (FFSG_CUSTOM_BASE_DATA_CODE+0),
            /// <summary>
            /// 0x200000 + 1 is 2097153. The FFSG members use offsets 0 to 12 and 15, so 13 and 14
            /// are unused.
            /// </summary>
            FFSG_DATA_CODE_Q                    = (FFSG_CUSTOM_BASE_DATA_CODE+1),// FFSG_CUSTOM_BASE_DATA_CODE+1
            FFSG_DATA_CODE_G                    = (FFSG_CUSTOM_BASE_DATA_CODE+2),// FFSG_CUSTOM_BASE_DATA_CODE+2
            FFSG_DATA_CODE_PRIVK                = (FFSG_CUSTOM_BASE_DATA_CODE+3),// FFSG_CUSTOM_BASE_DATA_CODE+3
            FFSG_DATA_CODE_PUBK                 = (FFSG_CUSTOM_BASE_DATA_CODE+4),// FFSG_CUSTOM_BASE_DATA_CODE+4
            FFSG_DATA_CODE_CFG_DEVICE           = (FFSG_CUSTOM_BASE_DATA_CODE+5),// FFSG_CUSTOM_BASE_DATA_CODE+5
            FFSG_DATA_CODE_CFG_FRAMEGRAB        = (FFSG_CUSTOM_BASE_DATA_CODE+6),// FFSG_CUSTOM_BASE_DATA_CODE+6
            FFSG_DATA_CODE_CFG_CTX              = (FFSG_CUSTOM_BASE_DATA_CODE+7),// FFSG_CUSTOM_BASE_DATA_CODE+7
            FFSG_DATA_CODE_CFG_ENGINE           = (FFSG_CUSTOM_BASE_DATA_CODE+8),// FFSG_CUSTOM_BASE_DATA_CODE+8
            FFSG_DATA_CODE_CFG_OCR              = (FFSG_CUSTOM_BASE_DATA_CODE+9),// FFSG_CUSTOM_BASE_DATA_CODE+9
            FFSG_DATA_CODE_CFG_READ             = (FFSG_CUSTOM_BASE_DATA_CODE+10),// FFSG_CUSTOM_BASE_DATA_CODE+10
            FFSG_DATA_CODE_CFG_NOTREAD          = (FFSG_CUSTOM_BASE_DATA_CODE+11),// FFSG_CUSTOM_BASE_DATA_CODE+11
            FFSG_DATA_CODE_CFG_NOPLATE          = (FFSG_CUSTOM_BASE_DATA_CODE+12),// FFSG_CUSTOM_BASE_DATA_CODE+12
            /// <summary>
            /// 0x200000 + 15 is 2097167, the highest FFSG code.
            /// </summary>
            FFSG_DATA_CODE_CFG_ALARM            = (FFSG_CUSTOM_BASE_DATA_CODE+15),// FFSG_CUSTOM_BASE_DATA_CODE+15

            /* RevoxIP */
            SC_DATA_CODE_TIME_LOCAL = (REVOXID_BASE_DATA_CODE + 0), // 3145728
            /// <summary>
            /// The RevoxIP members use offsets 1 to 12 above 3145728. The largest, 3145740, fits
            /// easily in the int that backs the enum.
            /// </summary>
            SC_DATA_CODE_INTERFACE_NAME = (REVOXID_BASE_DATA_CODE + 1), // 3145729
            SC_DATA_CODE_SAFE_BOOT = (REVOXID_BASE_DATA_CODE + 2), // 3145730
            SC_DATA_CODE_APPLICATION = (REVOXID_BASE_DATA_CODE + 3), // 3145731
            SC_DATA_CODE_APPLICATION_NAME = (REVOXID_BASE_DATA_CODE + 4), // 3145732
            SC_DATA_CODE_APPLICATION_SHORTNAME = (REVOXID_BASE_DATA_CODE + 5), // 3145733
            SC_DATA_CODE_APPLICATION_STATE = (REVOXID_BASE_DATA_CODE + 6), // 3145734
            SC_DATA_CODE_IMAGE_VERSION = (REVOXID_BASE_DATA_CODE + 7), // 3145735
            SC_DATA_CODE_DRIVER_VERSION = (REVOXID_BASE_DATA_CODE + 8), // 3145736
            SC_DATA_CODE_WIFI_SSID = (REVOXID_BASE_DATA_CODE + 9), // 3145737
            SC_DATA_CODE_WIFI_PASSPHRASE = (REVOXID_BASE_DATA_CODE + 10), // 3145738
            SC_DATA_CODE_WIFI_MODE = (REVOXID_BASE_DATA_CODE + 11), // 3145739
            /// <summary>
            /// This is the last member. C# allows the trailing comma after it.
            /// </summary>
            SC_DATA_CODE_WIFI_CHANNEL = (REVOXID_BASE_DATA_CODE + 12), // 3145740

        }
    }





}
