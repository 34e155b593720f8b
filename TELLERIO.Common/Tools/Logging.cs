/*
 * Routes log calls from each instance to a Logger kept in a static dictionary keyed by ProgID, so
 * all instances share one registry. The constructor registers the logger and ShutDown removes it.
 * After ShutDown, Log, Busy and Visible on the same instance throw KeyNotFoundException, because
 * they index the dictionary directly.
 */
using System.Collections.Generic;
using TELLERIO.Common.Definitions;

namespace TELLERIO.Common.Tools {
	public class Logging {
		string _ProgID;
		static Dictionary<string, Logger> loggers;

		public Logging( string Directory, string ProgID ) {
			_ProgID = ProgID;
			AddToLogger( Directory, _ProgID );
		}

		public bool Busy {
			get {
				return !loggers[_ProgID].Ready;
			}
		}

		public bool Visible {
			get {
				return loggers[_ProgID].Visible;
			}
			set {
				loggers[_ProgID].Visible = value;
			}
		}

		/// <summary>
		/// Acts on every registered logger, not only this instance's.
		/// </summary>
		public void HideAll() {
			foreach (Logger l in loggers.Values) {
				l.Visible = false;
			}
		}

		private static void AddToLogger( string Directory, string ProgID ) {
			if (loggers == null)
				loggers = new Dictionary<string, Logger>();
			// Assigning by key replaces any Logger already registered under the same ProgID
			// instead of throwing.
			loggers[ProgID] = new Logger( Directory, ProgID.ToString() );
		}

		public virtual void Log( object sender, Enums.enLogLevel ll, string Msg ) {
			Log( _ProgID, sender, ll, Msg );
		}


		public virtual void Log( LogLineCsv ll ) {
			Log( _ProgID, ll );
		}

		private static void Log( string ProgID, object sender, Enums.enLogLevel ll, string Msg ) {
			loggers[ProgID]._Log( sender, ll, Msg );
		}


		private static void Log( string ProgID, LogLineCsv ll ) {
			loggers[ProgID]._Log( ll );
		}


		public virtual void ShutDown() {
			CloseLog( _ProgID );
		}

		private static void CloseLog( string ProgID ) {
			if (!loggers.ContainsKey( ProgID.ToString() ))
				return;
			loggers[ProgID.ToString()].ShutDown();
			loggers.Remove( ProgID.ToString() );
		}

		public virtual void Show() {
			ShowLog( _ProgID );
		}

		private static void ShowLog( string ProgID ) {
			if (!loggers.ContainsKey( ProgID.ToString() ))
				return;
			Logger l = loggers[ProgID.ToString()];
			l.Visible = true;
			// Restores the remembered window state if the window was left in a different one.
			if (l.WindowState != l.LastWindowState)
				l.WindowState = l.LastWindowState;
		}
	}
}
