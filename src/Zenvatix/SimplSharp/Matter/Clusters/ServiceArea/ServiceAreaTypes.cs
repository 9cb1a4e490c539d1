using Crestron.SimplSharp;

namespace Zenvatix.SimplSharp.Matter.Clusters.ServiceArea;

/// <summary>
/// Passes one service area's name, its index and its id.
/// </summary>
public delegate void AreaDisplayDelegate(SimplSharpString name, ushort index, ushort id);

/// <summary>
/// Service Area attribute ids.
/// </summary>
public enum ServiceAreaAttribute : byte
{
    SupportedAreas = 0x00,
    CurrentArea = 0x03,
    EstimatedEndTime = 0x04,
}

/// <summary>
/// Service Area commands.
/// </summary>
public enum Command : byte
{
    SelectAreas = 0x00,
    SkipArea = 0x02,
}
