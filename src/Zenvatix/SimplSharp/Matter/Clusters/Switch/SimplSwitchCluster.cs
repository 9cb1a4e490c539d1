/*
 * Relays a Matter Switch cluster to SIMPL. ProcessData caches the three reported position
 * attributes and pushes each one to its 16-bit display delegate. ProcessEvent turns each switch
 * event id into a call on the matching parameterless event delegate. Neither path sends anything
 * back to the device.
 */
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.Switch;

public class SimplSwitchCluster : ASimplCluster, IDataProcessor, IEventProcessor
{

    #region Private Fields

    /// <summary>
    /// These fields hold the last reported value of each attribute and are written only in
    /// ProcessData.
    /// </summary>
    private ushort _numberOfPositions;
    private ushort _currentPosition;
    private ushort _multiPressMax;

    #endregion

    #region Constructors
    public SimplSwitchCluster()
    {
        Cluster = Cluster.Switch;
    }

    #endregion

    #region Properties

    public IntDisplayDelegate NumPositionDisplay { get; set; }
    public IntDisplayDelegate CurrentPositionDisplay { get; set; }
    public IntDisplayDelegate MultiPressMaxDisplay { get; set; }

    /// <summary>
    /// The event delegates take no arguments, so the panel learns only that an event happened, not
    /// its payload fields.
    /// </summary>
    public EventDisplayDelegate SwitchLatchedEvent { get; set; }
    public EventDisplayDelegate InitialPressEvent { get; set; }
    public EventDisplayDelegate LongPressEvent { get; set; }
    public EventDisplayDelegate ShortReleaseEvent { get; set; }
    public EventDisplayDelegate LongReleaseEvent { get; set; }
    public EventDisplayDelegate MultiPressOngoingEvent { get; set; }
    public EventDisplayDelegate MultiPressComplete { get; set; }

    #endregion

    #region Public Methods

    public void ProcessData(ushort attribute, ATlvElement data)
    {
        // Attribute numbers that match no case below are ignored, and each value is converted as
        // 16-bit before caching.
        var temperatureAttribute = (SwitchAttribute)attribute;

        switch (temperatureAttribute)
        {
            case SwitchAttribute.NumberOfPositions:
                _numberOfPositions = TlvConverter.ConvertToUshort(data);
                UpdateUshortDisplay(NumPositionDisplay, _numberOfPositions);
                break;

            case SwitchAttribute.CurrentPosition:
                _currentPosition = TlvConverter.ConvertToUshort(data);
                UpdateUshortDisplay(CurrentPositionDisplay, _currentPosition);
                break;

            case SwitchAttribute.MultiPressMax:
                _multiPressMax = TlvConverter.ConvertToUshort(data);
                UpdateUshortDisplay(MultiPressMaxDisplay, _multiPressMax);
                break;

        }
    }

    public void ProcessEvent(uint eventId, ATlvContainer data)
    {
        // An event id with no case here, or a case whose delegate is unset, produces no output.
        switch ((SwitchEvent)eventId)
        {
            case SwitchEvent.SwitchLatched:
                SwitchLatchedEvent?.Invoke();
                break;

            case SwitchEvent.InitialPress:
                InitialPressEvent?.Invoke();
                break;

            case SwitchEvent.LongPress:
                LongPressEvent?.Invoke();
                break;

            case SwitchEvent.ShortPress:
                ShortReleaseEvent?.Invoke();
                break;

            case SwitchEvent.LongRelease:
                LongReleaseEvent?.Invoke();
                break;

            case SwitchEvent.MultiPressOngoing:
                MultiPressOngoingEvent?.Invoke();
                break;

            case SwitchEvent.MultiPressComplete:
                MultiPressComplete?.Invoke();
                break;

        }
    }

    #endregion

}
