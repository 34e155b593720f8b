/*
 * Writes one CSV log file per application and day, under a Logfiles folder next to the assembly.
 * Construction creates the folder, picks the current file and logs a start line; ShutDown logs a
 * matching end line. Write filters by level, and WriteExc flattens an exception into one error
 * line. Both end in WriteToFileCSV, which switches files when the day changes.
 */
using System;
using System.IO;
using System.Reflection;
using TELLERIO.Common.Definitions;

namespace TELLERIO.Common.Tools {
	/// <summary>
	/// Simple logger that is started with the application and only logs OnStart 
	/// ShutDown and any other source calling it's Write function.
	/// </summary>
	public class LoggerPure {
		private int _LastSaveDay = 0;
		private string _AppName;
		private string _LogDir;
		private string _strFile;
		private object thisLock = new Object();
		private int _LineNumber = 1;
		Enums.enLogLevel LL;

		public LoggerPure( string app, Enums.enLogLevel ll ) {
			_AppName = app;
			LL = ll;
			FileInfo fi = new FileInfo( Assembly.GetExecutingAssembly().Location );
            _LogDir = fi.DirectoryName + "\\Logfiles\\" + app;
            Console.WriteLine(_LogDir);
			if (!Directory.Exists( _LogDir )) {
				Directory.CreateDirectory( _LogDir );
			}

			// Must come before the first Write, since it sets the file path and resets the counter
			// that the start line then increments to 1.
			CreateFileName( DateTime.Now );

			Write( "OnStart", Enums.enLogLevel.L00_Nothing, String.Format( "Ralneno.Connect.WinSvc.exe  Version {0} gestartet ================================================================",
				"6.2.17.700" ) );
		}

		public void ShutDown() {
			Write( "OnStart", Enums.enLogLevel.L00_Nothing, String.Format( "Ralneno.Connect.WinSvc.exe  Version {0} beendet ================================================================",
			   "6.2.17.700" ) );
		}


		private void CreateFileName( DateTime dt ) {
			_strFile = String.Format( "{0}\\{1:D04}-{2:D02}-{3:D02}-{4}.csv",
				_LogDir,
				dt.Year,
				dt.Month,
				dt.Day,
				_AppName );

			// Only the day of the month is stored, so the rollover test compares days, not full
			// dates.
			_LastSaveDay = dt.Day;
			_LineNumber = 0;
		}

		public void WriteExc( string Module, Exception exc ) {
			string fullMsg = exc.Message;
			if (exc.InnerException != null) {
				fullMsg += " -- Inner: " + exc.InnerException.Message;
			}

			// Line breaks become " | " so the message stays on one CSV line.
			fullMsg = fullMsg.Replace( "\r\n", " | " );
			Write( Module, Enums.enLogLevel.L01_Errors, fullMsg );
		}

		public void Write( string module, Enums.enLogLevel ll, string msg ) {
			// Levels that compare above the level given at construction are dropped. Write
			// failures are swallowed, so logging never throws to callers.
			if (ll > LL) {
				return;
			}
			try {
				WriteToFile( module, ll, msg );
			}
			catch {
			}
		}

		private void WriteToFile( object mod, Enums.enLogLevel ll, string Msg ) {
			WriteToFileCSV( new LogLineCsv( LogLineCsv.enCommands._11_Session, ++_LineNumber, DateTime.Now, mod, ll, Msg ) );
		}

		private void WriteToFileCSV( LogLineCsv line ) {
			DateTime dt = DateTime.Now;
			if (_LastSaveDay != dt.Day) {
				CreateFileName( dt );
			}

			try {
				lock (thisLock) {
					// Opens, appends and closes the file for every line, so the file is not held
					// open between writes.
					using (StreamWriter sw = File.AppendText( _strFile )) {
						sw.WriteLine( line.CSV );
						sw.Flush();
						sw.Close();
					}
				}
			}
			catch {
			}
		}
	}
}
