using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using ntcpsdk.NET;
using Ralneno.Connect.Ralvinex;
using Xunit;

namespace Ralneno.Tests
{
    /// <summary>The VEGA camera stand-in at 127.0.0.1:31100, sending its events to 127.0.0.1:32100.</summary>
    public class VegaCameraFixture : IDisposable
    {
        public readonly List<string> Output = new List<string>();
        public readonly Process Camera;

        public VegaCameraFixture()
        {
            Camera = ServiceFixture.Start("VegaCamera.exe 127.0.0.1:31100 127.0.0.1:32100", Output);
            Assert.True(Wait.For(() => { lock (Output) return Output.Contains("VEGA camera ready at 127.0.0.1:31100"); }, 20000));
        }

        public void Dispose()
        {
            if (!Camera.HasExited) Camera.Kill();
        }
    }

    /// <summary>ntcpsdk.NET (005) and Ralneno.Connect.Ralvinex (008) against the VEGA camera stand-in.</summary>
    public class Vega008Tests : IClassFixture<VegaCameraFixture>
    {
        private readonly VegaCameraFixture fx;
        private readonly VRCLibraryNET vrc = new VRCLibraryNET();

        public Vega008Tests(VegaCameraFixture fx)
        {
            this.fx = fx;
            Assert.Equal(0, vrc.OpenConnection("127.0.0.1", 31100, true, "127.0.0.1"));
        }

        [Fact]
        public void BufferEntriesAreWrittenAndReadByCode()
        {
            byte[] buf = null;
            int used = 0;
            Assert.Equal(0, BufferInterface.Interpreter_SetInt32(ref buf, ref used, -42, 12041));
            Assert.Equal(0, BufferInterface.Interpreter_SetString(ref buf, ref used, "M-AB 1", 14003, Encoding.ASCII));
            var when = new DateTime(2024, 3, 4, 5, 6, 7, 8);
            Assert.Equal(0, BufferInterface.Interpreter_SetDateTime(ref buf, ref used, when, 2001));
            Assert.Equal(0, BufferInterface.Interpreter_SetBuffer(ref buf, ref used, new byte[5000], 14020));
            Array.Resize(ref buf, used);

            Assert.Equal(0, BufferInterface.Interpreter_GetInt32(out int v, 12041, buf));
            Assert.Equal(-42, v);
            Assert.Equal(0, BufferInterface.Interpreter_GetString(out string s, 14003, buf, Encoding.ASCII));
            Assert.Equal("M-AB 1", s);
            Assert.Equal(0, BufferInterface.Interpreter_GetDateTime(out DateTime dt, 2001, buf));
            Assert.Equal(when, dt);
            Assert.Equal(0, BufferInterface.Interpreter_GetBuffer(out byte[] data, 14020, buf));
            Assert.Equal(5000, data.Length);
            Assert.Equal((int)ntcpsdk.NET.Base.NtcpError.NTCP_ERR_PARAMETER_CODE_NOT_FOUND, BufferInterface.Interpreter_GetInt32(out v, 9999, buf));
        }

        [Fact]
        public void CommandsSwitchOutputsAndReadInputs()
        {
            Assert.True(vrc.IsConnected());
            Assert.Equal(0, vrc.ConnectionHandle.NOP());
            fx.Camera.StandardInput.WriteLine("in 1 1");
            Assert.True(Wait.For(() => { lock (fx.Output) return fx.Output.Contains("inputs=2"); }));
            Assert.Equal(0, vrc.VRC_OutputOn(1));
            var inputs = new VRC.C_IOStatus();
            var outputs = new VRC.C_IOStatus();
            Assert.Equal(0, vrc.VRC_ReadIO(ref inputs, ref outputs));
            Assert.Equal(2, inputs.Number);
            Assert.False(inputs.Status[0]);
            Assert.True(inputs.Status[1]);
            Assert.True(outputs.Status[1]);
            Assert.Equal(0, vrc.VRC_OutputOff(1));
            Assert.Equal(0, vrc.VRC_ReadIO(ref inputs, ref outputs));
            Assert.False(outputs.Status[1]);
            lock (fx.Output) Assert.Contains("output 1 on", fx.Output);
            Assert.NotEqual(0, vrc.ConnectionHandle.SendCommand(25999, out int cameraError));
            Assert.Equal(1, cameraError);
            vrc.CloseConnection();
            Assert.False(vrc.IsConnected());
        }

        [Fact]
        public void BroadcastIsAnsweredByTheCamera()
        {
            Assert.Equal(0, VRCClient.ReceiveBufferBroadcast("127.0.0.1", 31100, 1000, (int)Codes.VrcCommandCode.SC_CMD_READ_IO, out List<byte[]> rx));
            Assert.Single(rx);
            Assert.Equal(0, BufferInterface.Interpreter_GetInt32(out int number, (int)Codes.VrcDataCode.SC_DATA_CODE_DIGITAL_INPUT_NUMBER, rx[0]));
            Assert.Equal(2, number);
        }

        [Fact]
        public void StreamsDeliverLiveImagesDiagnosticsSemaphoresAndTheArchive()
        {
            Bitmap live = null;
            var liveStream = new VRCLive(vrc, 0, (s, e) => { if (live == null) live = e.Image; }, (s, e) => { });
            Assert.Equal(0, liveStream.Start(80));
            Assert.True(Wait.For(() => live != null), "live");
            Assert.Equal(320, live.Width);
            liveStream.Stop();
            live = null;
            Assert.Equal(0, liveStream.Start(80));
            Assert.True(Wait.For(() => live != null), "live again");
            liveStream.Stop();

            VRCDiagnosticLive.DiagnosticEventArgs diag = null;
            var diagnostic = new VRCDiagnosticLive(vrc, (s, e) => diag = e, (s, e) => { });
            Assert.Equal(0, diagnostic.Start(1000));
            Assert.True(Wait.For(() => diag != null), "diag");
            Assert.Equal(1, (int)diag.DiagnosticInfo.DiaGlobal);
            Assert.True(diag.DiagnosticInfo.DiagTemperature.enabled);
            Assert.Equal("35 C", diag.DiagnosticInfo.DiagTemperature.descr);
            diagnostic.Stop();

            VRCLiveSemaphore.LiveSemaphoreEventArgs sem = null;
            var semaphore = new VRCLiveSemaphore(vrc, (s, e) => sem = e, (s, e) => { });
            Assert.Equal(0, semaphore.Start());
            Assert.True(Wait.For(() => sem != null), "sem");
            semaphore.Stop();

            int frames = 0;
            bool ended = false;
            var archive = new VRCVideoArchive(vrc, (s, e) => frames++, (s, e) => ended = true);
            Assert.Equal(0, archive.Start(DateTime.Now.AddMinutes(-5), DateTime.Now));
            Assert.True(Wait.For(() => ended), "archive");
            Assert.Equal(3, frames);
        }

        [Fact]
        public void ReceiverDecodesTheCamerasStandardEvent()
        {
            VRCReceiverNET.DecodedEventArgs.DecodedResults result = null;
            VRCReceiverNET.dicCameras["127.0.0.1"] = new VRCReceiverNET.CameraClient("Kamera V", r => result = r, () => { });
            var receiver = new VRCReceiverNET("127.0.0.1", 32100, 5000, VRCReceiverNET.ReceiverProtocol.STANDARD, Encoding.ASCII);
            Assert.Equal(0, receiver.Start());
            try
            {
                fx.Camera.StandardInput.WriteLine("plate HH-XY 77 APPROACH");
                Assert.True(Wait.For(() => result != null));
                Assert.Equal("HH-XY 77", result.Plate);
                Assert.Equal("APPROACH", result.Direction);
                Assert.Equal("127.0.0.1", result.SiteAddress);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { result._JpegBW[0], result._JpegBW[1] });
            }
            finally
            {
                receiver.Stop();
            }

            bool stopped = false;
            VRCReceiverNET.dicCameras["127.0.0.9"] = new VRCReceiverNET.CameraClient("Kamera S", r => { }, () => stopped = true);
            var strings = new VRCReceiverNET("127.0.0.1", 32101, 5000, VRCReceiverNET.ReceiverProtocol.STRING, Encoding.ASCII);
            Assert.Equal(0, strings.Start());
            strings.Stop();
            Assert.True(Wait.For(() => stopped));
        }
    }
}
