/*
 * Stores a non-negative duration as hours plus minutes, keeping minutes in 0 to 59. It can be
 * built from a total minute count, from separate hours and minutes, or from text such as "12:34"
 * or "1234". Every constructor and TotalMinutes pass through the Hours and Minutes setters, so
 * values out of those ranges throw ArgumentException.
 */
using System;
using System.Linq;

namespace TELLERIO.Common.Definitions
{
    public class SmallTimeSpan
    {
        private Int32 _hours;
        private Int32 _minutes;

        public SmallTimeSpan()
            : this(0)
        {
        }

        public SmallTimeSpan(Int32 minutes)
        {
            TotalMinutes = minutes;
        }

        public SmallTimeSpan(Int32 hours, Int32 minutes)
            : this(60 * hours + minutes)
        {
        }

        /// <summary>
        /// Reads the digits as HHMM after removing colons: "12:34" gives 12:34, and minutes wrap
        /// modulo 60, so "1275" gives 12:15. Any failure, including a negative value the setters
        /// reject, falls back to 01:01; null throws before the try.
        /// </summary>
        public SmallTimeSpan(string time)
        {
            if (time.Contains(":")) time = time.Replace(":", "");
            try
            {
                Int32 i = Int32.Parse(time);
                this.Hours = i / 100;
                this.Minutes = i % 100 % 60;
            }
            catch 
            {
                this.Hours = 1;
                this.Minutes = 1;
            }
        }

        public Int32 Hours
        {
            get
            {
                return _hours;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException();
                }
                _hours = value;
            }
        }

        public Int32 Minutes
        {
            get
            {
                return _minutes;
            }
            set
            {
                if (value < 0 || value >= 60)
                {
                    throw new ArgumentException();
                }
                _minutes = value;
            }
        }

        public Int32 TotalMinutes
        {
            get
            {
                return Hours * 60 + Minutes;
            }
            // Splits a total, e.g. 125 gives 2 h 5 min; a negative total throws ArgumentException
            // from one of the setters.
            set
            {
                Hours = value / 60;
                Minutes = value % 60;
            }
        }

        public TimeSpan ToTimeSpan()
        {
            return new TimeSpan(this.Hours, this.Minutes, 0);
        }

        public override string ToString()
        {
            // Pads each part to at least two digits, e.g. "05:03"; hours above 99 print in full.
            return Hours.ToString().PadLeft(2, '0') + ":" + Minutes.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// Unlike the string constructor, the colon form carries excess minutes into hours: "1:75"
        /// gives 02:15 here but 01:15 through the constructor. Text without a colon goes to that
        /// constructor and never throws FormatException, while text with more than one colon does.
        /// </summary>
        public static object Parse(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                throw new ArgumentNullException();
            }
            string[] parts = s.Split(new char[] { ':' });
            if (parts == null || parts.Length == 0 || parts.Length > 2)
            {
                throw new FormatException();
            }
            if (parts.Length == 1)
            {
                return new SmallTimeSpan(s);
            }
            SmallTimeSpan oST = new SmallTimeSpan();
            Int32 hours = 0;
            Int32 minutes = 0;
            try
            {
                hours = Int32.Parse(parts[0]);
                minutes = Int32.Parse(parts[1]);
            }
            catch
            {
                throw new FormatException();
            }
            if (hours < 0 || minutes < 0)
            {
                throw new FormatException();
            }
            oST.TotalMinutes = 60 * hours + minutes;
            return oST;
        }
    }
}
