// Stand-in Matter device: its data model. Endpoints hold clusters, clusters hold live attribute
// values and a command handler; every change is printed and handed on to the subscription.
using System;
using System.Collections.Generic;
using System.Linq;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace MatterDevice
{
    /// <summary>A command's outcome: a status, or a response command with its fields.</summary>
    internal sealed class CommandResult
    {
        public ushort Status;
        public uint? ResponseCommand;
        public ATlvElement[] Fields = Array.Empty<ATlvElement>();

        public static readonly CommandResult Success = new CommandResult();
        public static CommandResult Failure(ushort status) => new CommandResult { Status = status };
        public static CommandResult Response(uint command, params ATlvElement[] fields) =>
            new CommandResult { ResponseCommand = command, Fields = fields };
    }

    internal sealed class ClusterState
    {
        public ushort Endpoint;
        public uint Id;
        public string Name;
        public readonly SortedDictionary<uint, ATlvElement> Attributes = new SortedDictionary<uint, ATlvElement>();
        public Func<uint, ATlvContainer, Incoming, CommandResult> Invoke = (command, fields, request) => CommandResult.Failure(0x81);
    }

    internal sealed class DataModel
    {
        public const ushort UnsupportedCluster = 0xC3;
        public const ushort UnsupportedAttribute = 0x86;

        public readonly object Lock = new object();
        public readonly List<ClusterState> Clusters = new List<ClusterState>();
        /// <summary>
        /// This stub keeps one counter shared by every cluster, and each Set raises it, whereas
        /// Matter keeps a separate data version for each cluster instance.
        /// </summary>
        public uint DataVersion = 1;

        /// <summary>Raised, under Lock, after an attribute changed.</summary>
        public event Action<ClusterState, uint> Changed;

        /// <summary>Every event so far, numbered from 1.</summary>
        public readonly List<(ClusterState Cluster, uint EventId, ulong Number, TlvStructure Data)> Events =
            new List<(ClusterState, uint, ulong, TlvStructure)>();

        /// <summary>Raised, under Lock, after an event was added.</summary>
        public event Action<int> EventAdded;

        public ClusterState Add(ushort endpoint, uint id, string name, params (uint Id, ATlvElement Value)[] attributes)
        {
            var cluster = new ClusterState { Endpoint = endpoint, Id = id, Name = name };
            foreach (var attribute in attributes)
                cluster.Attributes[attribute.Id] = attribute.Value;
            Clusters.Add(cluster);
            return cluster;
        }

        public ClusterState Find(ushort endpoint, uint id) => Clusters.FirstOrDefault(c => c.Endpoint == endpoint && c.Id == id);

        public void Set(ClusterState cluster, uint attribute, ATlvElement value)
        {
            lock (Lock)
            {
                cluster.Attributes[attribute] = value;
                DataVersion++;
                Console.WriteLine($"device: {cluster.Name} 0x{attribute:X4} = {Format(value)}");
                Changed?.Invoke(cluster, attribute);
            }
        }

        public void AddEvent(ClusterState cluster, uint eventId, params ATlvElement[] fields)
        {
            lock (Lock)
            {
                // Events are stored here with no priority and no timestamp, though every Matter
                // event carries both.
                Events.Add((cluster, eventId, (ulong)Events.Count + 1, Struct(fields)));
                Console.WriteLine($"device: {cluster.Name} event {eventId} number {Events.Count}");
                EventAdded?.Invoke(Events.Count - 1);
            }
        }

        public static string Format(ATlvElement value) => value switch
        {
            TlvUnsignedInteger u => u.Value.ToString(),
            TlvSignedInteger i => i.Value.ToString(),
            TlvBoolean b => b.Value ? "true" : "false",
            TlvUtf8String s => $"\"{s.Value}\"",
            TlvOctetString o => Convert.ToHexString(o.Value),
            ATlvContainer c => "[" + string.Join(", ", c.Children.Select(Format)) + "]",
            _ => "null",
        };

        // Short forms for building values
        public static TlvTag Tag(ulong id) => new TlvTag(TagControl.ContextSpecific, id);
        public static TlvUnsignedInteger U(ulong value, ulong? tag = null) => new TlvUnsignedInteger(value, tag.HasValue ? Tag(tag.Value) : null);
        public static TlvSignedInteger I(long value, ulong? tag = null) => new TlvSignedInteger(value, tag.HasValue ? Tag(tag.Value) : null);
        public static TlvBoolean B(bool value, ulong? tag = null) => new TlvBoolean(value, tag.HasValue ? Tag(tag.Value) : null);
        public static TlvUtf8String S(string value, ulong? tag = null) => new TlvUtf8String(value, tag.HasValue ? Tag(tag.Value) : null);
        public static TlvOctetString O(byte[] value, ulong? tag = null) => new TlvOctetString(value, tag.HasValue ? Tag(tag.Value) : null);

        public static TlvStructure Struct(params ATlvElement[] children) => Struct((ulong?)null, children);
        public static TlvStructure Struct(ulong? tag, params ATlvElement[] children)
        {
            var structure = new TlvStructure(tag.HasValue ? Tag(tag.Value) : null);
            structure.Children.AddRange(children);
            return structure;
        }

        public static TlvArray Array(ulong? tag, params ATlvElement[] children)
        {
            var array = new TlvArray(tag.HasValue ? Tag(tag.Value) : null);
            array.Children.AddRange(children);
            return array;
        }

        public static TlvList Path(ulong tag, params (ulong Tag, ulong Value)[] parts)
        {
            var list = new TlvList(Tag(tag));
            foreach (var part in parts)
                list.Children.Add(U(part.Value, part.Tag));
            return list;
        }

        /// <summary>The field under tag, or null; with repeated tags the first one counts.</summary>
        public static ATlvElement Field(ATlvContainer fields, ulong tag) => fields?.GetTlvElement(tag);
    }
}
