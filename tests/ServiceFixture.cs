extern alias client;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Ralneno.Connect;
using Xunit;
using Api = client::Ralneno.Connect.ClientAPI;

namespace Ralneno.Tests
{
    /// <summary>The service program started as its user does (here in test mode), and the client DLL connected to it.</summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Both processes use this as their working directory, and the Data and Images paths are
        /// built from it.
        /// </summary>
        public static readonly string Dir = Path.GetDirectoryName(typeof(LprService).Assembly.Location);
        public readonly Process Service;
        /// <summary>
        /// Data and images are deleted only before the first fixture of the run. That first
        /// CheckVersion then builds every table from nothing.
        /// </summary>
        private static bool started;

        public ServiceFixture() : this("test", () => { }) { }

        /// <summary>Starts the program with the given arguments once <paramref name="prepare"/> has filled the database (new in each run).</summary>
        protected ServiceFixture(string args, Action prepare)
        {
            if (!started)
                foreach (var dir in new[] { CheckDatabase.DataDir, Path.Combine(Dir, "Images") })
                    if (Directory.Exists(dir)) Directory.Delete(dir, true);
            started = true;
            // The schema must exist before prepare writes to it.
            CheckDatabase.CheckVersion();
            prepare();
            // The previous fixture's service must first free port 8735. Otherwise the client would
            // reach the old process.
            Assert.True(Wait.For(() => !Listening(), 30000));
            Service = Start("Ralneno.Connect.WinSvc.exe " + args, null);
            Assert.True(Wait.For(Listening, 30000));
            Api.Init(null, "Tests");
        }

        private static bool Listening()
        {
            // Any accepted connection counts. A refused one throws SocketException.
            try { using (new TcpClient("localhost", 8735)) return true; } catch (SocketException) { return false; }
        }

        /// <summary>The database holds just the camera inserted and the recognition type given (none: the default).</summary>
        protected static void UseOnly(string insertCamera, string arhType)
        {
            // Afterwards only the given camera remains. A null arhType leaves no ArhType row, so
            // the default applies.
            CheckDatabase.ExecuteNonQuery(CheckDatabase.gCmd, "DELETE FROM Cameras");
            CheckDatabase.ExecuteNonQuery(CheckDatabase.gCmd, "DELETE FROM GlobalSettings WHERE GS_Key = 'ArhType'");
            CheckDatabase.ExecuteNonQuery(CheckDatabase.gCmd, insertCamera);
            if (arhType != null)
                CheckDatabase.ExecuteNonQuery(CheckDatabase.gCmd, "INSERT INTO GlobalSettings (GS_Key, GS_Value) VALUES ('ArhType', '" + arhType + "')");
        }

        public static Process Start(string args, List<string> output)
        {
            // Standard input is redirected because Dispose and the camera commands write to it.
            var psi = new ProcessStartInfo("mono", args) { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            // MONO_IOMAP=all lets mono resolve Windows-style paths.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            var p = Process.Start(psi);
            // The handler runs on another thread, hence the lock. The final null line at end of
            // stream is added too.
            p.OutputDataReceived += (s, e) => { if (output != null) lock (output) output.Add(e.Data); };
            p.BeginOutputReadLine();
            return p;
        }

        public virtual void Dispose()
        {
            // The client is shut down first. An empty input line is the stop request this fixture
            // sends, and the service is killed after 10 s.
            Api.ShutDown();
            Service.StandardInput.WriteLine();
            if (!Service.WaitForExit(10000)) Service.Kill();
        }
    }

    /// <summary>The service with one camera in use: the LPR camera stand-in at 127.0.0.1:18081 showing "B-CD 42", its input the trigger loop.</summary>
    public class LiveFixture : ServiceFixture
    {
        public static readonly List<string> CameraOutput = new List<string>();
        public static Process Camera;

        /// <summary>
        /// The camera is started in prepare, before the service, so the service finds it answering.
        /// </summary>
        public LiveFixture() : base("", () =>
        {
            UseOnly("INSERT INTO Cameras (C_Number, C_Name, C_IpAddress, C_OutOpenBarrier, C_InPresenceState, C_TriggerType) VALUES (1, 'Kamera L', '127.0.0.1:18081', 1, 1, 2)", null);
            StartCamera();
        })
        {
            Assert.True(Wait.For(() => (Api.GetCameraNames() ?? new List<string>()).Count == 1, 30000));
        }

        public static void StartCamera()
        {
            Camera = Start("LprCamera.exe 18081 \"B-CD 42\"", CameraOutput);
        }

        public override void Dispose()
        {
            base.Dispose();
            // A test may have killed or replaced the camera process.
            if (Camera != null && !Camera.HasExited) Camera.Kill();
        }
    }

    /// <summary>The service with ArhType VEGA and one VEGA camera: the stand-in at 127.0.0.1:31000, sending its events to the service's receiver.</summary>
    public class VegaFixture : ServiceFixture
    {
        public static readonly List<string> CameraOutput = new List<string>();
        public static Process Camera;

        public VegaFixture() : base("", () =>
        {
            // a second VEGA camera, started first, that no camera answers
            UseOnly("INSERT INTO Cameras (C_Number, C_Name, C_IpAddress, C_OutOpenPulse) VALUES (1, 'Kamera W', '127.0.0.2', 300), (2, 'Kamera V', '127.0.0.1', 300)", "VEGA");
            Camera = Start("VegaCamera.exe 127.0.0.1:31000 127.0.0.1:32000", CameraOutput);
        })
        {
            // Both cameras count, including the one that never answers.
            Assert.True(Wait.For(() => (Api.GetCameraNames() ?? new List<string>()).Count == 2, 30000));
        }

        public override void Dispose()
        {
            base.Dispose();
            if (!Camera.HasExited) Camera.Kill();
        }
    }

    /// <summary>
    /// Each collection shares one fixture, built before its first test and disposed after its last.
    /// </summary>
    [CollectionDefinition("vega")]
    public class VegaCollection : ICollectionFixture<VegaFixture> { }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }

    [CollectionDefinition("live")]
    public class LiveCollection : ICollectionFixture<LiveFixture> { }
}
