/*
 * Deletes image folders and database rows older than a given date on a thread-pool thread, and
 * reports progress through LprService from 0 to 100, or -1 on error. Start only queues the work.
 * The IsRunning flag makes a run that starts while another is active return without doing
 * anything. Deleting folders covers the first half of the progress.
 */
namespace Ralneno.Connect
{
    using static TELLERIO.Common.Definitions.Enums;
    using TELLERIO.Common.Tools;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Reflection;
    using System.IO;

    public class CleanupThread
    {
        public static bool IsRunning;

        public static void Start(DateTime DateLimit)
        {
            ThreadPool.QueueUserWorkItem(threadCleanup, DateLimit);
            return;
        }

        private static void threadCleanup(object state)
        {
            // The lock makes checking and setting IsRunning a single step, so two queued runs
            // cannot both get past it.
            lock (typeof(CleanupThread))
            {
                if (IsRunning) return;
                IsRunning = true;
            }
            DateTime DateLimit = (DateTime)state;
            Log.Write("threadCleanup", enLogLevel.Protocol, string.Format("Bereinigung gestartet, löschen bis {0} =============================================",
                DateLimit.ToString("g")));
            // PATH, wo die Images liegen
            try
            {
                // The time of the limit is dropped, so everything dated on the limit day itself is
                // kept.
                DateTime dateLimit = DateLimit.Date;
                // The text is zero-padded year-month-day, so comparing it as a string orders it
                // the same way as the dates.
                string strDateLimit = string.Format("{0:D04}-{1:D02}-{2:D02}", dateLimit.Year, dateLimit.Month, dateLimit.Day);

                string appDir = new System.IO.FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;

                var directories = Directory.GetDirectories(string.Format("{0}\\Images", appDir));


                // alle bestehenden Directories ermitteln
                decimal nMaxDirCount = 0;
                decimal nNowDirCount = 0;
                // Counts every date folder inside each subfolder of Images, and the total is then
                // doubled. With 4 folders, each deletion adds 12.5, and deleting all of them
                // reaches 50.
                foreach (var dir in directories)
                {
                    var dateDirectories = Directory.GetDirectories(dir);
                    nMaxDirCount += dateDirectories.Count();
                }
                //
                // die Verzeichnisse füllen die erste Hälfte des Fortschritts
                nMaxDirCount = nMaxDirCount*2;

                foreach (var dir in directories)
                {
                    // Alle Directories darunter mit Datum im Namen (e-20150605)
                    var dateDirectories = Directory.GetDirectories(dir);
                    foreach (var dateDir in dateDirectories)
                    {
                        // The last ten characters of each folder path are compared with the limit
                        // text. A folder that sorts before it is deleted with all its contents,
                        // and a failed delete is logged but still counted.
                        if (string.Compare(dateDir.Substring(dateDir.Length - 10), strDateLimit) < 0)
                        {
                            Log.Write("threadCleanup", enLogLevel.Protocol, string.Format("Lösche: {0}", dateDir));
                            try
                            {
                                Directory.Delete(dateDir, true);
                            }
                            catch (Exception excDel)
                            {
                                Log.WriteExc("threadCleanup", excDel);
                            }
                            nNowDirCount+=1;
                            decimal nProcCount = (nNowDirCount*100)/nMaxDirCount;
                            LprService._Instance.OnCleanupProgress((int)nProcCount);
                        }
                    }
                }
                // Sent explicitly because folders kept by the date check are never counted, so the
                // loop alone can stop below 50.
                LprService._Instance.OnCleanupProgress(50);
                // aus der Database löschen
                string strSQL = string.Format("DELETE FROM Images WHERE I_Date<'{0}'", strDateLimit);
                // Rows are removed using the same day limit. A DELETE that matches nothing only
                // makes ExecuteNonQuery return false and does not stop the run.
                CheckDatabase.ExecuteNonQuery(CheckDatabase.gCmd, strSQL);

                LprService._Instance.OnCleanupProgress(100);
            }
            catch(Exception exc)
            {
                Log.WriteExc("threadCleanup", exc);
                LprService._Instance.OnCleanupProgress(-1);
            }
            Log.Write("threadCleanup", enLogLevel.Protocol, "Bereinigung beendet ========================================================================");
            IsRunning = false;
        }
    }
}
