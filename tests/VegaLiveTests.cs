/*
 * Feeds commands to a VEGA camera process through the shared fixture's standard input and checks
 * the client API's reaction. Input lines should become presence and barrier states, a plate line
 * should become a plate event with a backwards direction, and opening the barrier should pulse
 * output 0 on and off. All three handlers write strings into one locked list that the polling
 * checks read.
 */
extern alias client;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Api = client::Ralneno.Connect.ClientAPI;

namespace Ralneno.Tests
{
    /// <summary>The service with a VEGA camera (the VEGA camera stand-in), through the client DLL.</summary>
    [Collection("vega")]
    public class VegaLiveTests
    {
        [Fact]
        public void PlateEventInputsAndBarrierPulseOfAVegaCamera()
        {
            var events = new List<string>();
            // The list is locked because the handlers write to it while the test thread polls it.
            Api.delOnLp onLp = (cam, vrn, id, tid) => { lock (events) events.Add("lp " + cam + " " + vrn); };
            Api.delOnBarrierState onBarrier = (cam, bs) => { lock (events) events.Add("barrier " + bs); };
            Api.delOnPresenceState onPresence = (cam, ps) => { lock (events) events.Add("presence " + ps); };
            Api.OnLp += onLp;
            Api.OnBarrierState += onBarrier;
            Api.OnPresenceState += onPresence;
            // Each check polls every 50 ms for up to ten seconds and gives false if the string
            // never appears.
            System.Func<string, bool> seen = e => Wait.For(() => { lock (events) return events.Contains(e); });
            System.Func<string, bool> cameraSaid = l => Wait.For(() => { lock (VegaFixture.CameraOutput) return VegaFixture.CameraOutput.Contains(l); });
            try
            {
                VegaFixture.Camera.StandardInput.WriteLine("in 0 1");
                Assert.True(seen("presence Active"));
                VegaFixture.Camera.StandardInput.WriteLine("in 1 1");
                Assert.True(seen("barrier Closed"));

                VegaFixture.Camera.StandardInput.WriteLine("plate MVG5 GOAWAY");
                Assert.True(seen("lp Kamera V MVG5"));
                Assert.Equal("MVG5", Api.GetLp("Kamera V"));
                var cs = Api.GetCameraStates().Single(c => c.Name == "Kamera V");
                Assert.Equal(client::Ralneno.Connect.LprWcfService.enDirection.backwards, cs.Direction);

                // Clearing removes the earlier "barrier Closed", so only an event from the pulse
                // can satisfy the check below.
                lock (events) events.Clear();
                Assert.True(Api.OpenBarrier("Kamera V", "T-V"));
                Assert.True(cameraSaid("output 0 on"));
                Assert.True(cameraSaid("output 0 off"));
                Assert.True(seen("barrier Open"));
                Assert.True(seen("barrier Closed"));
            }
            finally
            {
                // Handlers are static, so they are removed here even when an assertion fails, to
                // keep them off later tests in the collection.
                Api.OnLp -= onLp;
                Api.OnBarrierState -= onBarrier;
                Api.OnPresenceState -= onPresence;
            }
        }
    }
}
