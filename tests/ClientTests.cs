/*
 * Drives the client library, loaded under the alias client, against the service that
 * ServiceFixture provides to the "service" collection. xunit runs the tests of one collection one
 * after another. The client's API is static, so each test adds handlers to its events, waits with
 * Wait.For until the expected callback has set a value, and removes the handlers in finally, so a
 * later test gets no stale callbacks.
 */
extern alias client;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralneno.Connect;
using Xunit;
using Api = client::Ralneno.Connect.ClientAPI;
using ClientBarrier = client::Ralneno.Connect.LprWcfService.enBarrierState;
using ClientPresence = client::Ralneno.Connect.LprWcfService.enPresenceState;

namespace Ralneno.Tests
{
    /// <summary>The client DLL against the service in test mode (006 with 007).</summary>
    [Collection("service")]
    public class ClientTests
    {
        private readonly ServiceFixture fx;

        public ClientTests(ServiceFixture fx)
        {
            this.fx = fx;
        }

        [Fact]
        public void TriggerBringsThePlateWithItsPictureAndConfirmReplacesIt()
        {
            var lp = new List<string>();
            byte[] pic = null;
            string confirmed = null;
            // The handlers join their arguments with "|", so one assert checks camera, plate and
            // transaction id together.
            Api.delOnLp onLp = (cam, vrn, id, tid) => lp.Add(cam + "|" + vrn + "|" + tid);
            Api.delOnLpWithPic onPic = (cam, vrn, p, tid) => pic = p;
            Api.delLpConfirmed onConfirmed = (cam, vrn, tid, cancel) => confirmed = cam + "|" + vrn + "|" + tid;
            Api.OnLp += onLp;
            Api.OnLpWithPic += onPic;
            Api.OnLpConfirmed += onConfirmed;
            try
            {
                Assert.Equal(new[] { "Kamera 1", "Kamera 2" }, Api.GetCameraNames());

                // Confirming sets the plate the service holds for Kamera 1. GetLp answers it right
                // after, and the trigger below reports it again under the new id T-1.
                Api.ConfirmLp("Kamera 1", "M-AB 123", "T-0", false);
                Assert.True(Wait.For(() => confirmed != null));
                Assert.Equal("Kamera 1|M-AB 123|T-0", confirmed);
                Assert.Equal("M-AB 123", Api.GetLp("Kamera 1"));

                Api.Trigger("Kamera 1", "T-1");
                // Both the plain plate event and the one with the picture must arrive, and the
                // picture must decode as a bitmap 640 pixels wide.
                Assert.True(Wait.For(() => lp.Count > 0 && pic != null));
                Assert.Equal("Kamera 1|M-AB 123|T-1", lp[0]);
                using (var bmp = new Bitmap(new MemoryStream(pic)))
                    Assert.Equal(640, bmp.Width);
            }
            finally
            {
                Api.OnLp -= onLp;
                Api.OnLpWithPic -= onPic;
                Api.OnLpConfirmed -= onConfirmed;
            }
        }

        [Fact]
        public void BarrierPassageCancelAndStatesOfATestCamera()
        {
            string passed = null, cancelled = null;
            Api.delOnCarPassed onPassed = (cam, vrn, dt, tid) => passed = cam + "|" + tid;
            Api.delCancel onCancel = (cam, tid) => cancelled = cam + "|" + tid;
            Api.OnCarPassed += onPassed;
            Api.OnCancel += onCancel;
            try
            {
                // Ping and Start go straight through the client's service channel rather than a
                // ClientAPI method.
                Assert.True(Api.Instance.oConn.channel.Ping("Tests"));
                Api.Instance.oConn.channel.Start("gateway");
                Assert.Equal("Running in test mode", Api.GetStatus("Kamera 2"));
                Assert.Equal(ClientBarrier.Closed, Api.GetBarrierState("Kamera 2"));
                Assert.Equal(ClientPresence.Inactive, Api.GetPresence("Kamera 2"));

                // The test camera answers an opening with a passage. The state turns Open, then
                // the car-passed event carries the same id T-2, and by then the barrier reads
                // Closed again, which is checked without waiting.
                Assert.True(Api.OpenBarrier("Kamera 2", "T-2"));
                Assert.True(Wait.For(() => Api.GetBarrierState("Kamera 2") == ClientBarrier.Open));
                Assert.True(Wait.For(() => passed != null));
                Assert.Equal("Kamera 2|T-2", passed);
                Assert.Equal(ClientBarrier.Closed, Api.GetBarrierState("Kamera 2"));

                Api.Cancel("Kamera 2", "T-3");
                Assert.True(Wait.For(() => cancelled != null));
                Assert.Equal("Kamera 2|T-3", cancelled);
                Api.Instance.oConn.channel.Stop();
            }
            finally
            {
                Api.OnCarPassed -= onPassed;
                Api.OnCancel -= onCancel;
            }
        }

        [Fact]
        public void ImageHistoryAndCleanupThroughTheClient()
        {
            string dir = ServiceFixture.Dir;
            string oldDir = Path.Combine(dir, "Images", "Kamera 9", "2001-02-03");
            string newDir = Path.Combine(dir, "Images", "Kamera 9", "2999-01-01");
            // Camera 9 gets an old date folder and a far-future one holding x.jpg, plus three
            // records: HH-QQ 1 on the old day, and HH-QQ 2 at 9 and at 11 o'clock on the future
            // day.
            Directory.CreateDirectory(oldDir);
            Directory.CreateDirectory(newDir);
            File.WriteAllBytes(Path.Combine(newDir, "x.jpg"), new byte[] { 0xFF, 0xD8, 1, 2 });
            Api.Instance.oConn.channel.SaveImages(new client::Ralneno.Connect._PC_Images { I_Camera = 9, I_Date = new DateTime(2001, 2, 3, 10, 0, 0), I_ImagePath = "old.jpg", I_VRN = "HH-QQ 1" });
            Api.Instance.oConn.channel.SaveImages(new client::Ralneno.Connect._PC_Images { I_Camera = 9, I_Date = new DateTime(2999, 1, 1, 9, 0, 0), I_ImagePath = "Kamera 9\\2999-01-01\\x.jpg", I_VRN = "HH-QQ 2" });
            Api.Instance.oConn.channel.SaveImages(new client::Ralneno.Connect._PC_Images { I_Camera = 9, I_Date = new DateTime(2999, 1, 1, 11, 0, 0), I_ImagePath = "y.jpg", I_VRN = "HH-QQ 2" });

            var api = Api.Instance;
            Assert.Equal(new[] { "HH-QQ 2" }, api.Img_GetVrnList(new DateTime(2999, 1, 1), new DateTime(2999, 1, 2)));
            // Moves come newest first, so 11 o'clock before 9.
            Assert.Equal(new[] { 11, 9 }, api.Img_GetMoves(new DateTime(2999, 1, 1), new DateTime(2999, 1, 2)).Select(m => m.I_Date.Hour));
            Assert.Equal(2, api.Img_GetMovesForVrn("HH-QQ 2").Count);
            Assert.Equal(new[] { "HH-QQ 1", "HH-QQ 2" }, api.Img_FindVrn("QQ").OrderBy(v => v));
            // A search without a match answers the single entry "Keine Treffer" instead of an
            // empty list.
            Assert.Equal(new[] { "Keine Treffer" }, api.Img_FindVrn("ZZZZ"));
            Assert.Equal(new byte[] { 0xFF, 0xD8, 1, 2 }, api.Img_GetImage("Kamera 9\\2999-01-01\\x.jpg"));
            // A path climbing out of the image folder toward the service database gives null, not
            // the file's bytes.
            Assert.Null(api.Img_GetImage("..\\Data\\PCbase.sdf"));

            var steps = new List<int>();
            client::Ralneno.Connect.ClientAPI.delCleanupProgress onStep = s => { lock (steps) steps.Add(s); };
            api.OnCleanupProgress += onStep;
            try
            {
                // Progress arrives through the event, and the test waits for 100 before checking.
                // The old folder and the HH-QQ 1 record must be gone, while the future day's
                // folder stays.
                api.Cleanup(new DateTime(2002, 1, 1));
                Assert.True(Wait.For(() => { lock (steps) return steps.Contains(100); }));
            }
            finally
            {
                api.OnCleanupProgress -= onStep;
            }
            Assert.False(Directory.Exists(oldDir));
            Assert.True(Directory.Exists(newDir));
            Assert.Equal(new[] { "HH-QQ 2" }, api.Img_FindVrn("QQ"));
        }

        [Fact]
        public void WithTheServiceGoneCallsAnswerTheirErrorValues()
        {
            // The client is shut down and pointed at port 8799. There the connection must end up
            // Faulted, and each call must answer its error value.
            Api.ShutDown();
            try
            {
                Api.Init("net.tcp://localhost:8799/ServiceLpr", "Tests");
                Assert.Equal(System.ServiceModel.CommunicationState.Faulted, Api.Instance.CommState);
                Assert.Equal("Comms error", Api.GetLp("Kamera 1"));
                Assert.Equal("Comms error", Api.GetStatus("Kamera 1"));
                Assert.Equal("ERROR", Api.Instance.CtrlCommand("Kamera 1", "x"));
                Assert.Equal(ClientBarrier.Undefined, Api.GetBarrierState("Kamera 1"));
                Assert.Null(Api.GetCameraNames());
            }
            finally
            {
                Api.ShutDown();
            }
            var states = new List<string>();
            List<string> clients = null;
            Api.delCommStateChanged onState = cs => { lock (states) states.Add(cs.ToString()); };
            Api.delClientChanged onClients = cl => clients = cl;
            Api.OnCommStateChanged += onState;
            Api.OnClientChanged += onClients;
            try
            {
                // Reconnecting to 8735 must report the opened state and a client list holding this
                // client's name. The connection stays open for the tests that follow.
                Api.Init("net.tcp://localhost:8735/ServiceLpr", "Tests");
                Assert.True(Wait.For(() => clients != null));
                Assert.Contains("Tests", clients);
                lock (states) Assert.Contains("LprService = Opened", states);
            }
            finally
            {
                Api.OnCommStateChanged -= onState;
                Api.OnClientChanged -= onClients;
            }
        }
    }
}
