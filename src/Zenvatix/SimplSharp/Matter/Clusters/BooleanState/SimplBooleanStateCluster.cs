using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.BooleanState
{
    /// <summary>
    /// Maps the device's boolean state attribute and state-change event onto one SIMPL integer
    /// output plus a pulse event.
    /// </summary>
    public class SimplBooleanStateCluster : ASimplCluster, IDataProcessor, IEventProcessor
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        public SimplBooleanStateCluster()
        {
            Cluster = Cluster.BooleanState;
        }

        #region Private Fields

        /// <summary>
        /// Holds the state of the sensor.
        /// When a sensor goes to active, it will have a value of true.
        /// </summary>
        private bool inStateValue = false;

        #endregion

        #region Simpl Delegates/Properties
        private IntDisplayDelegate intBoolDisplay;
        public IntDisplayDelegate BoolDisplay
        {
            get { return intBoolDisplay; }
            set { intBoolDisplay = value; }
        }
        private EventDisplayDelegate eventStateChanged;
        public EventDisplayDelegate StateChangedEvent
        {
            get { return eventStateChanged; }
            set { eventStateChanged = value; }
        }
        #endregion

        /// <summary>
        /// Processes attributes returned by the device.
        /// </summary>
        /// <param name="attribute">Attribute ID.</param>
        /// <param name="data">Returned data.</param>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
            // A null payload is ignored, so the last known state stays on the display.
            if (data == null) { return; }

            switch (attribute)
            {
                // Attribute 0x00 is the only one handled; any other attribute ID is silently
                // dropped.
                case 0x00: //bool Sensor Active
                    inStateValue = TlvConverter.ConvertToBool(data);
                    UpdateBoolDisplay(BoolDisplay, inStateValue);
                    break;
            }
        }

        /// <summary>
        /// Processes events returned by the sensor.
        /// </summary>
        /// <param name="eventId">The ID of the event.</param>
        /// <param name="data">The returned data.</param>
        public void ProcessEvent(uint eventId, ATlvContainer data)
        {
            if (data == null) { return; }

            switch (eventId)
            {
                case 0x00:
                    // The pattern check also guards against a container whose runtime type is not
                    // ATlvContainer, although the parameter is already typed that way.
                    if (data is ATlvContainer container)
                    {
                        // The new state is read from the event's field tagged 0; an event without
                        // that field raises nothing and leaves the state unchanged.
                        if (container.TryGetTlvElement(0, out ATlvElement stateChanged))
                        {
                            // The pulse fires before the stored value is updated, so a handler
                            // reading the display at that moment still sees the previous state.
                            StateChangedEvent?.Invoke();
                            inStateValue = TlvConverter.ConvertToBool(stateChanged);
                            UpdateBoolDisplay(BoolDisplay, inStateValue);
                        }
                    }
                    break;
            }
        }
    }
}
