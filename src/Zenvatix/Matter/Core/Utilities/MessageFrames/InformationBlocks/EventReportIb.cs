/*
 * Pairs a status with event data for one event report. ToString nests both texts, and a null
 * member prints as empty text rather than throwing.
 */
namespace Zenvatix.Matter.Core.Utilities.MessageFrames.InformationBlocks
{
    public class EventReportIb
    {
        public StatusIb EventStatus { get; private set; }
        public EventDataIb EventData { get; private set; }

        public EventReportIb(StatusIb eventStatus, EventDataIb eventData)
        {
            EventStatus = eventStatus;
            EventData = eventData;
        }

        public override string ToString()
        {
            return $"EventStatus\n {EventStatus}\n EventData\n {EventData}";
        }
    }
}
