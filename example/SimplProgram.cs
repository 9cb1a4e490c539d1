// The example's SIMPL program: creates each SIMPL+ module as the processor's runtime does, sets its
// DEVICEID and ENDPOINTID parameters, runs FunctionMain, then drives its inputs from typed lines
// and prints every output change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Crestron.Logos.SplusObjects;

internal sealed class SimplProgram
{
    /// <summary>
    /// Maps the module code in a placement to the name inside that module's namespace; for example
    /// 011 gives UserModule_ON_OFF_CLUSTER_V1_01. A code missing from this table makes the lookup
    /// in the constructor throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<string, string> Modules = new Dictionary<string, string>
    {
        ["001"] = "BOOLEAN_STATE_CONFIGURATION", ["002"] = "COLOUR_CONTROL", ["003"] = "DOOR_LOCK",
        ["004"] = "FAN_CONTROL", ["005"] = "RVC_RUN_MODE", ["006"] = "RELATIVE_HUMIDITY_MEASUREMENT",
        ["008"] = "IDENTIFY", ["009"] = "LEVEL_CONTROL", ["010"] = "OCCUPANCY_SENSING", ["011"] = "ON_OFF",
        ["012"] = "POWER_SOURCE", ["013"] = "RVC_CLEAN_MODE", ["014"] = "RVC_OPERATIONAL_STATE",
        ["015"] = "SERVICE_AREA", ["016"] = "THERMOSTAT", ["020"] = "WINDOW_COVERING",
    };

    private readonly Dictionary<string, SplusObject> _modules = new Dictionary<string, SplusObject>();
    /// <summary>
    /// Keyed by the signal object itself, so OutputChanged can turn the signal it receives back
    /// into the name SIMPL shows.
    /// </summary>
    private readonly Dictionary<object, string> _signalNames = new Dictionary<object, string>();

    /// <summary>Each placement is name=module:deviceId:endpoint, e.g. light=011:1:1.</summary>
    public SimplProgram(IEnumerable<string> placements)
    {
        foreach (string placement in placements)
        {
            // Splitting on both = and : gives four parts, e.g. light=011:1:1 becomes light, 011, 1
            // and 1.
            string[] parts = placement.Split('=', ':');
            string ns = $"UserModule_{Modules[parts[1]]}_CLUSTER_V1_01";
            // First throws InvalidOperationException if that namespace holds no SplusObject
            // subclass in the assembly.
            Type type = typeof(SplusObject).Assembly.GetTypes().First(t => t.Namespace == ns && t.IsSubclassOf(typeof(SplusObject)));
            var module = (SplusObject)Activator.CreateInstance(type, parts[0], parts[0], CrestronStringEncoding.eEncodingASCII);
            // The signals exist only after LogosSplusInitialize, so the parameters are set and the
            // signals named after it.
            module.LogosSplusInitialize();
            module.LogosSimplSharpInitialize();
            ((UShortParameter)Field(module, "DEVICEID")).Value = ushort.Parse(parts[2]);
            ((UShortParameter)Field(module, "ENDPOINTID")).Value = ushort.Parse(parts[3]);
            NameSignals(parts[0], module);
            module.OutputChanged += (signal, value) => Console.WriteLine($"{parts[0]} {_signalNames[signal]} = {value}");
            _modules[parts[0]] = module;
            // FunctionMain gets its own background thread because it blocks waiting for
            // initialisation to complete; being a background thread, it does not keep the process
            // alive once Run returns.
            new Thread(() => module.FunctionMain(null)) { IsBackground = true }.Start();
        }
        // Called only after every placement has been created and started, which releases each
        // module's wait in FunctionMain.
        foreach (SplusObject module in _modules.Values)
            module.InitializationComplete();
    }

    private static FieldInfo[] Fields(SplusObject module) =>
        module.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    private static object Field(SplusObject module, string name) =>
        Fields(module).First(field => field.Name == name).GetValue(module);

    /// <summary>
    /// A signal's name as SIMPL shows it: __POUND__ is #, __DOLLAR__ is $, and a field's type
    /// suffix (_AnalogInput, _StringOutput, ...) is not part of it.
    /// </summary>
    private static string SignalName(FieldInfo field) =>
        Regex.Replace(field.Name, "_(Digital|Analog|String)(Input|Output)$", "").Replace("__POUND__", "#").Replace("__DOLLAR__", "$");

    private void NameSignals(string moduleName, SplusObject module)
    {
        foreach (FieldInfo field in Fields(module))
        {
            string name = SignalName(field);
            object value = field.GetValue(module);
            // Plain signals are named directly; an InOutArray field is instead expanded into one
            // name per element.
            if (value is SplusSignal || value is StringOutput)
                _signalNames[value] = name;
            else if (value != null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(InOutArray<>))
            {
                // The indexer is probed from 1 upward until it returns null or throws, naming
                // elements name[1], name[2] and so on.
                PropertyInfo item = value.GetType().GetProperty("Item", new[] { typeof(int) });
                for (int i = 1; TryItem(item, value, i, out object element); i++)
                    _signalNames[element] = $"{name}[{i}]";
            }
        }
    }

    private static bool TryItem(PropertyInfo item, object array, int index, out object element)
    {
        try
        {
            element = item.GetValue(array, new object[] { index });
            return element != null;
        }
        catch (TargetInvocationException)
        {
            element = null;
            return false;
        }
    }

    /// <summary>
    /// A typed line "name INPUT [value]": a digital input is pulsed (or set to the value given),
    /// an analog or string input takes the value; a string input typed with none is set empty.
    /// </summary>
    public void Input(string line)
    {
        // At most three words, so a string value may contain spaces: light TEXT$ hello world gives
        // hello world as words[2].
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2 || !_modules.TryGetValue(words[0], out SplusObject module))
        {
            Console.WriteLine($"unknown module in: {line}");
            return;
        }
        // Matched by SIMPL name, so typing HUE# finds the field HUE__POUND__; no match leaves
        // input null and reaches the default case.
        object input = Fields(module).FirstOrDefault(f => SignalName(f) == words[1])?.GetValue(module);
        string value = words.Length > 2 ? words[2] : null;
        switch (input)
        {
            // A bare name pulses the input, high then low, which fires its push handler and then
            // its release handler.
            case DigitalInput digital when value == null:
                digital.SetValue(true);
                digital.SetValue(false);
                break;
            case DigitalInput digital:
                // Any value other than 0 sets the input high, e.g. 1 or on.
                digital.SetValue(value != "0");
                break;
            // An analog input typed without a value falls to the default case; the value must
            // parse as a ushort.
            case AnalogInput analog when value != null:
                analog.SetValue(ushort.Parse(value));
                break;
            case StringInput text:
                text.SetValue(value ?? "");
                break;
            default:
                Console.WriteLine($"unknown input in: {line}");
                break;
        }
    }
}
