/*
 * Creates and upgrades the local SQL Server Compact database in the Data folder next to the
 * running assembly, and offers small helpers to run SQL against it. CheckVersion makes sure the
 * folder and file exist. CheckDBVersion then reads the highest recorded major version and runs
 * each later schema step in order through UpgradeSchema. Each step runs on the shared command from
 * gCmd and is logged as a row in DBSchemaVersion. GetConn points an Entity Framework context at
 * the same file.
 */
namespace Ralneno.Connect
{
    using static TELLERIO.Common.Definitions.Enums;
    using TELLERIO.Common.Tools;
    using TELLERIO.Common.Translation;
    using System;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Linq;
    using System.IO;
    using System.Reflection;

    public class CheckDatabase
    {
        /// <summary>
        /// A single command with an open connection, shared by every caller of gCmd, including the
        /// cleanup thread. It is created on first use.
        /// </summary>
        static SqlCeCommand _gCmd;

        public const int nDatabaseVersion = 4;
        /// <summary>
        /// Highest major version known so far. CheckDBVersion loads it from the table, and each
        /// UpgradeSchema call sets it to that step's major number.
        /// </summary>
        public static int nDatabaseVersionAct = 0;

        public static string dbFileName
        {
            get
            {
                return DataDir + "\\PCbase.sdf";
            }
        }

        public static string DataDir
        {
            get
            {
                return new System.IO.FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\Data";
            }
        }

        public static string ConnectString
        {
            get
            {
                return "Data Source=" + dbFileName;
            }
        }

        /// <summary>
        /// A null result means the context could not be constructed; the error has already been
        /// logged.
        /// </summary>
        public static PCbaseEntities GetConn()
        {
            PCbaseEntities ctx = null;

            try
            {
                ctx = new PCbaseEntities();
            }
            catch(Exception err)
            {
                Log.WriteExc("CheckDatabase.GetConn()", err);
                return null;
            }
            // Replaces the context's connection string so that it always opens the .sdf file under
            // DataDir.
            ctx.Database.Connection.ConnectionString = ConnectString;
            return ctx;
        }

        public static SqlCeCommand gCmd
        {
            get
            {
                // If the open fails, the field is reset to null. The property then returns null,
                // and the next access tries again.
                if (_gCmd == null)
                {
                    _gCmd = new SqlCeCommand();
                    SqlCeConnection conn = new SqlCeConnection(ConnectString);
                    try
                    {
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }
                        _gCmd.Connection = conn;
                    }
                    catch (Exception exc)
                    {
                        Log.Write("CheckDatabase.gCmd", enLogLevel.Exception, exc.Message);
                        _gCmd = null;
                    }

                }
                return _gCmd;
            }
        }

        /// <summary>
        /// Errors are logged and give null. A DBNull result, such as MAX over an empty table, also
        /// becomes null, so an empty result looks the same as a failed query.
        /// </summary>
        public static object ExecuteScalar(SqlCeCommand cmd, string strSQL)
        {

            object res = null;

            try
            {
                cmd.CommandText = strSQL;
                res = cmd.ExecuteScalar();
            }
            catch (Exception exc)
            {
                Log.Write("CheckDatabase.ExecuteScalar", enLogLevel.Exception, exc.Message);
            }

            if (res is DBNull)
            {
                return null;
            }
            return res;
        }

        /// <summary>
        /// Returns true only when the statement ran and affected at least one row. A DELETE that
        /// matches nothing returns false, just like an error does.
        /// </summary>
        public static bool ExecuteNonQuery(SqlCeCommand cmd, string strSQL)
        {

            bool bRet = true;
            int nRet = 0;

            try
            {
                cmd.CommandText = strSQL;
                nRet = cmd.ExecuteNonQuery();
            }
            catch (Exception exc)
            {
                Log.Write("CheckDatabase.ExecuteNonQuery", enLogLevel.Exception, exc.Message);
                bRet = false;
            }

            return (bRet && nRet > 0);

        }


        public static void CheckVersion()
        {

            if (!System.IO.Directory.Exists(DataDir))
            {
                System.IO.Directory.CreateDirectory(DataDir);
            }

            // A new file is empty, so CheckDBVersion below runs every schema step starting from
            // version 1.
            if (!System.IO.File.Exists(dbFileName))
            {
                try
                {
                    Log.Write("CheckVersion", enLogLevel.Protocol, string.Format("Database <{0}> not found, creating...", dbFileName));
                    var db = new SqlCeEngine(ConnectString);
                    db.CreateDatabase();
                }
                catch (System.Exception exc)
                {
                    Log.WriteExc("CheckVersion", exc);
                }
            }

            CheckDBVersion();
        }

        /// <summary>
        /// Runs one schema statement on the shared command and records the outcome, either OK or
        /// the error message, in DBSchemaVersion. Errors are not rethrown, so the following steps
        /// still run.
        /// </summary>
        public static void UpgradeSchema(int nMajor, int nMinor, string strSQL)
        {
            try
            {
                gCmd.CommandText = strSQL;
                gCmd.ExecuteNonQuery();
                UpdateSchemaVersion(strSQL, nMajor, nMinor, true, "OK");
            }
            catch (Exception exc)
            {
                UpdateSchemaVersion(strSQL, nMajor, nMinor, false, exc.Message);
                Log.Write("CheckDatabase.UpgradeSchema", enLogLevel.Exception, exc.Message);
            }
            nDatabaseVersionAct = nMajor;

        }

        private static void UpdateSchemaVersion(string strSQL, int iMajor, int iMinor, bool bOK, string strErr)
        {

            DateTime dt = DateTime.Now;
            // Builds the text from unpadded numbers in year.month.day hour:minute order.
            string strDate = string.Format("{0}.{1}.{2} {3}:{4}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute);
            // Single quotes are removed only from the copy stored in ModificationCommand; the
            // statement itself has already run unchanged.
            string strCmdSQL = strSQL.Replace("'", "");
            strSQL = "INSERT INTO [DBSchemaVersion]([VersionMajor], [VersionMinor], [ModificationOK], [ModificationDate], [ModificationCommand], [ModificationError]) VALUES(@major, @minor, @ok, @date, @cmd, @err)";

            try
            {
                SqlCeCommand cmd = gCmd;
                // Parameters are cleared before and after because gCmd is shared. Leftover
                // parameters would otherwise go along with the next statement run on it.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@major", iMajor);
                cmd.Parameters.AddWithValue("@minor", iMinor);
                cmd.Parameters.AddWithValue("@ok", bOK ? 1 : 0);
                cmd.Parameters.AddWithValue("@date", strDate);
                cmd.Parameters.AddWithValue("@cmd", strCmdSQL);
                // A # is added in front of the message, so a successful step stores #OK.
                cmd.Parameters.AddWithValue("@err", "#" + (strErr ?? string.Empty));
                ExecuteNonQuery(cmd, strSQL);
                cmd.Parameters.Clear();
                Log.Write("UpdateSchemaVersion", enLogLevel.Protocol, strCmdSQL);
            }
            catch (Exception exc)
            {
                Log.Write("CheckDatabase.UpdateSchemaVersion", enLogLevel.Exception, exc.Message);
            }
        }

        /// <summary>
        /// Reads the current major version, then runs each pending block in ascending order. For a
        /// database at version 7, the blocks for 8, 9, 10, 11, 12, 14 and 15 run. A new database
        /// runs all of them.
        /// </summary>
        public static ErrorTable.enErrorCode CheckDBVersion()
        {
            try
            {
                // On a new database this table does not exist yet. ExecuteScalar logs the error
                // and returns null, so the version stays 0 and the first block creates the table.
                object oVal = ExecuteScalar(CheckDatabase.gCmd, "SELECT MAX(VersionMajor) FROM DBSchemaVersion");

                if (oVal is Int32)
                {
                    nDatabaseVersionAct = (Int32)oVal;
                }
            }
            catch (Exception exc)
            {
                TELLERIO.Common.Tools.Log.Write("CheckDBVersion", enLogLevel.Exception, exc.Message);
                return ErrorTable.enErrorCode.E1048_DbRuntimeError;
            }
            // The version table has to come first, because every later UpgradeSchema call logs its
            // outcome into it.
            if (nDatabaseVersionAct <= 0)
            {
                // Version Schema Tabelle
                UpgradeSchema(1, 1, "CREATE TABLE DBSchemaVersion (ID INTEGER PRIMARY KEY IDENTITY(1,1), VersionMajor INTEGER, VersionMinor INTEGER, ModificationOK BIT, ModificationDate DATETIME, ModificationCommand NVARCHAR(4000), ModificationError NVARCHAR(4000))");
                UpgradeSchema(1, 2, "CREATE INDEX IDX_DBSV ON DBSchemaVersion (VersionMajor DESC,VersionMinor DESC)");
            }

            if (nDatabaseVersionAct < 2)
            {
                // Tabelle Kameras
                UpgradeSchema(2, 1, "CREATE TABLE [Cameras] ([C_Id] int PRIMARY KEY IDENTITY (1,1) NOT NULL, [C_Number] int NOT NULL, [C_Name] nvarchar(100) NOT NULL, [C_IpAddress] nvarchar(64) NOT NULL, [C_FrameRate] int DEFAULT(5)  NOT NULL, [C_DigitIoOn] bit DEFAULT(0)  NOT NULL, [C_CameraOn] bit DEFAULT(1)  NOT NULL , [C_MotionDetect] bit DEFAULT(0)  NOT NULL)");
            }

            if (nDatabaseVersionAct < 3)
            {
                UpgradeSchema(3, 1, "ALTER TABLE [Cameras] ADD [C_OutOpenBarrier] INT NOT NULL default(0)");
                UpgradeSchema(3, 2, "ALTER TABLE [Cameras] ADD [C_OutOpenPulse] INT NOT NULL default(500)");
                UpgradeSchema(3, 3, "ALTER TABLE [Cameras] ADD [C_InBarrierState] INT NOT NULL default(0)");
                UpgradeSchema(3, 4, "ALTER TABLE [Cameras] ADD [C_InPresenceState] INT NOT NULL default(0)");
                UpgradeSchema(3, 5, "ALTER TABLE [Cameras] ADD [C_IsEntry] BIT NOT NULL default(1)");
            }

            if (nDatabaseVersionAct < 6)
            {
                UpgradeSchema(6, 1, "CREATE TABLE GlobalSettings (GS_Key NVARCHAR(32) PRIMARY KEY, GS_Value NVARCHAR(64), GS_Descr NVARCHAR(64)  )");
                UpgradeSchema(6, 2, "ALTER TABLE [Cameras] ADD [C_MDSensitivity] INT NOT NULL default 5");
                UpgradeSchema(6, 3, "ALTER TABLE [Cameras] ADD [C_TriggerType] INT NOT NULL default(0)");
                UpgradeSchema(6, 4, "CREATE TABLE[Images] ([I_ID] int IDENTITY (1, 1) NOT NULL, [I_Camera] int NOT NULL, [I_Date] datetime NOT NULL, [I_ImagePath] nvarchar(256) NOT NULL, [I_VRN] nvarchar(24) NOT NULL)");
                UpgradeSchema(6, 5, "ALTER TABLE[Images] ADD CONSTRAINT[PK_Images] PRIMARY KEY([I_ID])");
            }

            if (nDatabaseVersionAct < 7)
            {
                UpgradeSchema(7, 1, "ALTER TABLE [Cameras] ADD [C_DelayBarrier] INT NOT NULL default(3000)");
            }

            if (nDatabaseVersionAct < 8)
            {
                UpgradeSchema(8, 1, "CREATE INDEX [IDX_IMG_VRN] ON [Images] (I_VRN)");
                UpgradeSchema(8, 2, "CREATE INDEX [IDX_IMG_DATE] ON [Images] (I_Date)");
            }

            if (nDatabaseVersionAct < 9)
            {
                UpgradeSchema(9, 1, "ALTER TABLE [Cameras] ADD [C_LockParallel] BIT NOT NULL default(0)");
            }

            if (nDatabaseVersionAct < 10)
            {
                UpgradeSchema(10, 1, "ALTER TABLE [Cameras] ADD [C_InUse] BIT NOT NULL default(1)");
            }

            if (nDatabaseVersionAct < 11)
            {
                UpgradeSchema(11, 1, "ALTER TABLE [Cameras] ADD [C_FreePassage] BIT NOT NULL default(0)");
            }

            if (nDatabaseVersionAct < 12)
            {
                UpgradeSchema(12, 1, "ALTER TABLE [Cameras] ADD [C_Location] nvarchar(24) NOT NULL default('---')");
            }

            // NEWID() produces a fresh GUID, which is stored once under the key GUID and can be
            // read back with GetGlobalKey.
            if (nDatabaseVersionAct < 14)
            {
                UpgradeSchema(14, 1, "INSERT INTO GlobalSettings (GS_Key,GS_Value) VALUES ('GUID', NEWID())");
            }
            if (nDatabaseVersionAct < 15)
            {
                UpgradeSchema(15, 1, "ALTER TABLE [Cameras] ADD [C_NumPlatesEqual] INT NOT NULL default(2)");
            }
            return ErrorTable.enErrorCode.E0000_OK;
        }

        /// <summary>
        /// Returns the value stored for the key, or null when no row has it. GS_Key is the primary
        /// key, so at most one row can match.
        /// </summary>
        public static string GetGlobalKey(string GS_KEY)
        {
            using (var db = GetConn())
                return db.GlobalSettings.Where(k => k.GS_Key == GS_KEY).Select(k => k.GS_Value).SingleOrDefault();
        }
    }
}
