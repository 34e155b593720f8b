using System;
using System.Text.RegularExpressions;

using TELLERIO.Common.Tools;
using TELLERIO.Common.Translation;

namespace TELLERIO.Common.Translation
{
    /// <summary>
    /// Die eingelesenen Nummern sollen geprüft werden.
    /// </summary>
    public class CreditCardUtility
    {
        /// <summary>
        /// Anchored at both ends with no separators, so spaces or dashes make every group fail.
        /// Only the first alternative that matches captures, so at most one named group succeeds.
        /// </summary>
        private const string cardRegex = "^(?:(?<Visa>4\\d{12}(?:\\d{3})?)|(?<MasterCard>5[1-5]\\d{14})|" +
                                        "(?<Amex>3[47]\\d{13})|(?<Diners>3(?:0[0-5]|[68]\\d)\\d{11})|" +
                                        "(?<Discover>6(?:011|5\\d{2})\\d{12})|(?<JCB>(?:2131|1800|35\\d{3})\\d{11})|(?<Maestro>67\\d{15})|(?<BankCard>59\\d{15}))$";

        public static CreditCard.enCreditCardType TestForBankCard(string strISO2)
        {
            // Needs a leading digit and, unless it is '2', at least two or six leading digits. A
            // shorter or non-numeric string throws from Substring or int.Parse.
            int i = int.Parse(strISO2.Substring(0, 1));
            if (i == 2)
                return CreditCard.enCreditCardType.CustomerCard;

            i = int.Parse(strISO2.Substring(0, 2));
            if (i == 59)
                return CreditCard.enCreditCardType.BankCard;
            if (i == 67)
                return CreditCard.enCreditCardType.Maestro;
            // Six-digit prefixes in the ranges below, inclusive at both ends, give VPAY.
            i = int.Parse(strISO2.Substring(0, 6));
            if (i >= 458600 && i <= 458699)
                return CreditCard.enCreditCardType.VPAY;
            if (i >= 458900 && i <= 458999)
                return CreditCard.enCreditCardType.VPAY;
            if (i >= 466630 && i <= 466699)
                return CreditCard.enCreditCardType.VPAY;
            if (i >= 466900 && i <= 466999)
                return CreditCard.enCreditCardType.VPAY;
            if (i >= 471100 && i <= 471199)
                return CreditCard.enCreditCardType.VPAY;
            if (i >= 482201 && i <= 482299)
                return CreditCard.enCreditCardType.VPAY;
            if (i >= 482501 && i <= 482599)
                return CreditCard.enCreditCardType.VPAY;
            return CreditCard.enCreditCardType.Unknown;
        }

        public static bool IsValidNumber(string cardNum)
        {
            CreditCard.enCreditCardType? enCardType = GetCardTypeFromNumber(cardNum);
            return IsValidNumber(cardNum, enCardType);
        }

        public static bool IsValidNumber(string cardNum, CreditCard.enCreditCardType? cardType)
        {
            Regex rx = new Regex(cardRegex);
            // The group is looked up by the enum name. Types without a group of that name, such as
            // Unknown or Debit, never succeed.
            if (rx.Match(cardNum).Groups[cardType.ToString()].Success)
            {
                if (PassesLuhnTest(cardNum))
                    return true;
                return false;
            }
            return false;
        }

        public static CreditCard.enCreditCardType? GetCardTypeFromNumber(string cardNum)
        {
            Regex rx = new Regex(cardRegex);
            // Never returns null. Unknown means no group matched.
            GroupCollection gc = rx.Match(cardNum).Groups;
            if (gc[CreditCard.enCreditCardType.Amex.ToString()].Success)
            {
                return CreditCard.enCreditCardType.Amex;
            }
            else if (gc[CreditCard.enCreditCardType.MasterCard.ToString()].Success)
            {
                return CreditCard.enCreditCardType.MasterCard;
            }
            else if (gc[CreditCard.enCreditCardType.Visa.ToString()].Success)
            {
                return CreditCard.enCreditCardType.Visa;
            }
            else if (gc[CreditCard.enCreditCardType.Discover.ToString()].Success)
            {
                return CreditCard.enCreditCardType.Discover;
            }
            else if (gc[CreditCard.enCreditCardType.Diners.ToString()].Success)
            {
                return CreditCard.enCreditCardType.Diners;
            }
            else if (gc[CreditCard.enCreditCardType.JCB.ToString()].Success)
            {
                return CreditCard.enCreditCardType.JCB;
            }
            else if (gc[CreditCard.enCreditCardType.Maestro.ToString()].Success)
            {
                return CreditCard.enCreditCardType.Maestro;
            }
            else if (gc[CreditCard.enCreditCardType.BankCard.ToString()].Success)
            {
                return CreditCard.enCreditCardType.BankCard;
            }

            return CreditCard.enCreditCardType.Unknown;

        }

        /// <summary>
        /// These numbers contain spaces. PassesLuhnTest strips them, but the pattern does not
        /// accept them.
        /// </summary>
        public static string GetCardTestNumber(CreditCard.enCreditCardType cardType)
        {
            switch (cardType)
            {
                case CreditCard.enCreditCardType.Amex:
                    return "3782 822463 10005";
                case CreditCard.enCreditCardType.Discover:
                    return "6011 1111 1111 1117";
                case CreditCard.enCreditCardType.MasterCard:
                    return "5105 1051 0510 5100";
                case CreditCard.enCreditCardType.Visa:
                    return "4111 1111 1111 1111";
                default:
                    return null;
            }
        }

        public static bool PassesLuhnTest(string cardNumber)
        {
            // Only '-' and ' ' are stripped. Any other non-digit throws from Int32.Parse, and an
            // empty string passes with sum 0.
            cardNumber = cardNumber.Replace("-", "").Replace(" ", "");
            int[] digits = new int[cardNumber.Length];

            for (int pos = 0; pos < cardNumber.Length; pos++)
            {
                digits[pos] = Int32.Parse(cardNumber.Substring(pos, 1));
            }

            /*
             * From MSDN:
             * 
             * Consider the rightmost digit of the credit card number as the check digit; this is
             * the unknown that Luhn algorithm checks.
             * Moving from right to left, double the value of every second digit (the check digit
             * is not doubled, of course). For example, if the credit card number is 1234, double 
             * the value of 3 and 1.
             * Sum the individual digits of the credit card number. You can use modulo 10 to extract 
             * the right-most decimal digit and integer division by 10 to proceed along the number.
             * For each doubled digit that is greater than 9, add the individual digits of the
             * resulting value. For example, for a value of 12, the individual digits are 1 and 2, 
             * which add up to 3. 
             * Compute the remainder of the sum and 10; the credit card checksum is valid if this
             * value is 0.
             */

            int sum = 0;
            bool alternate = false;
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                int curDigit = digits[i];
                if (alternate)
                {
                    curDigit *= 2;
                    if (curDigit > 9)
                    {
                        // Example "18": 8 stays, 1 is doubled to 2, the sum is 10, so the number
                        // passes. A doubled 7 is 14, minus 9 is 5.
                        curDigit -= 9;
                    }
                }
                sum += curDigit;
                alternate = !alternate;
            }
            return (sum % 10 == 0);

        }

        public static bool CheckLibertyCard(string IsoData)
        {
            // Start and end characters are removed. What remains must be exactly 12 characters
            // beginning with '2'.
            string cleanData = IsoData.Replace(";", "");
            cleanData = cleanData.Replace("?", "");

            if (cleanData.Length != 12)
                return false;
            if (cleanData.Substring(0, 1) != "2")
                return false;
            string cCC = cleanData.Substring(9, 1);
            // Character 9 is the check digit. A non-digit there throws from int.Parse.
            int CCDigit = int.Parse(cCC);

            string cFieldID = cleanData.Substring(1, 8);
            // An all-zero field trims to empty and fails TryParse, so it is rejected.
            cFieldID = cFieldID.TrimStart('0');
            if (!int.TryParse(cFieldID, out int FieldID))
                return false;
            FieldID -= CCDigit * 10000;
            FieldID -= 3076;
            // C# % keeps the sign of the dividend, so a negative difference is possible. Example
            // "200003075000": field 3075, check 0, 3075 - 0 - 3076 = -1, and -1 % 9 + 1 = 0, so it
            // is accepted.
            FieldID = (FieldID % 9) + 1;
            return FieldID == CCDigit;
        }
    }
}
