/*
 * Models database connection settings. ConnectionStringEncoder turns server, database and
 * credential fields into a SQL Server connection string, and can parse such a string back into
 * those fields. ReplicationStringEncoder builds a local SQL CE connection string. Static members
 * hold a process-wide server type and small helpers for error numbers and date literals.
 */
using System;
using System.Data.SqlClient;

namespace TELLERIO.Common {
	public class DbServer {
		public class ConnectionStringEncoder {
			public string Server;
			public string Database;
			public string User;
			public string Password;
			public bool IntegratedSec;
			public int connectTimeout;

			public ConnectionStringEncoder( string _Server, string _Database, string _User, string _Password, bool _IntegratedSec ) {
				Server = _Server;
				Database = _Database;
				User = _User;
				Password = _Password;
				IntegratedSec = _IntegratedSec;
				connectTimeout = 30;
			}

			/// <summary>
			/// The timeout is set before parsing, so a string without a Connection Timeout pair
			/// keeps 30. Field initializers, including the separators, have already run, so the
			/// setter can use them here.
			/// </summary>
			public ConnectionStringEncoder( string strConnection ) {
				connectTimeout = 30;
				ConnectionString = strConnection;
			}

			public char[] SeparatorConnString = { ';' };
			public char[] SeparatorParam = { '=' };

			/// <summary>
			/// Integrated mode leaves out User and Password. The getter's output parses back into
			/// the same fields.
			/// </summary>
			public string ConnectionString {
				get {
					if (IntegratedSec) {
						return string.Format( "Data Source={0};Initial Catalog={1};Integrated Security=True;Persist Security Info=True;Connection Timeout={2}", Server, Database, connectTimeout );
					}
					else {
						return string.Format( "Data Source={0};Initial Catalog={1};User ID={2};Password={3};Integrated Security=False;Persist Security Info=True;Connection Timeout={4}", Server, Database, User, Password, connectTimeout );
					}
				}
				set {
					// Each pair splits at the first '=' only, so values may contain '='. Keys are
					// uppercased and matched by their first four letters without trimming. Unknown
					// keys such as Persist Security Info are skipped.
					foreach (string para in value.Split( SeparatorConnString )) {
						string[] PV = para.Split( SeparatorParam, 2 );
						string s = PV[0].ToUpper();
						if (s.StartsWith( "DATA" )) {
							Server = PV[1];
						}
						else if (s.StartsWith( "INIT" )) {
							Database = PV[1];
						}
						else if (s.StartsWith( "USER" )) {
							User = PV[1];
						}
						else if (s.StartsWith( "PASS" )) {
							Password = PV[1];
						}
						else if (s.StartsWith( "INTE" )) {
							// Any value starting with T or t counts as true, so "SSPI" gives
							// false.
							IntegratedSec = PV[1].ToUpper().StartsWith( "T" );
						}
						else if (s.StartsWith( "CONN" )) {
							connectTimeout = int.Parse( PV[1] );
						}
					}
				}
			}
		}

		public class ReplicationStringEncoder {
			public string SqlCeFile;
			public int ReplInterval;

			public ReplicationStringEncoder() {
				SqlCeFile = @"D:\Micron7\Device.sdf";
				ReplInterval = 300000; // 5 * 60 * 1000
			}

			public string SqlCeConnectionString {
				get {
					return "Data Source = " + SqlCeFile + "; Password=PASSWORD_PLACEHOLDER; Encrypt = TRUE;";
				}
			}
		}

		public enum SqlServerType {
			SqlServer,
			SqlCE
		}

		/// <summary>
		/// Shared by the whole process and SqlCE until set; IsSqlCe reads it.
		/// </summary>
		private static SqlServerType sqlServerType = SqlServerType.SqlCE;

		public static SqlServerType _SqlServerType {
			get {
				return sqlServerType;
			}
			set {
				sqlServerType = value;
			}
		}

		public static bool IsSqlCe {
			get {
				return (_SqlServerType == SqlServerType.SqlCE);
			}
		}

	 	public enum SqlServerErrorNumbers {
			EN_2627_DuplicateKey = 2627
		}

		/// <summary>
		/// 2627 is SQL Server's error for a violated primary key or unique constraint.
		/// </summary>
		public static bool IsDuplicateKey( int nError ) {
			return nError == (int) SqlServerErrorNumbers.EN_2627_DuplicateKey;
		}

		public static string SqlFormatDate( DateTime dt ) {
			// Gives eight date digits, a space and the 24-hour time, with fractions of a second
			// dropped.
			return dt.ToString( "yyyyMMdd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
		}

	}
}
