/*
 * Static helpers that turn DateTime values into fixed zero-padded text and back, and format minute
 * counts and cent amounts for display. StringToDateTime reads back the layout DateTimeToString
 * writes, splitting on 'T', '-' and ':'. Any part it cannot read falls back to year 1, January 1,
 * midnight.
 */
using System;

namespace TELLERIO.Common.Definitions.Tools
{
    public class Converters
    {
        public static string DateTimeToString(DateTime date)
        {
            // Writes YYYY-MM-DDThh:mm:ss with no fractional seconds or time zone, so milliseconds
            // are lost on a round trip.
            string sRetVal = string.Format("{0:D04}-{1:D02}-{2:D02}T{3:D02}:{4:D02}:{5:D02}", date.Year, date.Month,
                date.Day, date.Hour, date.Minute, date.Second);
            return sRetVal;
        }

        public static string DateTimeToStringCompact(DateTime date)
        {
            string sRetVal = string.Format("{0:D04}{1:D02}{2:D02}{3:D02}{4:D02}{5:D02}", date.Year, date.Month,
                date.Day, date.Hour, date.Minute, date.Second);
            return sRetVal;
        }

        public static string DateToString(DateTime date)
        {
            string sRetVal = string.Format("{0:D04}-{1:D02}-{2:D02}", date.Year, date.Month, date.Day);
            return sRetVal;
        }

        public static DateTime StringToDateTime(string s)
        {
            // Returned unchanged when nothing can be read, including null input, whose Split
            // throws inside the try.
            int nYear = 1;
            int nMonth = 1;
            int nDay = 1;
            int nHour = 0;
            int nMinute = 0;
            int nSec = 00;

            try
            {
                string[] sDateTime = s.Split('T');
                if (sDateTime.Length >= 1)
                {
                    string[] sDate = sDateTime[0].Split('-');
                    if (sDate.Length == 3)
                    {
                        nYear = int.Parse(sDate[0]);
                        nMonth = int.Parse(sDate[1]);
                        nDay = int.Parse(sDate[2]);
                    }
                }

                if (sDateTime.Length >= 2)
                {
                    // The time is taken only when it has exactly three colon-separated pieces, so
                    // "hh:mm" alone yields midnight.
                    string[] sTime = sDateTime[1].Split(':');
                    if (sTime.Length == 3)
                    {
                        nHour = int.Parse(sTime[0]);
                        nMinute = int.Parse(sTime[1]);
                        nSec = int.Parse(sTime[2]);
                    }
                }
            }
            catch {}
            // Values parsed before a failing int.Parse are kept; out-of-range values such as month
            // 13 make this constructor throw outside the try.
            return new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSec);
        }

        public static DateTime StringToDate(string s)
        {
            int nYear = 1;
            int nMonth = 1;
            int nDay = 1;

            try
            {
                string[] sDate = s.Split('-');
                if (sDate.Length == 3)
                {
                    nYear = int.Parse(sDate[0]);
                    nMonth = int.Parse(sDate[1]);
                    nDay = int.Parse(sDate[2]);
                }
            }
            catch {}
            return new DateTime(nYear, nMonth, nDay);
        }

        public static string DisplayTime(int minuten)
        {
            // Example: 1500 minutes gives 1 day with 60 left, then 1 hour and 0 minutes, shown as
            // "1T 1:00"; 75 minutes gives "1:15".
            int tage = (minuten / (24*60));
            minuten -= tage*24*60;

            int std = (minuten/60);
            minuten -= std*60;
        
            if (tage > 0)
                return string.Format("{0}T {1}:{2:D02}", tage, std, minuten);
            else
                return string.Format("{0}:{1:D02}", std, minuten);
        }

        public static string DisplayCurrency(int cents)
        {
            // Example: 1234 shows as "12,34 €"; -5 is made positive first so the sign appears
            // once, as "-0,05 €".
            if (cents >= 0)
                return string.Format("{0},{1:D02} €", cents / 100, cents % 100);
            else
            {
                cents = -cents;
                return string.Format("-{0},{1:D02} €", cents / 100, cents % 100);
            }
        }

        public static string CsvFromStandardFormat(string standardformat)
        {
            // DateTime.Parse reads the input with the current culture and throws FormatException
            // on text it cannot parse.
            return DateTimeToString(DateTime.Parse(standardformat));
        }
    }
}
