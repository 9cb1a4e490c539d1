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

        private Programs(string program, string arguments, bool inNamespace)
        {
            var dll = Path.Combine(AppContext.BaseDirectory, program + ".dll");
            var info = inNamespace
                ? new ProcessStartInfo("ip", $"netns exec {Namespace} dotnet {dll} {arguments}")
                : new ProcessStartInfo("dotnet", $"{dll} {arguments}");
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.RedirectStandardInput = true;
            _process = Process.Start(info);
            _process.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        public static Programs Start(string program, string arguments, bool inNamespace = false) =>
            new Programs(program, arguments, inNamespace);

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
