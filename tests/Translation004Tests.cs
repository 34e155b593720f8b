using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TELLERIO.Common.Translation;
using Xunit;

namespace Ralneno.Tests
{
    /// <summary>TELLERIO.Common.Translation (004): cards, error table, SAF-T signature.</summary>
    public class Translation004Tests
    {
        /// <summary>A magnetic track as the reader delivers it: leading zeros, then 4 data bits (LSB first) and the parity bit per character.</summary>
        static string Track(string chars)
        {
            var bits = new StringBuilder("0000000000");
            foreach (char c in chars)
            {
                int code = "0123456789:;<=>?".IndexOf(c);
                for (int n = 0; n < 4; n++) bits.Append((code >> n & 1) == 1 ? '1' : '0');
                bits.Append(CreditCard.iso_pari((byte)code));
            }
            return bits.ToString();
        }

        [Fact]
        public void Track2OfABankCardIsDecodedIntoItsParts()
        {
            const string iso2 = ";67285026123456789012=25120000000300000?";
            var card = new CreditCard(Track(iso2), false);
            Assert.Equal(ErrorTable.enErrorCode.E0000_OK, card.ErrorCode);
            Assert.Equal(iso2, card.m_strISO2);
            Assert.Equal("67285026123456789012", card.m_CardNumber);
            Assert.Equal(CreditCard.enCreditCardType.Maestro, card.m_CreditCardType);
            Assert.True(card.NeedsISO3);
            Assert.Equal("55190000", card.BankCode);
            Assert.Equal("1234567890", card.AccountNr);
            Assert.Equal(3, card.CardIndex);
            Assert.Equal(new DateTime(2025, 12, 31, 23, 59, 59), card.m_ValidThrough);

            var inverted = new CreditCard(new string(Track(iso2).Select(b => b == '0' ? '1' : '0').ToArray()), true);
            Assert.Equal(iso2, inverted.m_strISO2);
        }

        [Fact]
        public void UnreadableTracksGiveTicketNotReadable()
        {
            var noStart = new CreditCard(new string('0', 80), false);
            Assert.Equal(ErrorTable.enErrorCode.E0007_TicketNotReadable, noStart.ErrorCode);
            Assert.Equal(ErrorTable.enErrorCode.E0007_TicketNotReadable, noStart.ErrorCodeIso2);

            string track = Track(";67285026123456789012=2512?");
            Assert.Equal(ErrorTable.enErrorCode.E0007_TicketNotReadable, CreditCard.CheckForCreditCard(Encoding.ASCII.GetBytes(track)));
            char[] badParity = Track(";67285026123456789012=25120000000300000?").ToCharArray();
            badParity[20] = badParity[20] == '0' ? '1' : '0';
            Assert.Equal(ErrorTable.enErrorCode.E0007_TicketNotReadable, new CreditCard(new string(badParity), false).ErrorCode);
        }

        [Fact]
        public void Track3SuppliesBankCodeAccountAndExpiry()
        {
            var card = new CreditCard(Track(";67285026123456789012=25120000000300000?"), false);
            string iso3 = "012" + "50010517" + "0" + "0987654321" + new string('0', 37) + "2706" + "4";
            Assert.Equal(ErrorTable.enErrorCode.E0000_OK, card.SetIso3(Encoding.ASCII.GetBytes(iso3 + "\u0003"), 0, iso3.Length + 1));
            Assert.Equal("50010517", card.BankCode);
            Assert.Equal("0987654321", card.AccountNr);
            Assert.Equal(4, card.CardIndex);
            Assert.Equal(new DateTime(2027, 6, 30, 23, 59, 59), card.m_ValidThrough);
            Assert.False(card.NeedsISO3);
            Assert.Equal("5001051709876543214", card.PP60StringBankCard);

            var shortTrack = new CreditCard(Track(";67285026123456789012=25120000000300000?"), false);
            shortTrack.SetIso3(Encoding.ASCII.GetBytes("01250010517\u0003"), 0, 12);
            Assert.Equal(new DateTime(2025, 12, 31, 23, 59, 59), shortTrack.m_ValidThrough);
            Assert.Equal("", new CreditCard("").m_CardNumber);
        }

        [Fact]
        public void CardTypesLuhnCheckAndCustomerCardCheckDigit()
        {
            Assert.Equal(CreditCard.enCreditCardType.Visa, CreditCardUtility.GetCardTypeFromNumber("4111111111111111"));
            Assert.Equal(CreditCard.enCreditCardType.Amex, CreditCardUtility.GetCardTypeFromNumber("378282246310005"));
            Assert.Equal(CreditCard.enCreditCardType.Unknown, CreditCardUtility.GetCardTypeFromNumber("1234"));
            Assert.True(CreditCardUtility.IsValidNumber("67123456789012346"));
            Assert.Equal(CreditCard.enCreditCardType.BankCard, CreditCardUtility.GetCardTypeFromNumber("59123456789012343"));
            foreach (var type in new[] { CreditCard.enCreditCardType.Visa, CreditCard.enCreditCardType.MasterCard, CreditCard.enCreditCardType.Amex, CreditCard.enCreditCardType.Discover })
                Assert.True(CreditCardUtility.PassesLuhnTest(CreditCardUtility.GetCardTestNumber(type)));
            Assert.True(CreditCardUtility.IsValidNumber("4111111111111111"));
            Assert.False(CreditCardUtility.IsValidNumber("4111111111111112"));
            Assert.Equal(CreditCard.enCreditCardType.VPAY, CreditCardUtility.TestForBankCard("4711001234"));
            Assert.Equal(CreditCard.enCreditCardType.CustomerCard, CreditCardUtility.TestForBankCard("2000530805"));

            Assert.True(CreditCardUtility.CheckLibertyCard(";200053080500?"));
            Assert.False(CreditCardUtility.CheckLibertyCard(";200053080600?"));
            Assert.False(CreditCardUtility.CheckLibertyCard(";300053080500?"));
        }

        [Fact]
        public void BankCodeOfAPanFromTheTableOrAdded()
        {
            Assert.Equal("55190000", PanBlz.GetBLZ(85026));
            PanBlz.AddPan("12345", "10020030");
            Assert.Equal("10020030", PanBlz.GetBLZ(12345));
            Assert.True(PanBlz.Valid);
        }

        [Fact]
        public void ErrorCatalogueGivesActionsAndTranslatedTexts()
        {
            ErrorTable.Init();
            Assert.Equal(ErrorTable.enErrorAction.EXIT, ErrorTable.GetAction(ErrorTable.enErrorCode.E_OUT_OF_MEMORY));
            Assert.Equal(ErrorTable.enErrorAction.MBRetryAbort, ErrorTable.GetAction((int)ErrorTable.enErrorCode.E_FILE_NOTFOUND));
            Assert.Equal(ErrorTable.enErrorAction.None, ErrorTable.GetAction(ErrorTable.enErrorCode.E0001_Cutter));
            Assert.Equal(ErrorTable.enErrorAction.None, ErrorTable.GetAction(-12345));
            Assert.Equal(ErrorTable.enErrorCat.ECUnknown, ErrorTable.tableErrors[ErrorTable.enErrorCode.E_UNKNOWN].m_Category);
            Assert.Equal(34, ErrorTable.tableErrors.Count);

            var err = new Error(ErrorTable.enErrorCode.E0040_NoVehicle, ErrorTable.enErrorCat.EC01_Info, ErrorTable.enErrorAction.None, "Kein Fahrzeug", "Schleife frei");
            err.SetTranslatedCustomDisplay((int)LanguageID.English, "No vehicle");
            int selected = ListLanguages._nSelectedLanguage;
            try
            {
                ListLanguages._nSelectedLanguage = (int)LanguageID.English;
                Assert.Equal("No vehicle", err.m_DisplayCustom);
                Assert.Equal("No vehicle", err.Clone().ToString());
                Assert.Equal("Kein Fahrzeug", err.m_DisplayCustomOrg);
            }
            finally
            {
                ListLanguages._nSelectedLanguage = selected;
            }
            Assert.Equal("Schleife frei", err.m_Descr);

            var actions = new listErrorAction();
            actions.Add(ErrorTable.enErrorAction.Retry, "Wiederholen");
            var cats = new listErrorCategory();
            cats.Add(ErrorTable.enErrorCat.EC20_DataMissing, "Daten fehlen", ErrorTable.enErrorAction.Retry);
            Assert.Equal(ErrorTable.enErrorAction.Retry, cats.rs.Single().BELA_ID);
            Assert.Equal("Wiederholen", actions.rs.Single().BELA_Desc);
        }

        [Fact]
        public void ReceiptSignatureVerifiesWithThePublicKeyFile()
        {
            var key = new RSACryptoServiceProvider(1024);
            string priv = Path.GetTempFileName(), pub = Path.GetTempFileName();
            File.WriteAllText(priv, "-----BEGIN RSA PRIVATE KEY-----\n" + Convert.ToBase64String(Der.Pkcs1Private(key.ExportParameters(true))) + "\n-----END RSA PRIVATE KEY-----\n");
            File.WriteAllText(pub, key.ToXmlString(false));

            string sig = CryptoHelper.createDgciSaftSignature(priv, CryptoHelper.KeyFileKind.OpenSSL, "2024-01-02;x;");
            Assert.True(CryptoHelper.verifyDgciSaftSignature(pub, CryptoHelper.KeyFileKind.CsXmlString, "2024-01-02;x;", sig));
            Assert.False(CryptoHelper.verifyDgciSaftSignature(pub, CryptoHelper.KeyFileKind.CsXmlString, "2024-01-02;y;", sig));

            string privXml = Path.GetTempFileName();
            File.WriteAllText(privXml, key.ToXmlString(true));
            Assert.Equal(sig, CryptoHelper.createDgciSaftSignature(privXml, CryptoHelper.KeyFileKind.CsXmlString, "2024-01-02;x;"));

            CryptoHelper.rsa = CryptoHelper.createRsaCryptoServiceProvider(priv, CryptoHelper.KeyFileKind.OpenSSL);
            var day = new DateTime(2024, 1, 2, 10, 11, 12);
            string first = CryptoHelper.createDgciSaftSignature(12.5m, 1, 2, day, day, day, "R-1", null, out string qtgId, out string input);
            Assert.Equal("FS 2024/R-1", qtgId);
            Assert.Equal("2024-01-02;2024-01-02T10:11:12;FS 2024/R-1;12.50;", input);
            Assert.True(CryptoHelper.verifyDgciSaftSignature(pub, CryptoHelper.KeyFileKind.CsXmlString, input, first));
            string second = CryptoHelper.createDgciSaftSignature(3m, 1, 2, day, day, day, "R-2", first, out qtgId, out input);
            Assert.True(CryptoHelper.verifyDgciSaftSignature(pub, CryptoHelper.KeyFileKind.CsXmlString, input + first, second));
        }
    }
}
