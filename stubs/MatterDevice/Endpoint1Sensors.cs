// Stand-in Matter device: endpoint 1, the sensor, power, robot-vacuum and library clusters.
using System;
using System.Collections.Generic;
using System.Linq;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using static MatterDevice.DataModel;

namespace MatterDevice
{
    internal static partial class Endpoint1
    {
        private static void AddBooleanStateConfiguration(DataModel model)
        {
            var alarms = model.Add(1, 0x0080, "BooleanStateConfiguration",
                (0, U(1)), (1, U(3)), (2, U(1)), (3, U(0)), (4, U(0)), (5, U(3)), (6, U(3)));
            alarms.Invoke = (command, fields, request) =>
            {
                long value = Number(fields, 0);
                switch (command)
                {
                    case 0x00: model.Set(alarms, 4, U((ulong)(Get(alarms, 4) | value))); break;
                    case 0x01:
                        model.Set(alarms, 5, U((ulong)value));
                        model.Set(alarms, 3, U((ulong)(Get(alarms, 3) & value)));
                        model.AddEvent(alarms, 0, U((ulong)Get(alarms, 3), 0));
                        break;
                    default: return CommandResult.Failure(0x81);
                }
                return CommandResult.Success;
            };
        }

        /// <summary>An RVC mode cluster: the modes in SupportedModes, ChangeToMode sets CurrentMode.</summary>
        private static void AddModes(DataModel model, uint id, string name, params string[] labels)
        {
            var modes = model.Add(1, id, name);
            modes.Attributes[0] = Array(null, labels.Select((label, mode) =>
                (ATlvElement)Struct(S(label, 0), U((ulong)mode, 1), Array(2, Struct(U(0x4000 + (ulong)mode, 1))))).ToArray());
            modes.Attributes[1] = U(0);
            modes.Invoke = (command, fields, request) =>
            {
                if (command != 0x00)
                    return CommandResult.Failure(0x81);
                long mode = Number(fields, 0);
                if (mode >= labels.Length)
                    return CommandResult.Response(0x01, U(1, 0), S("Unsupported mode", 1));
                model.Set(modes, 1, U((ulong)mode));
                return CommandResult.Response(0x01, U(0, 0), S("", 1));
            };
        }

        private static void AddRvcOperationalState(DataModel model)
        {
            var state = model.Add(1, 0x0061, "RvcOperationalState",
                (0, Array(null, S("Cleaning"), S("Returning"))), (1, U(0)), (2, U(0)), (4, U(0)),
                (5, Struct(U(0, 0))));
            var results = new Dictionary<uint, ulong> { [0x00] = 0x02, [0x01] = 0x00, [0x02] = 0x01, [0x03] = 0x01, [0x80] = 0x40 };
            state.Invoke = (command, fields, request) =>
            {
                if (!results.TryGetValue(command, out ulong operationalState))
                    return CommandResult.Failure(0x81);
                // Every mapped command succeeds and sets OperationalState whatever the current
                // state is, while a real RVC Operational State server answers a command that is
                // not valid in the current state with an error.
                model.Set(state, 4, U(operationalState));
                return CommandResult.Response(0x04, Struct(0, U(0, 0)));
            };
        }

        private static void AddServiceArea(DataModel model)
        {
            var area = model.Add(1, 0x0150, "ServiceArea");
            string[] names = { "Kitchen", "Living Room", "Hall" };
            area.Attributes[0] = Array(null, names.Select((location, i) => (ATlvElement)Struct(U(1 + (ulong)i, 0), U(1, 1),
                Struct(2, Struct(0, S(location, 0), new TlvNull(Tag(1)), new TlvNull(Tag(2))), new TlvNull(Tag(1))))).ToArray());
            area.Attributes[2] = Array(null);
            area.Attributes[3] = U(1);
            area.Attributes[4] = U(0);
            area.Invoke = (command, fields, request) =>
            {
                switch (command)
                {
                    case 0x00:
                        var selected = ((ATlvContainer)Field(fields, 0)).Children.Select(a => a.ConvertToUlong()).ToArray();
                        if (selected.Any(a => a < 1 || a > (ulong)names.Length))
                            return CommandResult.Response(0x01, U(1, 0), S("Unsupported area", 1));
                        model.Set(area, 2, Array(null, selected.Select(a => (ATlvElement)U(a)).ToArray()));
                        return CommandResult.Response(0x01, U(0, 0), S("", 1));
                    case 0x02:
                        Console.WriteLine($"device: ServiceArea skipped area {Number(fields, 0)}");
                        return CommandResult.Response(0x03, U(0, 0), S("", 1));
                    default:
                        return CommandResult.Failure(0x81);
                }
            };
        }

        private static void AddGroupsAndScenes(DataModel model)
        {
            var groups = model.Add(1, 0x0004, "Groups");
            groups.Attributes[0] = U(0x80);
            var groupNames = new SortedDictionary<long, string>();
            groups.Invoke = (command, fields, request) =>
            {
                long id = Number(fields, 0);
                switch (command)
                {
                    // AddGroupIfIdentifying (0x05) adds the group here whether or not the endpoint
                    // is identifying, while the Groups cluster adds it only while identifying.
                    case 0x00: case 0x05:
                        groupNames[id] = Field(fields, 1).ConvertToString();
                        Console.WriteLine($"device: Groups added {id} \"{groupNames[id]}\"");
                        return command == 0x00 ? CommandResult.Response(0x00, U(0, 0), U((ulong)id, 1)) : CommandResult.Success;
                    case 0x01:
                        return groupNames.TryGetValue(id, out string name)
                            ? CommandResult.Response(0x01, U(0, 0), U((ulong)id, 1), S(name, 2))
                            : CommandResult.Response(0x01, U(0x8B, 0), U((ulong)id, 1), S("", 2));
                    case 0x02:
                        return CommandResult.Response(0x02, U((ulong)(16 - groupNames.Count), 0),
                            Array(1, groupNames.Keys.Select(g => (ATlvElement)U((ulong)g)).ToArray()));
                    case 0x03:
                        bool removed = groupNames.Remove(id);
                        Console.WriteLine($"device: Groups removed {id}");
                        return CommandResult.Response(0x03, U(removed ? 0ul : 0x8B, 0), U((ulong)id, 1));
                    case 0x04:
                        groupNames.Clear();
                        Console.WriteLine("device: Groups removed all");
                        return CommandResult.Success;
                    default:
                        return CommandResult.Failure(0x81);
                }
            };

            var scenes = model.Add(1, 0x0062, "ScenesManagement");
            scenes.Attributes[1] = U(16);
            var sceneNames = new SortedDictionary<(long Group, long Scene), string>();
            scenes.Invoke = (command, fields, request) =>
            {
                long group = Number(fields, 0), scene = Number(fields, 1);
                ATlvElement[] Status(bool ok) => new ATlvElement[] { U(ok ? 0ul : 0x8B, 0), U((ulong)group, 1), U((ulong)scene, 2) };
                switch (command)
                {
                    case 0x00:
                        sceneNames[(group, scene)] = Field(fields, 3).ConvertToString();
                        Console.WriteLine($"device: ScenesManagement added scene {scene} of group {group}");
                        return CommandResult.Response(0x00, Status(true));
                    case 0x01: return CommandResult.Response(0x01, Status(sceneNames.ContainsKey((group, scene))));
                    case 0x02:
                        Console.WriteLine($"device: ScenesManagement removed scene {scene} of group {group}");
                        return CommandResult.Response(0x02, Status(sceneNames.Remove((group, scene))));
                    case 0x03:
                        foreach (var key in sceneNames.Keys.Where(k => k.Group == group).ToList())
                            sceneNames.Remove(key);
                        return CommandResult.Response(0x03, U(0, 0), U((ulong)group, 1));
                    // StoreScene keeps only a name, and RecallScene changes no attribute, while a
                    // real Scenes Management server captures attribute values on store and applies
                    // them on recall.
                    case 0x04:
                        sceneNames[(group, scene)] = sceneNames.GetValueOrDefault((group, scene), "");
                        Console.WriteLine($"device: ScenesManagement stored scene {scene} of group {group}");
                        return CommandResult.Response(0x04, Status(true));
                    case 0x05:
                        Console.WriteLine($"device: ScenesManagement recalled scene {scene} of group {group}");
                        return sceneNames.ContainsKey((group, scene)) ? CommandResult.Success : CommandResult.Failure(0x8B);
                    case 0x06:
                        return CommandResult.Response(0x06, U(0, 0), U((ulong)(16 - sceneNames.Count), 1), U((ulong)group, 2),
                            Array(3, sceneNames.Keys.Where(k => k.Group == group).Select(k => (ATlvElement)U((ulong)k.Scene)).ToArray()));
                    case 0x40:
                        long toGroup = Number(fields, 3), toScene = Number(fields, 4);
                        bool found = sceneNames.TryGetValue((group, scene), out string name);
                        if (found)
                            sceneNames[(toGroup, toScene)] = name;
                        return CommandResult.Response(0x40, U(found ? 0ul : 0x8B, 0), U((ulong)group, 1), U((ulong)scene, 2));
                    default:
                        return CommandResult.Failure(0x81);
                }
            };
        }

        /// <summary>Clusters changed only at the device's console (set, event).</summary>
        private static void AddSensors(DataModel model)
        {
            model.Add(1, 0x0405, "RelativeHumidityMeasurement",
                (0, U(4500)), (1, U(0)), (2, U(10000)), (3, U(100)));

            model.Add(1, 0x0406, "OccupancySensing",
                (0, U(0)), (1, U(0)), (3, U(10)));

            model.Add(1, 0x002F, "PowerSource",
                (0x00, U(1)), (0x0C, U(180)), (0x0D, U(3600)), (0x0E, U(0)), (0x11, B(true)), (0x1A, U(3)),
                (0x1B, U(0)), (0x1D, U(0)));

            var sensor = model.Add(1, 0x0045, "BooleanState");
            sensor.Attributes[0] = B(false);

            model.Add(1, 0x003B, "Switch",
                (0, U(2)), (1, U(0)), (2, U(2)));

            model.Add(1, 0x0402, "TemperatureMeasurement",
                (0, I(2150)), (1, I(-1000)), (2, I(5000)), (3, I(50)));

            model.Add(1, 0x0400, "IlluminanceMeasurement",
                (0, U(20000)), (1, U(1)), (2, U(65534)), (3, U(10)), (4, U(0)));
        }
    }
}
