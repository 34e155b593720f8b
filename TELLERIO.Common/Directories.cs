/*
 * Resolves the application's folder layout from the location of the executing assembly. App is the
 * assembly's own folder and RootDrive is its parent; every other folder derives from one of those
 * two or from another derived folder. Each path is computed on first read, cached in a static
 * field, and its folder is created if missing. Most setters replace the cached path and create
 * that folder as well. Derived getters read their base only when first computed, so overriding
 * AppData redirects AppDataImport and AppDataImportBackup only if done before those are first
 * read.
 */
using System;
using System.IO;
using System.Reflection;

namespace TELLERIO.Common {
	public class Directories {
		private static string _root;
		public static string _app;

		private static string _AppData;
		private static string _Client;
		private static string _Tools;
		private static string _Languages;
		private static string _Audio;
		private static string _FlagData;
		private static string _Doc;
		private static string _AppUpdate;
		private static string _AppUpdateBackup;
		private static string _AppImages;
		private static string _AppLogs;
		private static string _AppHelp;
		private static string _AppDataImport;
		private static string _AppDataExport;
		private static string _AppDataImportBackup;
		private static string _Common;

		/// <summary>
		/// Example: an assembly at X:\Root\Bin\a.dll gives X:\Root. The value is computed once and
		/// never re-read.
		/// </summary>
		public static string RootDrive {
			get {
				if (_root == null) {
					FileInfo fi = new FileInfo( Assembly.GetExecutingAssembly().Location );
					_root = fi.Directory.Parent.FullName;
				}
				return _root;
			}
		}

		/// <summary>
		/// Removes every occurrence of RootDrive plus a backslash, not only a leading one. A path
		/// outside the root comes back unchanged.
		/// </summary>
		public static string RelativePath( string FullPath ) {
			return FullPath.Replace( RootDrive + "\\", "" );
		}

		/// <summary>
		/// Inverse of RelativePath for paths under the root, joined with a single backslash.
		/// </summary>
		public static string AddToRoot( string relative ) {
			return RootDrive + "\\" + relative;
        }

        /// <summary>
        /// Uses the same assembly location as RootDrive, one level lower: X:\Root\Bin in the
        /// example above. _app is public, so a value assigned to it before the first read wins.
        /// </summary>
        public static String App
        {
            get
            {
                if (_app == null)
                {
                    FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    _app = fi.DirectoryName;
                }
                return _app;
            }
        }

        public static string AppData {
			get {
				if (_AppData == null) {
					_AppData = App + "\\Data";
					if (!Directory.Exists( _AppData )) {
						Directory.CreateDirectory( _AppData );
					}
				}

				return _AppData;
			}

			// Creates the folder at once. Paths under AppData that were already read keep the old
			// base.
			set {
				_AppData = value;
				if (!Directory.Exists( _AppData )) {
					Directory.CreateDirectory( _AppData );
				}
			}
		}

		public static string Client {
			get {
				if (_Client == null) {
					_Client = RootDrive + "\\Client";
					if (!Directory.Exists( _Client )) {
						Directory.CreateDirectory( _Client );
					}
				}
				return _Client;
			}
			set {
				_Client = value;
				if (!Directory.Exists( _Client )) {
					Directory.CreateDirectory( _Client );
				}
			}
		}

		public static string Tools {
			get {
				if (_Tools == null) {
					_Tools = RootDrive + "\\Tools";
					if (!Directory.Exists( _Tools )) {
						Directory.CreateDirectory( _Tools );
					}
				}
				return _Tools;
			}
			set {
				_Tools = value;
				if (!Directory.Exists( _Tools )) {
					Directory.CreateDirectory( _Tools );
				}
			}
		}

		public static string Languages {
			get {
				if (_Languages == null) {
					// Built on Common, so it follows the Common layout. Unlike most neighbours, it
					// has no setter.
					_Languages = Common + "\\Languages";
					if (!Directory.Exists( _Languages )) {
						Directory.CreateDirectory( _Languages );
					}
				}
				return _Languages;
			}
		}

		public static string Audio {
			get {
				if (_Audio == null) {
					_Audio = RootDrive + "\\Audio";
					if (!Directory.Exists( _Audio )) {
						Directory.CreateDirectory( _Audio );
					}
				}
				return _Audio;
			}
			set {
				_Audio = value;
				if (!Directory.Exists( _Audio )) {
					Directory.CreateDirectory( _Audio );
				}
			}
		}

		public static string FlagData {
			get {
				if (_FlagData == null) {
					_FlagData = RootDrive + "\\Flags";
					if (!Directory.Exists( _FlagData )) {
						Directory.CreateDirectory( _FlagData );
					}
				}
				return _FlagData;
			}
			set {
				_FlagData = value;
				if (!Directory.Exists( _FlagData )) {
					Directory.CreateDirectory( _FlagData );
				}
			}
		}

		/// <summary>
		/// Sits directly under RootDrive alongside Client, Tools, Audio and Flags, not under App.
		/// </summary>
		public static string Doc {
			get {
				if (_Doc == null) {
					DirectoryInfo di = new DirectoryInfo( App );
					_Doc = RootDrive + "\\Doc";
					if (!Directory.Exists( _Doc )) {
						Directory.CreateDirectory( _Doc );
					}
				}
				return _Doc;
			}
			set {
				_Doc = value;
				if (!Directory.Exists( _Doc )) {
					Directory.CreateDirectory( _Doc );
				}
			}
		}

		/// <summary>
		/// Update, Backup and Logfiles sit inside App, so they move with the executable's folder.
		/// </summary>
		public static string AppUpdate {
			get {
				if (_AppUpdate == null) {
					_AppUpdate = App + "\\Update";
					if (!Directory.Exists( _AppUpdate )) {
						Directory.CreateDirectory( _AppUpdate );
					}
				}
				return _AppUpdate;
			}
			set {
				_AppUpdate = value;
				if (!Directory.Exists( _AppUpdate )) {
					Directory.CreateDirectory( _AppUpdate );
				}
			}
		}

		public static string AppUpdateBackup {
			get {
				if (_AppUpdateBackup == null) {
					_AppUpdateBackup = App + "\\Backup";
					if (!Directory.Exists( _AppUpdateBackup )) {
						Directory.CreateDirectory( _AppUpdateBackup );
					}
				}
				return _AppUpdateBackup;
			}
			set {
				_AppUpdateBackup = value;
				if (!Directory.Exists( _AppUpdateBackup )) {
					Directory.CreateDirectory( _AppUpdateBackup );
				}
			}
		}

		/// <summary>
		/// App's parent is RootDrive, so this is RootDrive\Images\. Unlike the other paths it ends
		/// with a backslash, so a file name can be appended directly.
		/// </summary>
		public static string AppImages {
			get {
				if (_AppImages == null) {
					DirectoryInfo di = new DirectoryInfo( App );
					_AppImages = di.Parent.FullName;
					_AppImages += "\\Images\\";
					if (!Directory.Exists( _AppImages )) {
						Directory.CreateDirectory( _AppImages );
					}
				}
				return _AppImages;
			}
			set {
				_AppImages = value;
				if (!Directory.Exists( _AppImages )) {
					Directory.CreateDirectory( _AppImages );
				}
			}
		}

		public static string AppLogs {
			get {
				if (_AppLogs == null) {
					_AppLogs = App + "\\Logfiles";
					if (!Directory.Exists( _AppLogs )) {
						Directory.CreateDirectory( _AppLogs );
					}
				}
				return _AppLogs;
			}
			set {
				_AppLogs = value;
				if (!Directory.Exists( _AppLogs )) {
					Directory.CreateDirectory( _AppLogs );
				}
			}
		}

		/// <summary>
		/// Like AppImages, resolves to RootDrive\Help, here without a trailing backslash.
		/// </summary>
		public static string AppHelp {
			get {
				if (_AppHelp == null) {
					DirectoryInfo di = new DirectoryInfo( App );
					_AppHelp = di.Parent.FullName;
					_AppHelp += "\\Help";
					if (!Directory.Exists( _AppHelp )) {
						Directory.CreateDirectory( _AppHelp );
					}
				}
				return _AppHelp;
			}
			set {
				_AppHelp = value;
				if (!Directory.Exists( _AppHelp )) {
					Directory.CreateDirectory( _AppHelp );
				}
			}
		}

		public static string AppDataImport {
			get {
				if (_AppDataImport == null) {
					_AppDataImport = AppData + "\\Import";
					if (!Directory.Exists( _AppDataImport )) {
						Directory.CreateDirectory( _AppDataImport );
					}
				}
				return _AppDataImport;
			}
			set {
				_AppDataImport = value;
				if (!Directory.Exists( _AppDataImport )) {
					Directory.CreateDirectory( _AppDataImport );
				}
			}
		}

		public static string AppDataExport {
			get {
				if (_AppDataExport == null) {
					_AppDataExport = AppData + "\\Export";
					if (!Directory.Exists( _AppDataExport )) {
						Directory.CreateDirectory( _AppDataExport );
					}
				}
				return _AppDataExport;
			}
			set {
				_AppDataExport = value;
				if (!Directory.Exists( _AppDataExport )) {
					Directory.CreateDirectory( _AppDataExport );
				}
			}
		}

		public static string AppDataImportBackup {
			get {
				if (_AppDataImportBackup == null) {
					// Reads AppDataImport, which in turn reads AppData, so the first access can
					// create up to three folders.
					_AppDataImportBackup = AppDataImport + "\\Backup";
					if (!Directory.Exists( _AppDataImportBackup )) {
						Directory.CreateDirectory( _AppDataImportBackup );
					}
				}
				return _AppDataImportBackup;
			}
			set {
				_AppDataImportBackup = value;
				if (!Directory.Exists( _AppDataImportBackup )) {
					Directory.CreateDirectory( _AppDataImportBackup );
				}
			}
		}

		public static string Common {
			get {
				if (_Common == null) {
                    // DirectoryInfo here wraps the assembly file, not its folder, so Parent is App
                    // and Parent.Parent is RootDrive: X:\Root\Common in the example. It has no
                    // setter, and Languages builds on it.
                    DirectoryInfo di = new DirectoryInfo( System.Reflection.Assembly.GetExecutingAssembly().Location );
					_Common = di.Parent.Parent.FullName;
					_Common += "\\Common";
					if (!Directory.Exists( _Common )) {
						Directory.CreateDirectory( _Common );
					}
				}
				return _Common;
			}
		}
	}
}
