// Stand-in Matter device: endpoint 1, the clusters the SIMPL+ modules use. Each command changes the
// attributes as the cluster would; the data model prints and reports every change.
using System;
using System.Collections.Generic;
using System.Linq;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using static MatterDevice.DataModel;

namespace MatterDevice
{
    internal static partial class Endpoint1
    {
        public static void Add(DataModel model)
        {
            var descriptor = model.Add(1, 0x001D, "Descriptor",
                (0x00, Array(null, Struct(U(0x0100, 0), U(3, 1)))), (0x03, Array(null)));

            ClusterState onOff = AddOnOff(model);
            AddLevelControl(model, onOff);
            AddColourControl(model);
            AddDoorLock(model);
            AddFanControl(model);
            AddIdentify(model);
            AddThermostat(model);
            AddWindowCovering(model);
            AddBooleanStateConfiguration(model);
            AddModes(model, 0x0054, "RvcRunMode", "Idle", "Cleaning", "Mapping");
            AddModes(model, 0x0055, "RvcCleanMode", "Vacuum", "Mop", "Deep Clean");
            AddRvcOperationalState(model);
            AddServiceArea(model);
            AddGroupsAndScenes(model);
            AddSensors(model);

            descriptor.Attributes[0x01] = Array(null, model.Clusters.Where(c => c.Endpoint == 1).Select(c => (ATlvElement)U(c.Id)).ToArray());
        }

        /// <summary>An integer or bool value as a number; a missing value reads as 0.</summary>
        private static long Value(ATlvElement value) => value switch
        {
            TlvUnsignedInteger u => (long)u.Value,
            TlvSignedInteger i => i.Value,
            TlvBoolean b => b.Value ? 1 : 0,
            _ => 0,
        };

        private static long Number(ATlvContainer fields, ulong tag) => Value(Field(fields, tag));

        private static long Get(ClusterState cluster, uint attribute) => Value(cluster.Attributes[attribute]);

        private static long Clamp(long value, long min, long max) => Math.Max(min, Math.Min(max, value));

        private static ClusterState AddOnOff(DataModel model)
        {
            var onOff = model.Add(1, 0x0006, "OnOff",
                (0x0000, B(false)), (0x4000, B(false)), (0x4001, U(0)), (0x4002, U(0)), (0x4003, U(0)));
            onOff.Invoke = (command, fields, request) =>
            {
                bool on = ((TlvBoolean)onOff.Attributes[0]).Value;
                switch (command)
                {
                    case 0x00: case 0x40: model.Set(onOff, 0, B(false)); break;
                    case 0x01: model.Set(onOff, 0, B(true)); break;
                    case 0x02: model.Set(onOff, 0, B(!on)); break;
                    case 0x41:
                        model.Set(onOff, 0, B(true));
                        model.Set(onOff, 0x4000, B(true));
                        break;
                    // The stub stores OnTime and OffWaitTime, but nothing ever counts them down,
                    // so the light stays on. The OnOff cluster lowers OnTime every tenth of a
                    // second and turns off when it reaches zero.
                    case 0x42:
                        model.Set(onOff, 0, B(true));
                        model.Set(onOff, 0x4001, U(Field(fields, 1).ConvertToUlong()));
                        model.Set(onOff, 0x4002, U(Field(fields, 2).ConvertToUlong()));
                        break;
                    default: return CommandResult.Failure(0x81);
                }
                return CommandResult.Success;
            };
            return onOff;
        }

        private static void AddLevelControl(DataModel model, ClusterState onOff)
        {
            var level = model.Add(1, 0x0008, "LevelControl",
                (0, U(0)), (1, U(0)), (2, U(1)), (3, U(254)));
            level.Invoke = (command, fields, request) =>
            {
                // Only MoveToLevel and its WithOnOff form are handled. The level jumps at once and
                // the transition time is ignored, whereas the real cluster moves through the
                // levels over that time. Move, Step and Stop fail here.
                if (command != 0x00 && command != 0x04)
                    return CommandResult.Failure(0x81);
                long value = Clamp(Number(fields, 0), Get(level, 2), Get(level, 3));
                model.Set(level, 0, U((ulong)value));
                if (command == 0x04)
                    model.Set(onOff, 0, B(value > Get(level, 2)));
                return CommandResult.Success;
            };
        }

        private static void AddColourControl(DataModel model)
        {
            var colour = model.Add(1, 0x0300, "ColorControl",
                (0x00, U(0)), (0x01, U(0)), (0x02, U(0)), (0x07, U(250)), (0x08, U(0)), (0x400A, U(0x17)),
                (0x400B, U(153)), (0x400C, U(500)));
            // Move jumps to the bound in its direction; Step adds or takes the size within the bounds.
            void Move(uint attribute, long mode, long min, long max)
            {
                if (mode == 1 || mode == 3)
                    model.Set(colour, attribute, U((ulong)(mode == 1 ? max : min)));
            }
            void Step(uint attribute, long mode, long size, long min, long max) =>
                model.Set(colour, attribute, U((ulong)Clamp(Get(colour, attribute) + (mode == 1 ? size : -size), min, max)));
            colour.Invoke = (command, fields, request) =>
            {
                long minMireds = Number(fields, command == 0x4B ? 2ul : 3ul) is long min && min != 0 ? min : Get(colour, 0x400B);
                long maxMireds = Number(fields, command == 0x4B ? 3ul : 4ul) is long max && max != 0 ? max : Get(colour, 0x400C);
                switch (command)
                {
                    case 0x00: model.Set(colour, 0, U((ulong)Number(fields, 0))); break;
                    case 0x01: Move(0, Number(fields, 0), 0, 254); break;
                    case 0x02: Step(0, Number(fields, 0), Number(fields, 1), 0, 254); break;
                    case 0x03: model.Set(colour, 1, U((ulong)Number(fields, 0))); break;
                    case 0x04: Move(1, Number(fields, 0), 0, 254); break;
                    case 0x05: Step(1, Number(fields, 0), Number(fields, 1), 0, 254); break;
                    case 0x06:
                        model.Set(colour, 0, U((ulong)Number(fields, 0)));
                        model.Set(colour, 1, U((ulong)Number(fields, 1)));
                        break;
                    case 0x0A: model.Set(colour, 7, U((ulong)Number(fields, 0))); break;
                    case 0x4B: Move(7, Number(fields, 0), minMireds, maxMireds); break;
                    case 0x4C: Step(7, Number(fields, 0), Number(fields, 1), minMireds, maxMireds); break;
                    default: return CommandResult.Failure(0x81);
                }
                model.Set(colour, 8, U(command >= 0x0A ? 2ul : 0ul));
                return CommandResult.Success;
            };
        }

        private static void AddDoorLock(DataModel model)
        {
            var doorLock = model.Add(1, 0x0101, "DoorLock",
                (0x00, U(1)), (0x01, U(0)), (0x02, B(true)), (0x03, U(1)), (0x06, U(0)), (0x23, U(0)),
                (0x25, U(0)), (0x26, U(0xFFF6)));
            var pins = new Dictionary<long, string>();
            doorLock.Invoke = (command, fields, request) =>
            {
                switch (command)
                {
                    case 0x00: model.Set(doorLock, 0, U(1)); break;
                    // UnlockWithTimeout unlocks just as Unlock does, and the lock never relocks by
                    // itself. Lock and unlock also never check the PINs stored below, unlike a
                    // Door Lock that requires a PIN for remote operation.
                    case 0x01: case 0x03: model.Set(doorLock, 0, U(2)); break;
                    case 0x02: model.Set(doorLock, 0, U(Get(doorLock, 0) == 2 ? 1ul : 2ul)); break;
                    case 0x05:
                        pins[Number(fields, 0)] = Field(fields, 3).ConvertToString();
                        Console.WriteLine($"device: DoorLock PIN set for user {Number(fields, 0)}");
                        break;
                    case 0x07:
                        pins.Remove(Number(fields, 0));
                        Console.WriteLine($"device: DoorLock PIN cleared for user {Number(fields, 0)}");
                        break;
                    case 0x08:
                        pins.Clear();
                        Console.WriteLine("device: DoorLock all PINs cleared");
                        break;
                    default: return CommandResult.Failure(0x81);
                }
                return CommandResult.Success;
            };
        }

        private static void AddFanControl(DataModel model)
        {
            var fan = model.Add(1, 0x0202, "FanControl",
                (0x00, U(0)), (0x01, U(2)), (0x02, U(0)), (0x03, U(0)), (0x04, U(10)), (0x05, U(0)), (0x06, U(0)),
                (0x0B, U(0)));
            fan.Invoke = (command, fields, request) =>
            {
                if (command != 0x00)
                    return CommandResult.Failure(0x81);
                long max = Get(fan, 4), lowest = (Field(fields, 2) as TlvBoolean)?.Value == true ? 0 : 1;
                long speed = Get(fan, 5) + (Number(fields, 0) == 0 ? 1 : -1);
                bool wrap = (Field(fields, 1) as TlvBoolean)?.Value == true;
                speed = speed > max ? (wrap ? lowest : max) : speed < lowest ? (wrap ? max : lowest) : speed;
                model.Set(fan, 5, U((ulong)speed));
                model.Set(fan, 6, U((ulong)speed));
                model.Set(fan, 2, U((ulong)(speed * 100 / max)));
                model.Set(fan, 3, U((ulong)(speed * 100 / max)));
                return CommandResult.Success;
            };
        }

        private static void AddIdentify(DataModel model)
        {
            var identify = model.Add(1, 0x0003, "Identify",
                (0, U(0)), (1, U(2)));
            // IdentifyTime counts down by one each second while it is above zero.
            var countdown = new System.Threading.Timer(_ =>
            {
                lock (model.Lock)
                    if (Get(identify, 0) > 0)
                        model.Set(identify, 0, U((ulong)(Get(identify, 0) - 1)));
            }, null, 1000, 1000);
            identify.Invoke = (command, fields, request) =>
            {
                GC.KeepAlive(countdown);
                switch (command)
                {
                    case 0x00: model.Set(identify, 0, U((ulong)Number(fields, 0))); break;
                    case 0x40: Console.WriteLine($"device: Identify effect {Number(fields, 0)} variant {Number(fields, 1)}"); break;
                    default: return CommandResult.Failure(0x81);
                }
                return CommandResult.Success;
            };
        }

        private static void AddThermostat(DataModel model)
        {
            var thermostat = model.Add(1, 0x0201, "Thermostat",
                (0x00, I(2100)), (0x01, I(1500)), (0x03, I(700)), (0x04, I(3000)), (0x05, I(1600)),
                (0x06, I(3200)), (0x11, I(2600)), (0x12, I(2000)), (0x1B, U(4)), (0x1C, U(1)));
            thermostat.Invoke = (command, fields, request) =>
            {
                if (command != 0x00)
                    return CommandResult.Failure(0x81);
                long mode = Number(fields, 0), amount = Number(fields, 1);
                // Amount is an int8: a value outside it is a constraint error.
                if (amount < sbyte.MinValue || amount > sbyte.MaxValue)
                    return CommandResult.Failure(0x87);
                // Setpoints move in steps of 0.1 degrees: an amount of 5 adds 50 in the
                // attribute's hundredths. Only the min/max limits apply here, so heating and
                // cooling setpoints can meet or cross, whereas the real Thermostat keeps them at
                // least the minimum deadband apart.
                if (mode == 0 || mode == 2)
                    model.Set(thermostat, 0x12, I(Clamp(Get(thermostat, 0x12) + amount * 10, Get(thermostat, 3), Get(thermostat, 4))));
                if (mode == 1 || mode == 2)
                    model.Set(thermostat, 0x11, I(Clamp(Get(thermostat, 0x11) + amount * 10, Get(thermostat, 5), Get(thermostat, 6))));
                return CommandResult.Success;
            };
        }

        private static void AddWindowCovering(DataModel model)
        {
            var covering = model.Add(1, 0x0102, "WindowCovering");
            foreach (uint attribute in new uint[] { 0x00, 0x03, 0x04, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x17, 0x1A })
                covering.Attributes[attribute] = U(0);
            // Lift (tilt) percent100ths: target 0x0B (0x0C), current 0x0E (0x0F), percentage 8 (9).
            void GoTo(bool lift, long percent100ths)
            {
                // Current position is set equal to target at once, so the covering never shows a
                // moment of being in motion, unlike a real window covering.
                model.Set(covering, lift ? 0x0Bu : 0x0Cu, U((ulong)percent100ths));
                model.Set(covering, lift ? 0x0Eu : 0x0Fu, U((ulong)percent100ths));
                model.Set(covering, lift ? 0x08u : 0x09u, U((ulong)(percent100ths / 100)));
            }
            covering.Invoke = (command, fields, request) =>
            {
                switch (command)
                {
                    case 0x00: GoTo(true, 0); break;
                    case 0x01: GoTo(true, 10000); break;
                    case 0x02:
                        model.Set(covering, 0x0B, U((ulong)Get(covering, 0x0E)));
                        model.Set(covering, 0x0C, U((ulong)Get(covering, 0x0F)));
                        break;
                    case 0x04: model.Set(covering, 0x03, U((ulong)Number(fields, 0))); break;
                    case 0x05: GoTo(true, Number(fields, 0)); break;
                    case 0x07: model.Set(covering, 0x04, U((ulong)Number(fields, 0))); break;
                    case 0x08: GoTo(false, Number(fields, 0)); break;
                    default: return CommandResult.Failure(0x81);
                }
                return CommandResult.Success;
            };
        }
    }
}
