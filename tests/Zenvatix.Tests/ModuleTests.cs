using System;
using System.Linq;
using Xunit;

namespace Zenvatix.Tests
{
    /// <summary>One stand-in device, commissioned once, that every module test runs against.</summary>
    public sealed class ModuleDevice : IDisposable
    {
        public const string LicenceUrl = "http://127.0.0.1:5682/";

        public ModuleDevice()
        {
            (Device, DataHome) = Programs.CommissionedDevice("127.0.0.31");
            Licence = Programs.Start("LicenceServer", "--port 5682");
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
        private void Run(string placement, string[] lines, string[] deviceChanges, string[] results)
        {
            string name = placement.Split('=')[0];
            int[] seen = deviceChanges.Select(change => _fixture.Device.CountOf(change)).ToArray();
            using var run = Programs.Start("Example", "run " + placement, dataHome: _fixture.DataHome, licenceUrl: ModuleDevice.LicenceUrl);
            run.WaitFor("Subscribed to Stand-in Device");
            foreach (string line in lines)
                run.Type($"{name} {line}");
            for (int i = 0; i < deviceChanges.Length; i++)
                _fixture.Device.WaitFor(deviceChanges[i], seen[i] + 1);
            foreach (string result in results)
                run.WaitFor($"{name} COMMANDRESULT_FB$ = {result} - Success");
            run.WaitFor("Licence has expired - cannot update data");
        }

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
            new[] { "MOVEMODE# 1", "AMOUNT# 65535", "SETPOINTRAISELOWER" },
            new[] { "Thermostat 0x0011 =" },
            new[] { "Setpoint Raise Lower" });

        [Fact]
        public void WindowCovering() => Run("blind=020:1:1",
            new[] { "TILTPERCENTAGE# 2500", "GOTOTILTPERCENTAGE", "UPOROPEN" },
            new[] { "WindowCovering 0x000F = 2500", "WindowCovering 0x0009 = 25", "WindowCovering 0x000E = 0" },
            new[] { "GoToTiltPercentage", "UpOrOpen" });
    }
}
