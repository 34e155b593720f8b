using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TELLERIO.Common.Definitions.Events;

namespace TELLERIO.Common.Definitions
{
	/// <summary>
	/// Fixed 9-byte record of Int32, Int16, Int16 and byte, little-endian as BinaryWriter writes
	/// them.
	/// </summary>
	public class MP_ERSATZKARTE
	{
		public Int32	lPreis;
		public Int16	iActive;
		public Int16	sKarenzzeit;
		public byte		cParking;

		public MP_ERSATZKARTE(Int32 fee, Int16 Active, Int16 ToleranceTime, byte Parking)
		{
			lPreis				= fee;
			iActive				= Active;
			sKarenzzeit			= ToleranceTime;
			cParking		= Parking;
		}

		public MP_ERSATZKARTE(byte[] data)
		{
			ReadFromBinaryStream(data);
		}

		public UInt16 WriteToBinaryStream(ref byte[] data)
		{
			// The stream wraps the caller's array and cannot grow, so data needs at least 9 bytes
			// or the writes throw NotSupportedException.
			BinaryWriter bw= new BinaryWriter(new MemoryStream(data));

			bw.Write(lPreis);
			bw.Write(iActive);
			bw.Write(sKarenzzeit);
			bw.Write(cParking);

			// 1 + 4 + 2 + 2 = 9, the number of bytes written above.
			return 1+sizeof(Int32)+sizeof(Int16)+sizeof(Int16);
		}

		public void ReadFromBinaryStream(byte[] data)
		{
			// Must read in the write order; fewer than 9 bytes throws EndOfStreamException.
			BinaryReader br= new BinaryReader(new MemoryStream(data));

			lPreis			= br.ReadInt32();
			iActive			= br.ReadInt16();
			sKarenzzeit		= br.ReadInt16();
			cParking		= br.ReadByte();
		}
	}

	public class MP_TRAFFIC_MODE
	{
		public enum enCommands
		{ 
			Off,
			On
		};

		public byte cCom;

		public enCommands m_Command
		{
			get {return (enCommands)cCom;}
			set {cCom=(byte)value;}
		}
		/// <summary>
		/// Wire size is the single command byte.
		/// </summary>
		public ushort	usSize = (ushort)(1);

		public MP_TRAFFIC_MODE(enCommands com)
		{
			cCom = (byte)com;
		}


		public MP_TRAFFIC_MODE()
		{
			cCom = (byte)0;
		}

		public void WriteToBinaryStream(ref byte[] buf)
		{
			// buf is passed by ref, so a buffer allocated here reaches the caller.
			if(buf==null) buf = new byte[usSize];
			buf[0]=cCom;
		}

		public void ReadFromBinaryStream(byte[] arrBuffer, int nLength)
		{
			cCom = (byte)(arrBuffer[0]);

			// Any byte other than 0 or 1 is stored as Off.
			if(!Enum.IsDefined(typeof(enCommands),(int)cCom))
				m_Command = enCommands.Off;
		}
	}

	public class Constants
	{
		public const ushort PuffSize	= 600;
		public const byte SOH			= 0x01;
		public const byte STX			= 0x02;
		public const byte ETX			= 0x03;
		public const byte EOT			= 0x04;
		public const byte ENQ			= 0x05;
		public const byte ACK			= 0x06;
		public const byte DLE			= 0x10;
		public const byte NAK			= 0x15;
		public const byte ETB			= 0x17;

		public const int DP_MAX			= 10000;

	}

	public class InfoStringList : List<string>
    {
		private const string separator = "!";

		// ctors................
		public InfoStringList(List<string> list)
		{
			ListText=list;
		}

		public InfoStringList()
		{
		}

		/// <summary>
		/// The getter returns this list itself, not a copy. Setting null leaves a single
		/// "***ERROR***" entry.
		/// </summary>
		public List<string> ListText 
		{
			get {return (List<string>)this;}
			set 
			{
				Clear();
				if(value!=null)
				{
					foreach(string s in value)
					{
						Add(s);
					}
				}
				else
				{
					Add("***ERROR***");
				}
			}
		}

		// formatted info string
		// {type}!{item0}!{item1}!.....!{itemN}!
		// {type} is "SL" for SmallLabel
		public override string ToString()
		{
			// Every item is followed by the separator, so items "a" and "b" with type T give
			// "!T!a!b!".
			string str = separator + vdevEvents.TypeString(this.GetType()) + separator;

			foreach(string s in this)
			{
				str += s;
				str += separator;
			}
			return str;
		}	


		/// <summary>
		/// converts a formatted string from above into an InfoStringList.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static InfoStringList Parse(string val)
		{
			InfoStringList slist = new InfoStringList();
			// "!T!a!b!" splits into "", "T", "a", "b" and "", so items start at index 2. Empty
			// items are dropped, and an item containing "!" splits into several.
			string[] tmp = val.Split(separator.ToCharArray());
			for(int i=2; i<tmp.Length;i++)
			{
				if(tmp[i].Length>=1) slist.Add(tmp[i]);
			}
			// Never returns an empty list; a marker entry stands in.
			if(slist.Count<1) 
				slist.Add("**ERROR**");
			
			return slist;
		}

    }

	#region class CsvString

	/// <summary>
	/// Parses and emits strings in CSV format
	/// 1. create CsvString either empty from scratch or by parsing a dabase record.
	/// 2. use Add method to assembe request string
	/// 3. set IsReady to confirm.
	/// 4. use strReq to generate csv string for database query.
	/// 5  use SetField methods to change only single values in the CSV (fast!).
	/// </summary>
	public class CsvString
	{
		/// <summary>
		/// the generated CSV request string
		/// </summary>
		public string strReq;
		/// <summary>
		/// Field array parsed from strReq. Add changes only strReq, so Req, Size and the getters
		/// are stale until Rebuild.
		/// </summary>
		private string[] req;
		/// <summary>
		/// the ascii binary version of the CSV string
		/// </summary>
		
		public byte[] m_Ascii
		{
			get	// get ascii buffer
			{
				// Code page 0 is the system default ANSI code page.
				return Encoding.GetEncoding(0).GetBytes(strReq);
			}
			set // set ascii buffer
			{
				Encoding encoding = Encoding.GetEncoding(0);
				strReq = encoding.GetString(value, 0, value.GetLength(0));
				// A trailing separator counts as one more, empty field.
				req = strReq.Split(Separator);
                _Size = req.Length;
			}
		}
		
		/// <summary>
		///  the fields in the csv string as readonly array.
		/// <br>if CSV string was changed do not change array for itself, use the methods
		/// SetField() instead.
		/// </br>
		/// </summary>
		public string[] Req
		{
			get {return req; }
		}

		private int _Size;

		/// <summary>
		/// the number of fields in the request array ()
		/// </summary>
		public int Size 
		{
			get {return _Size; }
		}

		/// <summary>
		/// flag, am I ready for export?
		/// </summary>
		public bool IsReady;
		public char Separator = ';';

		/// <summary>
		/// set a field with a text string
		/// </summary>
		/// <param name="idx">field index</param>
		/// <param name="newVal">new field value</param>
		public void SetField(int idx, string newVal)
		{
			req[idx] = newVal;
			strReq="";
			// Every field, including the last, is followed by the separator, so fields a and b
			// give "a;b;". Only the first Size entries of req are written. An idx outside req
			// throws IndexOutOfRangeException.
			for(int i=0; i<Size;i++) strReq += (req[i] + Separator);
		}

		/// set a field with a number
		/// <param name="idx">field index</param>
		/// <param name="newVal">new field value</param>
		public void SetField(int idx, int newVal)
		{
			req[idx] = newVal.ToString("D");
			strReq="";
			for(int i=0; i<Size;i++) strReq += (req[i] + Separator);
		}

		/// <summary>
		/// set a field with a DateTime element
		/// </summary>
		/// <param name="idx">field index</param>
		/// <param name="newVal">new field value</param>
		public void SetField(int idx, DateTime newVal)
		{
			req[idx] = WriteDateCompact(newVal);
			strReq="";
			for(int i=0; i<Size;i++) strReq += (req[i] + Separator);
		}

		/// <summary>
		/// read date time field in a csv string.
		/// </summary>
		/// <param name="s">csv date time field by value</param>
		/// <returns></returns>
		public static DateTime ReadDateCompact(string s)
		{
			// Shorter input yields the current local time instead of failing. Only the first 14
			// characters are read, and non-digits throw FormatException.
			if(s.Length<14) 
				return DateTime.Now;

			DateTime dt = new DateTime(int.Parse(s.Substring(0,4)), int.Parse(s.Substring(4,2)), int.Parse(s.Substring(6,2)),
										int.Parse(s.Substring(8,2)), int.Parse(s.Substring(10,2)), int.Parse(s.Substring(12,2)));
			return dt;
		}
		
		/// <summary>
		/// write a compact date string for field data.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static string WriteDateCompact(DateTime d)
		{
			// 14 digits in the order year, month, day, hour, minute, second, as ReadDateCompact
			// expects.
			return string.Format("{0:D04}{1:D02}{2:D02}{3:D02}{4:D02}{5:D02}",d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
		}

		/// <summary>
		/// set a field with a boolean element
		/// </summary>
		/// <param name="idx">field index</param>
		/// <param name="newVal">new field value</param>
		public void SetField(int idx, bool newVal)
		{
			// Gives "True" or "False", which GetBool parses back.
			req[idx] = newVal.ToString();
			strReq="";
			for(int i=0; i<Size;i++) strReq += (req[i] + Separator);
		}

		public string GetString(int idx) { return req[idx]; }
		public int GetInt32(int idx) { return int.Parse((string)req[idx]); }
		public DateTime GetDateTimeCompact(int idx) { return ReadDateCompact((string)req[idx]); }
		public bool GetBool(int idx) { return bool.Parse(req[idx]); }

		/// <summary>
		/// empty ctor. construct your own CSV request here.
		/// </summary>
		public CsvString()
		{
			strReq = "";
		}

		/// <summary>
		///  add a single column to a request string
		/// </summary>
		public void Add(string field)
		{
			// While strReq is empty the next field replaces it, so an empty first field leaves no
			// separator behind.
			if(strReq==null || strReq.Length<1) {strReq = field; return;}
			strReq += Separator + field;
		}

		/// <summary>
		/// update header info for an already filled request string
		/// </summary>
		public int Rebuild()
		{
			// Call this after Add and before using Req, Size, SetField or the getters.
			req = strReq.Split(Separator);
			_Size = req.Length;
			IsReady=true;
			return _Size;
		}

		/// <summary>
		/// constructs a string with as many fields as declared
		/// </summary>
		/// <param name="nFields">the number of empty fields</param>
		public CsvString(int nFields)
		{
			Init(nFields, Separator);
		}
		public CsvString(int nFields, char separator)
		{
			Init(nFields, separator);
		}
		private void Init(int nFields, char separator)
		{
			_Size = nFields;
			Separator = separator;
			// strReq starts null here, and += treats null as empty. nFields 3 gives "0;0;0;",
			// which splits into four entries while Size stays 3, so SetField reproduces the same
			// form.
			for(int i=0; i<Size; i++) {strReq += "0" + Separator;}
			req = strReq.Split(Separator);
		}

		/// <summary>
		/// parse a csv response
		/// </summary>
		/// <param name="Record"></param>
		public CsvString(string Record)
		{
			CreateFromString(Record);
		}

		/// <summary>
		/// parse a csv response with user defined separator char
		/// </summary>
		/// <param name="Record"></param>
		/// <param name="separator"></param>
		public CsvString(string Record, char separator)
		{
			// Separator must be set before CreateFromString splits with it.
			Separator = separator;
			CreateFromString(Record);
		}

		/// <summary>
		/// create the contructed object with the given string as core
		/// </summary>
		/// <param name="Record"></param>
		private void CreateFromString(string Record)
		{
			strReq = Record;
			req = strReq.Split(Separator);
			_Size = req.Length;
		}
	}

	#endregion class CsvString


	/// <summary>
	/// Message object to transfer data between layers and applications
	/// </summary>
	public class DeviceMessage
    {
		/// <summary>
		/// 0x80000000 exceeds the int range of the enum, hence the unchecked casts.
		/// </summary>
		[Flags]
		public enum Flags	// for flags element: 32bit field
		{
			// HighWord Extensions
			DM6_P1_DWORD = unchecked((int)0x80000000),	// flag: the P1 value is 4-byte dword
			DM6_P2_DWORD = unchecked((int)0x40000000),	// flag: the P2 value is 4-byte dword
			DM6_P12_DWORD= DM6_P1_DWORD | DM6_P2_DWORD,
			DM6_P1_CURRENCY = unchecked((int)0x20000000),	// flag: the P1 value is a currency value
			DM6_P2_CURRENCY = unchecked((int)0x10000000),	// flag: the P2 value is a currency value
			DM6_RESERVE = unchecked((int)0x08000000),		// reserved - for future expansion
			DM6_P1_TIME = unchecked((int)0x04000000),		// flag: the P1 value is in seconds
			DM6_P2_TIME = unchecked((int)0x02000000),		// flag: the P2 value is in seconds
			DM6_P1_HEX = unchecked((int)0x01000000),		// flag: P1 is a HEX value
			DM6_P2_HEX = unchecked((int)0x00800000),		// flag: P2 is a HEX value
			DM6_VRN = unchecked((int)0x00400000),			//   V- ref. nbr.
			DM6_CUR_HAS_DEC = unchecked((int)0x00200000),	//   currency has decimals
			DM6_PAYMENT_INFO = unchecked((int)0x00100000),
			// LowWord Extensions
			DM6_SPECIAL = unchecked((int)0x00020000),		// special message
			DM6_HOTEL = unchecked((int)0x00010000),		//   hoteldata containded 

			// Flags
			DM6_STATUS = unchecked((int)0x00000001),		// is a status message
			DM6_CODEVID = unchecked((int)0x00000002),		// is a code verification message
			DM6_CARDTYPE= unchecked((int)0x00000004),		// bitflags are used to specify provider source!
			DM6_CARDTYPE_RANGE= unchecked((int)0x0000FFF0),	// bitflags are used to specify provider source!
		}

		public uint sequence;
		public t_zeit datum;
		public ushort message;
		public uint nummer;
		public int P1;
		public int P2;
		public byte[] text;
		public byte device;
		public Flags enFlags;
		public byte[] szInfo;
		public byte[] oAppendix;
		public const uint MESSAGE_BASE_ID = 300;	// base id for messages comming in

		/// <summary>
		/// 4 + 6 + 2 + 4 + 8 + 42 + 1 + 4 = 71 bytes. This is the header written by oRawData, with
		/// the t_zeit date as 6 bytes and text and szInfo as 21 bytes each.
		/// </summary>
		public const int	Length = sizeof(uint) + 6 * sizeof(byte) + sizeof(ushort) +
			sizeof(uint) + 2 * sizeof(int) + 2 * ((20 + 1) * sizeof(byte)) +
			sizeof(byte) + sizeof(uint);
		/// <summary>
		/// Grows by the appendix length; the raw buffer is allocated at this size.
		/// </summary>
		public int iLen = Length; // for compatibility reasons, remember its default before
		// modification

		// Constructors..........
		public DeviceMessage()
		{
			datum = new t_zeit(true);
			sequence=1; enFlags = Flags.DM6_P12_DWORD;
			text = new byte[20+1];
			szInfo = new byte[20+1];
		}

		public DeviceMessage(int iMessage, uint iNum, int p1, int p2, Flags dwFlags, byte dev, string t1, string t2, byte[] Appendix)
		{
			datum = new t_zeit(true);
			sequence=1;
			message = (ushort)iMessage; nummer = iNum; device = dev; P1 = p1; P2 = p2;
			text = new byte[20+1];
			szInfo = new byte[20+1];
			// Flags of 0 become DM6_P12_DWORD, so P1 and P2 are marked as dwords by default.
			enFlags = dwFlags==0 ? Flags.DM6_P12_DWORD : dwFlags;
			for(int i=0; i<20+1;i++) text[i] = szInfo[i] = 0;

			Text1 = t1;
			Text2 = t2;

			if(Appendix!=null)
			{
				iLen += Appendix.GetLength(0);
				// Cloned so later changes to the caller's array do not alter the message.
				oAppendix = (byte[]) Appendix.Clone();
			}
			else
				oAppendix=null;
		}

		public DeviceMessage(byte[] arrData)
		{
			oRawData = arrData;
		}

		public byte[] oRawData
		{
			// get raw data array from object attributes
			get
			{
				// The buffer has a fixed size, so text and szInfo must stay 21 bytes each for the
				// later fields to land at their offsets.
				byte[] rawData = new byte[iLen];
				BinaryWriter bw = new BinaryWriter(new MemoryStream(rawData));
				bw.Write(sequence);
				datum.Write(bw);
				bw.Write(message);
				bw.Write(nummer);
				bw.Write(P1);
				bw.Write(P2);
				bw.Write(text);
				bw.Write(device);
				bw.Write((uint)enFlags);
				bw.Write(szInfo);
				if(oAppendix!=null)
					bw.Write(oAppendix);
				return rawData;
			}

			// construct DeviceMessage from raw data
			set
			{
				BinaryReader br = new BinaryReader(new MemoryStream(value));
				sequence		= br.ReadUInt32();
				// Only the 71-byte header is read. An appendix is not restored, so oAppendix stays
				// null and iLen stays Length.
				datum = new t_zeit(false);
				datum.Read(br);
				message			= br.ReadUInt16();
				nummer			= br.ReadUInt32();
				P1				= br.ReadInt32();
				P2				= br.ReadInt32();
				text			= br.ReadBytes(21);
				device			= br.ReadByte();
				enFlags			= (Flags)br.ReadUInt32();
				szInfo			= br.ReadBytes(21);
			}
		}
		public string Text1
		{
			get
			{
				try
				{
					// Exactly 20 bytes are decoded, and trailing zero bytes come back as '\0'
					// characters. Byte 21 is not read.
					return Encoding.GetEncoding(Globals.CodePage).GetString(text, 0, 20);
				}
				catch
				{
					return (new ASCIIEncoding()).GetString(text,0,20); //try ascii as backup
				}
			}
			set
			{
				try
				{
					// null leaves the previous text in place.
					if(value==null) return;
					for(int i=0; i<21;i++) text[i] = 0;
					Encoding encoding = Encoding.GetEncoding(Globals.CodePage);
					// At most 20 characters are encoded. If they need more than 21 bytes, CopyTo
					// throws and the field is left cleared.
					int len = value.Length>20 ? 20 : value.Length;
					encoding.GetBytes(value.ToCharArray(),0, len).CopyTo(text,0);
				}
				catch
				{
					text[0] = 0;	// empty field
				}
			}
		}
		public string Text2 // getter/setter for Text2
		{
			get
			{
				try
				{
					return Encoding.GetEncoding(Globals.CodePage).GetString(szInfo, 0, 20);
				}
				catch
				{
					return (new ASCIIEncoding()).GetString(szInfo,0,20); //try ascii as backup
				}
			}
			set
			{
				// null leaves the previous text in place; truncation is the same as for Text1.
				if(value==null) return;
				try
				{
					Encoding encoding = Encoding.GetEncoding(Globals.CodePage);
					for(int i=0; i<21;i++) szInfo[i] = 0;
					int len = value.Length>20 ? 20 : value.Length;
					encoding.GetBytes(value.ToCharArray(),0, len).CopyTo(szInfo,0);
				}
				catch
				{
					szInfo[0] = 0;	// empty field
				}
			}
		}

		/// <summary>
		/// The card type lives in bits 4..15 (mask 0xFFF0). DM6_CARDTYPE marks it as present, and
		/// without that bit the getter returns 0.
		/// </summary>
		public int m_CardTypeFlags
		{
			get
			{
				if((enFlags & Flags.DM6_CARDTYPE) == 0) return 0;
				return (int)(((int)enFlags & (int)Flags.DM6_CARDTYPE_RANGE) >> 4);
			}

			set
			{
				int i = value;
				enFlags |= Flags.DM6_CARDTYPE;
				// Bits are ORed in and never cleared, so setting 1 then 2 reads back 3. Values
				// above 4095 reach the flag bits above; 4096 sets DM6_HOTEL.
				enFlags |= (Flags)(i << 4);
			}
		}

		
		public static Flags CardTypeFlag(int nCardType)
		{
			// nCardType 3 gives 0x4 | 0x30 = 0x34, the same bits the m_CardTypeFlags setter adds.
			return (Flags)((int)Flags.DM6_CARDTYPE | (nCardType << 4));
		}
	}

	#region class t_zeit

	/// <summary>
	/// Date and time in six bytes, with jahr counting years since 1900. Wire order is tag, monat,
	/// jahr, stunde, minute, sekunde.
	/// </summary>
	public class t_zeit
	{
		/// <summary>
		/// Cumulative days before each month, indexed by month 1..12. Index 13 is the year length
		/// and index 0 is padding. Row 1 is for years with jahr % 4 == 0.
		/// </summary>
		public static double[][] monatstage = 
			new double[][] { new double[14] { 0, 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365},
							   new double[14] { 0, 0, 31, 60, 91, 121, 152, 182, 213, 244, 274, 305, 335, 366} };

		public byte tag;
		public byte monat;
		public byte jahr;
		public byte stunde;
		public byte minute;
		public byte sekunde;

		public DateTime m_DateTime
		{
			get
			{
				// Throws ArgumentOutOfRangeException when the fields do not form a real date.
				return new DateTime(jahr+1900, monat, tag, stunde, minute, sekunde);
			}

			set
			{
				DateTime d = value;
				// Years outside 1900..2155 do not fit the byte.
				jahr	= (byte)(d.Year-1900);
				monat	= (byte)d.Month;
				tag		= (byte)d.Day;
				stunde	= (byte)d.Hour;
				minute	= (byte)d.Minute;
				sekunde	= (byte)d.Second;
			}
		}

		public byte[] m_ByteArray
		{
			get
			{
				byte[] arr = {tag, monat, jahr, stunde, minute, sekunde};
				return arr;
			}
		}
			
		/// <summary>
		/// construct a date object either with the actual time (true) or 0-date  (false).
		/// <seealso cref="t_zeit.DoubleValue">DoubleValue Setget member</seealso>
		/// </summary>
		/// <param name="bActTime"></param>
		public t_zeit(bool bActTime)
		{
			if(!bActTime)
			{
				// The "0-date" is jahr 103, month 1, day 1, midnight, not jahr 0.
				jahr = 103; monat = 1; tag = 1; stunde = 0; minute = 0; sekunde = 0;
				return;
			}

			DateTime dt = DateTime.Now;

			jahr	= (byte)(dt.Year-1900);
			monat	= (byte)dt.Month;
			tag		= (byte)dt.Day;
			stunde	= (byte)dt.Hour;
			minute	= (byte)dt.Minute;
			sekunde	= (byte)dt.Second;
		}

		/// <summary>
		/// construct a date from a DataTime object
		/// </summary>
		public t_zeit(DateTime dt)
		{
			m_DateTime = dt;
		}
				
			/// <summary>
		/// check if t_zeit object represents something meaningful
		/// </summary>
		public bool IsValid
		{
			get
			{
				int anweis = 0;
				// These are range checks only: day 31 passes for every month, and jahr above 199
				// is rejected.
				if(jahr>199)	{anweis=5;}
				if(monat>12 || monat<1)		{anweis=4;}
				if(tag>31 || tag<1)			{anweis=3;}
				if(stunde>23 || stunde<0)	{anweis=2;}
				if(minute>59 || sekunde>59)	{anweis=1;}
				return anweis==0;
			}		
		}

		/// <summary>
		/// return the decimal value for a date, start at jan,1. 1900
		/// </summary>
		/// <returns></returns>
		public double ToDouble()
		{
			// Counts days from jahr 0, month 1, day 1 (value 0), with every jahr % 4 == 0 counted
			// as a leap year and the time as a fraction. jahr 1, January 1, 12:00 gives 366.5.
			// Invalid fields also give 0.
			double dd=0;
			if(!IsValid) return 0;
			dd = (double)sekunde/3600/24;
			dd += (double)minute/1440;
			dd += (double)stunde/24;
			dd += tag;

			if(jahr%4==0) 
			{
				dd += monatstage[1][monat];
				dd -=1;
			}
			else
				dd += monatstage[0][monat];

			dd += jahr*365;
			dd += (jahr-jahr%4)/4.0;

			return dd;
		}

		/// <summary>
		/// initialize a date and time structure using a decimal value
		/// </summary>
		/// <param name="ssaavvee"></param>
		private void FromDouble(double ssaavvee)
		{
			int i, sch=0;
			double mtage, rem;
			mtage	= ssaavvee;
			double jhalt = 366;
			tag = 100;	// init gives computer implicit error, ignore
			// Outside 0..73050 the fields keep their values except tag = 100, which IsValid
			// rejects.
			if(mtage<0 || mtage >73050) return;
			// Whole day counts are nudged upward so a value at a year boundary, such as 366, lands
			// on January 1 of the next year instead of past month 12 of the previous one.
			if(mtage - (long)mtage == 0) mtage += 0.0000001;

			// jhalt is the length of year jahr: 366 for jahr 0, then updated after each increment.
			for(jahr=0; mtage > jhalt; jhalt = (jahr % 4 == 0) ? 366 : 365) 
			{
				mtage -= jhalt;
				jahr++;
			}
    
			if(jahr%4 == 0) sch = 1;
			for(i=1; mtage >= monatstage[sch][i+1]; i++);

			monat = (byte)i;
			mtage -= monatstage[sch][i];
			tag = (byte)(mtage + 1.0);
			rem = mtage - (int) mtage;
			rem *= 24.0;
			stunde = (byte) rem;
			rem -= (int) rem;
			rem *= 60.0;
			minute = (byte) rem;
			rem -= (int) rem;
			rem*=60.0;
			sekunde = (byte) rem;
		}

		/// <summary>
		/// Get Set the date and time structure with values using a decimal value
		/// </summary>
		public double DoubleValue
		{
			set{FromDouble(value);}
			get {return ToDouble();}
		}

		// Read and write to streams

		/// <summary>
		/// writes the date and time structure to stream.
		/// </summary>
		/// <param name="oWriter">Stream Writer Object</param>
		/// <returns></returns>
		public int Write(BinaryWriter oWriter)
		{
			// Same order as Read and m_ByteArray; always 6 bytes.
			oWriter.Write(tag);
			oWriter.Write(monat);
			oWriter.Write(jahr);
			oWriter.Write(stunde);
			oWriter.Write(minute);
			oWriter.Write(sekunde);
			return 6;
		}

		/// <summary>
		/// read the date and time structure from a stream.
		/// </summary>
		/// <param name="oReader">externally instantiated reader object</param>
		public void Read(BinaryReader oReader)
		{
			tag = oReader.ReadByte();
			monat = oReader.ReadByte();
			jahr = oReader.ReadByte();
			stunde = oReader.ReadByte();
			minute = oReader.ReadByte();
			sekunde = oReader.ReadByte();
		}

		public static string ToString(t_zeit datum)
		{
			return string.Format("{0}.{1:D02}.{2:D02} {3:D02}:{4:D02}:{5:D02}", datum.jahr+1900,(int)datum.monat,(int)datum.tag,(int)datum.stunde,(int)datum.minute,(int)datum.sekunde);		
		}

		public void ReadFromBinaryStream(byte[] arrBuffer)
		{
			MemoryStream ms = new MemoryStream(arrBuffer);
			BinaryReader br = new BinaryReader(ms);
			Read(br);
			br.Close();
			ms.Close();
		}

		/// <summary>
		///  Set System DateTime to this value
		/// </summary>
		public void SetLocalTime()
		{
			SYSTEMTIME st;
			st = new SYSTEMTIME();
			st.wYear = (ushort)(jahr+1900);
			st.wMonth = (ushort)monat;
			st.wDay = (ushort)tag;
			st.wHour = (ushort)stunde;
			st.wMinute = (ushort)minute;
			st.wSecond = (ushort)sekunde;
			st.wMilliseconds = 0;

			// Acts only on Windows CE; on other platforms the call does nothing.
			if(Environment.OSVersion.Platform==PlatformID.WinCE)
				dllimport_CE.SetLocalTime(ref st);
		}

		private class dllimport_CE
		{
			[DllImport("coredll.dll", EntryPoint = "SetLocalTime", SetLastError = true)]
			public static extern UInt32 SetLocalTime(ref SYSTEMTIME lpSystemTime);
		}

		private class dllimport_PC
		{
			[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
			public static extern UInt32 SetLocalTime(ref SYSTEMTIME lpSystemTime);
		}
								
		/// <summary>
		/// Field order and sizes must match the Win32 SYSTEMTIME layout passed to SetLocalTime.
		/// </summary>
		private struct SYSTEMTIME
		{
			public ushort wYear;
			public ushort wMonth;
			public ushort wDayOfWeek;
			public ushort wDay;
			public ushort wHour;
			public ushort wMinute;
			public ushort wSecond;
			public ushort wMilliseconds;
		}
	}

	#endregion class t_zeit

	#region class t_zeit_small
	public class t_zeit_small
	{
		public byte bMinute;
		public byte bHour;
		public short sDay;
		public int i32value;

		public t_zeit_small(int minute, int Hour, int day)
		{
			bMinute = (byte)minute;
			bHour	= (byte)Hour;
			sDay	= (short)day;
			// Packs minute into bits 0..7, hour into 8..15 and day from bit 16, so 1 day 2 h 30
			// min gives 30 + 512 + 65536 = 66078.
			i32value = bMinute + (bHour << 8) + (sDay << 16);
		}

        public t_zeit_small(DateTime tBegin, DateTime tEnd)
        {
            TimeSpan tdelta = tEnd - tBegin;

            bMinute = (byte)tdelta.Minutes;
            bHour = (byte)tdelta.Hours;
            sDay = (Int16)tdelta.Days;
            i32value = bMinute + (bHour << 8) + (sDay << 16);
        }

        public t_zeit_small(int nMinutes)
        {
            // 1590 minutes give minute 30, then 26 hours give hour 2 and day 1.
            bMinute = (byte) (nMinutes % 60);
            nMinutes /= 60;
            bHour = (byte) (nMinutes % 24);
            nMinutes /= 24;
            sDay = (Int16)nMinutes;
            i32value = bMinute + (bHour << 8) + (sDay << 16);
        }
    }
	#endregion class t_zeit_small

	public class _SetLocalTime
	{
		public t_zeit oZeit;
		public string strDriverName;

		public _SetLocalTime(t_zeit pZeit, string pDriverName)
		{
			oZeit = pZeit;
			strDriverName = pDriverName;
		}
	}

	/// <summary>
	/// TELLERIO Device Address class, contains IP-address, port, outstation.
	/// </summary>
	public class DevAddr
	{
		// public members
		public System.Net.IPAddress oIPAddr;

		/// <summary>
		/// the outstation address in the devicebus
		/// </summary>
		public byte cComPort;
		
		/// <summary>
		/// the outstation address
		/// </summary>
		public byte cAddr;

		// Constructors
		public DevAddr()
		{
			oIPAddr = null;
		}

		public DevAddr(System.Net.IPAddress oIP, byte cPort, byte cBusAddr)
		{
			oIPAddr = oIP;
			cComPort = cPort;
			cAddr = cBusAddr;
		}

		public void CopyBytesIP(byte[] bytes, int iStart)
		{
			int i = iStart;
			// Reads four bytes from iStart as an IPv4 address, so bytes needs at least iStart + 4
			// elements.
			string str = String.Format("{0}.{1}.{2}.{3}", bytes[i], bytes[i+1], bytes[i+2], bytes[i+3]);
			oIPAddr = System.Net.IPAddress.Parse(str);
		}

		/// streaming....

		/// <summary>
		/// write a DevAddr to a stream.
		/// </summary>
		/// <param name="oWriter"></param>
		/// <returns>number of bytes written. if 0 no IP address equipped</returns>
		public int Write(BinaryWriter oWriter)
		{
			// With no address nothing is written and 0 is returned.
			if(oIPAddr==null) return 0;

			byte[] bytes= oIPAddr.GetAddressBytes();
			// Only the first four address bytes are written, the IPv4 form.
			for(int i=0; i<4; i++) oWriter.Write(bytes[i]);

			oWriter.Write(cComPort);
			oWriter.Write(cAddr);
			return 6;
		}

		// Matching..
		/// <summary>
		/// check for equality with object address
		/// </summary>
		/// <param name="oAddr"></param>
		/// <returns></returns>
		public bool IsEqualTo(DevAddr oAddr)
		{
			// oIPAddr on this instance must be non-null; a null on the other side compares
			// unequal.
			if(this.oIPAddr.Equals(oAddr.oIPAddr)==false) return false;
			if(this.cComPort!=oAddr.cComPort) return false;
			if(this.cAddr!=oAddr.cAddr) return false;
			return true;
		}

		public static string ToString(DevAddr oAddr)
		{
			// Gives the address, then the port as two digits and the bus address as three, e.g.
			// "02-005", followed by a trailing space.
			string str =
				String.Format("{0} {1:D02}-{2:D03} ", 
				oAddr.oIPAddr.ToString(),
				(int)oAddr.cComPort,
				(int)oAddr.cAddr
				);

			return str;
		}

		public override string ToString()
		{
			return ToString(this);
		}
	}
}
