/*
 * Holds one card's magnetic-stripe data as decoded track strings (strISO2, strISO3) and reads card
 * number, card type, bank code, account number, card index and expiry from fixed character
 * positions in them. ReadISO2BCD turns a raw bit string into track text: it finds the start
 * pattern and passes the rest to bitstream_to_ascii, which decodes 5-bit groups that each carry a
 * check bit. _UseIso2Only chooses which track BankCode, AccountNr, CardIndex and m_ValidThrough
 * read; the bit-string constructors set it and SetIso3 clears it. Type and validity checks go
 * through CreditCardUtility, and BankCode looks up a track 2 prefix in PanBlz.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TELLERIO.Common.Tools;
using TELLERIO.Common.Translation;

namespace TELLERIO.Common.Translation
{
    public class CreditCard
    {
        /// <summary>
        /// Decoded track 2 text including its framing characters. Most getters below treat null as
        /// no track 2 and fall back to track 3.
        /// </summary>
        private string strISO2;
        /// <summary>
        /// Track 3 text, set only by the SetIso3 overloads; while it is null the track 3 getters
        /// return their placeholder values.
        /// </summary>
        private string strISO3;
        /// <summary>
        /// Backing field for m_ChipData, created lazily.
        /// </summary>
        private ChipData _ChipData;
        /// <summary>
        /// Plain state holder for chip-side values; every field starts at its default except
        /// MaxDeposit, which the constructor sets to 20000.
        /// </summary>
        public class ChipData
        {
            public bool Valid;
            public int ErrorCode;
            public int MaxDeposit;
            public int Deposit;
            public bool Contacted;
            public int Charged;

            public ChipData()
            {
                Valid = false;
                ErrorCode = 0;
                MaxDeposit = 20000;
                Deposit = 0;
                Contacted = false;
                Charged = 0;
            }
        }

        /// <summary>
        /// Created on first access, so callers never see null and all reads share one instance.
        /// </summary>
        public ChipData m_ChipData { get { if (_ChipData == null) _ChipData = new ChipData(); return _ChipData; } }

        /// <summary>
        /// Extracts the number part of track 2. Without track 2 it falls back to the bank-card
        /// number built from track 3 (PP60StringBankCard), or to an empty string when neither track
        /// exists.
        /// </summary>
        public string m_CardNumber
        {
            get
            {
                if (strISO2 == null)
                {
                    if (strISO3 != null)
                        return PP60StringBankCard;
                    else
                        return "";
                }
                // A second character of '2' selects the customer-card layout: the first and last
                // characters are dropped, so ';2123?' yields '2123'.
                if (strISO2.Length > 1 && strISO2[1] == '2')
                {
                    // Kund.Card hat keine FS
                    return strISO2.Substring(1, strISO2.Length - 2);
                }
                else
                {
                    // In the standard layout the number lies between ';' and '='. For ';4111=...',
                    // Start becomes 1 after the increment and Stop is 5, so Substring(1, 4) gives
                    // '4111'.
                    int Start = strISO2.IndexOf(';');
                    int Stop = strISO2.IndexOf('=');

                    // A missing start or separator yields an empty number instead of an exception.
                    if (Start == -1 || Stop == -1)
                        return "";

                    Start++;

                    string card = strISO2.Substring(Start,
                        Stop - Start);
                    return card;
                }
            }
        }

        /// <summary>
        /// Card families the type checks can report; Unknown, the zero value, covers anything not
        /// recognised.
        /// </summary>
        public enum enCreditCardType
        {
            Unknown = 0, Visa, MasterCard, Amex, Diners,
            Discover, JCB, Debit, Maestro, BankCard, VPAY, CustomerCard
        }
        public enum enEvent { CardInserted = 0, PaymentCanceled };

        public int nToPay = 0;
        public bool bPaid = false;
        public int nError = 0;

        /// <summary>
        /// ErrorCode holds the result of the last decode or SetIso3 call. ErrorCodeIso2 starts as
        /// the same decode result, but ctorCreditCard downgrades it when a bank-type card has no
        /// usable bank data.
        /// </summary>
        public ErrorTable.enErrorCode ErrorCode;
        public ErrorTable.enErrorCode ErrorCodeIso2;
        /// <summary>
        /// When true, BankCode, AccountNr and CardIndex read track 2, and m_ValidThrough skips
        /// track 3.
        /// </summary>
        public bool _UseIso2Only = false;

        #region Properties Only
        /// <summary>
        /// Track 3 alone counts as valid. Otherwise the number is valid if its prefix is in a
        /// TestForBankCard range, or if it fits a card pattern and passes the Luhn check in
        /// CreditCardUtility.
        /// </summary>
        public bool m_IsValidNumber
        {
            get
            {
                if (strISO2 == null)
                {
                    if (strISO3 != null)
                        return true;
                    else
                        return false;
                }

                enCreditCardType test = CreditCardUtility.TestForBankCard(m_CardNumber);
                if (test != enCreditCardType.Unknown)
                    return true;

                if (CreditCardUtility.IsValidNumber(m_CardNumber) == true)
                    return true;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// True only for Debit, Maestro, BankCard and VPAY cards whose track 3 has not been set
        /// yet; any other type, or a bank card that already has track 3, gives false.
        /// </summary>
        public bool NeedsISO3
        {
            get
            {
                switch (m_CreditCardType)
                {
                    case enCreditCardType.Debit:
                    case enCreditCardType.Maestro:
                    case enCreditCardType.BankCard:
                    case enCreditCardType.VPAY:
                        if (strISO3 == null)
                            return true;
                        break;
                    default:
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// True only for the Maestro and BankCard types.
        /// </summary>
        public bool CanHaveGeldKarte
        {
            get
            {
                switch (m_CreditCardType)
                {
                    case enCreditCardType.Maestro:
                    case enCreditCardType.BankCard:
                        return true;
                    default:
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks the same four types as NeedsISO3, whether or not track 3 is present.
        /// </summary>
        public bool IsBankCard
        {
            get
            {
                switch (m_CreditCardType)
                {
                    case enCreditCardType.Debit:
                    case enCreditCardType.Maestro:
                    case enCreditCardType.BankCard:
                    case enCreditCardType.VPAY:
                        return true;
                    default:
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// Without track 2 the data came from track 3 only, and that is always reported as
        /// BankCard. Otherwise the prefix ranges in TestForBankCard take precedence over the regex
        /// match, so a number starting with 59 is BankCard even if it would not fit the BankCard
        /// pattern.
        /// </summary>
        public enCreditCardType m_CreditCardType
        {
            get
            {
                if (strISO2 == null)
                    return enCreditCardType.BankCard;

                enCreditCardType test = CreditCardUtility.TestForBankCard(m_CardNumber);
                if (test != enCreditCardType.Unknown)
                    return test;

                enCreditCardType? res = CreditCardUtility.GetCardTypeFromNumber(m_CardNumber);
                // GetCardTypeFromNumber returns Unknown rather than null when nothing matches, so
                // Value does not fail here.
                return res.Value;
            }

        }

        /// <summary>
        /// Bank-card number built as bank code, then account number, then card index digit; each
        /// part comes from track 2 or track 3 according to _UseIso2Only.
        /// </summary>
        public string PP60StringBankCard
        {
            get
            {
                string card = BankCode + AccountNr + CardIndex.ToString("D");
                return card;
            }
        }
        /// <summary>
        /// Returns '11111111' whenever the chosen track is missing or too short; SetIso3 and
        /// ctorCreditCard test for this value to flag unreadable data.
        /// </summary>
        public string BankCode
        {
            get
            {
                if (_UseIso2Only)
                {
                    if (strISO2 == null)
                        return "11111111";
                    if (strISO2.Length < 20)
                        return "11111111";
                    // Five characters from index 4 of track 2 are parsed as an integer key and
                    // mapped through PanBlz; int.Parse throws if they are not digits.
                    string pan = strISO2.Substring(4, 5);
                    int Pan = int.Parse(pan);

                    string BLZ = PanBlz.GetBLZ(Pan);
                    return BLZ;
                }

                if (strISO3 == null)
                    return "11111111";
                if (strISO3.Length < 38)
                    return "11111111";
                // With track 3 the eight characters from index 4 are returned directly, with no
                // lookup.
                string pan3 = strISO3.Substring(4, 8);
                return pan3;
            }
        }
        /// <summary>
        /// Ten characters from index 9 of track 2 or from index 13 of track 3. The fallback value
        /// contains '=', which is what the callers test for to detect missing data.
        /// </summary>
        public string AccountNr
        {
            get
            {
                if (_UseIso2Only)
                {
                    if (strISO2 == null)
                        return "11111111=1";
                    if (strISO2.Length < 20)
                        return "11111111=1";
                    return strISO2.Substring(9, 10);
                }
                if (strISO3 == null)
                    return "11111111=1";
                if (strISO3.Length < 38)
                    return "11111111=1";
                return strISO3.Substring(13, 10);
            }
        }
        /// <summary>
        /// A single digit taken from index 33 of track 2 or index 64 of track 3. Subtracting 48,
        /// the code of '0', turns the character into its value, so '4' gives 4. A track too short
        /// to hold that index yields 0.
        /// </summary>
        public int CardIndex
        {
            get
            {
                int index = 0;
                if (_UseIso2Only)
                {
                    if (strISO2 == null)
                        return 0;
                    if (strISO2.Length <= 33)
                        return 0;
                    index = strISO2[33];
                    index -= 48;
                    return index;
                }

                if (strISO3 == null)
                    return 0;
                if (strISO3.Length <= 64)
                    return 0;
                index = strISO3[64];
                index -= 48;

                return index;
            }
        }
        /// <summary>
        /// Expiry as the last second of the month encoded as YYMM. Track 3 is used only when it is
        /// long enough and _UseIso2Only is false; otherwise the first four characters after the
        /// first '=' in track 2 are read. DateTime.MinValue means no date could be read.
        /// </summary>
        public DateTime m_ValidThrough
        {
            get
            {
                DateTime Expires = DateTime.MinValue;
                if (strISO3 != null && strISO3.Length >= 64 && _UseIso2Only == false)
                {
                    // Nur für ISO3
                    int YYMM;
                    int YYYY;
                    int MM;

                    string cYYMM = strISO3.Substring(60, 4);
                    YYMM = int.Parse(cYYMM);
                    // For YYMM 3006 this gives year 2030 and month 6. Moving to day 1 of month 7
                    // and subtracting one second yields the final second of month 6. Month 12
                    // rolls over to month 1 of the next year.
                    YYYY = 2000 + YYMM / 100;
                    MM = YYMM % 100;
                    MM = MM + 1;
                    if (MM > 12)
                    {
                        MM = 1;
                        YYYY++;
                    }
                    Expires = new DateTime(YYYY, MM, 1);
                    Expires = Expires.AddSeconds(-1);
                }
                else if (strISO2 != null)
                {
                    if (m_CreditCardType == enCreditCardType.CustomerCard)
                    {
                        // A customer card is always treated as valid until one day from now.
                        return DateTime.Now + new TimeSpan(1, 0, 0, 0);
                    }
                    string[] iso2 = strISO2.Split('=');
                    // Without a '=' separator there is no expiry field, so MinValue is returned.
                    if (iso2.Length < 2)
                        return Expires;
                    int YYMM;
                    int YYYY;
                    int MM;

                    string cYYMM = iso2[1].Substring(0, 4);
                    YYMM = int.Parse(cYYMM);
                    YYYY = 2000 + YYMM / 100;
                    MM = YYMM % 100;
                    MM = MM + 1;
                    if (MM > 12)
                    {
                        MM = 1;
                        YYYY++;
                    }
                    Expires = new DateTime(YYYY, MM, 1);
                    Expires = Expires.AddSeconds(-1);
                }
                return Expires;
            }
        }
        /// <summary>
        /// Track 2 with ';' replaced by 'B' and '?' by 'F', so ';123?' becomes 'B123F'; this throws
        /// if track 2 is null.
        /// </summary>
        public string m_strISO2MicIV
        {
            get
            {
                string ret = strISO2;
                ret = ret.Replace(';', 'B');
                ret = ret.Replace('?', 'F');
                return ret;
            }
        }

        public string m_strISO2 { get { return strISO2; } }
        public string m_strISO3 { get { return strISO3; } }

        /// <summary>
        /// Takes the bytes from Offset up to, but not including, the first 0x03 byte or index nLen,
        /// whichever comes first, so nLen is an end index rather than a count. The text is then
        /// framed with ';' and '?' and checked.
        /// </summary>
        public ErrorTable.enErrorCode SetIso3(byte[] RawData, int Offset, int nLen)
        {
            strISO3 = ";";
            int i = Offset;
            for (; i < nLen; i++)
            {
                if (RawData[i] == 0x03)
                {
                    break;
                }
            }
            strISO3 = ";" + System.Text.Encoding.ASCII.GetString(RawData, Offset, i - Offset) + "?";
            // Must be cleared before the checks so that BankCode and AccountNr read the new track
            // 3 rather than track 2.
            _UseIso2Only = false;

            ErrorCode = ErrorTable.enErrorCode.E0000_OK;
            // A placeholder bank code or account number means the track was too short to parse;
            // either one marks the card unreadable.
            if (BankCode.StartsWith("111111"))
                ErrorCode = ErrorTable.enErrorCode.E0007_TicketNotReadable;
            if (AccountNr.Contains("="))
                ErrorCode = ErrorTable.enErrorCode.E0007_TicketNotReadable;
            return ErrorCode;
        }

        /// <summary>
        /// Stores already decoded track 3 as given, with no framing or checks, and always reports
        /// OK.
        /// </summary>
        public ErrorTable.enErrorCode SetIso3(string Iso3Decoded)
        {
            _UseIso2Only = false;
            strISO3 = Iso3Decoded;
            return ErrorTable.enErrorCode.E0000_OK;
        }

        /// <summary>
        /// Shared constructor body: decodes the raw bit string into track 2, then sets _UseIso2Only
        /// so the derived getters read track 2. ErrorCode stays the pure decode result.
        /// ErrorCodeIso2 is also set to unreadable when a bank-type card yields the placeholder
        /// bank code or an account number containing '='.
        /// </summary>
        public void ctorCreditCard(string strRawNumber, bool bInvert)
        {
            strISO2 = "";
            nToPay = 0;
            bPaid = false;
            nError = 0;

            // strRawNumber is the complete PAN++ stored in the Ticket
            ErrorCodeIso2 = ErrorCode = ReadISO2BCD(strRawNumber, bInvert, ref strISO2);

            _UseIso2Only = true;
            // On a decode error the type check is skipped, because the getters would parse an
            // incomplete track.
            if (ErrorCode != ErrorTable.enErrorCode.E0000_OK) return;
            switch (m_CreditCardType)
            {
                case CreditCard.enCreditCardType.Debit:
                case CreditCard.enCreditCardType.Maestro:
                case CreditCard.enCreditCardType.BankCard:
                case CreditCard.enCreditCardType.VPAY:
                    if (BankCode == "11111111")
                        ErrorCodeIso2 = ErrorTable.enErrorCode.E0007_TicketNotReadable;
                    if (AccountNr.Contains("="))
                        ErrorCodeIso2 = ErrorTable.enErrorCode.E0007_TicketNotReadable;
                    break;
                default:
                    break;
            }
        }


        public CreditCard(string strRawNumber, bool bInvert)
        {
            ctorCreditCard(strRawNumber, bInvert);
        }
        /// <summary>
        /// Raw bytes are read as ASCII characters, so each byte is expected to be a '0' or '1' bit
        /// character.
        /// </summary>
        public CreditCard(byte[] cRawNumber)
        {
            string strRawNumber = System.Text.Encoding.ASCII.GetString(cRawNumber, 0, cRawNumber.Length);
            ctorCreditCard(strRawNumber, false);
        }
        /// <summary>
        /// Accepts an already decoded track 2. _UseIso2Only stays false, so BankCode, AccountNr and
        /// CardIndex still read track 3.
        /// </summary>
        public CreditCard(string p_strISO2)
        {
            strISO2 = "";
            nToPay = 0;
            bPaid = false;
            nError = 0;

            strISO2 = p_strISO2;
        }
        /// <summary>
        /// Leaves both tracks null, so m_CardNumber returns '' and m_CreditCardType reports
        /// BankCard until a track is set.
        /// </summary>
        public CreditCard()
        {
        }

        /// <summary>
        /// Only reports whether the bytes decode as track 2; the decoded text is discarded.
        /// </summary>
        public static ErrorTable.enErrorCode CheckForCreditCard(byte[] cRawNumber)
        {
            string strRawNumber = System.Text.Encoding.ASCII.GetString(cRawNumber, 0, cRawNumber.Length);
            string strISO2 = "";
            return ReadISO2BCD(strRawNumber, false, ref strISO2);
        }

        /// <summary>
        /// With bInvert, every '0' becomes '1' and every other character becomes '0'. The start
        /// pattern '11010' must begin within the first 51 positions; the bits before it are dropped
        /// and the rest is decoded. Traced through bitstream_to_ascii, '11010' is code 1+2+8 = 11,
        /// which is ';' in PanChar, so the output starts with that character.
        /// </summary>
        public static ErrorTable.enErrorCode ReadISO2BCD(string strParam, bool bInvert, ref string strRet)
        {
            string strRawNumber = "";
            int i;
            int len = strParam.Length;
            if (!bInvert)
                strRawNumber = strParam;
            else
            {
                for (i = 0; i < len; i++)
                    if (strParam[i] == '0')
                        strRawNumber += "1";
                    else
                        strRawNumber += "0";
            }
            int nPos = strRawNumber.IndexOf("11010");
            if (nPos > 50 || nPos == -1)
            {
                return ErrorTable.enErrorCode.E0007_TicketNotReadable;
            }
            strRawNumber = strRawNumber.Remove(0, nPos);

            return bitstream_to_ascii(strRawNumber, ref strRet);
        }

        /// <summary>
        /// Same as ReadISO2BCD, but the start pattern may begin as late as position 60. It writes
        /// into the given string and does not set strISO3.
        /// </summary>
        private ErrorTable.enErrorCode ReadISO3ToBCD(string strParam, bool bInvert, ref string strRet)
        {
            string strRawNumber = "";
            int i;
            int len = strParam.Length;
            if (!bInvert)
                strRawNumber = strParam;
            else
            {
                for (i = 0; i < len; i++)
                    if (strParam[i] == '0')
                        strRawNumber += "1";
                    else
                        strRawNumber += "0";
            }
            int nPos = strRawNumber.IndexOf("11010");
            if (nPos > 60 || nPos == -1)
            {
                return ErrorTable.enErrorCode.E0007_TicketNotReadable;
            }
            strRawNumber = strRawNumber.Remove(0, nPos);

            return bitstream_to_ascii(strRawNumber, ref strRet);
        }


        /// <summary>
        /// Looks up the expected fifth-bit character for a 4-bit code; only the low four bits of
        /// the argument index the table, so values above 15 wrap.
        /// </summary>
        public static char iso_pari(byte bParam)
        {
            char[] pbOddEven = {
                                    /*  0 */ '1',
                                    /*  1 */ '0',
                                    /*  2 */ '0',
                                    /*  3 */ '1',
                                    /*  4 */ '0',
                                    /*  5 */ '1',
                                    /*  6 */ '1',
                                    /*  7 */ '0',
                                    /*  8 */ '0',
                                    /*  9 */ '1',
                                    /* 10 */ '1',
                                    /* 11 */ '0',
                                    /* 12 */ '1',
                                    /* 13 */ '0',
                                    /* 14 */ '0',
                                    /* 15 */ '1'
            };
            return pbOddEven[bParam & 0xF];
        }


        /// <summary>
        /// Decodes groups of five characters: the first four are data bits, lowest bit first, and
        /// the fifth must equal iso_pari of that code. Each code is appended to pcBCD as the
        /// matching PanChar character, so the caller must pass pcBCD in initialised. Characters
        /// left over after the last full group are ignored.
        /// </summary>
        public static ErrorTable.enErrorCode bitstream_to_ascii(string pcBitStream, ref string pcBCD)
        {
            byte bCode;
            const string PanChar = "0123456789:;<=>?";

            int value = pcBitStream.Length / 5;	// ignore nonprint char rest

            for (int i = 0; i < value; i++)
            {
                bCode = 0;
                for (int n = 0; n < 4; n++)
                {
                    char c = pcBitStream[i * 5 + n];
                    // A character outside PanChar aborts the decode; only '1' sets a bit, and any
                    // other accepted character counts as 0.
                    if ((PanChar.IndexOf(c) < 0))
                    {
                        return ErrorTable.enErrorCode.E0007_TicketNotReadable;
                    }
                    if (c == '1')
                        bCode |= (byte)(1 << n);
                }
                if (pcBitStream[i * 5 + 4] != iso_pari(bCode))
                    return ErrorTable.enErrorCode.E0007_TicketNotReadable;
                pcBCD += PanChar[(int)bCode];
                // Code 0xF is '?'. It ends decoding successfully only when the text has reached 37
                // characters or passes CheckLibertyCard; otherwise decoding continues past it.
                if (bCode == 0xF)
                {
                    if (pcBCD.Length >= 37 || CreditCardUtility.CheckLibertyCard(pcBCD) == true)
                    {
                        return ErrorTable.enErrorCode.E0000_OK; // PAN++ entry has 37 bytes(+1; )
                    }
                }
            }
            // Running out of bits without an accepted end character means the stream is
            // unreadable.
            return ErrorTable.enErrorCode.E0007_TicketNotReadable;	// infinite stream
        }

    }
}
