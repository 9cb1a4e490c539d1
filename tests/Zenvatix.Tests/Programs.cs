using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Zenvatix.Tests
{
    /// <summary>
    /// Starts the example and the stand-in device, built beside the tests, as their users do;
    /// optionally inside the discovery network namespace.
    /// </summary>
    internal sealed class Programs : IDisposable
    {
        public const string Namespace = "zenvatix";

        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();

        private Programs(string program, string arguments, bool inNamespace, string dataHome)
        {
            var dll = Path.Combine(AppContext.BaseDirectory, program + ".dll");
            var info = inNamespace
                ? new ProcessStartInfo("ip", $"netns exec {Namespace} dotnet {dll} {arguments}")
                : new ProcessStartInfo("dotnet", $"{dll} {arguments}");
            if (dataHome != null)
                info.Environment["XDG_DATA_HOME"] = dataHome;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.RedirectStandardInput = true;
            _process = Process.Start(info);
            _process.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        public static Programs Start(string program, string arguments, bool inNamespace = false, string dataHome = null) =>
            new Programs(program, arguments, inNamespace, dataHome);

        /// <summary>A new, empty folder for FabricManager's data (LocalApplicationData).</summary>
        public static string NewDataHome()
        {
            string folder = Path.Combine(Path.GetTempPath(), "zenvatix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string DevicesFile(string dataHome) =>
            Path.Combine(dataHome, "Zenvatix", "Zenvatix Commissioning Tool", "CommissionedDevices.json");

        public int ExitCode => _process.ExitCode;

        public string Output { get { lock (_output) return _output.ToString(); } }

        public string WaitForExit(int seconds = 120)
        {
            if (!_process.WaitForExit(seconds * 1000))
                throw new TimeoutException("still running: " + Output);
            _process.WaitForExit();
            return Output;
        }

        public void Dispose()
        {
            if (!_process.HasExited)
                _process.Kill(true);
            _process.Dispose();
        }
    }
}
