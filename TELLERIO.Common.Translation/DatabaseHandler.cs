/*
 * Static database helpers. GetConn creates an entity context using the server connection string
 * from settings, and EntConnection keeps one shared SqlConnection for raw SQL. ExecuteScalar and
 * the ExecuteNonQuery overloads run a statement on that connection, log any exception together
 * with the SQL text, and report failure through their return value instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TELLERIO.Common.Tools;
using TELLERIO.Common.Definitions;

namespace TELLERIO.Common.Translation
{
    public class DatabaseHandler
    {
        public static ErrorTable.enErrorCode DatabaseErr = ErrorTable.enErrorCode.E0000_OK;
        #region Misc - Zahlungen, Transfers, System
        /// <summary>
        /// Shared by every caller of ExecuteScalar and ExecuteNonQuery, and replaced whenever it is
        /// found not open.
        /// </summary>
        private static SqlConnection entConnection = null;
        public static string ConnectStringSql
        {
            get
            {
                // Read from settings on every access, so a changed setting affects the next
                // connection created.
                return Translation.SettingsXML.ConnectionStringServer;
            }
        }
        #endregion
				
        #region Connect, ExecuteScalar, ExecuteNonQuery
        /// <summary>
        /// If building the context or setting its connection string fails, this logs and returns
        /// whatever was built: either null or a context still holding its default connection
        /// string.
        /// </summary>
        public static TELLERIO.Common.Translation.DbEntities.GlobalEntities GetConn()
        {
            TELLERIO.Common.Translation.DbEntities.GlobalEntities conn = null;
            try
            {
                conn = new DbEntities.GlobalEntities();
                conn.Database.Connection.ConnectionString = ConnectStringSql;
            }
            catch (Exception exp)
            {
                Log.WriteExc("DatabaseHandler.GetConn", exp);
                return conn;
            }
            return conn;
        }

        public static SqlConnection EntConnection
        {
            get
            {
                // Opened lazily on first use; a connection in any state other than Open is
                // disposed and a fresh one opened. Open can throw here, outside any try in this
                // getter.
                if (entConnection == null)
                {
                    entConnection = new SqlConnection(ConnectStringSql);
                    entConnection.Open();
                }
                else
                    if (entConnection.State != ConnectionState.Open)
                    {
                        try
                        {
                            entConnection.Dispose();
                        }
                        catch { }
                        entConnection = new SqlConnection(ConnectStringSql);
                        entConnection.Open();
                    }
                return entConnection;
            }
            set
            {
                entConnection = value;
            }
        }

        /// <summary>
        /// Returns null both on error and when the query yields DBNull, so callers cannot tell the
        /// two apart.
        /// </summary>
        public static object ExecuteScalar(string strSQL)
        {
            object o = null;
            SqlCommand cmd = null;
            try
            {
                cmd = new SqlCommand(strSQL, EntConnection);
                o = cmd.ExecuteScalar();
            }
            catch (Exception exp)
            {
                Log.Write("CheckDatabase.ExecuteScalar", Definitions.Enums.enLogLevel.Error, exp.Message);
                Log.Write("CheckDatabase.SQL", Definitions.Enums.enLogLevel.Error, strSQL);
            }
            if (o is DBNull)
                return null;
            return o;
        }

        /// <summary>
        /// True only when the statement ran and affected at least one row; an UPDATE that matches
        /// nothing returns false without logging an error.
        /// </summary>
        public static bool ExecuteNonQuery(string strSQL)
        {
            bool bRet = true;
            int nRows = 0;
            SqlCommand cmd = null;
            try
            {
                cmd = new SqlCommand(strSQL, EntConnection);
                nRows = cmd.ExecuteNonQuery();
            }
            catch (Exception exp)
            {
                Log.WriteExc("CheckDatabase.ExecuteNonQuery", exp);
                Log.Write("CheckDatabase.SQL", Definitions.Enums.enLogLevel.Error, strSQL);
                bRet = false;
            }
            return (bRet && nRows > 0);
        }

        /// <summary>
        /// Same rule, also reporting the affected row count, which stays 0 on failure.
        /// </summary>
        public static bool ExecuteNonQuery(string strSQL, out int nRows)
        {
            bool bRet = true;
            SqlCommand cmd = null;
            nRows = 0;
            try
            {
                cmd = new SqlCommand(strSQL, EntConnection);
                nRows = cmd.ExecuteNonQuery();
            }
            catch (Exception exp)
            {
                Log.WriteExc("CheckDatabase.ExecuteNonQuery", exp);
                Log.Write("CheckDatabase.SQL", Definitions.Enums.enLogLevel.Error, strSQL);
                bRet = false;
            }
            return (bRet & nRows > 0);
        }
        #endregion
    }
}
