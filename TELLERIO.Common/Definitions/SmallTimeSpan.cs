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
            return String.Format(Hours.ToString().PadLeft(2, '0') + ":" + Minutes.ToString().PadLeft(2, '0'));
        }

        public static object Parse(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                throw new ArgumentNullException();
            }
            string[] array = s.Split(new char[] { ':' });
            if (array == null || array.Length == 0 || array.Length > 2)
            {
                throw new FormatException();
            }
            if (array.Length == 1)
            {
                return new SmallTimeSpan(s);
            }
            SmallTimeSpan oST = new SmallTimeSpan();
            Int32 i = 0;
            Int32 j = 0;
            try
            {
                i = Int32.Parse(array[0]);
                j = Int32.Parse(array[1]);
            }
            catch
            {
                throw new FormatException();
            }
            if (i < 0 || j < 0)
            {
                throw new FormatException();
            }
            oST.TotalMinutes = 60 * i + j;
            return oST;
        }
    }
}
