/*
 * Converts dates to and from the dash-separated text used in LicenseEntity's CSV form. The time
 * part also uses dashes, e.g. hour 7, minute 8, second 9 becomes T07-08-09, and the parsers split
 * on 'T' and '-' to match. The parsers never throw on malformed text: fields that cannot be read
 * keep their defaults. Out-of-range numbers still throw, though, because they fail when the
 * DateTime is built.
 */
using System;

namespace TELLERIO.AzureApi
{
    public class Converters
    {
        public static String DateTimeToString(DateTime date)
        {
            // Dates more than 20 years before now, such as DateTime.MinValue, are written as the
            // current time.
            if (date < DateTime.Now.AddYears(-20))
                date = DateTime.Now;
            return String.Format("{0:D04}-{1:D02}-{2:D02}T{3:D02}-{4:D02}-{5:D02}",
                date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
        }

        /// <summary>
        /// Unlike DateTimeToString, applies no 20-year substitution.
        /// </summary>
        public static String DateToString(DateTime date)
        {
            return String.Format("{0:D04}-{1:D02}-{2:D02}", date.Year, date.Month, date.Day);
        }
        public static DateTime StringToDateTime(String s)
        {
            // Defaults give 0001-01-01 00:00:00 when nothing can be parsed, e.g. for "abc" or null
            // input.
            int year = 1, month = 1, day = 1;
            int hour = 0, min = 0, sec = 0;
            try
            {
                String[] sp = s.Split(new char[] { 'T' });
                if (sp.Length >= 1)
                {
                    String[] sp1 = sp[0].Split(new char[] { '-' });
                    // The date part is used only if it has exactly three fields. A failed
                    // int.Parse keeps any fields already parsed, e.g. a bad month leaves the
                    // parsed year with month 1.
                    if (sp1.Length == 3)
                    {
                        year = int.Parse(sp1[0]);
                        month = int.Parse(sp1[1]);
                        day = int.Parse(sp1[2]);
                    }
                }
                if (sp.Length >= 2)
                {
                    String[] sp1 = sp[1].Split(new char[] { '-' });
                    if (sp1.Length == 3)
                    {
                        hour = int.Parse(sp1[0]);
                        min = int.Parse(sp1[1]);
                        sec = int.Parse(sp1[2]);
                    }
                }
            }
            catch
            {

            }
            // Outside the try, so values such as month 13 or hour 25 throw
            // ArgumentOutOfRangeException to the caller.
            return new DateTime(year, month, day, hour, min, sec);
        }
        public static DateTime StringToDate(String s)
        {
            int year = 1, month = 1, day = 1;
            try
            {
                String[] sp = s.Split(new char[] { '-' });
                if (sp.Length == 3)
                {
                    year = int.Parse(sp[0]);
                    month = int.Parse(sp[1]);
                    day = int.Parse(sp[2]);
                }
            }
            catch
            {

            }
            // Outside the try, so an impossible value like day 32 still throws.
            return new DateTime(year, month, day);
        }
    }
}
