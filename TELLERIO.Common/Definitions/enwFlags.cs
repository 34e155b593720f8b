namespace TELLERIO.Common.Definitions
{
    /// <summary>
    /// State of a flash access process.
    /// </summary>
    public enum _FLASH_STATE
    {
        /// <summary>Waiting for a process.</summary>
        _FA_FLAG_WAITING,
        /// <summary>Process executed without errors.</summary>
        _FA_FLAG_OK,
        /// <summary>File is locked.</summary>
        _FA_FLAG_LOCKED,
        /// <summary>File not found in archiv.</summary>
        _FA_FLAG_APB,
        /// <summary>Description file not found.</summary>
        _FA_FLAG_NOT_FOUND
    }

    /// <summary>
    /// Flags for a message.
    /// </summary>
    public enum enwFlags
    {
        /// <summary>Normal rights.</summary>
        NORMAL = 0,
        /// <summary>Make urgent router connection.</summary>
        DRINGEND,
        /// <summary>Save the changed message structure beginning at the specified offset.</summary>
        SPEICHERN,
        /// <summary>No Ack is required.</summary>
        NO_ACK = 0x0003,
        /// <summary>Send Ack for this telegram.</summary>
        ACK_TO_SENDER = 0x0004
    }

    /// <summary>Codes for each single type of message.</summary>
    public enum wCodes
    {
        /// <summary>Dailypass.</summary>
        DP = 0x3001,
        /// <summary>6-digit DeviceID.</summary>
        DP6 = (DP + 0x80),
        /// <summary>Set Currency symbol.</summary>
        SET_CURRENCY = 0x3100,

        /// <summary>Pulse times.</summary>
        PULSZEITEN = 0x3200,
        /// <summary>Parking zones.</summary>
        PARKZONEN = 0x3210,
        /// <summary>Card types.</summary>
        CARDTYPES = 0x3220,
        /// <summary>Card status.</summary>
        CARDSTATUS = 0x3230,
        /// <summary>Name of city zones.</summary>
        ZZ_NAMES = 0x3240,
        /// <summary>Blacklist.</summary>
        BLACKLIST = 0x3250,
        /// <summary>Time zone file system.</summary>
        ZEITZONEN = 0x3300,
        /// <summary>Tariff groups.</summary>
        TARIFGRUPPEN = 0x33FF,
        /// <summary>Tariffs for accounts.</summary>
        TARIFE = 0x3400,
        /// <summary>Holidays.</summary>
        FEIERTAGE = 0x3410,
        /// <summary>v2 Tariff information for individual accounts.</summary>
        TARIFE2 = 0x3420,
        /// <summary>v3 Tariff information for individual accounts.</summary>
        TARIFE3 = 0x3430,

        /// <summary>Discounter.</summary>
        DISCOUNTER = 0x3500,

        /// <summary>Fixed prices data.</summary>
        FESTPREISE = 0x3600,
        /// <summary>Ferry terminal information of departures and arrivals.</summary>
        FAHRPLAN = 0x3700,
        /// <summary>Article data.</summary>
        ARTIKELDATEN = 0x3800,
        /// <summary>Dispatch message.</summary>
        DISPATCH_MESSAGE = 0x3900,
        /// <summary>Flags that rule the display.</summary>
        MESSAGE_FLAGS = 0x3920,
        /// <summary>Card_Group.</summary>
        CARD_GROUP = 0x3A00,
        /// <summary>v2 Picture with barcode.</summary>
        PICTURE_BARCODE = 0x3B00,

        /// <summary>Test barrier process ("Vereinzelung").</summary>
        TEST = 0x0400,
        /// <summary>Barrier number.</summary>
        SCHRANKE_NUMMER = 0x0403,
        /// <summary>Barrier open.</summary>
        SCHRANKE_AUF = 0x0404,
        /// <summary>Power on/off.</summary>
        BETRIEB = 0x0405,
        /// <summary>Full/Free signalling.</summary>
        BESETZT = 0x0408,
        /// <summary>Synchronise clock time.</summary>
        UHRSTELLEN = 0x0409,
        /// <summary>Free availability to daypass txs.</summary>
        DP_FREI_EINMAL = 0x040A,
        /// <summary>Set anti passback flag.</summary>
        APB_EIN = 0x040B,
        /// <summary>Card update in a raiway ticket machine.</summary>
        UPDATE_CARD = 0x040C,
        /// <summary>Card type information.</summary>
        KARTENTYP = 0x040E,
        /// <summary>Redirect the counter display value to another counter. (Event)</summary>
        COUNTER_STATUS = 0x040F,
        /// <summary>Reset anti passback flag.</summary>
        APB_EINMAL = 0x0413,
        /// <summary>Transfer billing request.</summary>
        ABR_SENDEN = 0x0414,
        /// <summary>Polling for remote access.</summary>
        POLL = 0x041A,
        /// <summary>Defective magnetic card.</summary>
        ERSATZKARTE = 0x041E,
        /// <summary>Dataset version request.</summary>
        DATEIVERSION = 0x0420,

        /// <summary>Vehicle joins the (long-term) parking area.</summary>
        EINFAHRT_KFZ = 0x0421,
        /// <summary>Request for a discount on a museum ticket machine.</summary>
        ABR_DISCOUNT = 0x0422,
        /// <summary>Request for a discount on a day ticket machine.</summary>
        TAGESABR_DISC = 0x0423,
        /// <summary>Remote access of free counter.</summary>
        FREIE_KONT = 0x0424,
        /// <summary>Service counter number check.</summary>
        KONTPRUEF = 0x0425,
        /// <summary>Remote access of value card.</summary>
        VALUE_CARD = 0x0426,
        /// <summary>Remote access of the cash box.</summary>
        CASH_COUNTER = 0x0427,
        /// <summary>Defined message output for display.</summary>
        SHOW_MESSAGE = 0x0428,
        /// <summary>Defined message output for printer.</summary>
        PRINT_MESSAGE = 0x0429,
        /// <summary>Who is there?</summary>
        WER_DA = 0x042A,
        /// <summary>EC information for a parking terminal.</summary>
        EC_RESPONSE = 0x042B,
        /// <summary>
        /// 0x042C, between EC_RESPONSE and FLASH_READ. Several names in this enum share a value
        /// (0x042E, 0x2109, 0x210A, 0x210B, 0x3800). Converting a received number gives only one of
        /// them, and a switch cannot list two equal-valued names as separate cases.
        /// </summary>
        ENCODE_TICKET = 0x042C,
        /// <summary>
        /// Same value as FLASH_WRITE; a received 0x042E matches both, and ToString may show either
        /// name.
        /// </summary>
        GET_CONFIG = 0x042E,

        /// <summary>DFMC: Echo command (Simulates occupancy).</summary>
        SET_CAPACITY = 0x0440,
        /// <summary>DFMC: Echo command (Simulates occupancy).</summary>
        SET_OCCUPATION = 0x0441,
        /// <summary>DFMC: relay information from FP00-Module.</summary>
        SET_TS_RELAIS = 0x0442,
        /// <summary>Operation Mode changed due to operator service request.</summary>
        BETRIEB_MANUELL = 0x0443,
        /// <summary>EL Pack: Simulate FP01 signals.</summary>
        SET_TS01_VALUES = 0x0444,
        /// <summary>EL Pack: Simulate traffic class.</summary>
        CODE_CARCLASS = 0x0445,
        /// <summary>Listsystem: Set message to unused.</summary>
        CODE_ALARM_MESSAGES = 0x0446,
        /// <summary>Sent from DFMC Manager to reset alarms when user acknowledged them.</summary>
        CODE_RESET_TERMINAL = 0x0447,
        /// <summary>EL Pack: Optional: Replies a supplement for vehicle class.</summary>
        CODE_CARCLASS2 = 0x0448,
        /// <summary>EL Pack: Optional: Replies an additional information for vehicle class.</summary>
        CODE_CARCLASS3 = 0x0449,
        /// <summary>TDL: transmit end</summary>
        CODE_TXEND = 0x0450,
        /// <summary>Data loop information 0=no change 1=feed 2=exit.</summary>
        CODE_LOOP_CHANGED = 0x0451,
        /// <summary>Starts a sequence to control a synchronisation process.</summary>
        CODE_START_SYNC = 0x0452,
        /// <summary>Indicates the controler to try refreshing the reader.</summary>
        CODE_ENABLE_NEXT_CARD = 0x0453,
        /// <summary>Transmit traffic state.</summary>
        CODE_TRAFFIC = 0x0454,
        /// <summary>
        /// 0x0455, directly after CODE_TRAFFIC in the 0x0440–0x0455 block.
        /// </summary>
        CODE_REBOOT = 0x0455,

        /// <summary>Free for application specific messages; displayed by PP60DM_SERVICE on GUI/Textbox window.</summary>
        MESSAGE = 0x1000,
        /// <summary>Another well-specified freebie.</summary>
        MESSAGE_EX = 0x1001,
        /// <summary>Encapsulated any pack in a pack.</summary>
        MESSAGE_ENCAPS = 0x1002,

        /// <summary>acknowledge (packet received correctly - IP-Level).</summary>
        ACK = 4102,
        /// <summary>not acknowledged (packet not correctly - IP-Level).</summary>
        NAK = 4111,
        /// <summary>This code will be sent by a radio router that stops sending when acknowledge expires.</summary>
        TIMEOUT_ACK = 0x1010,

        /// <summary>Accounting particulars.</summary>
        ABRECHNUNGSDATEN = 0x2101,
        /// <summary>Fraud.</summary>
        BETRUEGER = 0x2102,
        /// <summary>Discounter (offline).</summary>
        DISCOUNTER_1 = 0x2103,
        /// <summary>Discounter (online).</summary>
        DISCOUNTER_2 = 0x2104,
        /// <summary>Inquiry of eurocheque card data.</summary>
        ECKARTE_ANFRAGE = 0x2105,
        /// <summary>Inquiry against controller.</summary>
        KONT_ANFRAGE = 0x2106,
        /// <summary>Condition of the drive of a pass system.</summary>
        STATUSMELDUNG = 0x2107,
        /// <summary>Condition of a payment desk.</summary>
        STATUSCASHCOUNTER = 0x2108,
        /// <summary>Debit of eurocheque card.</summary>
        ECKARTE_BUCHEN = 0x2109,
        /// <summary>Base an enquiry for a choice by radio.</summary>
        FUNKAUSW_ANFRAGE = 0x210A,
        /// <summary>complete an enquiry for a radio-selection.</summary>
        FUNKAUSW_ANFRAGEEXT = 0x210B,
        /// <summary>Interim accounting.</summary>
        ZWIABRECHNUNG = 0x210C,
        /// <summary>Payment the BZAHL terminal</summary>
        BZAHL_IN = 0x210D,
        /// <summary>Commands emitted by a OROS ticket machine</summary>
        OROS_KOMANDO = 0x210E,
        /// <summary>Inquiry against the service tariff processing.</summary>
        STP_ANFRAGE = 0x210F,
        /// <summary>Inquiry against Discount History of a Person.</summary>
        DISCOUNT_REQUEST = 0x2110,
        /// <summary>Inquiry against Options of a Carpark.</summary>
        OPTIONEN_ANFRAGE = 0x2111,
        /// <summary>Inquiry against valid Dates of a weekly or monthly ticket.</summary>
        WEEKMONTH_REQUEST = 0x2112,
        /// <summary>max. length of text</summary>
        LENGTH_TEXT_ONTO_TICKET = 0x12,
        /// <summary>Request cardowner data.</summary>
        CARDOWNERS_REQUEST = 0x2113,
        /// <summary>Request voucherdata.</summary>
        VOUCHER_REQUEST = 0x2114,
        /// <summary>max. 20 vouchers.</summary>
        MAX_VOUCHERS = 0x14,
        /// <summary>special stuff</summary>
        SPECIAL_REQUEST = 0x2115,

        /// <summary>
        /// Written in decimal; equals 0x2119, above SPECIAL_REQUEST (0x2115) in the 0x21xx range.
        /// </summary>
        ECKARTE_BUCHEN_ANTWORT = 8473,
        /// <summary>
        /// Written in decimal; equals 0x2120. ABRECHNUNGSDATEN itself is 0x2101.
        /// </summary>
        ABRECHNUNGSDATEN2 = 8480,
        /// <summary>
        /// Written in decimal; equals 0x2121. ZWIABRECHNUNG itself is 0x210C.
        /// </summary>
        ZWIABRECHNUNG2 = 8481,

        /// <summary>Read a file from the flash archiv of a string terminal or a mobile phone</summary>
        FLASH_READ = 0x042D,
        /// <summary>Write a file to the flash archiv on a str terminal or a mobile phone.</summary>
        FLASH_WRITE = 0x042E,
        /// <summary>Send the status code of a flash access to the client that has started the process.</summary>
        FLASH_STATUS = 0x042F,

        /// <summary>Freight and baggage to collect.</summary>
        FLUGGI_KASSIEREN = 0x2109,
        /// <summary>Enquiry against the visitor affairs.</summary>
        BESUCHER_KASSIEREN = 0x210A,
        /// <summary>Stock taking.</summary>
        INVENTUR = 0x210B,

        /// <summary>Modul access to files.</summary>
        ANFRAGEDATEI = 0x2208,

        /// <summary>For the TECO_Tower. The message to the display service to present log data to the user.</summary>
        TECOTOWER = 0x3800,
        /// <summary>For the TECO_Tower. The request from the display service to request log data from the server.</summary>
        TECOTOWER_REQUEST = 0x3801,

        /// <summary>For the TeCO VID display service. Outputs messages over a fixed display for "waiting", "stop", ..</summary>
        VID = 0x3802,
        /// <summary>For the TeCO Encoder server. Will be sent from VIDDB architecture to encoder to encode/print an IST ticket.</summary>
        ENCODER = 0x3803,
        /// <summary>For the VID-DB architecture. The control service sends the event to a client that will VIDDB.</summary>
        VID_DB = 0x3804,
        /// <summary>For the Log-Server. Logs messages that will be sent over an TELLERIO net from other clients.</summary>
        LOGSERVER = 0x3805,
        /// <summary>For VZ28. Writes a log message.</summary>
        VZ28 = 0x3806,
        /// <summary>For Elavon credit card terminals. Provides transfer of information from PaymentServer to POI320 class.</summary>
        EL_PAYMENT = 0x3807,
        /// <summary>For ErcServer.</summary>
        CARD_REQUEST = 0x3808,
        /// <summary>For TeCO Tower Ticket module.</summary>
        TicketRequest = 0x3809,

        /// <summary>New WorkPlus CPL data exchange for access session counting.</summary>
        ACCESS_CONFLICT_REQUEST = 0x3810,

        /// <summary>New WorkPlus CPL data exchange for intercom call route assignment.</summary>
        INTERCOM_REQUEST = 0x3820,

        /// <summary>For TeCO Tower alarm reporting.</summary>
        ALARM_REQUEST = 0x3850
    }
}
