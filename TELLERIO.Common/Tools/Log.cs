/*
 * Routes log messages to one of two back ends, a LoggerPure installed by SetLogger or a Logger
 * built by Create, after dropping those whose level exceeds the current level LL. Create can also
 * fill a menu with one entry per level; clicking one sets LL, which logs the change, raises
 * OnLogLevelChanged and repaints the entries so the active one is highlighted. Create must run
 * before Visible or the LL setter is used, since both dereference logger. ShutDown releases both
 * back ends, after which Write does nothing.
 */
namespace TELLERIO.Common.Tools
{
    using System;
    using System.Windows.Forms;
    using static TELLERIO.Common.Definitions.Enums;


    public class Log
    {
        public delegate void delLogLevelChanged(enLogLevel newLogLevel);
        public static event delLogLevelChanged OnLogLevelChanged;

        private static Logger logger = null;
        private static LoggerPure loggerpure = null;
        private static enLogLevel _LL = enLogLevel.L04_Debug;

        private static ToolStripMenuItem menuParent;


        public static void SetLogger(LoggerPure newLogger)
        {
            loggerpure = newLogger;
        }


        public static void Create(string app, enLogLevel ll)
        {
            Create(app, null, ll);
        }

        public static void Create(string app, ToolStripMenuItem menu, enLogLevel ll)
        {
            menuParent = menu;
            // _LL is assigned directly rather than through LL, so no change event fires here.
            logger = new Logger(Directories.App, app);

            _LL = ll;

            if (menu != null)
            {
                // Each entry carries its level in Tag for mi_Click to read back; the entry
                // matching the current level is painted Aquamarine.
                ToolStripItem mi = menu.DropDown.Items.Add("Kein Log");
                mi.Tag = enLogLevel.L00_Nothing;
                mi.Click += new EventHandler(mi_Click);
                if (Log.LL == enLogLevel.L00_Nothing)
                    mi.BackColor = System.Drawing.Color.Aquamarine;

                mi = menu.DropDown.Items.Add("Nur Fehler");
                mi.Tag = enLogLevel.L01_Errors;
                mi.Click += new EventHandler(mi_Click);
                if (Log.LL == enLogLevel.L01_Errors)
                    mi.BackColor = System.Drawing.Color.Aquamarine;

                mi = menu.DropDown.Items.Add("Aktivitäten");
                mi.Tag = enLogLevel.L02_Activities;
                mi.Click += new EventHandler(mi_Click);
                if (Log.LL == enLogLevel.L02_Activities)
                    mi.BackColor = System.Drawing.Color.Aquamarine;

                mi = menu.DropDown.Items.Add("Mit Details");
                mi.Tag = enLogLevel.L03_Trace;
                mi.Click += new EventHandler(mi_Click);
                if (Log.LL == enLogLevel.L03_Trace)
                    mi.BackColor = System.Drawing.Color.Aquamarine;

                mi = menu.DropDown.Items.Add("Alles");
                mi.Tag = enLogLevel.L04_Debug;
                mi.Click += new EventHandler(mi_Click);
                if (Log.LL == enLogLevel.L04_Debug)
                    mi.BackColor = System.Drawing.Color.Aquamarine;
            }
            
            // Sent straight to logger._Log, this message bypasses the level filter in Write.
            logger._Log("Logger", enLogLevel.L02_Activities, string.Format("Loglevel set to {0}", Log.LL.ToString()));
        }

        private static void mi_Click(object sender, EventArgs e)
        {
            if (menuParent == null)
                return;

            // Assigning through LL logs the change and raises OnLogLevelChanged, even when the
            // level is unchanged; every drop-down item is then repainted and must carry an
            // enLogLevel Tag.
            LL = (enLogLevel)(sender as ToolStripItem).Tag;

            foreach (ToolStripItem m in menuParent.DropDown.Items)
                m.BackColor = Log.LL == (enLogLevel)m.Tag ? System.Drawing.Color.Aquamarine : System.Drawing.Color.AntiqueWhite;
        }


        /// <summary>
        /// NoInlining keeps this method in its own stack frame, so frame 1 is the caller; the
        /// result is obj's runtime type name plus the caller's method name, e.g.
        /// "Ns.MainForm.Button_Click".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetCurrentMethod(object obj)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame sf = st.GetFrame(1);

            return (obj.GetType().FullName + "." + sf.GetMethod().Name);
        }



        public static void WriteExc(string Module, Exception exc)
        {
            string str = exc.Message;

            // At most two levels of inner exception are appended, and line breaks become " | " so
            // the entry stays on one line.
            if (exc.InnerException != null)
            {
                str += " -- Inner1: " + exc.InnerException.Message;

                if (exc.InnerException.InnerException != null)
                    str += " -- Inner2: " + exc.InnerException.InnerException.Message;
            }

            str = str.Replace("\r\n", " | ");

            Log.Write(Module, enLogLevel.L01_Errors, str);
        }


        public static void Write(string module, enLogLevel ll, string msg)
        {
            // Levels compare by the enum's underlying values; LoggerPure wins when both back ends
            // exist, and back-end exceptions are swallowed.
            if (ll > LL)
                return;

            try
            {
                if (loggerpure != null)
                    loggerpure.Write(module, ll, msg);
                else if (logger != null)
                    logger._Log(module, ll, msg);
            }
            catch
            {
            }
        }


        public static void ShutDown()
        {
            if (logger != null)
            {
                logger.ShutDown();
                logger = null;
            }
            if (loggerpure != null)
            {
                loggerpure.ShutDown();
                loggerpure = null;
            }
        }


        public static bool Visible
        {
            get { return (logger.Visible); }
            set
            {
                // Show and TopMost are applied only when the window is already visible and is set
                // visible again.
                if (logger.Visible & value)
                {
                    logger.Show();
                    logger.TopMost = true;
                }

                logger.Visible = value;
            }
        }


        private static void FireLogLevelChanged(enLogLevel ll)
        {
            logger._Log("Logger", enLogLevel.L02_Activities, string.Format("Loglevel changed to {0}", Log.LL.ToString()));

            if (OnLogLevelChanged != null)
                OnLogLevelChanged(ll);
        }


        public static enLogLevel LL
        {
            get { return (Log._LL); }
            set
            {
                _LL = value;
                Log.FireLogLevelChanged(Log._LL);
            }
        }

    }
}
