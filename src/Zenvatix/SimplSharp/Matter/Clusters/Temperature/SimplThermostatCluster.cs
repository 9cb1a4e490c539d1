/*
 * Mirrors a Matter Thermostat cluster onto SIMPL signed outputs and sends setpoint raise/lower
 * commands. ProcessData caches each reported temperature, setpoint limit and setpoint, plus the
 * control sequence and system mode, then passes the cached value to its display delegate.
 * SetpointRaiseLowerAsync builds the command fields from two analog values, sends them, and hands
 * the reply to the base class's result handling.
 */
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using Zenvatix.SimplSharp.Matter.Clusters.Thermostat;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.Temperature;

public class SimplThermostatCluster : ASimplCluster, IDataProcessor
{

    #region Private Properties

    /// <summary>
    /// Temperature and setpoint fields keep the device's raw integer; this class applies no unit
    /// scaling before display.
    /// </summary>
    private int _localTemperature;
    private int _outdoorTemperature;
    private int _absMinHeatSetpointLimit;
    private int _absMaxHeatSetpointLimit;
    private int _absMinCoolSetpointLimit;
    private int _absMaxCoolSetpointLimit;
    private int _occupiedCoolSettingPoint;
    private int _occupiedHeatSettingPoint;
    private ControlSequenceOfOperation _controlSequenceOfOperation;
    private Thermostat.SystemMode _systemMode;

    #endregion

    #region Constructors

    public SimplThermostatCluster()
    {
        Cluster = Cluster.Thermostat;
    }

    #endregion

    #region Public Properties
    public IntDisplayDelegate LocalTempDisplay { get; set; }
    public IntDisplayDelegate OutdoorTempDisplay { get; set; }
    public IntDisplayDelegate AbsMinHeatDisplay { get; set; }
    public IntDisplayDelegate AbsMaxHeatDisplay { get; set; }
    public IntDisplayDelegate AbsMinCoolDisplay { get; set; }
    public IntDisplayDelegate AbsMaxCoolDisplay { get; set; }
    public IntDisplayDelegate OccupiedCoolSettingPointDisplay { get; set; }
    public IntDisplayDelegate OccupiedHeatSettingPointDisplay { get; set; }
    public IntDisplayDelegate ControlSequenceOfOperationDisplay { get; set; }
    public IntDisplayDelegate SystemModeDisplay { get; set; }

    #endregion

    #region Public Methods

    public void ProcessData(ushort attribute, ATlvElement data)
    {
        // A null payload is dropped before the switch, so no field or display changes.
        if (data == null)
        {
            return;
        }

        // Attribute numbers that match no case below are ignored.
        switch ((ThermostatAttribute)attribute)
        {
            case ThermostatAttribute.LocalTemperature:
                // The converted value is cast to int before caching and display, and every
                // temperature and setpoint case below follows this same pattern.
                _localTemperature = (int)TlvConverter.ConvertToInt(data);
                UpdateIntDisplay(LocalTempDisplay, _localTemperature);
                break;

            case ThermostatAttribute.OutdoorTemperature:
                _outdoorTemperature = (int)TlvConverter.ConvertToInt(data);
                UpdateIntDisplay(OutdoorTempDisplay, _outdoorTemperature);
                break;

            case ThermostatAttribute.AbsMinHeatSetpointLimit:
                _absMinHeatSetpointLimit = (int)TlvConverter.ConvertToInt(data);
                UpdateIntDisplay(AbsMinHeatDisplay, _absMinHeatSetpointLimit);
                break;

            case ThermostatAttribute.AbsMaxHeatSetpointLimit:
                _absMaxHeatSetpointLimit = (int)TlvConverter.ConvertToInt(data);
                UpdateIntDisplay(AbsMaxHeatDisplay, _absMaxHeatSetpointLimit);
                break;

            case ThermostatAttribute.AbsMinCoolSetpointLimit:
                _absMinCoolSetpointLimit = (int)TlvConverter.ConvertToInt(data);
                UpdateIntDisplay(AbsMinCoolDisplay, _absMinCoolSetpointLimit);
                break;

            case ThermostatAttribute.AbsMaxCoolSetpointLimit:
                _absMaxCoolSetpointLimit = (int)TlvConverter.ConvertToInt(data);
                UpdateIntDisplay(AbsMaxCoolDisplay, _absMaxCoolSetpointLimit);
                break;

            case ThermostatAttribute.OccupiedCoolSettingPoint:
                _occupiedCoolSettingPoint = (int)TlvConverter.ConvertToInt(data);
                UpdateIntDisplay(OccupiedCoolSettingPointDisplay, _occupiedCoolSettingPoint);
                break;

            case ThermostatAttribute.OccupiedHeatSettingPoint:
                _occupiedHeatSettingPoint = (int)TlvConverter.ConvertToInt(data);
                UpdateIntDisplay(OccupiedHeatSettingPointDisplay, _occupiedHeatSettingPoint);
                break;

            case ThermostatAttribute.ControlSequenceOfOperation:
                // Enum attributes are read as unsigned, cast to their enum and shown as the
                // underlying number, so a value with no named member still reaches the panel
                // unchanged.
                _controlSequenceOfOperation = (ControlSequenceOfOperation)TlvConverter.ConvertToUint(data);
                UpdateIntDisplay(ControlSequenceOfOperationDisplay, (int)_controlSequenceOfOperation);
                break;

            case ThermostatAttribute.SystemMode:
                _systemMode = (Thermostat.SystemMode)TlvConverter.ConvertToUint(data);
                UpdateIntDisplay(SystemModeDisplay, (int)_systemMode);
                break;

        }
    }

    /// <summary>
    /// The amount parameter is the analog's 16-bit two's-complement value, so 65535 asks for a step
    /// of -1; it is encoded as a signed integer under context tag 1.
    /// </summary>
    public async void SetpointRaiseLowerAsync(ushort mode, ushort amount)
    {
        // The fields go in a structure tagged context 1, with the mode as an unsigned integer
        // under tag 0 and the amount under tag 1.
        var container = new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1));
        container.Children.Add(new TlvUnsignedInteger(mode, new TlvTag(TagControl.ContextSpecific, 0)));
        // The (short) cast keeps the 16 bits and reinterprets them, so 10 stays 10 and 65526
        // becomes -10.
        container.Children.Add(new TlvSignedInteger((short)amount, new TlvTag(TagControl.ContextSpecific, 1)));

        // Awaited, then the reply frame is passed to ProcessCommandResult under the same label
        // used for the send.
        var msg = await SendCommandAsync((byte)ThermostatCommand.SetpointRaiseLower, container, "Setpoint Raise Lower");

        ProcessCommandResult("Setpoint Raise Lower", msg);
    }

    #endregion

}
