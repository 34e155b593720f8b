/*
 * Defines the text and binary shapes of camera picture and plate recognition messages. A received
 * buffer becomes a VisgatePacket, which splits the text on ';' and keeps the bytes after the first
 * zero byte. ImageResultReceived parses those tokens and decodes the bytes into a 773-byte
 * CarinaResult record. RecognitionResult gathers one ImageResultReceived per camera order and
 * counts as ready once the expected number is present and all are marked ready. The static Format
 * methods build the SET PHO, SET PIV and SET STA reply strings, writing true flags as 0.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using TELLERIO.Common.Definitions;
using TELLERIO.Common.Definitions.Events;

namespace TELLERIO.Common.Definitions
{
    /// <summary>
    /// Holds only nested types and static reply formatters, with no state of its own.
    /// </summary>
    public class VispaDef
    {
        /// <summary>
        /// Example: Busy gives _Property "State" (the type name after the last '.' or '+'),
        /// _PropValue "Busy" and _Type "RecognitionState", so ToString yields
        /// "RecognitionState.State.Busy".
        /// </summary>
        public class RecognitionState: vdevEvents
        {
            public enum State { Ready, Busy };
            public State m_state;

            public RecognitionState(State st) : base(typeof(State), st.ToString(), false)
            {
                // The base constructor used here leaves _oInfo and _Type unset, so they are filled
                // from this instance.
                _oInfo = this;
                _Type = TypeString(GetType());
                m_state = st;
            }
        }
        public class Commands
        {
            public const string GetPho = "GET PHO";
            public const string SetPho = "SET PHO";
        }

        public enum enTriggerSource { Unknown = 0, TestDialogButton = 1, DigitIO = 2, MotionDetect = 3, TicketInsertion = 4, TicketButton = 5 }

        /// <summary>
        /// GET PHO request with Size positional fields: command, timeout, camera name and two flags
        /// stored as 1 or 0.
        /// </summary>
        public class CommandGetPho
        {
            public const int Size = 5;
            public CsvString CSV;

            public string Command;
            public int Timeout;
            public string NameCamera;
            public bool Lpr;
            public bool ColorRec;

            /// <summary>
            /// Reads fields by position; each flag counts as set for any non-zero value.
            /// </summary>
            public CommandGetPho(string csv)
            {
                CSV = new CsvString(csv);

                Command = CSV.GetString(0);
                Timeout = CSV.GetInt32(1);
                NameCamera = CSV.GetString(2);
                Lpr = CSV.GetInt32(3) != 0;
                ColorRec = CSV.GetInt32(4) != 0;
            }
            /// <summary>
            /// Fills the typed fields and the CSV fields from the same arguments, so both describe
            /// the same request.
            /// </summary>
            public CommandGetPho(int nTimeout, string NameCamera, bool bLpr, bool bColor)
            {
                CSV = new CsvString(Size);
                CSV.SetField(0, Commands.GetPho);
                Command = Commands.GetPho;
                Timeout = nTimeout;
                this.NameCamera = NameCamera;
                Lpr = bLpr;
                ColorRec = bColor;

                CSV.SetField(1, nTimeout);
                CSV.SetField(2, NameCamera);
                CSV.SetField(3, bLpr ? 1 : 0);
                CSV.SetField(4, bColor ? 1 : 0);
            }
        }

        public class DataImageReceived
        {
            public int iPicRef;
            public Bitmap bmp;

            public DataImageReceived(int PicRef, Bitmap img)
            {
                iPicRef = PicRef;
                bmp = img;
            }
        }

        /// <summary>
        /// Splits a received buffer into a text command and the binary tail in info.
        /// </summary>
        public class VisgatePacket
        {
            public string[] strListCommands;
            public string strFullCommand;
            public byte[] info;
            public int iCount;
            public int _iChannel;

            public VisgatePacket(byte[] msg, int iLen, int iChannel)
            {
                _iChannel = iChannel;
                // Scanning stops at the first zero byte and iPos becomes one past it, so the
                // decoded text includes that terminator and the tail starts right after it;
                // without a zero byte all iLen bytes are text.
                int iPos = iLen;

                for (int i = 0; i < iPos; i++)
                {
                    if (msg[i] == 0)
                    {
                        iPos = i + 1;
                        break;
                    }
                }

                // The text is decoded with the Globals.CodePage encoding before splitting on ';'.
                Encoding encoding = Encoding.GetEncoding(Globals.CodePage);
                strFullCommand = encoding.GetString(msg, 0, iPos);
                strListCommands = strFullCommand.Split(';');
                iCount = strListCommands.Length;

                // The tail array is one byte longer than what is copied, so it ends in a zero.
                // With no zero byte in the message it holds only that byte, which CarinaResult
                // skips as shorter than 773 bytes.
                int iExtraLen = iLen - iPos + 1;
                if (iExtraLen < 0)
                    iExtraLen = 1;

                info = new byte[iExtraLen];
                int j = 0;
                for (int i = iPos; i < iLen; i++)
                {
                    info[j++] = msg[i];
                }
            }

            public CommandGetPho m_CommandGetPho
            {
                // Yields a new CommandGetPho only when there are at least Size tokens and the
                // first is exactly "GET PHO", otherwise null.
                get
                {
                    if (iCount < CommandGetPho.Size)
                        return null;
                    if (strListCommands[0] != Commands.GetPho)
                        return null;

                    return new CommandGetPho(strFullCommand);
                }
                set
                {
                    // Replaces the text and token list from the command's CSV request string; info
                    // and _iChannel keep their values.
                    strFullCommand = value.CSV.strReq;
                    strListCommands = strFullCommand.Split(';');
                    iCount = strListCommands.Length;
                }
            }
        }

        public class ImageResultReceived
        {
            public bool IsReady;
            public int nCamOrder;
            public CarinaResult _CarinaResult;
            public bool bIsPicSave;
            public uint dwRecTime;
            public bool bIsColorValid;
            public uint dwRealColor;
            public int iPicRef;
            public string strResponse;
            public int _iChannel;
            public enTriggerSource _enTriggerSource;

            /// <summary>
            /// Needs at least six tokens: picture saved, recognition time, colour valid, colour,
            /// picture reference. A flag is true when its token is 0, mirroring
            /// FormatResponseSetPho, so "SET PHO;0;1200;0;255;42;" gives saved, 1200, valid, 255,
            /// 42. A missing or non-numeric token makes this constructor throw.
            /// </summary>
            public ImageResultReceived(VisgatePacket vp, enTriggerSource TriggerSource, int nCameraOrder)
            {
                nCamOrder = nCameraOrder;
                IsReady = true;

                _iChannel = vp._iChannel;
                _enTriggerSource = TriggerSource;
                // A tail shorter than CarinaResult.Length leaves the record with zero results and
                // no plate text.
                _CarinaResult = new CarinaResult(vp.info);

                bIsPicSave = 0 == int.Parse(vp.strListCommands[1]);
                dwRecTime = uint.Parse(vp.strListCommands[2]);
                bIsColorValid = 0 == int.Parse(vp.strListCommands[3]);
                dwRealColor = uint.Parse(vp.strListCommands[4]);

                iPicRef = int.Parse(vp.strListCommands[5]);
                strResponse = vp.strFullCommand;
            }
            /// <summary>
            /// Sets only the camera order, so IsReady is false and _CarinaResult null until the
            /// caller fills them, as SetFromString does.
            /// </summary>
            public ImageResultReceived(int nCameraOrder)
            {
                nCamOrder = nCameraOrder;
            }

        }
        public static string FormatResponseSetPho(bool bPicSaved, int nRecTime, bool bColorValid, UInt32 dwRealColor, int nIdPic)
        {
            // Example: saved, time 1200, colour valid, colour 255, picture 42 gives "SET
            // PHO;0;1200;0;255;42;"; the trailing ';' adds an empty token when split.
            string str = string.Format("SET PHO;{0};{1};{2};{3};{4};",
                bPicSaved ? 0 : 1, nRecTime,
                bColorValid ? 0 : 1, dwRealColor, nIdPic);

            return str;
        }

        /// <summary>
        /// Results are keyed by camera order, and m_nResults is how many must arrive before the set
        /// counts as complete.
        /// </summary>
        public class RecognitionResult
        {
            public System.Collections.Generic.Dictionary<int, ImageResultReceived> m_ListResults = new System.Collections.Generic.Dictionary<int, ImageResultReceived>();

            public int m_nResults;
            public DateTime _Timestamp = DateTime.Now;

            public RecognitionResult()
            {
            }
            public void InitProcess()
            {
                // Only marks entries not ready, so each camera must deliver again before
                // m_bIsReady can turn true; the entries stay in the dictionary.
                foreach (var v in m_ListResults)
                    v.Value.IsReady = false;
            }
            public bool AddResult(int nCamOrder, ImageResultReceived irc)
            {
                // A later result for the same camera order replaces the earlier one.
                m_ListResults[nCamOrder] = irc;
                return m_bIsReady;
            }
            public bool m_bIsReady
            {
                get
                {
                    // Example: with m_nResults 2 and one ready entry this is false; with
                    // m_nResults 0 and no entries it is true.
                    if (m_ListResults.Count < m_nResults)
                        return false;

                    foreach (var v in m_ListResults)
                        if (!v.Value.IsReady)
                            return false;

                    return true;
                }
            }

            public override string ToString()
            {
                // Writes four ';'-terminated fields per entry (result count, channel, picture
                // reference, plate), for example "1;3;42;AB123;", the layout SetFromString reads
                // back.
                string strTicket = "";
                foreach (var v in m_ListResults)
                {
                    strTicket = strTicket + v.Value._CarinaResult.dwResults.ToString();
                    strTicket = strTicket + ";";

                    strTicket = strTicket + v.Value._iChannel.ToString();
                    strTicket = strTicket + ";";

                    strTicket = strTicket + v.Value.iPicRef.ToString();
                    strTicket = strTicket + ";";

                    strTicket = strTicket + v.Value._CarinaResult._VRN;
                    strTicket = strTicket + ";";
                }
                return strTicket;
            }


            //final search results
            public string m_VRN
            {
                get
                {
                    // Takes the plate of the first entry the enumeration yields that has at least
                    // one result, or "???" when none has.
                    foreach (var v in m_ListResults)
                        if (v.Value._CarinaResult.dwResults >= 1)
                            return v.Value._CarinaResult._VRN;
                    return "???";
                }
                set
                {
                    // Overwrites the plate on every entry with at least one result, not only the
                    // one the getter returns.
                    foreach (var v in m_ListResults)
                        if (v.Value._CarinaResult.dwResults >= 1)
                            v.Value._CarinaResult._VRN = value;
                }
            }
            public int m_VRNREfID
            {
                get
                {
                    // Uses the same selection as m_VRN, returning that entry's picture reference,
                    // or 0 when none has a result.
                    foreach (var v in m_ListResults)
                        if (v.Value._CarinaResult.dwResults >= 1)
                            return v.Value.iPicRef;
                    return 0;
                }
                set
                {
                    foreach (var v in m_ListResults)
                        if (v.Value._CarinaResult.dwResults >= 1)
                            v.Value.iPicRef = value;
                }
            }
            public void SetFromString(string strEntry, string strSeparator)
            {
                String[] arrList = strEntry.Split(strSeparator.ToCharArray());
                // Reads groups of four tokens; "1;3;42;AB123;" splits into five, so one entry is
                // built and the trailing empty token ignored. Every character of strSeparator
                // separates.
                int nMaxi = arrList.Length / 4;

                for (int i = 0; i < nMaxi; i++)
                {
                    int j = i * 4;

                    // Restored entries are keyed 0, 1, ... whatever their former camera order, and
                    // are added not ready.
                    ImageResultReceived nmr = new ImageResultReceived(i);
                    nmr._CarinaResult = new CarinaResult();
                    nmr._CarinaResult.dwResults = uint.Parse(arrList[j]);
                    nmr._iChannel = int.Parse(arrList[j + 1]);
                    nmr.iPicRef = int.Parse(arrList[j + 2]);
                    nmr._CarinaResult._VRN = arrList[j + 3];

                    AddResult(i, nmr);
                }
            }
        }

        public static string FormatResponseSetPivs(string VRN, int nIdPic, int RecTime)
        {
            // Example: VRN "AB123", picture 42, time 800 gives "SET PIV;0;800;1;0;42;AB123;"; the
            // 0, 1 and 0 fields are fixed.
            string str = string.Format("SET PIV;0;{0};1;0;{1};{2};",
                RecTime, nIdPic, VRN);
            return str;
        }


        /// <summary>
        /// Fixed layout: 4-byte result count, 1-byte minimum quality, 32 text bytes, 32 tip entries
        /// of 20 bytes, eight 4-byte ints and 32 UTF-16 chars, so 709 + 64 = 773 bytes.
        /// </summary>
        public class CarinaResult
        {
            public const int Length = 773;

            public byte[] m_Stream
            {
                get
                {
                    // The stream wraps a fixed 773-byte buffer, so ToArray returns 773 bytes and
                    // unwritten space, such as a short wtext, stays zero.
                    MemoryStream ms = new MemoryStream(new byte[Length]);
                    // Unicode encoding makes each wtext char two bytes, filling the 64-byte slot
                    // at the end.
                    BinaryWriter oBW = new BinaryWriter(ms, Encoding.Unicode);

                    ASCIIEncoding E = new ASCIIEncoding();

                    oBW.Write(dwResults);

                    oBW.Write(ucQualityMin);

                    byte[] dat;

                    // The plate is copied as ASCII, at most 31 bytes, then a zero terminator;
                    // non-ASCII characters become '?'.
                    dat = E.GetBytes(_VRN ?? "");

                    int i = 0;
                    foreach (byte b in dat)
                    {
                        if (i == 31) break;
                        lptext[i] = b;
                        i++;
                    }
                    lptext[i] = 0;


                    i = 0;
                    for (; i < 32; i++)
                    {
                        oBW.Write(lptext[i]);
                    }

                    i = 0;
                    for (; i < 32; i++)
                    {
                        // Missing tip entries are created with '?' codes and zero quality so all
                        // 32 slots are written.
                        if (tiplist[i] == null)
                            tiplist[i] = new TippedVRN();
                        tiplist[i].Write(oBW);
                    }

                    oBW.Write(lpx1);
                    oBW.Write(lpy1);
                    oBW.Write(lpx2);
                    oBW.Write(lpy2);
                    oBW.Write(lpx3);
                    oBW.Write(lpy3);
                    oBW.Write(lpxsize);
                    oBW.Write(lpysize);

                    oBW.Write(wtext, 0, Math.Min(wtext.Length, 32));

                    oBW.Close();
                    return ms.ToArray();
                }
                set
                {
                    // A shorter buffer is ignored and every field keeps its value.
                    if (value.Length < Length)
                        return;

                    BinaryReader oBR = new BinaryReader(new MemoryStream(value), Encoding.Unicode);

                    ASCIIEncoding E = new ASCIIEncoding();

                    dwResults = oBR.ReadUInt32();
                    // A zero result count stops decoding, so the plate and the remaining fields
                    // keep their constructor values.
                    if (dwResults < 1)
                        return;

                    ucQualityMin = oBR.ReadByte();

                    lptext = oBR.ReadBytes(32);

                    int i = 0;
                    for (; i < 32; i++)
                    {
                        if (lptext[i] == 0x00)
                            break;
                    }
                    // The plate ends at the first zero byte, or after all 32 bytes when there is
                    // none.
                    _VRN = E.GetString(lptext, 0, i);

                    i = 0;
                    for (; i < 32; i++)
                    {
                        if (tiplist[i] == null)
                            tiplist[i] = new TippedVRN();
                        tiplist[i].Read(ref oBR);
                    }


                    lpx1 = oBR.ReadInt32();
                    lpy1 = oBR.ReadInt32();
                    lpx2 = oBR.ReadInt32();
                    lpy2 = oBR.ReadInt32();
                    lpx3 = oBR.ReadInt32();
                    lpy3 = oBR.ReadInt32();
                    lpxsize = oBR.ReadInt32();
                    lpysize = oBR.ReadInt32();

                    wtext = oBR.ReadChars(32);

                    oBR.Close();
                }
            }

            public string _VRN;

            public uint dwResults;

            public byte ucQualityMin;					// minimal quality for all letters in found alphanumeric string*/
            public byte[] lptext;

            /// <summary>
            /// One candidate character and its quality, each stored as a UInt16.
            /// </summary>
            public class tipchar
            {
                public char code;
                public UInt16 quality;

                public tipchar()
                {
                    code = '?';
                    quality = 0;
                }

            }

            /// <summary>
            /// Five candidate characters, 20 bytes in the binary layout.
            /// </summary>
            public class TippedVRN
            {
                public tipchar[] text;

                public TippedVRN()
                {
                    text = new tipchar[5];
                    for (int i = 0; i < 5; i++)
                        text[i] = new tipchar();
                }

                public void Read(ref System.IO.BinaryReader oBR)
                {
                    // Reads code then quality for each entry; this order must match Write.
                    for (int i = 0; i < 5; i++)
                    {
                        if (text[i] == null)
                            text[i] = new tipchar();
                        text[i].code = (char)oBR.ReadUInt16();
                        text[i].quality = oBR.ReadUInt16();
                    }
                }
                public void Write(System.IO.BinaryWriter w)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        if (text[i] == null)
                            text[i] = new tipchar();
                        w.Write((UInt16)text[i].code);
                        w.Write(text[i].quality);
                    }
                }

            }
            public TippedVRN[] tiplist;

            public int lpx1;
            public int lpy1;
            public int lpx2;
            public int lpy2;
            public int lpx3;
            public int lpy3;

            public int lpxsize;
            public int lpysize;

            public char[] wtext;

            public CarinaResult(byte[] arrBuffer)
            {
                // The arrays are allocated before m_Stream decodes, since the setter fills the
                // tiplist entries in place.
                lptext = new byte[32];
                tiplist = new TippedVRN[32];
                wtext = new char[32];

                for (int i = 0; i < 32; i++)
                    tiplist[i] = new TippedVRN();

                m_Stream = arrBuffer;
            }
            public CarinaResult()
            {
                lptext = new byte[32];
                tiplist = new TippedVRN[32];
                wtext = new char[32];

                for (int i = 0; i < 32; i++)
                    tiplist[i] = new TippedVRN();
            }
            public CarinaResult(string VRN, byte ucQualMin, uint uiResults)
            {
                lptext = new byte[32];
                tiplist = new TippedVRN[32];
                wtext = new char[32];

                for (int i = 0; i < 32; i++)
                    tiplist[i] = new TippedVRN();
                dwResults = uiResults;
                ucQualityMin = ucQualMin;
                _VRN = VRN;
                // wtext takes the plate's length, and m_Stream writes at most 32 of its chars; a
                // null VRN throws here.
                wtext = VRN.ToCharArray();
            }
        }

        public static string FormatResponseGetSta(bool bCameraOK, bool bRecognition)
        {
            // Example: bCameraOK true and bRecognition false gives "SET STA;0;1;".
            string str = string.Format("SET STA;{0};{1};",
                bCameraOK ? 0 : 1, bRecognition ? 0 : 1);

            return str;
        }

    }
}
