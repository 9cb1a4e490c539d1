/*
 * End-to-end tests that run the example program as a separate process against a commissioned
 * device process, type module commands at its console and wait for text in both programs' output.
 * Each test commissions a device on its own loopback address into a fresh data folder, so tests
 * never share stored devices, and the using declarations kill every process when the test ends.
 * Licence behaviour is checked in two ways: the example is pointed at a local licence endpoint, or
 * is given none. Either way, command results must still arrive while feedback lines never do.
 * Waits count occurrences across the whole output, so repeated messages need explicit counts.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Zenvatix.Tests
{
    public class ProcessorTests
    {
        [Fact]
        public void OnOffModuleCommandsReachTheDeviceAndReportsStopAtTheLicenceGate()
        {
            (Programs device, string dataHome) = Programs.CommissionedDevice("127.0.0.21");
            using var _ = device;
            // The licence server listens on port 5681 to match licenceUrl below; waiting for its
            // banner ensures it is listening before the example starts.
            using var licence = Programs.Start("LicenceServer", "--port 5681");
            licence.WaitFor("refusing every check");
            const string licenceUrl = "http://127.0.0.1:5681/";

            using (var run = Programs.Start("Example", "run light=011:1:1", dataHome: dataHome, licenceUrl: licenceUrl))
            {
                run.WaitFor("Subscribed to Stand-in Device");
                run.Type("light TURNON");
                run.WaitFor("light COMMANDRESULT_FB$ = On - Success");
                device.WaitFor("OnOff 0x0000 = true");
                run.Type("light TOGGLE");
                run.WaitFor("light COMMANDRESULT_FB$ = Toggle - Success");
                device.WaitFor("OnOff 0x0000 = false");
                run.Type("light TURNON");
                // Counts are cumulative over the run's whole output, so the second identical
                // result needs times set to 2.
                run.WaitFor("light COMMANDRESULT_FB$ = On - Success", 2);
                run.Type("light TURNOFF");
                run.WaitFor("light COMMANDRESULT_FB$ = Off - Success");
                device.WaitFor("OnOff 0x0000 = false", 2);

                // These waits come after the commands have succeeded, showing that commands keep
                // working while the licence check is refused.
                licence.WaitFor("licence check refused");
                run.WaitFor("Licence has expired - cannot update data");
                // The whole output is searched, so no ONOFF_FB feedback line may have appeared at
                // any point in the run.
                Assert.DoesNotContain("light ONOFF_FB =", run.Output);
            }

            // A restart resumes with the resumption id stored by the first run.
            using (var again = Programs.Start("Example", "run light=011:1:1", dataHome: dataHome, licenceUrl: licenceUrl))
            {
                again.WaitFor("Subscribed to Stand-in Device");
                again.Type("light TOGGLE");
                again.WaitFor("light COMMANDRESULT_FB$ = Toggle - Success");
                device.WaitFor("OnOff 0x0000 = true", 2);
            }
            // Counted over the device's output from both runs: exactly two resumptions and no
            // fallback.
            Assert.Equal(2, device.CountOf("resumed"));
            Assert.Equal(0, device.CountOf("falling back"));
        }

        [Fact]
        public void WithoutTheLicenceSettingDisplaysStayClosedAndCommandsStillRun()
        {
            (Programs device, string dataHome) = Programs.CommissionedDevice("127.0.0.22");
            using var _ = device;

            using var run = Programs.Start("Example", "run light=011:1:1", dataHome: dataHome);
            run.WaitFor("Subscribed to Stand-in Device");
            run.Type("light TURNON");
            run.WaitFor("light COMMANDRESULT_FB$ = On - Success");
            device.WaitFor("OnOff 0x0000 = true");
            // With no licence URL in the environment the check reports NoContact, yet the command
            // above has already reached the device.
            run.WaitFor("Licence check: NoContact");
            run.WaitFor("Licence has expired - cannot update data");
            Assert.DoesNotContain("light ONOFF_FB =", run.Output);
        }

        [Fact]
        public void ALicenceAnswerThatCannotBeReadWholeCountsAsNoContact()
        {
            (Programs device, string dataHome) = Programs.CommissionedDevice("127.0.0.23");
            using var _ = device;
            using var licence = new HttpListener();
            licence.Prefixes.Add("http://127.0.0.1:5683/");
            licence.Start();
            // Serves exactly one request with a JSON body and closes it; any later request is
            // never answered.
            Task.Run(async () =>
            {
                HttpListenerContext context = await licence.GetContextAsync();
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(
                    "{\"valid\": false, \"code\": \"E_TIMEOUT\", \"status\": \"LicenceInvalid\"}"));
                context.Response.Close();
            });

            using var run = Programs.Start("Example", "run light=011:1:1", dataHome: dataHome, licenceUrl: "http://127.0.0.1:5683/");
            run.WaitFor("Licence check:");
            Assert.Contains("Licence check: NoContact", run.Output);
            run.WaitFor("Subscribed to Stand-in Device");
            // Records how many closed messages exist already, so the wait below needs two new ones
            // after the command.
            int closed = run.CountOf("Licence has expired - cannot update data");
            run.Type("light TURNON");
            run.WaitFor("light COMMANDRESULT_FB$ = On - Success");
            device.WaitFor("OnOff 0x0000 = true");
            run.WaitFor("Licence has expired - cannot update data", closed + 2);
            Assert.DoesNotContain("light ONOFF_FB =", run.Output);
        }

        [Fact]
        public void TwoColourModulesSendingOneCommandTogetherBothReachTheirDevices()
        {
            (Programs first, string dataHome) = Programs.CommissionedDevice("127.0.0.24");
            using var _ = first;
            using var second = Programs.CommissionedDevice("127.0.0.25", dataHome, 2).Device;

            using var run = Programs.Start("Example", "run a=002:1:1 b=002:2:1", dataHome: dataHome);
            run.WaitFor("Subscribed to Stand-in Device", 2);
            // Commands are typed back to back without waiting, so both hue moves are in flight
            // together and each device must still get its own value.
            run.Type("a HUE# 900");
            run.Type("b HUE# 2700");
            run.Type("a MOVETOHUE");
            run.Type("b MOVETOHUE");
            first.WaitFor("ColorControl 0x0000 = 64");
            second.WaitFor("ColorControl 0x0000 = 190");
            run.WaitFor("a COMMANDRESULT_FB$ = Move To Hue - Success");
            run.WaitFor("b COMMANDRESULT_FB$ = Move To Hue - Success");
        }

        [Fact]
        public void AnIcdCheckInWithTheStoredKeyRecoversTheSubscription()
        {
            (Programs device, string dataHome) = Programs.CommissionedDevice("127.0.0.26");
            using var _ = device;
            string devicesFile = Programs.DevicesFile(dataHome);
            // Puts a fixed ICD key in place of the stored null before the example loads the
            // devices file, so check-ins can be verified.
            File.WriteAllText(devicesFile, File.ReadAllText(devicesFile)
                .Replace("\"IcdSymmetricKey\": null", "\"IcdSymmetricKey\": \"AAECAwQFBgcICQoLDA0ODw==\""));

            using var run = Programs.Start("Example", "run light=011:1:1", dataHome: dataHome);
            run.WaitFor("Subscribed to Stand-in Device");
            device.Type("checkin 000102030405060708090A0B0C0D0E0F");
            run.WaitFor("ICD check-in from Stand-in Device (counter 1) - recovering subscription.");
            run.WaitFor("Subscribed to Stand-in Device", 2);
            device.WaitFor(" active", 2);
            // A check-in with a different payload must be reported as unverifiable and ignored.
            device.Type("checkin FF0102030405060708090A0B0C0D0E0F");
            run.WaitFor("Could not verify check-in from Stand-in Device - ignoring.");
        }
    }
}
