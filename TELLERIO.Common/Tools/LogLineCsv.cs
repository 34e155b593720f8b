/*
 * Holds one log entry as six text fields (line number, date, time, module, level, text) that can
 * be written as a semicolon-separated line or a byte packet led by a command code. The CSV and
 * Stream setters parse those forms back into the fields. Semicolons in the text become PlaceHolder
 * on output and are restored on input.
 */
namespace TELLERIO.Common.Tools
{
    using System;
    using static TELLERIO.Common.Definitions.Enums;

    public class LogLineCsv
    {
        /// <summary>
        /// Null after the parameterless constructor until CSV or Stream is set.
        /// </summary>
        public string[] strList;
        public enCommands Command;

        public const char Separator = ';';

        /// <summary>
        /// Place-holder character to avoid clash with semicolon.
        /// </summary>
        public const char PlaceHolder = '│';

        public enum enCommands
        {
            START = 1,
            STOP = 2,
            VERSION = 3,
            LOG = 4,
            PING = 5,
            PING_ACK = 6,
            SOCK_ERROR = 7,
            LOG_LEVEL = 8,
            _11_Session = 11
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        public LogLineCsv(enCommands com, int LineNumber, DateTime dt, object module, enLogLevel ll, string text)
        {
            this.Command = com;

            CreateStringList(LineNumber, dt, module, ll, text);
        }


        private void CreateStringList(int LineNumber, DateTime dt, object module, enLogLevel ll, string text)
        {
            // 0
            strList = new string[6];
            // Field 2 is the long time string plus a comma and three-digit milliseconds, e.g.
            // ",007" for 7 ms.
            strList[0] = LineNumber.ToString();

            // 1
            strList[1] = dt.ToShortDateString();

            // 2
            strList[2] = string.Format("{0},{1:D03}", dt.ToLongTimeString(), dt.Millisecond);

            // 3
            strList[3] = module.ToString();

            // 4
            strList[4] = ll.ToString();

            // 5
            strList[5] = text;
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        public LogLineCsv()
        {
        }

        /// <summary>
        /// The CSV format for this item.
        /// </summary>
        public string CSV
        {
            get
            {
                // Every field is followed by a separator, so the line ends in ';'; only the text
                // field gets placeholders, so "a;b" is written as "a│b".
                return (strList[0] + Separator)
                    + (strList[1] + Separator)
                    + (strList[2] + Separator)
                    + (strList[3] + Separator)
                    + (strList[4] + Separator)
                    + (strList[5].Replace(Separator, PlaceHolder) + Separator);
            }
            set
            {
                // A line from the getter splits into seven parts, the last empty. Fewer than six
                // parts replace the fields with an error entry dated now whose text is the whole
                // input.
                strList = value.Split(Separator);

                if (strList.Length < 6)
                    CreateStringList(1, DateTime.Now, "INVALID CSV", enLogLevel.L01_Errors, value);

                strList[5] = strList[5].Replace(PlaceHolder, Separator);
            }
        }

        /// <summary>
        /// The complete byte stream including command and CSV.
        /// </summary>
        public byte[] Stream
        {
            get
            {
                string csv = CSV;
                // One extra byte holds the command code at index 0, ahead of the ASCII text.
                byte[] stream = new byte[System.Text.Encoding.ASCII.GetByteCount(csv) + 1];
                stream[0] = (byte)Command;
                System.Text.Encoding.ASCII.GetBytes(csv).CopyTo(stream, 1);

                return (stream);
            }
            set
            {
                // The remaining bytes are decoded as ASCII and parsed by the CSV setter.
                Command = (enCommands)value[0];
                CSV = System.Text.Encoding.ASCII.GetString(value, 1, value.Length - 1);
            }
        }


        /// <summary>
        /// The line number of the log entry.
        /// </summary>
        public int LineNumber
        {
            get { return (int.Parse(strList[0])); }
        }


        /// <summary>
        /// The day of the log entry.
        /// </summary>
        public string Day
        {
            get { return (strList[1]); }
        }


        /// <summary>
        /// The time of day of the log entry with milliseconds.
        /// </summary>
        public string Time
        {
            get { return (strList[2]); }
        }


        /// <summary>
        /// The module that did the logging.
        /// </summary>
        public string Module
        {
            get { return (strList[3]); }
        }


        public enLogLevel LogLevel
        {
            // Parses the stored level name case-insensitively.
            get { return ((enLogLevel)Enum.Parse(typeof(enLogLevel), strList[4], true)); }
        }


        /// <summary>
        /// The log itself.
        /// </summary>
        public string LogText
        {
            get { return (strList[5]); }
        }
    }
}
