/*
 * Immutable record of one event: its path, event number, priority and TLV payload, with ToString
 * producing a multi-line text dump.
 */
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames.InformationBlocks
{
    public class EventDataIb
    {
        public EventPathIB Path { get; private set; }

        public ulong EventNumber { get; private set; }

        public EventPriority Priority { get; private set; }

        public ATlvContainer Data { get; private set; }

        public EventDataIb(EventPathIB path, ulong eventNumber, EventPriority priority, ATlvContainer data)
        {
            Path = path;
            EventNumber = eventNumber;
            Priority = priority;
            Data = data;
        }

        /// <summary>
        /// Path must be non-null here, because Path.ToString() is called on it directly. The data
        /// is rendered through TlvPrinter.
        /// </summary>
        public override string ToString()
        {
            return $"Path - {Path.ToString()}\n EventNumber {EventNumber}\n Priority {Priority}\n Data {TlvPrinter.PrettyPrint(Data, 0)}\n";
        }
    }
}
