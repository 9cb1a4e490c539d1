/*
 * Mode Base attribute and command ids, plus a callback signature that reports a mode's name
 * together with its index.
 */
using Crestron.SimplSharp;

namespace Zenvatix.SimplSharp.Matter.Clusters.ModeBase;

public delegate void ModeDisplayDelegate(SimplSharpString modeName, ushort index);

public enum ModeBaseAttribute : byte
{
    SupportedModes = 0x00,
    CurrentMode = 0x01,
    StartUpMode = 0x02,
    OnMode = 0x03,
}

/// <summary>
/// Mode Base cluster commands.
/// </summary>
public enum ModeBaseCommand : byte
{
    ChangeToMode = 0x00,
}
