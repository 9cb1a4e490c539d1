using System;
using System.IO;
using System.Threading;
using Xunit;
using Zenvatix.SimplSharp.Matter.Clusters;
using Zenvatix.SimplSharp.Matter.Clusters.BooleanState;
using Zenvatix.SimplSharp.Matter.Clusters.BooleanStateConfiguration;
using Zenvatix.SimplSharp.Matter.Clusters.IlluminanceMeasurement;
using Zenvatix.SimplSharp.Matter.Clusters.ScenesManagement;
using Zenvatix.SimplSharp.Matter.Clusters.Switch;
using Zenvatix.SimplSharp.Matter.Clusters.TemperatureMeasurement;

namespace Zenvatix.Tests
{
    /// <summary>
    /// The clusters that no module places, registered in this process as a SIMPL# program would:
    /// each is initialised on device 1 endpoint 1 and so reaches the stand-in device through the
    /// cluster registry. This process's console is captured to see the licence gate's log.
    /// </summary>
    public sealed class LibraryClusters : IDisposable
    {
        private readonly StringWriter _console = new StringWriter();

        public LibraryClusters()
        {
            (Device, string dataHome) = Programs.CommissionedDevice("127.0.0.41");
            // Points this process at the data home the device was commissioned into, before any
            // cluster is initialised.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            // An event before the subscription gives the controller its event-number baseline.
            Device.Type("event Switch 0");
            // The redirect comes before the clusters start so that their logging is captured, and
            // the synchronized wrapper lets several threads write into the one StringWriter.
            Console.SetOut(TextWriter.Synchronized(_console));
            foreach (var cluster in new Zenvatix.SimplSharp.Matter.ASimplCluster[] { Groups, Scenes, Switch, BooleanState, Alarms, Temperature, Illuminance })
            {
                // Results is appended to and read only under its own lock, both here and in
                // WaitForResult.
                cluster.CommandResultDisplay = result => { lock (Results) Results.Add(result.ToString()); };
                cluster.Initialise(1, 1);
            }
            // Construction blocks until the controller has subscribed, so every test starts with
            // reports flowing; WaitUntil throws after 30 seconds.
            WaitUntil(() => _console.ToString().Contains("Subscribed to Stand-in Device"), "subscription");
        }

        public Programs Device { get; }
        public System.Collections.Generic.List<string> Results { get; } = new System.Collections.Generic.List<string>();
        public GroupsCluster Groups { get; } = new GroupsCluster();
        public SimplScenesManagementCluster Scenes { get; } = new SimplScenesManagementCluster();
        public SimplSwitchCluster Switch { get; } = new SimplSwitchCluster();
        public SimplBooleanStateCluster BooleanState { get; } = new SimplBooleanStateCluster();
        public SimplBooleanStateConfigurationCluster Alarms { get; } = new SimplBooleanStateConfigurationCluster();
        public SimplTemperatureCluster Temperature { get; } = new SimplTemperatureCluster();
        public SimplIlluminanceMeasurementCluster Illuminance { get; } = new SimplIlluminanceMeasurementCluster();

        public string ConsoleText => _console.ToString();
        public int GateLines => Count(ConsoleText, "Licence has expired - cannot update data");

        /// <summary>
        /// Counts ordinal matches and restarts one character after each hit, so overlapping matches
        /// count too: part "aa" in "aaa" gives 2.
        /// </summary>
        public static int Count(string text, string part)
        {
            int count = 0;
            for (int at = text.IndexOf(part, StringComparison.Ordinal); at >= 0; at = text.IndexOf(part, at + 1, StringComparison.Ordinal))
                count++;
            return count;
        }

        public void WaitUntil(Func<bool> condition, string what)
        {
            // Polls every 100 ms; on timeout, the exception carries the captured console and the
            // device's output.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException(what + "\n" + _console + "\n" + Device.Output);
                Thread.Sleep(100);
            }
        }

        public void WaitForResult(string result) =>
            WaitUntil(() => { lock (Results) return Results.Contains(result); }, result);

        /// <summary>A device-side change must bring one more report to the licence gate.</summary>
        public void ReportStopsAtTheGate(string deviceLine)
        {
            // Taking the count first means gate lines from earlier tests cannot satisfy the wait.
            int before = GateLines;
            Device.Type(deviceLine);
            WaitUntil(() => GateLines > before, deviceLine);
        }

        public void Dispose() => Device.Dispose();
    }

    /// <summary>
    /// The Console collection keeps these tests from running in parallel with other tests in the
    /// same collection, since the fixture replaces the process-wide console.
    /// </summary>
    [Collection("Console")]
    public class LibraryClusterTests : IClassFixture<LibraryClusters>
    {
        private readonly LibraryClusters _clusters;

        public LibraryClusterTests(LibraryClusters clusters) => _clusters = clusters;

        [Fact]
        public void GroupsCommandsReachTheDevice()
        {
            _clusters.Groups.AddGroup(300, "Kitchen");
            _clusters.Device.WaitFor("Groups added 300 \"Kitchen\"");
            _clusters.WaitForResult("Add Group - Success");
            _clusters.Groups.RemoveGroup(300);
            _clusters.Device.WaitFor("Groups removed 300");
            _clusters.WaitForResult("Remove Group - Success");
        }

        [Fact]
        public void ScenesCommandsReachTheDevice()
        {
            _clusters.Scenes.AddScene(300, 7, 10, "Evening");
            _clusters.Device.WaitFor("ScenesManagement added scene 7 of group 300");
            _clusters.WaitForResult("Add Scene - Success");
            _clusters.Scenes.RecallScene(300, 7, 0);
            _clusters.Device.WaitFor("ScenesManagement recalled scene 7 of group 300");
            _clusters.WaitForResult("Recall Scene - Success");
        }

        [Fact]
        public void SwitchEventsPulseAndAttributesStopAtTheGate()
        {
            int presses = 0;
            // Each test assigns its own handler, which replaces any handler left by an earlier
            // test on the shared Switch cluster.
            _clusters.Switch.InitialPressEvent = () => Interlocked.Increment(ref presses);
            _clusters.Device.Type("event Switch 1");
            _clusters.WaitUntil(() => presses == 1, "InitialPress");
            _clusters.ReportStopsAtTheGate("set Switch 1 1");
        }

        [Fact]
        public void AnAlarmEventWithNoHandlerAssignedIsPassedOver()
        {
            int presses = 0;
            _clusters.Switch.InitialPressEvent = () => Interlocked.Increment(ref presses);
            // The alarm cluster here has no event handler assigned; the later Switch press is
            // awaited before the console is checked for a handling error.
            _clusters.Device.Type("event BooleanStateConfiguration 0");
            _clusters.Device.Type("event Switch 1");
            _clusters.WaitUntil(() => presses == 1, "InitialPress");
            Assert.DoesNotContain("Error handling message received", _clusters.ConsoleText);
        }

        [Fact]
        public void BooleanStateChangePulses()
        {
            int changes = 0;
            _clusters.BooleanState.StateChangedEvent = () => Interlocked.Increment(ref changes);
            _clusters.ReportStopsAtTheGate("set BooleanState 0 true");
            // The same device line must both bring a gate line and fire the state-changed callback
            // once.
            _clusters.WaitUntil(() => changes == 1, "StateChange");
        }

        [Fact]
        public void TemperatureReportsStopAtTheGate() => _clusters.ReportStopsAtTheGate("set TemperatureMeasurement 0 -250");

        [Fact]
        public void IlluminanceReportsStopAtTheGate() => _clusters.ReportStopsAtTheGate("set IlluminanceMeasurement 0 30000");
    }
}
