using Crestron.SimplSharp;

namespace Zenvatix.SimplSharp.Matter.Clusters.ServiceArea;

/// <summary>
/// Passes one service area's name, its index and its id.
/// </summary>
public delegate void AreaDisplayDelegate(SimplSharpString name, ushort index, ushort id);
