extern alias client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralneno.Connect;
using Xunit;
using Api = client::Ralneno.Connect.ClientAPI;
using ClientBarrier = client::Ralneno.Connect.LprWcfService.enBarrierState;
using ClientPresence = client::Ralneno.Connect.LprWcfService.enPresenceState;

namespace Ralneno.Tests
{
    /// <summary>The service with a live camera (the LPR camera and ANPR stand-ins), through the client DLL.</summary>
    [Collection("live")]
    public class LiveTests : IDisposable
    {
        /// <summary>
        /// The handlers and the tests share this list, so every access takes a lock on it.
        /// </summary>
        private readonly List<string> events = new List<string>();
        /// <summary>
        /// The handlers are kept in fields because removing a lambda from an event needs the same
        /// delegate instance that was added.
        /// </summary>
        private readonly Api.delOnLp onLp;
        private readonly Api.delOnBarrierState onBarrier;
        private readonly Api.delOnPresenceState onPresence;
        private readonly Api.delOnCarPassed onPassed;
        private readonly Api.delOnCamStateChanged onCamState;

        public LiveTests(LiveFixture fx)
        {
            Api.OnLp += onLp = (cam, vrn, id, tid) => Add("lp " + vrn + " " + tid);
            Api.OnBarrierState += onBarrier = (cam, bs) => Add("barrier " + bs);
            Api.OnPresenceState += onPresence = (cam, ps) => Add("presence " + ps);
            Api.OnCarPassed += onPassed = (cam, vrn, dt, tid) => Add("passed " + vrn + " " + tid);
            Api.OnCamStateChanged += onCamState = cs => Add("online " + cs.ConnectionState);
            // Clearing the camera output first means CameraSaid only sees lines produced during
            // this test.
            lock (LiveFixture.CameraOutput) LiveFixture.CameraOutput.Clear();
        }

        public void Dispose()
        {
            Api.OnLp -= onLp;
            Api.OnBarrierState -= onBarrier;
            Api.OnPresenceState -= onPresence;
            Api.OnCarPassed -= onPassed;
            Api.OnCamStateChanged -= onCamState;
        }

        private void Add(string e) { lock (events) events.Add(e); }
        private string Events { get { lock (events) return string.Join(", ", events); } }
        /// <summary>
        /// Seen waits up to 15 seconds until the event text has occurred at least count times.
        /// Events joins the list into one string for assertion messages.
        /// </summary>
        private bool Seen(string e, int count = 1) { return Wait.For(() => { lock (events) return events.Count(x => x == e) >= count; }, 15000); }
        private static bool CameraSaid(string line) { return Wait.For(() => { lock (LiveFixture.CameraOutput) return LiveFixture.CameraOutput.Contains(line); }); }
        private static void Camera(string command) { LiveFixture.Camera.StandardInput.WriteLine(command); }

        [Fact]
        public void TriggeredPlateIsStoredAndSentThenTheBarrierOpens()
        {
            // The camera is told which plate to report before the trigger asks for it.
            Camera("plate B-CD 42");
            Api.Trigger("Kamera L", "T-1");
            Assert.True(Seen("lp B-CD 42 T-1"), Events);
            Assert.Equal("B-CD 42", Api.GetLp("Kamera L"));
            string dir = ServiceFixture.Dir;
            // The plate is exported as tab-separated text, both to Kennzeichen.csv and to the
            // daily history file.
            Assert.Contains("Kamera L\tB-CD 42\t", File.ReadAllText(Path.Combine(dir, "Data", "Export", "Kennzeichen.csv")));
            Assert.Contains("Kamera L\tB-CD 42\t", File.ReadAllText(Path.Combine(dir, "Data", "Export", "History", DateTime.Now.ToString("yyyy-MM-dd") + ".csv")));
            var move = Api.Instance.Img_GetMovesForVrn("B-CD 42").First();
            Assert.Equal(1, move.I_Camera);
            Assert.True(Api.Instance.Img_GetImage(move.I_ImagePath).Length > 3000);

            // Opening the barrier must switch the camera output on and then off. The client then
            // sees Open, the passage with the new ID T-2, and Closed.
            Assert.True(Api.OpenBarrier("Kamera L", "T-2"));
            Assert.True(CameraSaid("gpout 1"));
            Assert.True(CameraSaid("gpout 0"));
            Assert.True(Seen("barrier Open"), Events);
            Assert.True(Seen("passed B-CD 42 T-2"), Events);
            Assert.True(Seen("barrier Closed"), Events);
        }

        [Fact]
        public void CoveredLoopTriggersUntilItIsFreeAndClientInputsCount()
        {
            Camera("plate M-XY 7");
            // Keeping the input covered keeps the loop active, so the plate is reported at least
            // twice, with <null> as the trigger ID.
            Camera("gpin 1");
            Assert.True(Seen("presence Active"), Events);
            Assert.True(Seen("lp M-XY 7 <null>"), Events);
            Assert.True(Seen("lp M-XY 7 <null>", 2), Events);
            Camera("gpin 0");
            Assert.True(Seen("presence Inactive"), Events);

            // Barrier states reported by the client come back as barrier events.
            Api.Instance.IoStateChanged("Kamera L", ClientBarrier.Open, ClientPresence.Inactive);
            Assert.True(Seen("barrier Open"), Events);
            Api.Instance.IoStateChanged("Kamera L", ClientBarrier.Closed, ClientPresence.Inactive);
            Assert.True(Seen("barrier Closed"), Events);
        }

        [Fact]
        public void CameraSettingsAreSavedAndCommandsReachTheCamera()
        {
            var cs = Api.GetCameraStates().Single();
            Assert.Equal("127.0.0.1:18081", cs.C_IpAddress);
            cs.C_Location = "Nord";
            Api.SetCameraStates(cs);
            // ModeUncontrolled turns on C_FreePassage, and the saved record also keeps the
            // location set above.
            Assert.True(Api.Instance.ModeUncontrolled("Kamera L", true));
            var saved = Api.Instance._GetCameraStatesAll().Single();
            Assert.True(saved.C_FreePassage);
            Assert.Equal("Nord", saved.C_Location);
            Assert.Equal("Nord", Api.GetCameraStates().Single().C_Location);

            Api.Instance.oConn.channel.GetCamState("Kamera L");
            Assert.True(Seen("online 1"), Events);
            Assert.Equal(client::Ralneno.Connect.LprWcfService.enARHplugin.PD, Api.Instance.oConn.channel.GetAnprType());
            // Control commands are sent under /control/ and hardware commands under /hwlayer/,
            // each with &ajaxcall=1 appended.
            Assert.Equal("OK", Api.Instance.CtrlCommand("Kamera L", "brightnesscontrol?settarget=90"));
            Assert.True(CameraSaid("command /control/brightnesscontrol?settarget=90&ajaxcall=1"));
            Assert.Equal("OK", Api.Instance.HwCommand("Kamera L", "extopt?setfilter=0"));
            Assert.True(CameraSaid("command /hwlayer/extopt?setfilter=0&ajaxcall=1"));

            string confirmed = null, cancelled = null;
            // These local handlers are added and removed within the test. The wait checks that
            // both callbacks ran with the given plate and IDs.
            Api.delLpConfirmed onConfirmed = (cam, vrn, tid, cancel) => confirmed = vrn + " " + tid;
            Api.delCancel onCancel = (cam, tid) => cancelled = tid;
            Api.OnLpConfirmed += onConfirmed;
            Api.OnCancel += onCancel;
            Api.ConfirmLp("Kamera L", "K-ON 2", "T-7", false);
            Api.Cancel("Kamera L", "T-8");
            Assert.True(Wait.For(() => confirmed == "K-ON 2 T-7" && cancelled == "T-8"));
            Api.OnLpConfirmed -= onConfirmed;
            Api.OnCancel -= onCancel;
            // A confirmed plate becomes the camera's current plate, and so does the corrected
            // plate sent below.
            Assert.Equal("K-ON 2", Api.GetLp("Kamera L"));

            Api.Instance.SendCorrectedVrn("Kamera L", "K-OR 1");
            Assert.True(Seen("lp K-OR 1 <null>"), Events);
            Assert.Equal("K-OR 1", Api.GetLp("Kamera L"));
        }

        [Fact]
        public void CameraGoesOfflineAndComesBack()
        {
            // Killing the camera process must produce an offline event. After the restart, the
            // wait needs an online event later than the first offline one, within 20 seconds.
            LiveFixture.Camera.Kill();
            Assert.True(Seen("online 0"), Events);
            LiveFixture.StartCamera();
            Assert.True(Wait.For(() => { lock (events) return events.LastIndexOf("online 1") > events.IndexOf("online 0"); }, 20000));
        }
    }
}
