using Ralneno.Connect;
using Xunit;

namespace Ralneno.Tests
{
    /// <summary>The service's database through its own classes (007 on the SQL CE stand-in).</summary>
    [Collection("service")]
    public class ServiceTests
    {
        [Fact]
        public void FirstStartCreatesEveryTableAndColumnAndLaterStartsRunNoStep()
        {
            // SQL CE returns COUNT(*) as int, so the comparison after the second start compares
            // like types.
            object steps = CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT COUNT(*) FROM DBSchemaVersion");
            Assert.IsType<int>(steps);
            Assert.Equal(15, CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT MAX(VersionMajor) FROM DBSchemaVersion"));

            // A second start must add no step rows.
            CheckDatabase.CheckVersion();
            Assert.Equal(steps, CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT COUNT(*) FROM DBSchemaVersion"));
            Assert.Equal(ErrorTable_OK, CheckDatabase.CheckDBVersion());

            // No row matches, so null comes back. An unknown column would throw instead, and that
            // is what this checks.
            Assert.Null(CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT C_Id, C_Number, C_Name, C_IpAddress, C_FrameRate, C_DigitIoOn, C_CameraOn, C_MotionDetect, C_OutOpenBarrier, C_OutOpenPulse, " +
                "C_InBarrierState, C_InPresenceState, C_IsEntry, C_MDSensitivity, C_TriggerType, C_DelayBarrier, C_LockParallel, C_InUse, C_FreePassage, C_Location, C_NumPlatesEqual FROM Cameras WHERE C_Id < 0"));
            Assert.Null(CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT I_ID, I_Camera, I_Date, I_ImagePath, I_VRN FROM Images WHERE I_ID < 0"));
            Assert.Null(CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT GS_Key, GS_Value, GS_Descr FROM GlobalSettings WHERE GS_Key = ''"));
            // COUNT on no rows gives 0, not null.
            Assert.Equal(0, CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT COUNT(C_Location) FROM Cameras WHERE C_Id < 0"));
            Assert.Equal(32, ((string)CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT GS_Value FROM GlobalSettings WHERE GS_Key = 'GUID'")).Length);
            Assert.Equal(true, CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT ModificationOK FROM DBSchemaVersion WHERE VersionMajor = 14"));
        }

        [Fact]
        public void FailingSchemaStepIsRecordedAsFailed()
        {
            // The column already exists, so this step fails. The step is recorded with
            // ModificationOK false.
            CheckDatabase.UpgradeSchema(15, 9, "ALTER TABLE [Cameras] ADD [C_Name] INT");
            Assert.Equal(false, CheckDatabase.ExecuteScalar(CheckDatabase.gCmd, "SELECT ModificationOK FROM DBSchemaVersion WHERE VersionMajor = 15 AND VersionMinor = 9"));
        }

        [Fact]
        public void RecognitionPlugInIsLoadedFromTheProgramsFolder()
        {
            Arh.LoadInterface(enARHplugin.PD);
            Assert.True(Arh.ptrPlugin.IsOk);
            Assert.Equal("B-CD 42", Arh.ptrPlugin.Recognize("Kamera 1", Ralneno.Stubs.LprCamera.Picture("B-CD 42")));
            // This is called only to show that it runs without throwing.
            new LprService().ArhSettingsEdit();
        }

        static readonly TELLERIO.Common.Translation.ErrorTable.enErrorCode ErrorTable_OK = TELLERIO.Common.Translation.ErrorTable.enErrorCode.E0000_OK;
    }
}
