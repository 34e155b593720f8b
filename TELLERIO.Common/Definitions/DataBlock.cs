/*
 * Represents one framed message of a device protocol. Each frame is a 28-byte header followed by a
 * payload held in cBuffer. The header holds a start byte, sender and receiver addresses, a
 * sequence number, a timestamp, flags, a message code, the payload length and a text-start byte. A
 * block for sending comes from an address constructor and is then filled through a typed property,
 * whose setter stores the message code, the DRINGEND flag and the serialized payload. A received
 * block comes from the byte-array constructor, and each typed getter turns the payload back into
 * an object only when wCode matches.
 */
using TELLERIO.Common;
using System;
using System.IO;
using System.Text;

namespace TELLERIO.Common.Definitions
{
    public class DataBlock
    {
        public Byte cSOH;

        public DevAddr Sender;
        public DevAddr Receiver;

        public UInt16 wSeqID;
        public t_zeit datum;

        public enwFlags wFlags;
        public wCodes wCode;
        public UInt16 wLen;

        public Byte cSTX;
        public Byte[] cBuffer;         // receive- or sendbuffer ...

        /// <summary>
        /// Shared by every instance: the address constructor and IncrementSeqId pre-increment it,
        /// so the first numbered block gets 1, and as a UInt16 it wraps from 65535 back to 0 in the
        /// default unchecked context.
        /// </summary>
        public static UInt16 wSeqenceID = 0;
        /// <summary>
        /// Capacity of cBuffer for blocks built locally; received blocks instead get a buffer of
        /// exactly the clamped payload length.
        /// </summary>
        public const int iPuffSize = 600 + 2;
        public const int iHeaderSize = 28;
        /// <summary>
        /// Size of flatstream, iHeaderSize plus iPuffSize (28 + 602 = 630), the longest frame
        /// WriteToBinaryStream can produce from a full buffer; the MemoryStream over that array
        /// cannot grow, so a longer write throws NotSupportedException.
        /// </summary>
        public const int iSize = 600 + 30;
        public Byte[] flatstream;
        public MemoryStream oStream;
        public BinaryWriter oWriter;

        /// <summary>
        /// Gives this block the next number from the shared counter, the same step the address
        /// constructor performs.
        /// </summary>
        public void IncrementSeqId()
        {
            wSeqID = ++wSeqenceID;
        }

        public MP_FUNKAUSW_ANFRAGE_EXT m_FunkausweisAnfrageExt
        {
            get
            {
                // Only the extended-request code yields an object, so a block set with a plain
                // request type (FUNKAUSW_ANFRAGE) reads back as null.
                if ((wCode != wCodes.FUNKAUSW_ANFRAGEEXT)) return null;
                MP_FUNKAUSW_ANFRAGE_EXT sAnfrage = new MP_FUNKAUSW_ANFRAGE_EXT();
                sAnfrage.ReadFromBinaryStream(cBuffer, wLen);
                // The decoded object is always marked as a response, whatever the payload reader
                // set.
                sAnfrage.ReqType = MP_FUNKAUSW_ANFRAGE_EXT.enReqType.Response;
                return sAnfrage;
            }
            set
            {
                MP_FUNKAUSW_ANFRAGE_EXT sAnfrage = value;
                // Response and ReqWithText both map to the extended code; any other request type
                // is sent with the plain code.
                if (sAnfrage.ReqType == MP_FUNKAUSW_ANFRAGE_EXT.enReqType.Response)
                {
                    wCode = wCodes.FUNKAUSW_ANFRAGEEXT;
                }
                else if (sAnfrage.ReqType == MP_FUNKAUSW_ANFRAGE_EXT.enReqType.ReqWithText)
                {
                    wCode = wCodes.FUNKAUSW_ANFRAGEEXT;
                }
                else
                {
                    wCode = wCodes.FUNKAUSW_ANFRAGE;
                }
                wFlags = enwFlags.DRINGEND;
                // The buffer is cleared so the payload writer receives null instead of the
                // existing buffer, and wLen is taken from the writer's return value.
                cBuffer = null;
                wLen = sAnfrage.WriteToBinaryStream(ref cBuffer);
            }
        }

        public V6_DeviceRequest m_DeviceRequest
        {
            get
            {
                // Accepts only a payload of exactly 102 bytes; any other length gives null even
                // when the code matches.
                if (wCode != wCodes.CARD_REQUEST || wLen != 102) return null;
                V6_DeviceRequest oDevReq = new V6_DeviceRequest();
                oDevReq.ReadFromBinaryStream(cBuffer, 102);
                return oDevReq;
            }
        }

        public V6_OpenBarrierCommand m_V6_OpenBarrierCommand
        {
            set
            {
                V6_OpenBarrierCommand OB = value;
                // Here wLen comes from the object's usSize before serializing, and the payload is
                // written into the existing cBuffer rather than a cleared one; the following
                // setters work the same way.
                wLen = OB.usSize;
                wCode = wCodes.SCHRANKE_AUF;
                wFlags = enwFlags.DRINGEND;
                OB.WriteToBinaryStream(ref cBuffer);
            }
            get
            {
                if (wCode != wCodes.SCHRANKE_AUF) return null;
                V6_OpenBarrierCommand oOB = new V6_OpenBarrierCommand();
                oOB.ReadFromBinaryStream(cBuffer, wLen);
                return oOB;
            }
        }

        public MP_TRAFFIC_MODE m_MP_TRAFFIC_MODE
        {
            set
            {
                MP_TRAFFIC_MODE tm = value;
                wLen = tm.usSize;
                wCode = wCodes.CODE_TRAFFIC;
                wFlags = enwFlags.DRINGEND;
                tm.WriteToBinaryStream(ref cBuffer);
            }
            get
            {
                if (wCode != wCodes.CODE_TRAFFIC) return null;
                MP_TRAFFIC_MODE tm = new MP_TRAFFIC_MODE();
                tm.ReadFromBinaryStream(cBuffer, wLen);
                return tm;
            }
        }

        public bool m_V6_OpenBarrierOnce
        {
            // Only the code is checked; the payload is not read.
            get { return (wCode == wCodes.SCHRANKE_NUMMER); }
        }

        public V6_BESETZT m_V6_BESETZT
        {
            set
            {
                V6_BESETZT oBS = value;
                wLen = oBS.usSize;
                wCode = wCodes.BESETZT;
                wFlags = enwFlags.DRINGEND;
                oBS.WriteToBinaryStream(ref cBuffer);
            }
            get
            {
                if (wCode != wCodes.BESETZT) return null;
                V6_BESETZT oBS = new V6_BESETZT();
                oBS.ReadFromBinaryStream(cBuffer, wLen);
                return oBS;
            }
        }

        public V6_BETRIEB m_V6_BETRIEB
        {
            set
            {
                V6_BETRIEB oBS = value;
                wLen = oBS.usSize;
                wCode = wCodes.BETRIEB;
                wFlags = enwFlags.DRINGEND;
                oBS.WriteToBinaryStream(ref cBuffer);
            }
            get
            {
                if (wCode != wCodes.BETRIEB) return null;
                V6_BETRIEB oBS = new V6_BETRIEB();
                oBS.ReadFromBinaryStream(cBuffer, wLen);
                return oBS;
            }
        }

        public MP_BETRUEGER m_Betrueger
        {
            set
            {
                wCode = wCodes.BETRUEGER;
                wFlags = enwFlags.DRINGEND;
                MP_BETRUEGER MPval = value;
                // wLen is the count the writer returns.
                wLen = MPval.WriteToBinaryStream(ref cBuffer, 0);
            }
            get
            {
                if (wCode != wCodes.BETRUEGER) return null;
                MP_BETRUEGER MPval = new MP_BETRUEGER();
                MPval.ReadFromBinaryStream(cBuffer);
                return MPval;
            }
        }

        public string m_Text
        {
            get
            {
                // Decodes the whole buffer, not just wLen bytes: a locally built block yields 602
                // characters including any unused bytes, while a received block's buffer already
                // holds exactly wLen bytes; non-ASCII bytes decode as '?'.
                return System.Text.ASCIIEncoding.ASCII.GetString(cBuffer, 0, cBuffer.Length);
            }
        }

        public MP_ERSATZKARTE m_Ersatzkarte
        {
            set
            {
                wCode = wCodes.ERSATZKARTE;
                wFlags = enwFlags.DRINGEND;
                wLen = value.WriteToBinaryStream(ref cBuffer);
            }
            get
            {
                if (wCode != wCodes.ERSATZKARTE) return null;
                // Decoding is left to the MP_ERSATZKARTE constructor, which receives the whole
                // buffer.
                return new MP_ERSATZKARTE(cBuffer);
            }
        }

        /// <summary>
        /// Builds an outgoing block between the two addresses; it takes the next sequence number
        /// and starts with NORMAL flags, which the typed setters replace with DRINGEND.
        /// </summary>
        public DataBlock(DevAddr s, DevAddr e)
        {
            cSOH = 0x01;
            Sender = s;
            Receiver = e;
            datum = new t_zeit(true);
            cSTX = 0x02;
            wSeqID = ++wSeqenceID;
            wFlags = enwFlags.NORMAL;
            cBuffer = new Byte[iPuffSize];
            flatstream = new Byte[iSize];
            oStream = new MemoryStream(flatstream);
            oWriter = new BinaryWriter(oStream);
        }

        /// <summary>
        /// Leaves wFlags, wCode and wLen at their defaults and copies the counter without advancing
        /// it, so the block shares the number of the last numbered block; Clone overwrites that
        /// number anyway.
        /// </summary>
        public DataBlock()
        {
            cSOH = 0x01;
            Sender = new DevAddr();
            Receiver = new DevAddr();
            datum = new t_zeit(true);
            cSTX = 0x02;
            wSeqID = wSeqenceID;
            cBuffer = new Byte[iPuffSize];
            flatstream = new Byte[iSize];
            oStream = new MemoryStream(flatstream);
            oWriter = new BinaryWriter(oStream);
        }


        /// <summary>
        /// Parses a received frame; recBytes must hold at least the 28 header bytes, or the header
        /// reads throw IndexOutOfRangeException. Two-byte values are little-endian, e.g. bytes 0x34
        /// and 0x12 at offsets 13 and 14 give wSeqID 0x1234.
        /// </summary>
        public DataBlock(Byte[] recBytes)
        {
            int k;
            Sender = new DevAddr();
            Receiver = new DevAddr();
            datum = new t_zeit(false);

            cSOH = recBytes[0];
            // Each address takes IP bytes starting at offset 1 (sender) or 7 (receiver), then one
            // COM port byte and one address byte.
            Sender.CopyBytesIP(recBytes, 1);
            Sender.cComPort = recBytes[5];
            Sender.cAddr = recBytes[6];
            Receiver.CopyBytesIP(recBytes, 7);
            Receiver.cComPort = recBytes[11];
            Receiver.cAddr = recBytes[12];

            wSeqID = (UInt16)((UInt16)recBytes[13] + (UInt16)(recBytes[14] << 8));
            // The timestamp is one byte each for day, month, year, hour, minute and second at
            // offsets 15 to 20.
            datum.tag = recBytes[15];
            datum.monat = recBytes[16];
            datum.jahr = recBytes[17];
            datum.stunde = recBytes[18];
            datum.minute = recBytes[19];
            datum.sekunde = recBytes[20];

            wFlags = (enwFlags)((UInt16)recBytes[21] + (UInt16)(recBytes[22] << 8));
            wCode = (wCodes)((UInt16)recBytes[23] + (UInt16)(recBytes[24] << 8));
            wLen = (UInt16)((UInt16)recBytes[25] + (UInt16)(recBytes[26] << 8));
            cSTX = recBytes[27];

            // The declared length is clamped twice: to 599 when it reaches 600, then to the bytes
            // actually present after the header, e.g. wLen 700 in a 100-byte frame becomes 599 and
            // then 72; wLen is overwritten with the result so Size and WriteToBinaryStream use the
            // trimmed length.
            k = wLen;
            if (k >= (iPuffSize - 2) || k < 0) k = iPuffSize - 3;
            if ((k + iHeaderSize) > (recBytes.GetLength(0))) k = recBytes.GetLength(0) - iHeaderSize;
            wLen = (UInt16)k;

            cBuffer = new Byte[k];
            for (int i = 0; i < k; i++)
            {
                cBuffer[i] = recBytes[iHeaderSize + i];
            }
            flatstream = new Byte[iSize];
            oStream = new MemoryStream(flatstream);
            oWriter = new BinaryWriter(oStream);
        }


        /// <summary>
        /// Writes into this block's own flatstream; afterwards oStream.Position equals the frame
        /// length.
        /// </summary>
        public void WriteToBinaryStream()
        {
            WriteToBinaryStream(oWriter);
        }

        public void WriteToBinaryStream(BinaryWriter oWriter)
        {
            // A null writer returns before the written flag is set, so a later call can still
            // write.
            if (oWriter == null) return;
            // Only the first call that reaches this point writes; any later call does nothing,
            // even with a different writer.
            if (bFlatstreamWritten) return;

            // Field order mirrors the byte constructor, and BinaryWriter writes the UInt16 values
            // little-endian, matching how that constructor assembles them.
            oWriter.Write(cSOH);
            Sender.Write(oWriter);
            Receiver.Write(oWriter);
            oWriter.Write(wSeqID);

            datum.Write(oWriter);
            oWriter.Write((UInt16)wFlags);

            oWriter.Write((UInt16)wCode);
            oWriter.Write(wLen);
            oWriter.Write(cSTX);
            // Writes exactly wLen payload bytes; a wLen larger than cBuffer makes BinaryWriter
            // throw ArgumentException.
            oWriter.Write(cBuffer, 0, wLen);
            bFlatstreamWritten = true;
        }
        private bool bFlatstreamWritten = false;

        public Int32 Size
        {
            get
            {
                // Frame length in bytes, e.g. 28 + 102 = 130 for a device request.
                return iHeaderSize + wLen;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1}->{2} F={3} Seq={4} Code={5} Len={6}", t_zeit.ToString(datum), DevAddr.ToString(Sender), DevAddr.ToString(Receiver), wFlags.ToString(), wSeqID, wCode.ToString(), wLen);
        }

        /// <summary>
        /// Copies addresses, sequence number, timestamp, flags, code and length into a block made
        /// by the parameterless constructor. cSOH and cSTX are not copied but come out as 0x01 and
        /// 0x02, and the copy starts with its written flag cleared.
        /// </summary>
        public DataBlock Clone()
        {
            DataBlock oDB = new DataBlock();
            oDB.Sender.oIPAddr = this.Sender.oIPAddr;
            oDB.Sender.cComPort = this.Sender.cComPort;
            oDB.Sender.cAddr = this.Sender.cAddr;
            oDB.Receiver.oIPAddr = this.Receiver.oIPAddr;
            oDB.Receiver.cComPort = this.Receiver.cComPort;
            oDB.Receiver.cAddr = this.Receiver.cAddr;

            oDB.wSeqID = this.wSeqID;
            oDB.datum.tag = this.datum.tag;
            oDB.datum.monat = this.datum.monat;
            oDB.datum.jahr = this.datum.jahr;
            oDB.datum.stunde = this.datum.stunde;
            oDB.datum.minute = this.datum.minute;
            oDB.datum.sekunde = this.datum.sekunde;

            oDB.wFlags = this.wFlags;
            oDB.wCode = this.wCode;
            oDB.wLen = this.wLen;
            int i = 0;
            // Copies the shorter of the two lengths; the copy's buffer is always 602 bytes, so a
            // received block's payload, at most 599 bytes, is copied in full.
            int j = Math.Min(cBuffer.Length, oDB.cBuffer.Length);
            for (; i < j; i++)
            {
                oDB.cBuffer[i] = cBuffer[i];
            }
            return oDB;
        }

        /// <summary>
        /// Turns this block into a reply to oDB: its receiver becomes oDB's sender and its sender
        /// becomes oDB's receiver.
        /// </summary>
        public void SetResponseAddresses(DataBlock oDB)
        {
            Receiver.oIPAddr = oDB.Sender.oIPAddr;
            Receiver.cComPort = oDB.Sender.cComPort;
            Receiver.cAddr = oDB.Sender.cAddr;
            Sender.oIPAddr = oDB.Receiver.oIPAddr;
            Sender.cComPort = oDB.Receiver.cComPort;
            Sender.cAddr = oDB.Receiver.cAddr;
        }

    }
}
