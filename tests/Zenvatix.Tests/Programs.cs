/*
 * Launches the example and the device programs as child processes from the test output folder and
 * merges their stdout and stderr into one locked buffer that tests poll. Start builds the command
 * line, optionally wrapped in ip netns exec, and sets the data-folder and licence-URL environment
 * variables. Type writes to stdin, while WaitFor and CountOf search the buffered text.
 * CommissionedDevice chains these steps: it starts a device, waits for its banner, then runs a
 * commissioning process to completion. Dispose kills the whole process tree.
 */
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
    public sealed class Programs : IDisposable
    {
        public const string Namespace = "zenvatix";

        private readonly Process _process;
        /// <summary>
        /// Both output handlers run on pool threads and append here, so every read and write takes
        /// this lock.
        /// </summary>
        private readonly StringBuilder _output = new StringBuilder();

        private Programs(string program, string arguments, bool inNamespace, string dataHome, string licenceUrl)
        {
            var dll = Path.Combine(AppContext.BaseDirectory, program + ".dll");
            var info = inNamespace
                ? new ProcessStartInfo("ip", $"netns exec {Namespace} dotnet {dll} {arguments}")
                : new ProcessStartInfo("dotnet", $"{dll} {arguments}");
            // XDG_DATA_HOME sets where LocalApplicationData points on Linux, so each test's stored
            // devices land in its own folder.
            if (dataHome != null)
                info.Environment["XDG_DATA_HOME"] = dataHome;
            if (licenceUrl != null)
                info.Environment["ZENVATIX_LICENCE_URL"] = licenceUrl;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.RedirectStandardInput = true;
            _process = Process.Start(info);
            // e.Data is null at end of stream, which appends just an empty line.
            _process.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            // Reading starts only after both handlers are attached, so no early line is lost.
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        public static Programs Start(string program, string arguments, bool inNamespace = false, string dataHome = null,
            string licenceUrl = null) =>
            new Programs(program, arguments, inNamespace, dataHome, licenceUrl);

        /// <summary>Types a line at the program's console.</summary>
        public void Type(string line) => _process.StandardInput.WriteLine(line);

        /// <summary>Waits until the output holds the text the given number of times.</summary>
        public void WaitFor(string text, int times = 1, int seconds = 60) =>
            WaitUntil(() => CountOf(text) >= times, $"\"{text}\" (x{times})", seconds);

        /// <summary>Waits until the output holds the text after the last line that holds another.</summary>
        public void WaitFor(string text, string after) =>
            WaitUntil(() => Output is var output && output.LastIndexOf(text, StringComparison.Ordinal) > output.LastIndexOf(after, StringComparison.Ordinal),
                $"\"{text}\" after \"{after}\"", 60);

        /// <summary>
        /// Polls every 100 ms and gives up early if the process has exited; the exception carries
        /// the whole output for diagnosis.
        /// </summary>
        private void WaitUntil(Func<bool> condition, string what, int seconds)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline || _process.HasExited)
                    throw new TimeoutException($"no {what} in: {Output}");
                System.Threading.Thread.Sleep(100);
            }
        }

        public int CountOf(string text)
        {
            string output = Output;
            int count = 0;
            // Restarting the search one character past each hit counts overlapping matches: "aa"
            // in "aaa" counts 2.
            for (int at = output.IndexOf(text, StringComparison.Ordinal); at >= 0; at = output.IndexOf(text, at + 1, StringComparison.Ordinal))
                count++;
            return count;
        }

        /// <summary>
        /// A stand-in device on its own loopback address (the processor always dials port 5540),
        /// commissioned as the given Crestron device into the data folder, or a new one.
        /// </summary>
        public static (Programs Device, string DataHome) CommissionedDevice(string address, string dataHome = null, int crestronDeviceId = 1)
        {
            // The device's banner must appear before commissioning dials it.
            var device = Start("MatterDevice", $"--addr {address}");
            device.WaitFor("Matter stand-in device on");
            dataHome ??= NewDataHome();
            // The commission process is disposed, and killed if still running, when this method
            // returns.
            using var commission = Start("Example", $"commission {address} 5540 20202021 {crestronDeviceId}", dataHome: dataHome);
            string output = commission.WaitForExit();
            // A failed commissioning throws with the program's output as the message.
            if (commission.ExitCode != 0)
                throw new InvalidOperationException(output);
            return (device, dataHome);
        }

        /// <summary>A new, empty folder for FabricManager's data (LocalApplicationData).</summary>
        public static string NewDataHome()
        {
            // A GUID-named folder under the temp path, so no two calls share one.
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
            // The untimed wait also waits for the redirected output handlers to finish, so Output
            // is complete when returned.
            _process.WaitForExit();
            return Output;
        }

        public void Dispose()
        {
            // Kill(true) ends the whole tree, which matters when dotnet runs under ip netns exec.
            if (!_process.HasExited)
                _process.Kill(true);
            _process.Dispose();
        }
    }
}
