/*
 * Exercises the TELLERIO.Common library piece by piece: daily CSV log files and the log window's
 * level menu, JPEG conversion of images, and money, time and VAT arithmetic. It also covers the
 * binary layouts of DataBlock, DeviceMessage and V6_DeviceRequest, CSV and info strings, the HASP
 * record, SQL connection strings, Visgate packets and MP3 decoding. Most tests build a value, turn
 * it into its wire or file form, read it back and assert that the fields survive. Several tests
 * write under Directories.App or AppData and read the files back. The log tests change the shared
 * static Log state, which a finally block puts back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using TELLERIO.Common;
using TELLERIO.Common.Definitions;
using TELLERIO.Common.Definitions.Tools;
using TELLERIO.Common.Imaging;
using TELLERIO.Common.Tools;
using Xunit;
using static TELLERIO.Common.Definitions.Enums;

namespace Ralneno.Tests
{
    /// <summary>TELLERIO.Common (003).</summary>
    public class Common003Tests
    {
        [Fact]
        public void LogLinesGoToTheDailyCsvFileAboveTheirLevelOnly()
        {
            // At level L02_Activities an Info line is written and a Debug line is not. The Info
            // line is stored with level L02_Activities, as the assertion on shown.LogLevel
            // requires.
            var logger = new LoggerPure("Test003", enLogLevel.L02_Activities);
            logger.Write("Modul", enLogLevel.Info, "gezeigt; mit Semikolon");
            logger.Write("Modul", enLogLevel.Debug, "verborgen");
            // Log files go to Logfiles/<name> beside the assembly, one file per day, named
            // yyyy-MM-dd-<name>.csv.
            string file = Path.Combine(Path.GetDirectoryName(typeof(LoggerPure).Assembly.Location), "Logfiles", "Test003",
                DateTime.Now.ToString("yyyy-MM-dd") + "-Test003.csv");
            var lines = File.ReadAllLines(file).Select(l => new LogLineCsv { CSV = l }).ToList();
            // Only the last line is checked, so lines already in the file do not affect the
            // result.
            var shown = lines.Last();
            Assert.Equal("Modul", shown.Module);
            Assert.Equal(enLogLevel.L02_Activities, shown.LogLevel);
            // A semicolon inside the text survives even though the line itself is
            // semicolon-separated.
            Assert.Equal("gezeigt; mit Semikolon", shown.LogText);
            Assert.DoesNotContain(lines, l => l.LogText == "verborgen");

            var line = new LogLineCsv(LogLineCsv.enCommands._11_Session, 7, DateTime.Now, "Modul", enLogLevel.Error, "x");
            // Copying through Stream alone must carry the command, the line number and every
            // field, so the CSV text matches.
            var copy = new LogLineCsv { Stream = line.Stream };
            Assert.Equal(LogLineCsv.enCommands._11_Session, copy.Command);
            Assert.Equal(7, copy.LineNumber);
            Assert.Equal(line.CSV, copy.CSV);
        }

        [Fact]
        public void LogWindowWritesItsFileAndBuildsTheLevelMenu()
        {
            var menu = new ToolStripMenuItem("Log");
            // Log is used statically; Create wires its level choices into the given menu item.
            Log.Create("Test003Window", menu, enLogLevel.L03_Trace);
            try
            {
                // The menu gets five entries. Clicking the one at index 1 sets Log.LL to
                // L01_Errors, after which the Info line below is dropped and the Error line is
                // kept.
                Assert.Equal(5, menu.DropDown.Items.Count);
                menu.DropDown.Items[1].PerformClick();
                Assert.Equal(enLogLevel.L01_Errors, Log.LL);
                Log.Write("Fenster", enLogLevel.Info, "nicht mehr");
                Log.Write("Fenster", enLogLevel.Error, "Fehler");
                // A separate Logging instance writes its own file under Logfiles/Test003Logging.
                var logging = new Logging(Directories.App, "Test003Logging");
                logging.Log("Sender", enLogLevel.Error, "pro Programm");
                Assert.False(logging.Busy);
                logging.ShutDown();
                Log.Visible = true;
                Assert.True(Log.Visible);
            }
            finally
            {
                // Resetting the level and shutting Log down in finally stops the shared static log
                // from carrying state into other tests, even when an assertion fails.
                Log.LL = enLogLevel.L04_Debug;
                Log.ShutDown();
            }
            string file = Path.Combine(Directories.App, "Logfiles", "Test003Window", DateTime.Now.ToString("yyyy-MM-dd") + "-Test003Window.csv");
            string text = File.ReadAllText(file);
            // The message text sits between semicolons in the CSV line.
            Assert.Contains(";Fehler;", text);
            Assert.DoesNotContain("nicht mehr", text);
            Assert.Contains("pro Programm", File.ReadAllText(Path.Combine(Directories.App, "Logfiles", "Test003Logging", DateTime.Now.ToString("yyyy-MM-dd") + "-Test003Logging.csv")));
        }

        [Fact]
        public void ImagesConvertBetweenJpegBytesBitmapsAndFiles()
        {
            var bmp = new Bitmap(200, 100);
            using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
            // GetJPEGBytes output starts with the JPEG start-of-image marker FF D8.
            byte[] jpeg = DBImages.GetJPEGBytes(bmp);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            var back = DBImages.CreateFromJpegField(jpeg);
            Assert.Equal(200, back.Width);
            // The pixel is only checked for a strong red channel, because JPEG compression is
            // lossy.
            Assert.True(back.GetPixel(100, 50).R > 200);
            // A null field gives an image the size of m_EmptyImage rather than null.
            Assert.Equal(DBImages.m_EmptyImage.Size, DBImages.CreateFromJpegField(null).Size);

            string file = Path.Combine(Directories.AppData, "Bild.jpg");
            DBImages.WriteToJPEG(jpeg, file);
            Assert.Equal(jpeg, DBImages.ReadFromJPEGFile(file));
        }

        [Fact]
        public void JpegFileLargerThanTheLimitIsReadHalved()
        {
            // Seeded random noise compresses badly, so the JPEG of 800 by 600 pixels is
            // reproducibly over 100000 bytes, as the next assertion checks.
            var rnd = new Random(3);
            var bmp = new Bitmap(800, 600);
            for (int y = 0; y < 600; y++)
                for (int x = 0; x < 800; x++)
                    bmp.SetPixel(x, y, Color.FromArgb(rnd.Next(256), rnd.Next(256), rnd.Next(256)));
            string dir = Path.Combine(Directories.App, "imgtest");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Rauschen.jpg");
            DBImages.WriteToJPEG(DBImages.GetJPEGBytes(bmp), file);
            Assert.True(new FileInfo(file).Length > 100000);

            // With a byte limit the file is read back as a smaller image of at most that many
            // bytes, with a width below 800.
            byte[] small = DBImages.ReadFromJPEGFile(file, 100000);
            Assert.True(small.Length <= 100000);
            Assert.True(DBImages.CreateFromJpegField(small).Width < 800);
        }

        [Fact]
        public void MoneyTimeAndVatConversions()
        {
            // Money is held as integer cents, so 12.34 becomes 1234 and 1234 becomes 12.34 again.
            Assert.Equal(1234, Globals.Money2Integer(12.34m));
            Assert.Equal(12.34m, Globals.Integer2Money(1234));
            // 1565 minutes is one day plus 125 minutes, which is shown as 1T 2:05.
            Assert.Equal("1T 2:05", Globals.DisplayTime(24 * 60 + 125));
            var dt = new DateTime(2020, 2, 29, 6, 0, 0);
            // The double round trip must return 29 February 2020 at 6:00 exactly.
            Assert.Equal(dt, Globals.Double2DateTime(Globals.DateTime2Double(dt)));
            // DisplayCurrency uses a comma as decimal separator and a trailing euro sign, and
            // shows -5 cents as -0,05 with its sign.
            Assert.Equal("12,34 €", Converters.DisplayCurrency(1234));
            Assert.Equal("-0,05 €", Converters.DisplayCurrency(-5));
            Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), Converters.StringToDateTime(Converters.DateTimeToString(new DateTime(2021, 3, 4, 5, 6, 7))));

            // CurrencyFormat output must parse back to the same 1234 cents.
            Assert.True(Globals.CurrencyParse(Globals.CurrencyFormat(1234), out int cents));
            Assert.Equal(1234, cents);

            // With SetParams(19.0) the tax on 100 is 19. With the second argument true, 119 also
            // yields 19, so the amount is treated as already including tax: 119 − 100 = 19.
            VAT.SetParams(19.0);
            Assert.Equal(19, VAT.Calculate(100));
            VAT.SetParams(19.0, true);
            Assert.Equal(19, VAT.Calculate(119));
            // TaxRate from gross 119 and tax 19 is 19, which is 19 / (119 − 19) × 100. With zero
            // tax the rate is 0.
            Assert.Equal(19m, Math.Round(VAT.TaxRate(119m, 19m), 6));
            Assert.Equal(0m, VAT.TaxRate(100m, 0m));

            // SmallTimeSpan pads the hour to two digits, counts 2:05 as 125 minutes, and rejects a
            // minute value of 60 with ArgumentException.
            Assert.Equal("08:05", new SmallTimeSpan("8:05").ToString());
            Assert.Equal(125, new SmallTimeSpan(2, 5).TotalMinutes);
            Assert.Throws<ArgumentException>(() => new SmallTimeSpan().Minutes = 60);
        }

        [Fact]
        public void TZeitChecksItsSecondsAndConvertsBothWays()
        {
            var z = new t_zeit(new DateTime(2023, 5, 6, 7, 8, 9));
            Assert.True(z.IsValid);
            // Setting the seconds to 75 makes IsValid false.
            z.sekunde = 75;
            Assert.False(z.IsValid);

            // The dates run from 1901 to 2024 at different times of day. Each must match
            // Globals.DateTime2Double to six decimals and come back exactly through the
            // DoubleValue setter.
            foreach (var dt in new[] { new DateTime(1901, 1, 1, 12, 0, 0), new DateTime(2023, 7, 15, 18, 30, 0), new DateTime(2024, 12, 31, 6, 0, 0) })
            {
                var d = new t_zeit(dt);
                Assert.Equal(Globals.DateTime2Double(dt), d.ToDouble(), 6);
                var back = new t_zeit(false) { DoubleValue = d.ToDouble() };
                Assert.Equal(dt, back.m_DateTime);
            }
        }

        [Fact]
        public void DataBlockIsReadBackFromItsBytesAndClonesLongBuffers()
        {
            // The sender and receiver each carry an IP address and two numbers; the receiver's
            // second number, 7, must come back as cAddr.
            var db = new DataBlock(new DevAddr(IPAddress.Parse("10.1.2.3"), 4, 5), new DevAddr(IPAddress.Parse("10.1.2.4"), 6, 7));
            db.wCode = (wCodes)0x1234;
            db.wLen = 3;
            db.cBuffer[0] = 0xA1; db.cBuffer[1] = 0xA2; db.cBuffer[2] = 0xA3;
            // WriteToBinaryStream fills flatstream, which the second constructor parses. wLen of 3
            // makes the read-back cBuffer exactly three bytes long.
            db.WriteToBinaryStream();
            var read = new DataBlock(db.flatstream);
            Assert.Equal("10.1.2.4", read.Receiver.oIPAddr.ToString());
            Assert.Equal(7, read.Receiver.cAddr);
            Assert.Equal(db.wSeqID, read.wSeqID);
            Assert.Equal(db.wCode, read.wCode);
            Assert.Equal(new byte[] { 0xA1, 0xA2, 0xA3 }, read.cBuffer);
            Assert.Equal(db.datum.m_DateTime, read.datum.m_DateTime);

            // Clone must carry a buffer 100 bytes longer than iPuffSize, checked at index
            // iPuffSize − 1.
            db.cBuffer = new byte[DataBlock.iPuffSize + 100];
            db.cBuffer[DataBlock.iPuffSize - 1] = 9;
            Assert.Equal(9, db.Clone().cBuffer[DataBlock.iPuffSize - 1]);
        }

        [Fact]
        public void DeviceMessageAndRequestPayloadsReadTheirFields()
        {
            var msg = new DeviceMessage(301, 42, 1, 2, (DeviceMessage.Flags)0, 3, "Einfahrt", "Info", null);
            // Parsing oRawData back restores message and nummer. Text1 keeps its NUL padding, so
            // it is trimmed before comparing.
            var back = new DeviceMessage(msg.oRawData);
            Assert.Equal(301, back.message);
            Assert.Equal(42u, back.nummer);
            Assert.Equal("Einfahrt", back.Text1.TrimEnd('\0'));

            // The request is built by hand: the card type goes at offset 0, the flags at 60, two
            // 20-character lines from 62, and two t_zeit values one hour apart at 18 and 24.
            var buf = new byte[V6_DeviceRequest.m_Size];
            BitConverter.GetBytes((short)5).CopyTo(buf, 0);
            BitConverter.GetBytes((short)0x0101).CopyTo(buf, 60);
            System.Text.Encoding.ASCII.GetBytes("ZEILE EINS          ZEILE ZWEI          ").CopyTo(buf, 62);
            new t_zeit(new DateTime(2024, 1, 2, 3, 4, 5)).m_ByteArray.CopyTo(buf, 18);
            new t_zeit(new DateTime(2024, 1, 2, 4, 4, 5)).m_ByteArray.CopyTo(buf, 24);
            var req = new V6_DeviceRequest();
            req.ReadFromBinaryStream(buf, buf.Length);
            Assert.Equal(5, req.CardType);
            Assert.Equal(0x0101, req.FlagsAction.Value);
            // Each line is read as exactly 20 characters, with its trailing spaces kept.
            Assert.Equal("ZEILE EINS          ", req.Line1);
            Assert.Equal("ZEILE ZWEI          ", req.Line2);
        }

        [Fact]
        public void CsvAndInfoStringsParseAndEmit()
        {
            var csv = new CsvString { m_Ascii = System.Text.Encoding.ASCII.GetBytes("a;b;c") };
            // Three fields are found in a;b;c.
            Assert.Equal(3, csv.Size);
            csv.SetField(1, 7);
            // strReq rebuilds the text with a semicolon after every field, including the last one.
            Assert.Equal("a;7;c;", csv.strReq);
            csv.SetField(2, new DateTime(2022, 1, 2, 3, 4, 5));
            Assert.Equal(new DateTime(2022, 1, 2, 3, 4, 5), CsvString.ReadDateCompact(csv.Req[2]));

            var info = new InfoStringList(new System.Collections.Generic.List<string> { "eins", "zwei" });
            Assert.Equal(new[] { "eins", "zwei" }, InfoStringList.Parse(info.ToString()));
            // Text that does not parse yields the single entry **ERROR** rather than an exception.
            Assert.Equal(new[] { "**ERROR**" }, InfoStringList.Parse("!"));

            var ev = new TELLERIO.Common.Definitions.Events.vdevEvents("Dialog", "Betrag", 12.5m, false);
            // Compare returns the event itself when name and value match, and null when only the
            // value differs.
            Assert.Same(ev, ev.Compare(typeof(string), "Betrag", 12.5m, false));
            Assert.Null(ev.Compare(typeof(string), "Betrag", 13.5m, false));
            // The DigitIO_ prefix is dropped from the driver name.
            Assert.Equal("MotherBoard_X17", Enums.HWDriversMakeShortName(HWDrivers.DigitIO_MotherBoard_X17));
        }

        [Fact]
        public void HaspRecordIsParsedFromItsHexString()
        {
            // The hex string is read as little-endian fields. For example, 3412 gives usType
            // 0x1234, 0500 gives usDeviceCount 5, and the last field 3001 gives 0x0130, counted in
            // days with 1 January 1900 as day 1.
            var hasp = new HaspData { m_strHASP = "01" + "3412" + "02" + "0500" + "01020304050607" + "0809" + "00" + "3001" };
            Assert.Equal(0x1234, hasp.usType);
            Assert.Equal(5, hasp.usDeviceCount);
            Assert.True(hasp.m_bValid);
            Assert.Equal(new DateTime(1900, 1, 1).AddDays(0x0130 - 1).Date, hasp.m_dtExpirationDate.Date);
            // Setting m_ByteBuffer from the parsed bytes must give the same usActiveThrough. A
            // HaspData with no data set is not valid.
            var copy = new HaspData { m_ByteBuffer = hasp.m_ByteBuffer };
            Assert.Equal(hasp.usActiveThrough, copy.usActiveThrough);
            Assert.False(new HaspData().m_bValid);
        }

        [Fact]
        public void ConnectionStringEncoderReadsAndWritesItsParts()
        {
            var enc = new DbServer.ConnectionStringEncoder("Data Source=srv;Initial Catalog=db;User ID=u;Password=p;Integrated Security=False;Connection Timeout=5");
            Assert.Equal("srv", enc.Server);
            Assert.Equal("db", enc.Database);
            Assert.False(enc.IntegratedSec);
            Assert.Equal(5, enc.connectTimeout);
            // Parsing the rebuilt string again must give back the same string.
            Assert.Equal(enc.ConnectionString, new DbServer.ConnectionStringEncoder(enc.ConnectionString).ConnectionString);
            // With integrated security, the built string puts Integrated Security=True directly
            // after the catalog.
            Assert.StartsWith("Data Source=srv;Initial Catalog=db;Integrated Security=True", new DbServer.ConnectionStringEncoder("srv", "db", "", "", true).ConnectionString);

            // The password a=b stays whole even though it contains an equals sign, and a missing
            // Connection Timeout gives 30.
            enc = new DbServer.ConnectionStringEncoder("Data Source=srv;User ID=u;Password=a=b");
            Assert.Equal("a=b", enc.Password);
            Assert.Equal(30, enc.connectTimeout);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is set to en-US and restored in finally, so the format is checked
            // against a known culture: yyyyMMdd followed by a 24-hour time.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try { Assert.Equal("20210304 17:06:07", DbServer.SqlFormatDate(new DateTime(2021, 3, 4, 17, 6, 7))); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void VisgatePacketsCarryPhotoCommandsAndRecognitionResults()
        {
            // The command's CSV text is sent with a NUL terminator, in the form a packet would
            // arrive in.
            byte[] msg = System.Text.Encoding.ASCII.GetBytes(new VispaDef.CommandGetPho(500, "Kamera 1", true, false).CSV.strReq + "\0");
            var packet = new VispaDef.VisgatePacket(msg, msg.Length, 3);
            var cmd = packet.m_CommandGetPho;
            Assert.Equal("GET PHO", cmd.Command);
            Assert.Equal(500, cmd.Timeout);
            Assert.Equal("Kamera 1", cmd.NameCamera);
            Assert.True(cmd.Lpr);
            Assert.False(cmd.ColorRec);
            // FormatResponseSetPho yields the command name followed by five fields, each ending in
            // a semicolon.
            Assert.Equal("SET PHO;0;120;1;7;42;", VispaDef.FormatResponseSetPho(true, 120, false, 7, 42));

            // m_nResults is set before parsing, so the eight fields are read as two results. m_VRN
            // and m_VRNREfID come from the second result, and ToString gives the same text back.
            var result = new VispaDef.RecognitionResult { m_nResults = 2 };
            result.SetFromString("0;1;10;???;1;2;11;B-CD42;", ";");
            Assert.Equal("B-CD42", result.m_VRN);
            Assert.Equal(11, result.m_VRNREfID);
            Assert.Equal("0;1;10;???;1;2;11;B-CD42;", result.ToString());

            var carina = new VispaDef.CarinaResult("B-CD42", 70, 1);
            carina.tiplist[0].text[0].code = 'B';
            carina.tiplist[0].text[0].quality = 90;
            // m_Stream has CarinaResult.Length bytes both here and for a 40-character plate.
            // Parsing it restores the plate, the tip code, the quality and wtext.
            byte[] bytes = carina.m_Stream;
            Assert.Equal(VispaDef.CarinaResult.Length, bytes.Length);
            var back = new VispaDef.CarinaResult(bytes);
            Assert.Equal("B-CD42", back._VRN);
            Assert.Equal('B', back.tiplist[0].text[0].code);
            Assert.Equal(90, back.tiplist[0].text[0].quality);
            Assert.Equal("B-CD42", new string(back.wtext, 0, 6));
            Assert.Equal(VispaDef.CarinaResult.Length, new VispaDef.CarinaResult(new string('X', 40), 70, 1).m_Stream.Length);
        }

        [Fact]
        public void Mp3IsDecodedIntoAWaveStreamForTheSoundPlayer()
        {
            // one MPEG-1 layer III frame of silence, 44.1 kHz stereo 128 kbit/s
            var frame = new byte[417];
            frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0x00;
            var mp3 = new MemoryStream();
            for (int i = 0; i < 10; i++) mp3.Write(frame, 0, frame.Length);
            // AudioPlayer decodes the ten frames into a WAV stream with RIFF and WAVE tags. Offset
            // 22 of the header holds the channel count, 2, and the sample rate 44100 follows it.
            using (var player = new AudioPlayer(mp3, "mp3"))
            {
                var wav = new BinaryReader(player.Stream);
                Assert.Equal("RIFF", new string(wav.ReadChars(4)));
                wav.ReadInt32();
                Assert.Equal("WAVE", new string(wav.ReadChars(4)));
                player.Stream.Position = 22;
                Assert.Equal(2, wav.ReadInt16());
                Assert.Equal(44100, wav.ReadInt32());
            }
        }
    }
}
