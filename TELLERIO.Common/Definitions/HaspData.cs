/*
 * Holds a record of 14 numeric fields and converts it to and from an 18-byte little-endian buffer,
 * and from a 36-character hex string with the same byte layout. Every field is stored as UInt16,
 * but the uc-prefixed fields take one byte in both encodings and the us-prefixed fields two.
 * usActiveThrough alone decides m_bValid and feeds the expiration date.
 */
using System;
using System.IO;

namespace TELLERIO.Common.Definitions
{
    public class HaspData
    {
        public UInt16 ucVersion;
        public UInt16 usType;
        public UInt16 ucPP60OptionsLength;
        public UInt16 usDeviceCount;
        public UInt16 ucClientType;
        public UInt16 ucClientCount;
        public UInt16 ucVispaOptionsLength;
        public UInt16 ucNumberOfLanes;
        public UInt16 ucRecognitionType;
        public UInt16 ucCashierOptionsLength;
        public UInt16 ucCashierType;
        public UInt16 usCashierOptions;
        public UInt16 ucReserved;
        public UInt16 usActiveThrough;

        /// <summary>
        /// 1+2+1+2+1+1+1+1+1+1+1+2+1+2 = 18, the sum of the field widths written below.
        /// </summary>
        Int32 nBufLength = 18;

        public Byte[] m_ByteBuffer
        {
            get
            {
                // A new array is built on each read, and the fixed-size stream over it cannot grow
                // past 18 bytes. Casting to Byte keeps only the low 8 bits, e.g. ucVersion 0x0123
                // is written as 0x23.
                Byte[]oByteBuf = new Byte[nBufLength];
                MemoryStream oMS = new MemoryStream(oByteBuf, 0, nBufLength);
                BinaryWriter bw = new BinaryWriter(oMS);

                bw.Write((Byte)ucVersion);
                bw.Write((UInt16)usType);
                bw.Write((Byte)ucPP60OptionsLength);
                bw.Write((UInt16)usDeviceCount);
                bw.Write((Byte)ucClientType);
                bw.Write((Byte)ucClientCount);
                bw.Write((Byte)ucVispaOptionsLength);
                bw.Write((Byte)ucNumberOfLanes);
                bw.Write((Byte)ucRecognitionType);
                bw.Write((Byte)ucCashierOptionsLength);
                bw.Write((Byte)ucCashierType);
                bw.Write((UInt16)usCashierOptions);
                bw.Write((Byte)ucReserved);
                bw.Write((UInt16)usActiveThrough);
                bw.Close();
                oMS.Close();

                return oByteBuf;
            }
            set
            {
                // Arrays shorter than 18 bytes are ignored and leave the fields unchanged; bytes
                // past the 18th are not read.
                if (value.Length < nBufLength) return;
                MemoryStream oMS = new MemoryStream(value);
                BinaryReader br = new BinaryReader(oMS);
                ucVersion = br.ReadByte();
                usType = br.ReadUInt16();
                ucPP60OptionsLength = br.ReadByte();
                usDeviceCount = br.ReadUInt16();
                ucClientType = br.ReadByte();
                ucClientCount = br.ReadByte();
                ucVispaOptionsLength = br.ReadByte();
                ucNumberOfLanes = br.ReadByte();
                ucRecognitionType = br.ReadByte();
                ucCashierOptionsLength = br.ReadByte();
                ucCashierType = br.ReadByte();
                usCashierOptions = br.ReadUInt16();
                ucReserved = br.ReadByte();
                usActiveThrough = br.ReadUInt16();
                br.Close();
            }
        }

        public string m_strHASP
        {
            set
            {
                if (value == null) return;
                // Null or any length other than 36 is ignored; each byte is two hex digits
                // starting at twice its buffer offset.
                if (value.Length != (nBufLength * 2)) return;
                string strValue = value.Substring(0, 2);
                // A non-hex pair makes Parse throw FormatException, leaving the fields parsed
                // before it already changed.
                ucVersion = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                // Two-byte fields are little-endian in the string too, so the digit pairs are
                // swapped before parsing, e.g. "3412" at offset 2 gives usType 0x1234.
                strValue = value.Substring(4, 2) + value.Substring(2, 2);
                usType = UInt16.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(6, 2);
                ucPP60OptionsLength = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(10, 2) + value.Substring(8, 2);
                usDeviceCount = UInt16.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(12, 2);
                ucClientType = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(14, 2);
                ucClientCount = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(16, 2);
                ucVispaOptionsLength = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(18, 2);         
                ucNumberOfLanes = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(20, 2);
                ucRecognitionType = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(22, 2);
                ucCashierOptionsLength = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(24, 2);
                ucCashierType = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(28, 2) + value.Substring(26, 2);
                usCashierOptions = UInt16.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(30, 2);
                ucReserved = Byte.Parse(strValue, System.Globalization.NumberStyles.HexNumber);

                strValue = value.Substring(34, 2) + value.Substring(32, 2);
                usActiveThrough = UInt16.Parse(strValue, System.Globalization.NumberStyles.HexNumber);
            }
        }

        public Boolean m_bValid
        {
            get
            {
                // Only a non-zero usActiveThrough counts as valid.
                return usActiveThrough != 0;
            }
        }

        public DateTime m_dtExpirationDate
        {
            get
            {
                // A zero value gives a fixed far-future date; otherwise the number is passed as a
                // double to t_zeit's DoubleValue and read back through m_DateTime.
                if (!m_bValid) return new DateTime(2100, 1, 1);
                t_zeit oTime = new t_zeit(false);
                oTime.DoubleValue = (double)usActiveThrough;
                return oTime.m_DateTime;
            }
        }
    }
}
