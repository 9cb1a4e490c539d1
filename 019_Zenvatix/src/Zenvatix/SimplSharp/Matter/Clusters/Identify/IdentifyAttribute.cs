namespace Zenvatix.SimplSharp.Matter.Clusters.Identify;

/// <summary>
/// Identify attribute ids.
/// </summary>
public enum IdentifyAttribute : int
{
    IdentifyTime = 0x00,
    IdentifyType = 0x01,
}
