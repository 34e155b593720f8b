extern alias client;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Ralneno.Connect;
using Xunit;
using Api = client::Ralneno.Connect.ClientAPI;

namespace Ralneno.Tests
{
    /// <summary>The service program started as its user does (test mode), and the client DLL connected to it.</summary>
    public class ServiceFixture : IDisposable
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(LprService).Assembly.Location);
        public readonly Process Service;

        public ServiceFixture()
        {
            foreach (var dir in new[] { CheckDatabase.DataDir, Path.Combine(Dir, "Images") })
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            CheckDatabase.CheckVersion();
            var psi = new ProcessStartInfo("mono", "Ralneno.Connect.WinSvc.exe test")
            {
                WorkingDirectory = Dir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Service = Process.Start(psi);
            Assert.True(Wait.For(() => { try { using (new TcpClient("localhost", 8735)) return true; } catch (SocketException) { return false; } }, 30000));
            Api.Init(null, "Tests");
        }

        public void Dispose()
        {
            Api.ShutDown();
            Service.StandardInput.WriteLine();
            if (!Service.WaitForExit(10000)) Service.Kill();
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }
}
