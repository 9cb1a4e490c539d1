using System;
using System.Linq;
using Xunit;

namespace Zenvatix.Tests
{
    /// <summary>One stand-in device, commissioned once, that every module test runs against.</summary>
    public sealed class ModuleDevice : IDisposable
    {
        /// <summary>
        /// This must match the port the fixture gives LicenceServer below.
        /// </summary>
        public const string LicenceUrl = "http://127.0.0.1:5682/";

        public ModuleDevice()
        {
            (Device, DataHome) = Programs.CommissionedDevice("127.0.0.31");
            Licence = Programs.Start("LicenceServer", "--port 5682");
            // Waits for the server's ready line, which also states that it refuses every check.
            Licence.WaitFor("refusing every check");
        }

        public Programs Device { get; }
        public Programs Licence { get; }
        public string DataHome { get; }

        public void Dispose()
        {
            Device.Dispose();
            Licence.Dispose();
        }
    }

    public class ModuleTests : IClassFixture<ModuleDevice>
    {
        private readonly ModuleDevice _fixture;

        public ModuleTests(ModuleDevice fixture) => _fixture = fixture;

        /// <summary>
        /// Places the module on device 1 endpoint 1, types the lines, and waits for each device
        /// change and each result text; attribute reports must stop at the licence gate.
        /// </summary>
        /// <remarks>
        /// Device console lines (set, event) are typed after the subscription; each set must
        /// bring one more report to the gate. Outputs are lines the module must print, such as
        /// the event pulses and lists that bypass the gate.
        /// </remarks>
        private void Run(string placement, string[] lines, string[] deviceChanges, string[] results,
            string[] deviceLines = null, string[] outputs = null, string resultStatus = "Success")
        {
            // The placement's name part prefixes typed lines and expected outputs: "rvc=005:1:1"
            // gives "rvc", so "MODE# 2" is typed as "rvc MODE# 2".
            string name = placement.Split('=')[0];
            // Counting each change line beforehand lets the wait below require one more
            // occurrence, so a line printed during an earlier test does not count.
            int[] seen = deviceChanges.Select(change => _fixture.Device.CountOf(change)).ToArray();
            using var run = Programs.Start("Example", "run " + placement, dataHome: _fixture.DataHome, licenceUrl: ModuleDevice.LicenceUrl);
            run.WaitFor("Subscribed to Stand-in Device");
            foreach (string line in lines)
                run.Type($"{name} {line}");
            for (int i = 0; i < deviceChanges.Length; i++)
                _fixture.Device.WaitFor(deviceChanges[i], seen[i] + 1);
            foreach (string result in results)
                run.WaitFor($"{name} COMMANDRESULT_FB$ = {result} - {resultStatus}");
            // At least one gated report is required before going on, even in a test that types no
            // commands.
            run.WaitFor("Licence has expired - cannot update data");
            // The commands' reports reach the gate before their results, and each result's own
            // line comes just after it: the device lines are counted from there.
            if (deviceLines != null && results.Length > 0)
                run.WaitFor("Licence has expired - cannot update data", after: $"{name} COMMANDRESULT_FB$ =");
            // The running total is the baseline: each typed set line must raise it by one more
            // before the next line, while event lines are typed without waiting.
            int gated = run.CountOf("Licence has expired - cannot update data");
            foreach (string line in deviceLines ?? Array.Empty<string>())
            {
                _fixture.Device.Type(line);
                if (line.StartsWith("set"))
                    run.WaitFor("Licence has expired - cannot update data", ++gated);
            }
            // Outputs are awaited only after every device line has been typed, so they may come
            // from those lines.
            foreach (string output in outputs ?? Array.Empty<string>())
                run.WaitFor($"{name} {output}");
        }

        [Fact]
        public void BooleanStateConfiguration()
        {
            // An event before the subscription gives the controller its event-number baseline.
            _fixture.Device.Type("event BooleanStateConfiguration 1 1");
            // Expects the typed enable command to change attribute 0x0005 on the device, followed
            // by a set and an event from the device; both event pulses must then be printed.
            Run("alarm=001:1:1",
                new[] { "ALARMSTOENABLEDISABLE# 1", "ENABLEDISABLEALARM" },
                new[] { "BooleanStateConfiguration 0x0005 = 1", "BooleanStateConfiguration event 0" },
                new[] { "EnableDisableAlarm" },
                new[] { "set BooleanStateConfiguration 0 2", "event BooleanStateConfiguration 1 3" },
                new[] { "ALARMSSTATECHANGEDEVENT = 1", "SENSORFAULTEVENT = 1" });
        }

        [Fact]
        public void RvcRunMode() => Run("rvc=005:1:1",
            new[] { "MODE# 2" },
            new[] { "RvcRunMode 0x0001 = 1" },
            new[] { "Change To Mode" },
            outputs: new[] { "AVAILABLEMODE[1] = Idle", "AVAILABLEMODE[3] = Mapping" });

        /// <summary>
        /// This test and the two after it type no commands, so only the device set line is checked,
        /// by the gate line it must bring.
        /// </summary>
        [Fact]
        public void RelativeHumidityMeasurement() => Run("hum=006:1:1", new string[0], new string[0], new string[0],
            new[] { "set RelativeHumidityMeasurement 0 5100" });

        [Fact]
        public void OccupancySensing() => Run("occ=010:1:1", new string[0], new string[0], new string[0],
            new[] { "set OccupancySensing 0 1" });

        [Fact]
        public void PowerSource() => Run("pwr=012:1:1", new string[0], new string[0], new string[0],
            new[] { "set PowerSource 0x0C 150" });

        [Fact]
        public void RvcCleanMode() => Run("clean=013:1:1",
            new[] { "MODE# 3" },
            new[] { "RvcCleanMode 0x0001 = 2" },
            new[] { "Change To Mode" },
            outputs: new[] { "AVAILABLEMODE[2] = Mop" });

        /// <summary>
        /// This module's command results end in NoError rather than Success.
        /// </summary>
        [Fact]
        public void RvcOperationalState() => Run("vac=014:1:1",
            new[] { "START", "GOHOME" },
            new[] { "RvcOperationalState 0x0004 = 1", "RvcOperationalState 0x0004 = 64" },
            new[] { "Start", "Go Home" },
            resultStatus: "NoError");

        [Fact]
        public void ServiceArea() => Run("area=015:1:1",
            new[] { "AREA# 2", "ADDAREA", "SELECTAREAS", "SKIPAREA" },
            new[] { "ServiceArea 0x0002 = [2]", "ServiceArea skipped area 2" },
            new[] { "Select Area", "Skip Area" },
            outputs: new[] { "AREANAME[2] = Living Room", "AREAID[2] = 2" });

        [Fact]
        public void ColourControl() => Run("colour=002:1:1",
            new[] { "HUE# 1800", "MOVETOHUE", "COLOURTEMPERATUREMIREDS# 4000", "MOVETOCOLOURTEMPERATURE" },
            new[] { "ColorControl 0x0000 = 127", "ColorControl 0x0007 = 250", "ColorControl 0x0008 = 2" },
            new[] { "Move To Hue", "Move to Colour Temperature" });

        [Fact]
        public void DoorLock() => Run("lock=003:1:1",
            new[] { "UNLOCK", "LOCK", "USERID# 3", "PINCODE 1234", "SETPINCODE" },
            new[] { "DoorLock 0x0000 = 2", "DoorLock 0x0000 = 1", "DoorLock PIN set for user 3" },
            new[] { "Unlock", "Lock", "Set Pin Code" });

        /// <summary>
        /// The device changes name only the attributes, with no values after the equals sign.
        /// </summary>
        [Fact]
        public void FanControl() => Run("fan=004:1:1",
            new[] { "DIRECTION# 0", "FANSTEP" },
            new[] { "FanControl 0x0005 =", "FanControl 0x0002 =" },
            new[] { "Fan Step" });

        [Fact]
        public void Identify() => Run("id=008:1:1",
            new[] { "IDENTIFYTIME# 2", "IDENTIFY", "EFFECTID# 1", "TRIGGEREFFECT" },
            new[] { "Identify 0x0000 = 2", "Identify 0x0000 = 0", "Identify effect 1" },
            new[] { "Identify", "Trigger with Effect" });

        [Fact]
        public void LevelControl() => Run("level=009:1:1",
            new[] { "LEVEL# 65535", "MOVEWITHONOFF 1", "MOVETOLEVEL" },
            new[] { "LevelControl 0x0000 = 254", "OnOff 0x0000 = true" },
            new[] { "Move To Level" });

        [Fact]
        public void Thermostat() => Run("stat=016:1:1",
            new[] { "MOVEMODE# 1", "AMOUNT# 65534", "SETPOINTRAISELOWER" },
            new[] { "Thermostat 0x0011 = 2580" },
            new[] { "Setpoint Raise Lower" });

        [Fact]
        public void WindowCovering() => Run("blind=020:1:1",
            new[] { "TILTPERCENTAGE# 2500", "GOTOTILTPERCENTAGE", "UPOROPEN" },
            new[] { "WindowCovering 0x000F = 2500", "WindowCovering 0x0009 = 25", "WindowCovering 0x000E = 0" },
            new[] { "GoToTiltPercentage", "UpOrOpen" });
    }
}
