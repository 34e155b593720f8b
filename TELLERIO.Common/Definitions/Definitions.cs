using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;

namespace TELLERIO.Common.Definitions
{
    /// <summary>
    /// provides enumerations that are used in TELLERIO
    /// </summary>
    public class Enums
    {

        /// <summary>
        /// gets a List of Values from a Enum-Type
        /// </summary>
        /// <param name="enumType">Type of the Enumeration</param>
        /// <returns>List of values in enumType</returns>
        /// <example>
        /// Enums.GetValues(typeof(Enums.HWDrivers)).Count;
        /// </example> 
        public static List<object> GetValues(Type enumType)
        {
            List<object> listOfValues = new List<object>();

            // The public static fields of an enum type are exactly its members; the instance field
            // holding the value is excluded. Each alias parses to its shared value, so a value
            // appears once per name: HWDrivers lists 0 twice (_NULL, HWD_NONE). A non-enum type
            // with public static fields makes Enum.Parse throw.
            foreach (FieldInfo fieldInfo in enumType.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                // Ignoring case is harmless for names that differ only in case, such as Error and
                // ERROR in enLogLevel, because they share a value.
                listOfValues.Add(Enum.Parse(enumType, fieldInfo.Name, true));
            }
            return listOfValues;
        }

        /// <summary>
		/// returns a short driver-name without the HWType-Name
		/// </summary>
		/// <param name="hwd">driver-name</param>
		/// <returns>short driver-name</returns>
		public static string HWDriversMakeShortName (Enums.HWDrivers hwd)
        {
            string		strShortName;
            string[]	arrStrings;

            // For a value with several names, ToString may return any of them, so 0 can come out
            // as _NULL or HWD_NONE. An undefined value comes out as its digits and, having no
            // underscore, is returned unchanged.
            string strLongName = hwd.ToString();
            arrStrings = strLongName.Split ('_');
            if (arrStrings.Length > 1) {
                // Cuts after the first underscore only. DigitIO_MotherBoard_X17 gives
                // MotherBoard_X17, and _INVALID, whose underscore is at index 0, gives INVALID.
                strShortName = strLongName.Substring(strLongName.IndexOf('_') + 1);
            } else {
                strShortName = strLongName;
            }

            return strShortName;
        }

        /// <summary>
        /// provides some convert functions
        /// </summary>
        public class Convert
        {
            /// <summary>
			/// return a driver by the name
			/// </summary>
			/// <param name="strDef">name of a driver</param>
			/// <returns></returns>
			public  static Enums.HWDrivers GetHWDriver (string strDef)
			{
                // Case-insensitive. Enum.Parse also accepts numeric strings, including numbers
                // with no member. It throws ArgumentException for an unknown name and
                // ArgumentNullException for null. Inside Enums this class hides System.Convert, so
                // code there must write System.Convert in full.
                return (Enums.HWDrivers)Enum.Parse(typeof(Enums.HWDrivers), strDef, true);				
			}

			/// <summary>
			///  return a hardware type by the name
			/// </summary>
			/// <param name="strDef">name of a hardware type</param>
			/// <returns></returns>
			public static Enums.HWTypes GetHWType(string strDef)
			{
				// Same rules as GetHWDriver; VDEV_BEST parses to 0, the value of _Unknown.
				return (Enums.HWTypes)Enum.Parse(typeof(Enums.HWTypes), strDef, true);
			}
		}


        /// <summary>
        /// state of devices
        /// </summary>
        public enum CommonState
        {
            NotInitialised = 0, //Nicht initialisiert	gelb
            Waiting = 1,	//in Wartestellung		gelb
            Initialised = 2,                          // fertig initialisiert	gruen
            HardwareNotFound = 3, //Hardware wurde nicht gefunden			rot
            Error = 4,	//Allgemeiner Fehler zu Details siehe Meldungen		rot
            Active = 5,	//aktiv	gruen
            Inactive = 6,	//inaktiv	gelb
            Busy = 7,	//Im Betrieb, bitte nicht beenden (zB. Updatevorgang oder Backup)	rosa
            Maintenance = 8, //Wartung (gelbe Ampel bei Ampelanzeige)	gelb

            /// Umsetzen einer Anforderung nicht möglich
            NotImplemented = 9,

            /// Systemzustand: Boot-Phase 2
            BootPhase2 = 10,

            /// Systemzustand: Boot-Phase 3
            BootPhase3 = 11
        };

        /// <summary>
        /// defines a unique HWDriver number
        /// </summary>
        public enum HWDrivers
        {
            /// Ungültige Einstellung
            _INVALID = -1,

            /// <summary>
            /// Drivers are numbered in blocks per family (DigitIO 1000s, DspCustomer 2000s, and so
            /// on) and named Family_Driver. HWDriversMakeShortName relies on the first underscore
            /// separating the two.
            /// </summary>
            _NULL = 0,
            /// <summary>
            /// Alias of _NULL. Because two names share one value, GetValues lists 0 twice and
            /// ToString may print either name.
            /// </summary>
            HWD_NONE = _NULL,

            /* Digital IO Devices
             */
            DigitIO_NullDigitIO = 1000,

            /// Simulations-Treiber
            DigitIO_SimuIO = 1001,

            DigitIO_IPNodeDigitIO = 1002,

            /// IO-Device of a V6 Motherboard
            DigitIO_MotherBoardMSC = 1003,

            /// DigitIO-Treiber für das X17 Motherboard
            DigitIO_MotherBoard_X17 = 1004,

            /// DigitIO via USB (CP210x)
            DigitIO_USB_CP210X = 1005,

            /* Customer-Devices
			 */
            DspCustomer_NullDspCustomer = 2000,
            DspCustomer_Simu2Line = 2001,
            DspCustomer_IPNodeLCD = 2002,

            /// Customer Display auf der APS
            DspCustomer_APS1 = 2003,

            /// TG Kundenanzeige
            DspCustomer_TgTl = 2004,

            /// Kundenanzeige: Wiedergabe von Ansagen über Lautsprecher
            DspCustomer_Sound = 2005,
            DspCustomer_PCScreen = 2006,

            /// Einfache Kundenanzeige (7-Segment-Anzeigen).
            DspCustomer_DSP_840 = 2007,

            // external barrier
            ExtBarrier_Null = 3000,
            ExtBarrier_DigitIo = 3001,
            ExtBarrier_Simu = 3002,
            ExtBarrier_Door = 3003,

            /// no readers installed
            IDCardsReadWrite_Null = 4000,

            /// Simulator für Chipkartenleser. Gedacht für Testzwecke
            IDCardsReadWrite_Simu = 4001,

            /// IPNode Card Reader
            IDCardsReadWrite_IPNode = 4002,

            /// Pay SDK Swipe Reader
            IDCardsReadWrite_PaySDKSwipeReader = 4003,

            /// Pay SDK Wiegand Reader
            IDCardsReadWrite_PaySDKWiegand = 4004,

            IDCardsReadWrite_Cotag = 4005,
            IDCardsReadWrite_HID = 4006,
            IDCardsReadWrite_TIRIS = 4007,
            IDCardsReadWrite_TM = 4008,
            IDCardsReadWrite_Wiegand26Bit = 4009,
            // Barcode printer Hengstler X56
            IDCardsReadWrite_BarcodePrtHengstlerX56 = 4010,
            // Barcode readers (read only) on keyboard wedge
            IDCardsReadWrite_BarcodeReadKeyb = 4011,
            // Barcode readers on COM
            IDCardsReadWrite_BarcodeReadCOM = 4012,

            ///  <summary>Eltra Sistemi magnetic card reader on COM </summary>
            IDCardsReadWrite_EltraSistemiCOM = 4013,
            ///  <summary>Eltra Sistemi magnetic card reader and printer on COM </summary>
            IDCardsReadWrite_EltraSistemiPrinterCOM = 4014,
            ///  <summary>Eltra Sistemi magnetic card reader and Hengstler printer on COM </summary>
            IDCardsReadWrite_EltraSistemiHengstlerCOM = 4015,

            ///  <summary> Multicon V98C reader </summary>
            IDCardsReadWrite_Multicon_V98C = 4016,
            ///  <summary> Wiegand interface using GPIO Pins </summary>
            IDCardsReadWrite_WiegandGPIO = 4017,
            // Star TSP1000 printer
            IDCardsReadWrite_StarTSP1000 = 4018,

            // Basic Machine
            Machine_Null = 5000,
            Machine_TG21Entrance = 5001,
            Machine_AK1240 = 5002,
            Machine_KA03 = 5003,
            Machine_TG21Exit = 5004,
            Machine_TG21Transfer = 5005,
            Machine_VZ70 = 5006,
            Machine_PP60Client = 5007,
            Machine_AKExit = 5008,

            PrtReceipt_Null = 6000,
            PrtReceipt_Simu = 6001,

            /// Star TSP700 Drucker
            PrtReceipt_StarTSP700 = 6002,

            PrtReceipt_GEBE6883 = 6003,
            PrtReceipt_GEBE6782 = 6004,

            ///  Hengstler X56 mit COM- oder USB-Schnittstelle
            PrtReceipt_HengstlerX56 = 6005,
            /// Ticketdrucker im allgemeinen
            PrtReceipt_TicketPrinter = 6006,
            ///  Iskra Drucker
            PrtReceipt_Iskra = 6007,

            /// MDB Cashsystem
            CashSystem_MDB_USB_None = 7000,
            CashSystem_MDB_USB_Base = 7001,

            /// Coin Proof (Münzprüfung) Modul
            CashSystem_CoinProof_None = 8000,
            /// Coin Proof (Münzprüfung) Simulator
            CashSystem_CoinProof_Simu = 8001,
            /// Der Coin Proof (Münzprüfung) benutzt eine MDB Schnittstelle
            CashSystem_CoinProof_MDB = 8002,

            /// Coin Return (Wechselgeld) Modul
            CashSystem_CoinReturn_None = 9000,
            CashSystem_CoinReturn_Simu = 9001,
            CashSystem_CoinReturn_MDB = 9002,

            /// Hopper 1 Modul
            CashSystem_Hopper_1 = 9003,
            /// Hopper 2 Modul
            CashSystem_Hopper_2 = 9004,
            CashSystem_Hopper_3 = 9005,
            CashSystem_Hopper_4 = 9006,
            CashSystem_Hopper_5 = 9007,

            /// Coin Box (Münzkasse) Modul
            CashSystem_CoinBox_None = 10000,
            CashSystem_CoinBox_Simu = 10001,
            CashSystem_CoinBox_DIO = 10002,

            /// Note Reader (Banknoten Leser) Modul
            CashSystem_NoteReader_None = 11000,
            CashSystem_NoteReader_Simu = 11001,
            /// Der Banknoten Leser benutzt eine MDB Schnittstelle
            CashSystem_NoteReader_MDB = 11002,
            /// Der Banknoten Leser benutzt einen gesonderten COM-Port
            CashSystem_NoteReader_Sodeco = 11003,
            /// Der Banknoten Leser benutzt eine Bill-To-Bill Schnittstelle
            CashSystem_NoteReader_BillToBill = 11004,
            /// Der Banknoten Leser benutzt eine CashCode Schnittstelle
            CashSystem_NoteReader_CashCode = 11005,

            /// Note Return (Banknoten Wechselgeld) Modul
            CashSystem_NoteReturn_None = 12000,
            CashSystem_NoteReturn_Simu = 12001,
            CashSystem_NoteReturn_MDB = 12002,
            CashSystem_NoteReturn_DeLaRue_1 = 12003,
            CashSystem_NoteReturn_DeLaRue_2 = 12004,
            CashSystem_NoteReturn_TalarisNMD050e = 12005,

            /// Coinflap Modul
            CashSystem_CoinFlap_None = 12100,
            /// Coinflap (DIO) Modul
            CashSystem_CoinFlap_DIO = 12101,
            /// Coinflap Simulator
            CashSystem_CoinFlap_Simu = 12102,

            /// Escrow Module
            CashSystem_Escrow_None = 12200,
            /// Escrow Simulator
            CashSystem_Escrow_Simu = 12201,
            /// Escrow Module (DIO)
            CashSystem_Escrow_DIO = 12203,
            /// Escrow (GIO)
            CashSystem_Escrow_GIO1 = 12204,

            /// Cashless Payment Modul
            Cashless_Null = 13000,
            /// Cashless Payment Simulator
            Cashless_Simu = 13001,
            Cashless_MPay = 13002,
            Cashless_GK_Luxembourg = 13003,
            Cashless_GK_Deutschland = 13004,
            Cashless_Dankort = 13005,
            Cashless_Krone_MAT5700 = 13006,
            Cashless_Nomad = 13007,
            Cashless_ArtemaModular = 13008,
            Cashless_ArtemaKZ = 13009,

            // Monitordevices
            Monitor_Null = 14000,
            Monitor_Console = 14001,
            Monitor_Telnet = 14002,
            Monitor_FileLocal = 14003,
            Monitor_FileHtm = 14004,

            DriverGeneric_EthernetNode = 15000,

            /*  Funktionen um Meldungen und Befehle vom PP60 an das Gerät bzw. vom Gerät an den PP60 zu senden
		     */
            PP60Messages_Null = 16000,
            PP60Messages_ModparkComm = 16001,
            PP60Messages_PDM7 = 16002,
            PP60Messages_LoginClient = 16003,

            DbRuntime_StatusPP60 = 17000,
            DbRuntime_Presence = 17001,
            DbRuntime_CardGroups = 17002,
            DbRuntime_BalanceContainerFull = 17003,
            DbRuntime_BalanceContainerPP60 = 17004,

            DbRuntime_Storage = 17005,
            DbRuntime_DataContainer = 17006,
            DbRuntime_ParkObjects = 17007,
            DbRuntime_Tariffs = 17008,
            DbRuntime_CashCounters = 17009,
            DbRuntime_TariffsExt = 17010,

            DbCfg_ErrorLookup = 18000,
            DbCfg_VirtDevice = 18001,

            /// Parkplatzobjektdaten
            DbCfg_ParkingObjects = 18002,

            DbCfg_ExtraCfg = 18003,
            DbCfg_PeripheralDevice = 18004,
            DbCfg_Presence = 18006,

            /// Sprachfassungen
            DbCfg_Translations = 18008,

            DbCfg_Balances = 18009,

            /// Tariftabellen
            DbCfg_Tariffs = 18010,

            DbCfg_Mic7CardOwners = 18011,
            DbCfg_SyncTracking = 18012,

            /// Standard Driver
            AccessCheck_Standard = 19500,

            AccessCheck_VISPA = 19501,
            AccessCheck_ParkingFee = 19502,

            /// APS
            AccessCheck_StandardAPS = 19503,

            /* Zählpersonenerfassung
             */
            CntAnonymous_Simu = 21000,
            CntAnonymous_DigitIO = 21001,

            SystemUSV_Simu = 22000,
            SystemUSV_OnBoard = 22001,

            Vispa_VisgateCam1 = 23001,
            Vispa_VisgateCam2 = 23002,
            Vispa_VisgateCam3 = 23003,
            Vispa_VisgateCam4 = 23004,
            // driver for external traffic signs
            ExtTrafficSign_Simu = 24000,

            /// external traffic sign controlled by DigitIO
            ExtTrafficSign_DIO = 24001,

            ExtTrafficSign_DIO_Multi = 24002,

            Maintenance_Monetary = 25000,
            Maintenance_HardwareSimu = 25001,
            Maintenance_ApsMain = 25002,

            /// Service main of the TG machine
            Maintenance_TgMain = 25003,

            Maintenance_vDev = 25004,

            Maintenance_DlgRefillCoinsDoorClosed = 25006,

            Maintenance_DlgRefillCoinsDoorOpen = 25007,

            Maintenance_DlgPeriodStart = 25008,

            Maintenance_DlgPeriodEnd = 25009,

            Maintenance_DlgOpenDoor = 25010,

            Maintenance_DlgPrintBalance = 25011,

            Maintenance_DlgRemoveCashboxes = 25012,

            Maintenance_DlgHopperDumpToBox = 25013,

            /// need for printing receipt
            Formular_Receipt = 26000,
            Formular_Voucher = 26001,
            Formular_Balance = 26002,
            Formular_CashRefill = 26003,
            Formular_CashEmptyBox = 26004,
            Formular_CorrectedCounter = 26005,
            Formular_EmptyHopper = 26007,
            Formular_SubFormCashCounters = 26008,
            Formular_SubFormCashCounterSum = 26009,
            Formular_SubFormPayments = 26010,
            Formular_SubFormSellings = 26011,
            Formular_SubFormTicket = 26012,
            Formular_TicketEntrance = 26013,
            Formular_TicketPayment = 26014,
            Formular_TicketRegistered = 26015,
            Formular_TicketReplacement = 26016,
            Formular_TicketCreate = 26017,
            Formular_SubFormBalanceSellings = 26018,
            Formular_SubFormBalancePayments = 26019,
            Formular_FreeText = 26020,
            Formular_TicketSecondPayment = 26021,
            Formular_BalanceInterim = 26022
        };

        /// <summary>
        /// defines the available hardware types/groups
        /// </summary>
        public enum HWTypes
        {
            _Unknown = 0,
            /// <summary>
            /// Alias of _Unknown; both names share 0, so ToString on 0 may print either.
            /// </summary>
            VDEV_BEST = _Unknown,

            /// DriverGeneric
            DriverGeneric = 1,

            /// Banknote Reader
            NoteReader = 10,

            /// NoteReturn
            NoteReturn = 11,

            /// CoinProof
            CoinProof = 12,

            /// CoinReturn
            CoinReturn = 13,

            /// CoinBox
            CoinBox = 14,

            /// Hopper
            Hopper = 15,

            /// mdb protocol-driver
            MDBProt = 16,

            CashSystem_Mono = 17,

            /// Receipt- und Bonprinter
            PrtReceipt = 20,

            /// Voucher- und Vertragsprinter
            PrtVoucher = 30,

            /// Statistik- und Informationsprinter
            PrtBalance = 40,

            /// Digital IO's
            DigitIO = 50,

            /// Anonymous Counter
            CntAnonymous = 60,

            /// DspCustomer
            DspCustomer = 70,

            /// DspMaintenance
            DspMaintenance = 71,

            /// AudioRTC
            AudioRTC = 80,

            /// AudioSpeech
            AudioSpeech = 81,

            /// VideoRtc
            VideoRtc = 82,

            IDCardsReadWrite = 90,

            /// Bargeldlose Abrechnung
            Cashless = 100,

            /// Hardware-Ueberwachung der USV
            SystemUSV = 110,

            /// external barrier
            ExtBarrier = 120,

            ExtTrafficLight = 121,
            ExtTrafficSign = 122,

            /// Funktionen um Meldungen und Befehle vom PP60 an das Gerät
            /// und vom Gerät an den PP60 zu senden
            PP60Messages = 130,

            /// Anstossen von Requests an den PP60
            PP60Request = 131,

            /// Anstossen von Kommandos an den PP60 ( Kartenkontrolle )
            PP60Command = 132,

            /// Zugriff auf pp60-Configtabelle / Errorliste
            DbCfg = 140,

            /// Laufzeitinformationen für das PP60
            DbRuntime = 150,

            Machine = 160,

            /// monitor/anzeige für TELLERIO
            Monitor = 170,

            /// Prüfung ob ein Ticket im Sinne eines Berechtigungsausweises / wertigen Ticket gültig ist.
            AccessCheck = 180,

            /// Entscheidungstabellenframework
            StateEngines = 190,

            /// Standard-Druckvorlagen
            Formular = 200,

            /// Formular für VISPA Hausausweis
            Vispa = 210,
        };

        /// <summary>
        /// Device class that defines different business environments
        /// </summary>
        public enum enDeviceClasses
        {
            // All access control devices
            GenericAccessControlDevice = 1000,

            // All self services devices
            GenericAutopayTerminal = 2000,

            // All devices that are attended by Cashier
            GenericManualCashier = 3000,

            // All devices by an external client
            GenericClient = 4000
        };

        /// <summary>
        /// Parameter to change the alarm type for a device
        /// </summary>
        public enum enAlarmTypes
        {
            Status = 1,
            Warning = 2,
            Alarm = 3
        };

        [Serializable]
        /// <summary>
        /// logging level to change the amount of detail of logging messages
        /// </summary>
        public enum enLogLevel
        {
            /// Nothing will be logged
            L00_Nothing = 0,

            /// Errors
            L01_Errors,

            /// Activities
            L02_Activities,

            /// Trace
            L03_Trace,

            /// Debug
            L04_Debug,

            // names the code writes, as aliases of the five levels
            Error = L01_Errors, ERROR = L01_Errors, Exception = L01_Errors,
            /// <summary>
            /// Several names share each value, so ToString on a level may print any of its names.
            /// Ranking follows the numbers: WARNING and Protocol rank with Activities (2), not with
            /// Errors (1).
            /// </summary>
            Info = L02_Activities, INFO = L02_Activities, Information = L02_Activities, WARNING = L02_Activities, Protocol = L02_Activities,
            Trace = L03_Trace, Verbose = L03_Trace,
            Debug = L04_Debug, DEBUG = L04_Debug
        };

        /// <summary>
        /// bit values for binary interfaces towards PDM
        /// </summary>
        public enum enBinaryDatabase
        {
            /// <summary>
            /// PP50 is 0, so a bitwise test against PP50 is always 0. Tell the two apart by
            /// equality or by testing PP60.
            /// </summary>
            PP50 = 0x00,
            PP60 = 0x01
        };



        public enum enDeviceParameterCategory
        {
            C01_Locked = 1,

            C02_Altemex = 2,

            C03_OEM = 3,

            /// Can be added / edited by a user with status "Operator"
            C99_NotRestricted = 99
        };

        /// <summary>
        /// ID's of device types that can be instanced in TELLERIO
        /// </summary>
        public enum enDeviceTypes
        {
            /// <summary>
            /// The numbers 5001 to 5005 are the same as Machine_TG21Entrance to
            /// Machine_TG21Transfer in HWDrivers. default(enDeviceTypes) is 0, which is no member,
            /// not _UNKNOWN.
            /// </summary>
            _UNKNOWN = 5000,
            _Standard_TGTLEntrance = 5001,
            _Standard_AK1240 = 5002,
            _Standard_KA03 = 5003,
            _Standard_TGTLExit = 5004,
            _Standard_TGTLTransfer = 5005,
            PC_Module = 6001
        };

        public enum enPaperType
        {
            ParkingTicket = 0,
            PaperRoll = 1
        };

        public enum enMWST_TYPE
        {
            BRUTTO = 0,
            NETTO = 1
        };

        public enum enSignalOut
        {
            /// <summary>
            /// _Unused is -1, so an uninitialised field (0) means A4_Zaehl, not unused.
            /// </summary>
            _Unused = -1,
            A4_Zaehl = 0,
            A5_Zaehl = 1
        };

        /**
		 * anzahl der nachkommastellen
		 */
        public enum enNACHKOMMA
        {
            /// <summary>
            /// Each value equals its number of decimal places: 2 for TWO_DECIMALS, 0 for NO_CENTS.
            /// </summary>
            TWO_DECIMALS = 0x2,
            NO_CENTS = 0x0
        };

        /**
		 * datumsanzeige
		 */
        public enum enDATUMSFORMAT
        {
            EUROPA = 0x0,
            ENGLISH = 0x1,
            ASIEN = 0x2,
            USA = 0x3
        };

        /// <summary>
        /// additional globals for the tellerio_base db
        /// </summary>
        public enum enBaseGlobals
        {
            /// Control parameter for the amount of decimals.
            UseDecimals = 1,

            /// Holds the date of the last change in the database schema.
            LastSchemaChangeDate = 2,

            /// Parameters for the balance file used by the bank (DTA file)
            BalanceDtaAccountHolder = 101,
            BalanceDtaAccountNumber = 102,
            BalanceDtaSaveDirectory = 103,
            BalanceDtaBankCode = 104,
            BalanceDtaBankName = 105,
            BalanceDtaReferenceLine1 = 106,
            BalanceDtaReferenceLine2 = 107,
            HASP_Data = 108
        };

        /// <summary>
        /// define the types of data communicating through databus
        /// </summary>
        public enum enDBDataTypes
        {
            Boolean = 1,
            DateTime = 2,
            Decimal = 3,
            Int16 = 4,
            Int32 = 5,
            Int64 = 6,
            String = 7,
            Table = 8
        };


        /// <summary>
        /// counters
        /// </summary>
        public enum enCounters : uint
        {
            /// <summary>
            /// default(enCounters) is 0, which is MAINTENACE, not _NULL. _NULL is 21, one past
            /// TRANSACTION.
            /// </summary>
            MAINTENACE = 0,
            PRESENCE_LOOP = 1,       /* Anzahl Einfahrten ueber Anwesenheitsschleife */
            ENTRANCE = 2,       // Typen / Einfahrten
            EXIT = 3,       // Typen / Ausfahrten
            RECEIPT = 4,       // Typen / Receipt
            VOUCHER = 5,       // Typen / Gutscheine
            BALANCE = 6,       // Typen / Tageslisten
            TICKET_STP = 7,       // Typen / StP Tickets gedruckt
            REPLACEMENT_TICKET = 8,        /* vergebene Ersatztickets					*/
            BARRIER = 9,       /* Öffnen durch gültige Karte					*/
            NOT_ENCODED = 10,
            CARD_LOCKED = 11,
            TIME_EXCEEDED = 12,        /* Ausfahrten mit überschrittener Gültigkeit     */
            INVALID = 13,      /* Ungültig erkannt */
            TICKETS_RESERVE = 14,
            CHEATER = 15,
            APB = 16,
            PROGRAMMSTARTS = 17,
            BARRIER_MANUALLY = 18,      /* Diese Zählung löst aus, wenn bei der Kasse die Schranke per Hand/Schlüssel geöffnet wird */
            POWER_BREAKS = 19,
            TRANSACTION = 20,
            _NULL = 21
        };


        /// <summary>
        /// Service type used in TELLERIOMaintenance Class
        /// </summary>
        public enum enServiceType
        {
            ServiceDrive = 0,
            ServiceController = 1,
            LprService = 2,
            CsvService = 3,
            ServiceCCT = 4
        };
    };

    /// <summary>
    /// request structure to start a hardware response by further data like vehicle no.
    /// </summary>
    public class MP_FUNKAUSW_ANFRAGE_EXT
    {
        public enum enReqType { ReqWithNumber = 0x0, ReqWithText = 0x1, Response = 0x2 };

        #region Variables

        public byte cCmd;

        public byte cFlag;

        public MP_FUNKAUSW_ANFRAGE_EXT.enReqType ReqType;

        /// <summary>
        /// Starting value only. WriteToBinaryStream sets it to 4, or to the text length plus one,
        /// for the two request kinds and leaves it untouched for Response.
        /// </summary>
        public ushort usSize = 17;

        public int lNummer;

        public int lPreis;

        public t_zeit t_einfahrt;

        public byte typ;

        public string szID;

        #endregion

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public MP_FUNKAUSW_ANFRAGE_EXT(int nummer)
        {
            // Every constructor allocates t_einfahrt, so the Response-layout Write and Read never
            // see it null.
            t_einfahrt = new t_zeit(true);
            lNummer = nummer;
            ReqType = MP_FUNKAUSW_ANFRAGE_EXT.enReqType.ReqWithNumber;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public MP_FUNKAUSW_ANFRAGE_EXT(string strID)
        {
            t_einfahrt = new t_zeit(true);
            szID = strID;
            ReqType = MP_FUNKAUSW_ANFRAGE_EXT.enReqType.ReqWithText;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public MP_FUNKAUSW_ANFRAGE_EXT()
        {
            t_einfahrt = new t_zeit(true);
            ReqType = MP_FUNKAUSW_ANFRAGE_EXT.enReqType.Response;
        }

        /// <summary>
        /// writes Request to binary datastream
        /// </summary>
        /// <param name="buf">byte array written to stream</param>
        /// <returns>length of the written data</returns>
        public ushort WriteToBinaryStream(ref byte[] buf)
        {
            if ((buf == null))
            {
                // A missing buffer is replaced by 64 bytes and handed back through ref. A
                // MemoryStream over an existing array cannot grow, so writing past its end throws
                // NotSupportedException. With the 64-byte default, a text longer than 63 ASCII
                // characters does not fit.
                buf = new Byte[64];
            }

            MemoryStream memorystream = new MemoryStream(buf);
            BinaryWriter binarywriter = new BinaryWriter(memorystream);

            switch (ReqType)
            {
                case MP_FUNKAUSW_ANFRAGE_EXT.enReqType.ReqWithNumber:
                    // The payload is the number alone, 4 bytes little-endian: 258 is written as 02
                    // 01 00 00.
                    usSize = 4;
                    binarywriter.Write(lNummer);
                    break;
                case MP_FUNKAUSW_ANFRAGE_EXT.enReqType.ReqWithText:
                    ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                    // ASCIIEncoding gives one byte per char (non-ASCII chars become '?'), plus one
                    // byte for the terminating zero: "AB123" gives usSize 6. szID is null unless
                    // set, and GetByteCount then throws.
                    usSize = (ushort)(asciiEncoding.GetByteCount(szID) + 1);

                    // Writes the raw ASCII bytes with no length prefix, unlike
                    // BinaryWriter.Write(string). The text is delimited only by the zero byte
                    // written next.
                    binarywriter.Write(asciiEncoding.GetBytes(szID));
                    binarywriter.Write((byte)0);
                    break;
                // Response layout, in the field order ReadFromBinaryStream expects. usSize is not
                // recomputed here, so the return value is whatever usSize already holds: 17 unless
                // an earlier call or the caller changed it.
                default:
                    binarywriter.Write(cCmd);
                    binarywriter.Write(cFlag);
                    binarywriter.Write(lNummer);
                    binarywriter.Write(lPreis);
                    t_einfahrt.Write(binarywriter);
                    binarywriter.Write(typ);
                    break;
            }

            // Cleanup
            binarywriter.Close();
            memorystream.Close();

            // For number and text requests this is the payload length just written; the buffer
            // itself may be larger.
            return usSize;
        }

        /// <summary>
        /// reads stream and store into Request out of binary data stream
        /// </summary>
        /// <param name="arrBuffer">input stream</param>
        /// <param name="nLength">length of the stream</param>
        public void ReadFromBinaryStream(Byte[] arrBuffer, int nLength)
        {
            // Reads only the Response layout, in the order the default branch writes it. ReqType
            // is left unchanged and nLength is ignored. Fewer bytes than the layout needs throws
            // EndOfStreamException.
            MemoryStream memorystream = new MemoryStream(arrBuffer);
            BinaryReader binaryreader = new BinaryReader(memorystream);

            cCmd = binaryreader.ReadByte();
            cFlag = binaryreader.ReadByte();
            lNummer = binaryreader.ReadInt32();
            lPreis = binaryreader.ReadInt32();
            t_einfahrt.Read(binaryreader);
            typ = binaryreader.ReadByte();

            // Cleanup
            binaryreader.Close();
            memorystream.Close();
        }
    }

    /// <summary>
    /// request structure done at pp60 to cheque data
    /// </summary>
    public class V6_DeviceRequestAction
    {
        /* bit mask for action Bit set = true
			 * =============================
			 *
			 * 0x0001 ShowLine1
			 * 0x0002 ShowLine2
			 * 0x0004 Confirm
			 * 0x0008 KeepTicket
			 * 0x00F0 Reserve1
			 * 0xFF00 Reserve2
			 */

        // bitvector.
        private BitVector32 m_BitVector;

        // Sections
        private BitVector32.Section m_ShowLine1;

        private BitVector32.Section m_ShowLine2;
        private BitVector32.Section m_Confirm;
        private BitVector32.Section m_KeepTicket;
        private BitVector32.Section m_Reserve1;
        private BitVector32.Section m_Reserve2;

        public short Value
        {
            get
            {
                // Only the low 16 bits are returned, and bit 15 becomes the sign: Reserve2 = 0x80
                // gives Value -32768. A negative bitMask passed to the constructor is
                // sign-extended into bits 16 to 31 of the vector, and this cast drops them again.
                return unchecked((short)m_BitVector.Data);
            }
            set
            {
                // Convert here is System.Convert, because Enums.Convert is in scope only inside
                // Enums. Any nonzero masked bit reads as true. Setting all six sections rewrites
                // bits 0 to 15 of the vector.
                ShowLine1 = Convert.ToBoolean(value & 1);
                ShowLine2 = Convert.ToBoolean(value & 2);
                Confirm = Convert.ToBoolean(value & 4);
                KeepTicket = Convert.ToBoolean(value & 8);
                Reserve1 = unchecked((short)((value & 240) >> 4));
                // value is a short, sign-extended to int before the mask. & 0xFF00 keeps only bits
                // 8 to 15, so the result is always 0 to 255. Example: value -1 (0xFFFF) gives
                // Reserve1 15 and Reserve2 255.
                Reserve2 = (int)((uint)(value & 65280) >> 8);
            }
        }

        /// <summary>
        /// empty construcor
        /// </summary>
        public V6_DeviceRequestAction()
        {
            // init bitvector
            this.initialize(0);
        }

        /// <summary>
        /// constructur which inits the packets
        /// </summary>
        /// <param name="bitMask"></param>
        public V6_DeviceRequestAction(Int16 bitMask)
        {
            // init bitvector
            this.initialize(bitMask);
        }

        /// <summary>
        /// intialitiza Sections amd bitvector
        /// </summary>
        /// <param name="bitMask"></param>
        private void initialize(Int16 bitMask)
        {
            // init bitvector
            m_BitVector = new BitVector32(bitMask);

            // init sections
            m_ShowLine1 = BitVector32.CreateSection(1);
            // Each CreateSection places its bits directly after the previous section, so the order
            // of creation fixes the wire layout. The four flags take bits 0 to 3. A maximum of 15
            // makes a 4-bit section at bits 4 to 7 (0x00F0), and 255 an 8-bit section at bits 8 to
            // 15 (0xFF00). Reordering or resizing one moves every later field.
            m_ShowLine2 = BitVector32.CreateSection(1, m_ShowLine1);
            m_Confirm = BitVector32.CreateSection(1, m_ShowLine2);
            m_KeepTicket = BitVector32.CreateSection(1, m_Confirm);
            m_Reserve1 = BitVector32.CreateSection(15, m_KeepTicket);
            m_Reserve2 = BitVector32.CreateSection(255, m_Reserve1);
        }

        /// <summary>
        /// shows  line1, set method,  if the bit is set, must show the result
        /// </summary>
        public bool ShowLine1
        {
            get
            {
                return Convert.ToBoolean(m_BitVector[m_ShowLine1]);
            }
            set
            {
                m_BitVector[m_ShowLine1] = Convert.ToInt16(value);
            }
        }

        /// <summary>
        /// set bit must show line2
        /// </summary>

        public bool ShowLine2
        {
            get
            {
                return Convert.ToBoolean(m_BitVector[m_ShowLine2]);
            }
            set
            {
                m_BitVector[m_ShowLine2] = Convert.ToInt16(value);
            }
        }

        /// <summary>
        /// set wait for user confirmation
        /// </summary>

        public bool Confirm
        {
            get
            {
                return Convert.ToBoolean(m_BitVector[m_Confirm]);
            }
            set
            {
                m_BitVector[m_Confirm] = Convert.ToInt16(value);
            }
        }

        /// <summary>
        /// set keep ticket
        /// </summary>

        public bool KeepTicket
        {
            get
            {
                return Convert.ToBoolean(m_BitVector[m_KeepTicket]);
            }
            set
            {
                m_BitVector[m_KeepTicket] = Convert.ToInt16(value);
            }
        }

        /// <summary>
        /// reserve 1
        /// </summary>
        public Int16 Reserve1
        {
            get
            {
                return (Int16)m_BitVector[m_Reserve1];
            }
            set
            {
                // The sections are 4 and 8 bits wide, so Reserve1 can represent 0 to 15 and
                // Reserve2 0 to 255. This setter does not check the range.
                m_BitVector[m_Reserve1] = (int)value;
            }
        }

        /// <summary>
        /// reserve 2
        /// </summary>
        public int Reserve2
        {
            get
            {
                return m_BitVector[m_Reserve2];
            }
            set
            {
                m_BitVector[m_Reserve2] = value;
            }
        }
    }

    /// <summary>
    /// normalized responses from the pp60, answers for access checking
    /// </summary>
    public class V6_DeviceRequest
    {
        #region variables

        private short m_CardType;

        private short m_ErrCode;

        private short m_CardGroup;

        private int m_TicketNumber;

        private int m_Price;

        private int m_FreePlaces;

        // fix size of the packet
        public const int m_Size = 102;

        private DateTime m_EntryDate;

        private DateTime m_ExitDate;

        private int m_Value;

        private int m_ParkingID;

        private string m_Text;

        private V6_DeviceRequestAction m_FlagsAction;

        private string m_Line1;

        private string m_Line2;

        #endregion variables

        #region constructor

        /// <summary>
        ///  standard constructor only  for setting default string to empty (if null)
        /// </summary>
        public V6_DeviceRequest()
        {
            // The flags object and the strings are set so readers never see null before
            // ReadFromBinaryStream; m_Text keeps "" because the read never fills it.
            m_FlagsAction = new V6_DeviceRequestAction();
            m_Text = "";
            m_Line1 = "";
            m_Line2 = "";
        }

        #endregion constructor

        #region accesser

        /// <summary>
        /// reads Request from binary datastream
        /// </summary>
        /// <param name="arrBuffer">byte array read from</param>
        /// <param name="nLength">length of stream</param>
        public void ReadFromBinaryStream(byte[] arrBuffer, int nLength)
        {
            MemoryStream memorystream = new MemoryStream(arrBuffer);
            BinaryReader binaryreader = new BinaryReader(memorystream);
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();

            // Fixed 102-byte little-endian layout. Three Int16 (6 bytes) and three Int32 (12
            // bytes) end at offset 18, then come two t_zeit records. Value and ParkingID (8 bytes)
            // must end at 38, where the reserve starts, so the two t_zeit records together must
            // take 38 - 18 - 8 = 12 bytes. If t_zeit changes size, every later offset and m_Size
            // must follow. nLength is ignored, and m_Text is never filled from the stream.
            m_CardType = binaryreader.ReadInt16();
            m_ErrCode = binaryreader.ReadInt16();
            m_CardGroup = binaryreader.ReadInt16();
            m_TicketNumber = binaryreader.ReadInt32();
            m_Price = binaryreader.ReadInt32();
            m_FreePlaces = binaryreader.ReadInt32();

            // One t_zeit is read twice. m_DateTime is a DateTime value, so the copy already in
            // m_EntryDate is not changed by the second Read.
            t_zeit t_zeit = new t_zeit(false);
            t_zeit.Read(binaryreader);
            m_EntryDate = t_zeit.m_DateTime;

            t_zeit.Read(binaryreader);
            m_ExitDate = t_zeit.m_DateTime;
            m_Value = binaryreader.ReadInt32();
            m_ParkingID = binaryreader.ReadInt32();

            String strReserve11 = asciiEncoding.GetString(arrBuffer, 38, 22);
            // This read moves the stream past the 22 reserve bytes at offsets 38 to 59, so the
            // next ReadInt16 takes the action flags from offset 60. Without it the flags would be
            // read from reserve data. The string it produces is not the reserve text.
            strReserve11 = binaryreader.ReadBytes(22).ToString();

            m_FlagsAction.Value = binaryreader.ReadInt16();

            // Line1 and Line2 are taken from arrBuffer at absolute offsets, not from the reader.
            // 62 is 60 plus 2 flag bytes, 82 is 62 plus 20, and 82 + 20 = 102 = m_Size. GetString
            // decodes all 20 bytes, so NUL or space padding stays in the string and bytes above
            // 0x7F become '?'. A buffer shorter than 102 bytes throws.
            m_Line1 = asciiEncoding.GetString(arrBuffer, 62, 20);
            m_Line2 = asciiEncoding.GetString(arrBuffer, 82, 20);

            // Cleanup
            binaryreader.Close();
            memorystream.Close();
        }

        #endregion accesser

        #region interface
        /// <summary>
        /// sets and returns card typ
        /// </summary>
        public short CardType
        {
            get { return m_CardType; }
            set { m_CardType = value; }
        }

        /// <summary>
        /// sets and returns error code
        /// </summary>
        public short ErrCode
        {
            get { return m_ErrCode; }
            set { m_ErrCode = value; }
        }

        /// <summary>
        /// sets and returns card group nr
        /// </summary>
        public short CardGroup
        {
            get { return m_CardGroup; }
            set { m_CardGroup = value; }
        }

        /// <summary>
        /// sets and returns ticket number
        /// </summary>
        public int TicketNumber
        {
            get { return m_TicketNumber; }
            set { m_TicketNumber = value; }
        }

        /// <summary>
        /// sets and returns price/fee/...
        /// </summary>
        public int Price
        {
            get { return m_Price; }
            set { m_Price = value; }
        }

        /// <summary>
        /// sets and returns free places
        /// </summary>
        public int FreePlaces
        {
            get { return m_FreePlaces; }
            set { m_FreePlaces = value; }
        }

        /// <summary>
        /// sets and returns entry date
        /// </summary>
        public DateTime EntryDate
        {
            get { return m_EntryDate; }
            set { m_EntryDate = value; }
        }

        /// <summary>
        /// sets and returns exit date
        /// </summary>
        public DateTime ExitDate
        {
            get { return m_ExitDate; }
            set { m_ExitDate = value; }
        }

        /// <summary>
        /// sets and returns value
        /// </summary>
        public int Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// sets and returns  parking id
        /// </summary>
        public int ParkingID
        {
            get { return m_ParkingID; }
            set { m_ParkingID = value; }
        }

        /// <summary>
        /// sets and returns text
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        /// <summary>
        /// sets and returns flags for action
        /// </summary>
        public V6_DeviceRequestAction FlagsAction
        {
            get { return m_FlagsAction; }
            set { m_FlagsAction = value; }
        }

        /// <summary>
        /// sets and returns line1
        /// </summary>
        public string Line1
        {
            get { return m_Line1; }
            set { m_Line1 = value; }
        }

        /// <summary>
        /// sets and returns line2
        /// </summary>
        public string Line2
        {
            get { return m_Line2; }
            set { m_Line2 = value; }
        }



        #endregion interface
    }

    #region  MIC7 structures

    /// <summary>
    /// request structure from pp60
    /// </summary>
    public class MP_STP_REQUEST
    {
        public short cResponse;

        public short sDevice;

        public int lNummer;

        public short sStatus;

        public short sError;

        public int lPreis;

        public t_zeit tzeitEinfahrt;

        public char[] szVRN;

        private MP_STP_REQUEST()
        {
            // Fixed 20-char field. The constructor is private, so instances cannot be created with
            // new outside this class.
            this.szVRN = new char[20];
        }
    }

    public class MP_STP_REQUEST2
    {
        public short cResponse;

        public short sDevice;

        public int lNummer;

        public short sStatus;

        public short sError;

        public int lPreis;

        public t_zeit tzeitEinfahrt;

        public char[] szVRN;

        public char cTyp;

        public char cTarif;

        private MP_STP_REQUEST2()
        {
            this.szVRN = new char[20];
        }
    }

    /// <summary>
    /// request structure from pp60 to print discounts ( Voucher )
    /// </summary>
    public class MP_DiscountRequest
    {
        public UInt32 lFlags;

        public int lNumber;

        public int lShop;

        public char[] szName;

        public int lValue;

        public UInt32 lType;

        private MP_DiscountRequest()
        {
            this.szName = new char[20];
        }
    }

    public class MP_RegFreigabe
    {
        #region fields

        public short sFlags;

        #endregion fields
    }

    public class MP_AnfrageFreigabe
    {
        public short cResponse;

        /// <summary>
        /// Not allocated by the constructor, so opt stays null until assigned.
        /// </summary>
        public MP_RegFreigabe opt;

        public UInt32 lLastTicket;

        private MP_AnfrageFreigabe()
        {
            this.cResponse = 0;
        }
    }

    public class MP_WEEKMONTH_REQUEST
    {
        private MP_WEEKMONTH_REQUEST()
        {
            this.tDate = new t_zeit(true);
        }

        public byte cResponse;

        public byte cTyp;

        public byte cFunction;

        public int lNumber;

        public t_zeit tDate;
    }

    /// <summary>
    /// Card-Users
    /// </summary>
    public class MP_CARDOWNERS_REQUEST
    {
        public const int LENGTH_TEXT_ONTO_TICKET = 18;

        public byte cFlag;

        public UInt32 lNumber;

        public t_zeit datum;

        public byte typ;

        public byte geraet;

        public Int16 wert;

        public char[] szText;

        private MP_CARDOWNERS_REQUEST()
        {
            // The text field is sized by LENGTH_TEXT_ONTO_TICKET, 18 chars.
            this.szText = new char[LENGTH_TEXT_ONTO_TICKET];
        }
    }

    /// <summary>
    ///	Zustand für eine bestimmte
    ///	Gutschein-Karte
    /// </summary>
    public class MP_VOUCHER_REQUEST
    {
        #region fields

        public int lID;

        public int lNumberVoucher;

        public Int16 iNumberCash;

        public int lNumberTicket;

        public t_zeit tzDate;

        public int lValue;

        public Int16 bRefund;

        #endregion fields

        #region methods

        private MP_VOUCHER_REQUEST()
        {
            tzDate = new t_zeit(true);
        }
        #endregion methods
    }
    /// <summary>
    /// basic version of the OEM - command to open the barrier
    /// </summary>
    public class V6_OpenBarrierCommand
    {
        public Byte cCom;

        public enCommands m_Command
        {
            get
            {
                return (enCommands)(cCom);
            }
            set
            {
                cCom = (Byte)value;
            }
        }

        public ushort usSize = 1;

        public enum enCommands
        {
            Close = 0x00,
            Open = 0x01
        };

        /// <summary>
        /// constructor with command
        /// </summary>
        public V6_OpenBarrierCommand(enCommands com)
        {
            cCom = (byte)com;
        }

        /// <summary>
        /// empty
        /// </summary>
        public V6_OpenBarrierCommand()
        {
            cCom = (byte)enCommands.Close;
        }

        /// <summary>
        /// writes the command to a byte array in order to send on net
        /// </summary>
        /// <param name="buf"></param>
        public void WriteToBinaryStream(ref byte[] buf)
        {
            if ((buf == null))
            {
                buf = new Byte[usSize];
            }

            // Only the first byte is written, so a buffer the caller supplies needs at least one
            // element.
            buf[0] = cCom;
        }

        /// <summary>
        /// reads the command from a byte array received on net
        /// </summary>
        /// <param name="arrBuffer"></param>
        /// <param name="nLength"></param>
        public void ReadFromBinaryStream(Byte[] arrBuffer, int nLength)
        {
            cCom = arrBuffer[0];

            // Any byte other than 0 or 1 falls back to Close, so an unknown command never leaves
            // the value at Open. An empty array throws IndexOutOfRangeException. nLength is
            // ignored.
            if (!Enum.IsDefined(typeof(enCommands), (enCommands)cCom))
            {
                m_Command = enCommands.Close;
            }
        }
    }

    /// <summary>
    /// basic version of the OEM - command out of service
    /// </summary>
    public class V6_BESETZT
    {
        public Byte cCom;

        public enCommands m_Command
        {
            get
            {
                return (enCommands)(cCom);
            }
            set
            {
                cCom = (Byte)value;
            }
        }

        public ushort usSize = 1;

        public enum enCommands
        {
            Free = 0x00,
            Closed = 0x01
        };

        /// <summary>
        /// constructor with command
        /// </summary>
        public V6_BESETZT(enCommands com)
        {
            cCom = (byte)com;
        }

        /// <summary>
        /// empty
        /// </summary>
        public V6_BESETZT()
        {
            cCom = (byte)enCommands.Free;
        }

        /// <summary>
        /// writes the command to a byte array in order to send on net
        /// </summary>
        /// <param name="buf"></param>
        public void WriteToBinaryStream(ref byte[] buf)
        {
            if ((buf == null))
            {
                buf = new Byte[usSize];
            }

            buf[0] = cCom;
        }

        /// <summary>
        /// reads the command from a byte array received on net
        /// </summary>
        /// <param name="arrBuffer"></param>
        /// <param name="nLength"></param>
        public void ReadFromBinaryStream(Byte[] arrBuffer, int nLength)
        {
            cCom = arrBuffer[0];

            // Unknown bytes fall back to Free, the same value the parameterless constructor uses.
            if (!Enum.IsDefined(typeof(enCommands), (enCommands)cCom))
            {
                m_Command = enCommands.Free;
            }
        }
    }

    /// <summary>
    ///	Direktes An/Ausschalten der Anlage.
    ///	Diese direkte Möglichkeit die Anlage ausser Betrieb zu nehmen.
    /// </summary>
    public class V6_BETRIEB
    {
        public Byte cCom;

        public enCommands m_Command
        {
            get
            {
                return (enCommands)(cCom);
            }
            set
            {
                cCom = (Byte)value;
            }
        }

        public ushort usSize = 1;

        public enum enCommands
        {
            OutOfOrder = 0x00,
            InService = 0x01
        };

        /// <summary>
        /// constructor with command
        /// </summary>
        public V6_BETRIEB(enCommands com)
        {
            cCom = (byte)com;
        }

        /// <summary>
        /// empty
        /// </summary>
        public V6_BETRIEB()
        {
            cCom = (byte)enCommands.InService;
        }

        /// <summary>
        /// writes the command to a byte array in order to send on net
        /// </summary>
        /// <param name="buf"></param>
        public void WriteToBinaryStream(ref byte[] buf)
        {
            if ((buf == null))
            {
                buf = new Byte[usSize];
            }

            buf[0] = cCom;
        }

        /// <summary>
        /// reads the command from a byte array received on net
        /// </summary>
        /// <param name="arrBuffer"></param>
        /// <param name="nLength"></param>
        public void ReadFromBinaryStream(Byte[] arrBuffer, int nLength)
        {
            cCom = arrBuffer[0];

            // Unknown bytes fall back to InService, so an unrecognised command does not take the
            // plant out of service.
            if (!Enum.IsDefined(typeof(enCommands), (enCommands)cCom))
            {
                m_Command = enCommands.InService;
            }
        }
    }

    /// <summary>
    ///	Behandlung der Betruegerfunktion
    /// </summary>
    public class MP_BETRUEGER
    {
        private UInt16 nummer;
        private UInt16 parking;
        private t_zeit datum;

        /// <summary>
        /// Wire size: 2 bytes number, 2 bytes parking, 6 bytes for datum.
        /// </summary>
        private static int Length = 10;

        public int m_Number
        {
            get
            {
                return nummer;
            }
            set
            {
                // In the default unchecked context, narrowing keeps the low 16 bits: 70000 is
                // stored as 4464 and -1 as 65535.
                nummer = (UInt16)value;
            }
        }

        public int m_Parking
        {
            get
            {
                return parking;
            }
            set
            {
                parking = (UInt16)value;
            }
        }

        public DateTime m_Date
        {
            get
            {
                return datum.m_DateTime;
            }
            set
            {
                datum = new t_zeit(value);
            }
        }

        /// <summary>
        /// empty
        /// </summary>
        public MP_BETRUEGER()
        {
            datum = new t_zeit(true);
        }

        /// <summary>
        ///	Setzen der Werte
        /// </summary>
        public MP_BETRUEGER(UInt16 uNummer, UInt16 uParking, DateTime dtDatum)
        {
            nummer = uNummer;
            parking = uParking;
            datum = new t_zeit(dtDatum);
        }

        /// <summary>
        /// Liest die Objektdaten aus einem Bytestrom ein
        /// </summary>
        /// <param name="arrBuffer">der Bytestrom</param>
        internal void ReadFromBinaryStream(byte[] arrBuffer)
        {
            MemoryStream memorystream = new MemoryStream(arrBuffer);
            BinaryReader binaryreader = new BinaryReader(memorystream);

            // Read as Int16 and reinterpreted with the bits unchanged, so 0xFFFF comes back as
            // 65535, matching the UInt16 writes. The buffer must hold 4 bytes plus the t_zeit
            // record.
            nummer = (UInt16)binaryreader.ReadInt16();
            parking = (UInt16)binaryreader.ReadInt16();
            datum.Read(binaryreader);
        }

        /// <summary>
        /// writes the current object state to a buffer
        /// </summary>
        /// <param name="cBuffer">buffer to write to</param>
        /// <param name="nOffset">offset in the buffer within the start position should be written</param>
        /// <returns>gives back actually written count of bytes</returns>
        internal ushort WriteToBinaryStream(ref byte[] cBuffer, int nOffset)
        {
            if (cBuffer == null)
            {
                // the buffer must exactly hold the length of this object!
                cBuffer = new Byte[Length];
                // A freshly allocated buffer holds only this object, so any offset the caller
                // passed is discarded.
                nOffset = 0;
            }

            // The stream is a fixed 10-byte window starting at nOffset. The caller's buffer must
            // hold Length bytes from nOffset onward, otherwise the MemoryStream constructor
            // throws. The two UInt16 take 4 bytes, so datum must write at most 6, or the write
            // throws NotSupportedException.
            MemoryStream memorystream = new MemoryStream(cBuffer, nOffset, Length);
            BinaryWriter binarywriter = new BinaryWriter(memorystream);

            binarywriter.Write(nummer);
            binarywriter.Write(parking);
            datum.Write(binarywriter);

            return (ushort)Length;
        }
    }
    #endregion  MIC7 structures
}
