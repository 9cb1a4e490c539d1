// Stand-in Matter device: endpoint 1, the clusters the SIMPL+ modules use. Each command changes the
// attributes as the cluster would; the data model prints and reports every change.
using System.Linq;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using static MatterDevice.DataModel;

namespace MatterDevice
{
    internal static class Endpoint1
    {
        public static void Add(DataModel model)
        {
            var descriptor = model.Add(1, 0x001D, "Descriptor");
            descriptor.Attributes[0x00] = Array(null, Struct(U(0x0100, 0), U(3, 1)));
            descriptor.Attributes[0x03] = Array(null);

            AddOnOff(model);

            descriptor.Attributes[0x01] = Array(null, model.Clusters.Where(c => c.Endpoint == 1).Select(c => (ATlvElement)U(c.Id)).ToArray());
        }

        private static void AddOnOff(DataModel model)
        {
            var onOff = model.Add(1, 0x0006, "OnOff");
            onOff.Attributes[0x0000] = B(false);
            onOff.Attributes[0x4000] = B(false);
            onOff.Attributes[0x4001] = U(0);
            onOff.Attributes[0x4002] = U(0);
            onOff.Attributes[0x4003] = U(0);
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
                    case 0x42:
                        model.Set(onOff, 0, B(true));
                        model.Set(onOff, 0x4001, U(Field(fields, 1).ConvertToUlong()));
                        model.Set(onOff, 0x4002, U(Field(fields, 2).ConvertToUlong()));
                        break;
                    default: return CommandResult.Failure(0x81);
                }
                return CommandResult.Success;
            };
        }
    }
}
