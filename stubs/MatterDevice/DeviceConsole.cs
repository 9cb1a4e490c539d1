// Stand-in Matter device: its console, which changes the device as the world around a real one
// would: "set <cluster> <attribute> <value>" and "event <cluster> <event> [<value>]" (cluster by
// name or id, numbers in decimal or 0x hex), and "checkin <key as 32 hex digits>" (an ICD check-in).
using System;
using System.Globalization;
using System.Linq;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using static MatterDevice.DataModel;

namespace MatterDevice
{
    internal static class DeviceConsole
    {
        private static ulong ParseNumber(string text) =>
            text.StartsWith("0x") ? ulong.Parse(text[2..], NumberStyles.HexNumber) : ulong.Parse(text);

        private static ClusterState Find(DataModel model, string cluster) =>
            model.Clusters.FirstOrDefault(c => c.Endpoint == 1 &&
                (string.Equals(c.Name, cluster, StringComparison.OrdinalIgnoreCase) || (char.IsDigit(cluster[0]) && c.Id == ParseNumber(cluster))))
            ?? throw new ArgumentException("no cluster " + cluster);

        public static void Run(DataModel model, Node node, string line)
        {
            string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length == 4 && words[0] == "set")
                {
                    ClusterState cluster = Find(model, words[1]);
                    uint attribute = (uint)ParseNumber(words[2]);
                    lock (model.Lock)
                    {
                        ATlvElement value = cluster.Attributes[attribute] switch
                        {
                            TlvBoolean => B(bool.Parse(words[3])),
                            TlvSignedInteger => I(long.Parse(words[3])),
                            TlvUtf8String => S(words[3]),
                            _ => U(ParseNumber(words[3])),
                        };
                        model.Set(cluster, attribute, value);
                        // Boolean State reports each change of its state as a StateChange event too.
                        if (cluster.Id == 0x0045 && attribute == 0)
                            model.AddEvent(cluster, 0, B(((TlvBoolean)value).Value, 0));
                    }
                }
                else if (words.Length >= 3 && words[0] == "event")
                {
                    ATlvElement[] fields = words.Length > 3 ? new ATlvElement[] { U(ParseNumber(words[3]), 0) } : System.Array.Empty<ATlvElement>();
                    model.AddEvent(Find(model, words[1]), (uint)ParseNumber(words[2]), fields);
                }
                else if (words.Length == 2 && words[0] == "checkin")
                    _ = node.CheckIn(Convert.FromHexString(words[1]));
                else
                    Console.WriteLine("commands: set <cluster> <attribute> <value> | event <cluster> <event> [<value>] | checkin <key>");
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is System.Collections.Generic.KeyNotFoundException)
            {
                Console.WriteLine("device: " + e.Message);
            }
        }
    }
}
