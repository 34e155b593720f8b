/*
 * Collects log lines from any thread, writes each as a CSV row to a file per day under
 * dir\Logfiles\app, and shows it in this form's list box. The short _Log overload numbers and
 * builds the line, then hands it to _Log(LogLineCsv), which does the writing. ShutDown writes a
 * last line before disposing. A user closing the window only hides it.
 */
namespace TELLERIO.Common.Tools
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using static TELLERIO.Common.Definitions.Enums;

    /// <summary>
    /// Log window: shows the lines and writes them to a daily CSV file below the given directory.
    /// </summary>
    public class Logger : Form
    {
        private readonly string _AppName;
        private readonly string _LogDir;
        private readonly ListBox lbLines = new ListBox();
        private readonly object thisLock = new object();
        /// <summary>
        /// Raised atomically by each short _Log call, so the first line gets 1 and numbers stay
        /// unique across threads.
        /// </summary>
        private int _LineNumber = 0;

        public FormWindowState LastWindowState = FormWindowState.Normal;

        public Logger(string dir, string app)
        {
            _AppName = app;
            _LogDir = dir + "\\Logfiles\\" + app;
            Directory.CreateDirectory(_LogDir);

            Text = "Log " + app;
            Width = 800;
            Height = 400;
            lbLines.Dock = DockStyle.Fill;
            Controls.Add(lbLines);
            Resize += (s, e) => { if (WindowState != FormWindowState.Minimized) LastWindowState = WindowState; };
            FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Visible = false; } };
        }

        public bool Ready { get; private set; } = true;

        public string FileName
        {
            // DateTime.Now is read on each write, so rows go to a new file from the first write
            // after midnight.
            get { return string.Format("{0}\\{1:yyyy-MM-dd}-{2}.csv", _LogDir, DateTime.Now, _AppName); }
        }

        public void _Log(object sender, enLogLevel ll, string Msg)
        {
            _Log(new LogLineCsv(LogLineCsv.enCommands.LOG, System.Threading.Interlocked.Increment(ref _LineNumber), DateTime.Now, sender, ll, Msg));
        }

        public void _Log(LogLineCsv line)
        {
            Ready = false;
            // Any failure is swallowed, so a log call never throws and Ready returns to true.
            try
            {
                lock (thisLock)
                    File.AppendAllText(FileName, line.CSV + Environment.NewLine);

                // Once the handle exists, the list box may only be changed on its UI thread, so
                // the add is queued there.
                if (IsHandleCreated)
                    BeginInvoke(new Action(() => lbLines.Items.Add(line.CSV)));
                else
                    lbLines.Items.Add(line.CSV);
            }
            catch
            {
            }
            Ready = true;
        }

        public void ShutDown()
        {
            _Log("Logger", enLogLevel.L00_Nothing, _AppName + " beendet");
            Dispose();
        }
    }
}
