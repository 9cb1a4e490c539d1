/*
 * Mirrors a device's Level Control attributes and sends move-to-level commands. ProcessData caches
 * each reported attribute and updates its display. The current level is passed through
 * SafeDataConversions.ScaleValue together with the cached maximum and 0xffff, so a later MaxLevel
 * report changes how subsequent levels are shown. MoveToLevelCommandAsync passes the same bounds
 * in the opposite order to get the value it sends. On success it updates the cache and display
 * itself, without waiting for a report.
 */
using Crestron.SimplSharp;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.LevelControl;

public class SimplLevelControlCluster : ASimplCluster, IDataProcessor
{
    private byte currentLevel;
    private byte minLevel;
    /// <summary>
    /// Starts at 254 so levels can be scaled before any MaxLevel report arrives. A reported 0 is
    /// replaced by 254 wherever the maximum is used for scaling.
    /// </summary>
    private byte maxLevel = 254;
    private ushort remainingTime;

    private IntDisplayDelegate currentLevelDisplay;
    private IntDisplayDelegate remainingTimeDisplay;
    private IntDisplayDelegate minLevelDisplay;
    private IntDisplayDelegate maxLevelDisplay;

    public SimplLevelControlCluster()
    {
        Cluster = Cluster.LevelControl;
    }

    public IntDisplayDelegate CurrentLevelDisplay
    {
        get => currentLevelDisplay;
        set => currentLevelDisplay = value;
    }

    public IntDisplayDelegate RemainingTimeDisplay
    {
        get => remainingTimeDisplay;
        set => remainingTimeDisplay = value;
    }

    public IntDisplayDelegate MinLevelDisplay
    {
        get => minLevelDisplay;
        set => minLevelDisplay = value;
    }

    public IntDisplayDelegate MaxLevelDisplay
    {
        get => maxLevelDisplay;
        set => maxLevelDisplay = value;
    }

    public void ProcessData(ushort attribute, ATlvElement data)
    {
        if (data == null)
        {
            return;
        }

        var levelControlAttribute = (LevelControlAttribute)attribute;

        switch (levelControlAttribute)
        {
            case LevelControlAttribute.CurrentLevel:
                // The reported value is truncated to a byte. The display gets the scaled value,
                // not this raw byte.
                currentLevel = (byte)data.ConvertToUshort();

                var fromValue = currentLevel;
                // Here ScaleValue gets (level, device max, 0xffff). MoveToLevelCommandAsync calls
                // it as (level, 0xffff, device max), so the two paths pass the ranges in opposite
                // order.
                var toValue = maxLevel != 0 ? maxLevel : (byte)254;
                const ushort hex = 0xffff;

                var cValue = SafeDataConversions.ScaleValue(fromValue, toValue, hex);
                UpdateUshortDisplay(CurrentLevelDisplay, cValue);
                break;

            case LevelControlAttribute.RemainingTime:
                remainingTime = data.ConvertToUshort();
                UpdateUshortDisplay(RemainingTimeDisplay, remainingTime);
                break;

            // MinLevel is only cached and shown and plays no part in scaling. MaxLevel, below,
            // feeds both scaling paths.
            case LevelControlAttribute.MinLevel:
                minLevel = (byte)data.ConvertToUshort();
                UpdateUshortDisplay(MinLevelDisplay, minLevel);
                break;

            case LevelControlAttribute.MaxLevel:
                maxLevel = (byte)data.ConvertToUshort();
                UpdateUshortDisplay(MaxLevelDisplay, maxLevel);
                break;
            default:
                break;
        }
    }

    public async void MoveToLevelCommandAsync(ushort level, ushort transitionTime, ushort withOnOff)
    {
        // The delay is awaited before maxLevel is read, so scaling uses whatever maximum is cached
        // when the delay ends.
        await CommandHelper.DelayCommand(this);

        var hex = maxLevel != 0 ? maxLevel : (byte)254;
        var cValue = SafeDataConversions.ScaleValue(level, 0xffff, hex);
        // Only withOnOff equal to 1 selects MoveToLevelWithOnOff. Any other value, such as 0 or 2,
        // sends plain MoveToLevel.
        var command = withOnOff == 1 ? LevelControlCommand.MoveToLevelWithOnOff : LevelControlCommand.MoveToLevel;
        // The payload carries the scaled level as field 0 and transitionTime unchanged as field 1.
        // Options and OptionsOverride, fields 2 and 3, are always sent as 0.
        var response = await SendCommandAsync((byte)command, new TlvStructure(
                    new TlvTag(TagControl.ContextSpecific, 1))
                {
                    Children =
                    {
                        new TlvUnsignedInteger(cValue, new TlvTag(TagControl.ContextSpecific, 0)),
                        new TlvUnsignedInteger(transitionTime, new TlvTag(TagControl.ContextSpecific, 1)),
                        //Options = Bitfield
                        new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 2)),
                        //OptionsOverride = Bitfield
                        new TlvUnsignedInteger(0, new TlvTag(TagControl.ContextSpecific, 3)),
                    }
                },
            "Move To Level");

        if (ProcessCommandResult("Move To Level", response) == StatusCode.Success)
        {
            // On success, the cache takes the scaled byte value while the display shows the
            // caller's level unchanged.
            currentLevel = (byte)SafeDataConversions.ScaleValue(level, 0xffff, maxLevel != 0 ? maxLevel : (byte)254);
            UpdateUshortDisplay(CurrentLevelDisplay, level);
        }
    }
}
