/*
 * Holds process-wide settings and helpers. These cover money formatting and conversion between
 * integer cent amounts and decimal, double or text values, duration and date formatting, and
 * OLE-date and SYSTEMTIME conversions. They also hold the configured ANSI code page and play a
 * warning sound. All state is static, so a change to the decimal, currency or prefix settings
 * affects every later formatting and conversion call in the process.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Media;

namespace TELLERIO.Common.Definitions
{
    // Global static and startup things ...
    public class Globals
    {
        /// <summary>
        /// When false, amounts are whole units: CurrencyFormat prints no decimal part and the
        /// Double and Decimal conversions scale by 1 instead of 100.
        /// </summary>
        static bool _bDecimals = true;
        static char _DecimalChar = '.';
        static string _strCurrency = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
        static bool CurrAsPrefix = false;
        static enCodePage _CodePage = enCodePage.ANSI_LATIN_1252;

        /// <summary>
        /// Sequential layout of eight ushort fields, 16 bytes, which is the size the read and write
        /// methods report; both process the fields in declaration order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;

            public Int32 WriteBinaryStream(System.IO.BinaryWriter w)
            {
                w.Write(wYear);
                w.Write(wMonth);
                w.Write(wDayOfWeek);
                w.Write(wDay);
                w.Write(wHour);
                w.Write(wMinute);
                w.Write(wSecond);
                w.Write(wMilliseconds);
                return 16; //   GetSize 
            }

            public Int32 ReadBinaryStream(System.IO.BinaryReader r)
            {
                wYear = r.ReadUInt16();
                wMonth = r.ReadUInt16();
                wDayOfWeek = r.ReadUInt16();
                wDay = r.ReadUInt16();
                wHour = r.ReadUInt16();
                wMinute = r.ReadUInt16();
                wSecond = r.ReadUInt16();
                wMilliseconds = r.ReadUInt16();
                return 16; //   GetSize 
            }

            public Int32 GetSize()
            {
                return 16;
            }
        }

        public enum enCodePage
        {
            ANSI_DEFAULT = 3,
            ANSI_LATIN_1250 = 1250,
            ANSI_LATIN_1252 = 1252,
            ANSI_CYRILLIC_1251 = 1251,
            ANSI_GB2312_936 = 936,
            ANSI_BIG5_950 = 950,
            ANSI_ARABIC_1256 = 1256
        }

        public static bool m_bDecimals { get { return _bDecimals; } set { _bDecimals = value; } }

        public static char m_DecimalChar { get { return _DecimalChar; } set { _DecimalChar = value; } }

        public static string m_strCurrency { get { return _strCurrency; } set { _strCurrency = value; } }

        public static bool m_CurrAsPrefix { get { return CurrAsPrefix; } set { CurrAsPrefix = value; } }

        /// <summary>
        /// Every overload ends in the four-argument form; the shorter ones pass Len 0 (no padding)
        /// and '.' as the padding character.
        /// </summary>
        public static string CurrencyFormat(Int32 nCents)
        {
            return CurrencyFormat(nCents, true);
        }

        public static string CurrencyFormat(Int32 nCents, string strCurr)
        {
            return CurrencyFormat(nCents, strCurr, 0, '.');
        }

        public static string CurrencyFormat(Int32 nCents, bool bWithCurrency)
        {
            return CurrencyFormat(nCents, bWithCurrency, 0);
        }

        public static string CurrencyFormat(Int32 nCents, bool bWithCurrency, int Len)
        {
            return CurrencyFormat(nCents, bWithCurrency ? _strCurrency : "", Len, '.');
        }

        /// <summary>
        /// Example with decimals on, suffix mode and strCurr "EUR": -1234 becomes "-12.34EUR", and
        /// 5 becomes "0.05EUR" because the cents are padded to two digits.
        /// </summary>
        public static string CurrencyFormat(Int32 nCents, string strCurr, int Len, char Padding)
        {
            bool bSigned = false;
            string strVal;

            if (nCents < 0)
            {
                bSigned = true;
                nCents = -nCents;
            }

            // Prefix mode puts the currency before the sign, e.g. "EUR-12.34".
            if (CurrAsPrefix)
            {
                if (_bDecimals)
                    strVal = string.Format("{0}{1}{2}{3}{4:D02}", strCurr, bSigned ? "-" : "", nCents / 100, m_DecimalChar, nCents % 100);
                else
                    strVal = string.Format("{0}{1}{2}", strCurr, bSigned ? "-" : "", nCents);
            }
            else
            {
                if (_bDecimals)
                    strVal = string.Format("{0}{1}{2}{3:D02}{4}", bSigned ? "-" : "", nCents / 100, m_DecimalChar, nCents % 100, strCurr);
                else
                    strVal = string.Format("{0}{1}{2}", bSigned ? "-" : "", nCents, strCurr);
            }

            // PadLeft only lengthens: with Len 10 and '.', "12.34EUR" becomes "..12.34EUR", and a
            // string already longer than Len is returned uncut.
            if (Len == 0)
                return strVal;
            else
                return strVal.PadLeft(Len, Padding);
        }

        /// <summary>
        /// Swaps the configured decimal character for the current culture's currency separator
        /// before parsing, then scales by 100 regardless of m_bDecimals and truncates toward zero,
        /// e.g. "12.345" gives 1234 when the culture accepts it. Any exception, including one from
        /// null text, yields false with OutVal 0.
        /// </summary>
        public static bool CurrencyParse(string text, out int OutVal)
        {
            try
            {
                decimal dMoney = decimal.Parse(text.Replace(m_DecimalChar.ToString(), CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator), NumberStyles.Currency);
                OutVal = (int)(dMoney * 100);
                return true;
            }
            catch
            {
            }
            OutVal = 0;
            return false;
        }

        /// <summary>
        /// Always scales by 100, unlike Decimal2Integer, which follows m_bDecimals; the cast
        /// truncates, so 1.999 becomes 199.
        /// </summary>
        public static int Money2Integer(decimal dMoney)
        {
            return (int)(dMoney * 100);
        }

        public static decimal Integer2Money(Int32 nInt)
        {
            return ((decimal)nInt) / 100;
        }

        /// <summary>
        /// Double arithmetic plus truncation can drop a cent: 0.29 * 100 is 28.999999999999996 in
        /// binary floating point, which casts to 28.
        /// </summary>
        public static int Double2Integer(double dMoney)
        {
            return (int)(dMoney * (_bDecimals ? 100 : 1));
        }

        public static double Integer2Double(Int32 nInt)
        {
            return (double)nInt / (_bDecimals ? 100 : 1);
        }

        public static int Decimal2Integer(decimal dMoney)
        {
            return (int)(dMoney * (_bDecimals ? 100 : 1));
        }

        public static decimal Integer2Decimal(Int32 nInt)
        {
            return ((decimal)nInt) / (_bDecimals ? 100 : 1);
        }


        public static string DateTimeFormat(DateTime dt)
        {
            return dt.ToString("g");
        }

        /// <summary>
        /// Splits minutes into days, hours and minutes, showing days only when there is at least
        /// one, e.g. 1500 gives "1T 1:00" and 75 gives "1:15".
        /// </summary>
        public static string DisplayTime(Int32 minuten)
        {
            Int32 nTage = minuten / (24 * 60);
            minuten -= nTage * (24 * 60);
            Int32 nStunden = minuten / 60;
            minuten -= nStunden * 60;
            if (nTage > 0)
                return (string.Format("{0}T {1}:{2:D02}", nTage, nStunden, minuten));
            else
                return (string.Format("{0}:{1:D02}", nStunden, minuten));
        }

        /// <summary>
        /// Stores OLE automation dates shifted back by one day; Double2DateTime adds the day back,
        /// so the two round-trip.
        /// </summary>
        public static double DateTime2Double(DateTime dtSource)
        {
            return dtSource.ToOADate() - 1;
        }

        public static DateTime Double2DateTime(double dSource)
        {
            try
            {
                // FromOADate throws for values outside its range; the catch returns the current
                // time instead.
                return DateTime.FromOADate(dSource + 1);
            }
            catch
            {
            }
            return DateTime.Now;
        }

        public static int CodePage
        {
            get
            {
                return (int)(_CodePage);
            }
            set
            {
                // Values not in enCodePage are ignored, e.g. 1253 leaves the setting unchanged
                // while 936 is accepted.
                if (Enum.IsDefined(typeof(Globals.enCodePage), value))
                    _CodePage = (enCodePage)(value);
            }
        }

        public static DateTime SystemTime2DateTime(Globals.SYSTEMTIME st)
        {
            // The DateTime constructor throws on out-of-range fields such as wMonth 0; wDayOfWeek
            // is not used.
            return new DateTime(st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond, st.wMilliseconds);
        }

        public static Globals.SYSTEMTIME DateTime2SystemTime(DateTime dt)
        {
            // wDayOfWeek is left at 0 rather than taken from dt.
            Globals.SYSTEMTIME st = new Globals.SYSTEMTIME();
            st.wYear = (ushort)dt.Year;
            st.wMonth = (ushort)dt.Month;
            st.wDay = (ushort)dt.Day;
            st.wHour = (ushort)dt.Hour;
            st.wMinute = (ushort)dt.Minute;
            st.wSecond = (ushort)dt.Second;
            st.wMilliseconds = (ushort)dt.Millisecond;

            return st;
        }

        public static Int32 SiteCode { get; set; }

        public static Int32 WertKartenFaktor { get; set; }

        static SoundPlayer player;
        /// <summary>
        /// The SoundFilePath argument is not used as passed: on Windows CE it is replaced by a
        /// fixed file path, and on any other platform the system exclamation sound plays and the
        /// method returns.
        /// </summary>
        public static void PlaySound(string SoundFilePath)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                SoundFilePath = "\\NAND FLASH\\Altemex\\Data\\Audio\\exclam.wav";
            }
            else
            {
                SystemSounds.Exclamation.Play();
                return;
            }

            // A missing file falls back to the system exclamation sound.
            if (!System.IO.File.Exists(SoundFilePath))
            {
                SystemSounds.Exclamation.Play();
                return;
            }

            // One SoundPlayer is created on first use and reused; Play starts playback without
            // waiting for it to finish.
            if (player == null)
            {
                player = new SoundPlayer();
            }
            player.SoundLocation = SoundFilePath;
            player.Play();
        }
    }
}
