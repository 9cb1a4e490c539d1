/*
 * Holds the state shared by mode-style clusters: the current, start-up and on-mode values with
 * their display delegates, and a table of available modes keyed by index. TryAddMode fills the
 * table and UpdateModes passes each entry to ModesDisplay. ChangeToModeAsync sends the device a
 * value one lower than the caller's mode number, then caches and shows the caller's number once
 * the command succeeds.
 */
using Crestron.SimplSharp;
using System.Collections.Concurrent;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.SimplSharp.Matter.Clusters.ModeBase;

public class SimplModeBaseCluster : ASimplCluster
{
    private IntDisplayDelegate onModeDisplay;
    private IntDisplayDelegate currentModeDisplay;
    private IntDisplayDelegate startUpModeDisplay;
    private ModeDisplayDelegate modesDisplay;
    private byte currentMode;
    private byte startUpMode;
    private byte onMode;

    protected const ushort OFFSET = 1;

    /// <summary>
    /// Maps mode index to mode name. The concurrent dictionary allows additions and enumeration
    /// from different threads.
    /// </summary>
    protected readonly ConcurrentDictionary<ushort, string> AvailableModes = [];

    public SimplModeBaseCluster()
    {
    }

    public IntDisplayDelegate OnModeDisplay
    {
        get => onModeDisplay;
        set => onModeDisplay = value;
    }

    public IntDisplayDelegate CurrentModeDisplay
    {
        get => currentModeDisplay;
        set => currentModeDisplay = value;
    }

    public IntDisplayDelegate StartUpModeDisplay
    {
        get => startUpModeDisplay;
        set => startUpModeDisplay = value;
    }

    public ModeDisplayDelegate ModesDisplay
    {
        get => modesDisplay;
        set => modesDisplay = value;
    }

    protected byte CurrentMode
    {
        get => currentMode; 
        set => currentMode = value;
    }

    protected byte StartUpMode
    {
        get => startUpMode; 
        set => startUpMode = value;
    }

    protected byte OnMode
    {
        get => onMode;
        set => onMode = value;
    }

    public async void ChangeToModeAsync(ushort newMode)
    {
        // The caller's number is one higher than the value sent, so 3 is sent as 2. An input of 0
        // wraps the ushort to 65535, which the byte cast below sends as 255.
        newMode -= 1;
        var response = await SendCommandAsync((byte)ModeBaseCommand.ChangeToMode,
            new TlvStructure(new TlvTag(TagControl.ContextSpecific, 1))
            {
                Children = { new TlvUnsignedInteger((byte)newMode, new TlvTag(TagControl.ContextSpecific, 0)) }
            }, "Change To Mode");

        if (ProcessCommandResult("Change To Mode", response) == StatusCode.Success)
        {
            // Cached and shown 1-based, as the mode reports are.
            CurrentMode = (byte)(newMode + 1);
            UpdateUshortDisplay(CurrentModeDisplay, CurrentMode);
        }
    }

    /// <summary>
    /// Each entry goes to ModesDisplay as (name, index), and nothing happens when the delegate is
    /// unset. ConcurrentDictionary enumeration order is not fixed, so entries may arrive in any
    /// order.
    /// </summary>
    protected void UpdateModes()
    {
        foreach (var mode in AvailableModes)
        {
            ModesDisplay?.Invoke(mode.Value, mode.Key);
        }
    }

    /// <summary>
    /// An index that is already present keeps its first name, and a later name for the same index
    /// is dropped.
    /// </summary>
    protected void TryAddMode(string name, ushort index)
    {
        if (AvailableModes.ContainsKey(index))
        {
            return;
        }

        AvailableModes.TryAdd(index, name);
    }
}
