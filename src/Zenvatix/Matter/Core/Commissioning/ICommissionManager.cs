using System.Net;
using System.Threading.Tasks;

namespace Zenvatix.Matter.Core.Commissioning;

/// <summary>
/// Receives each commissioning step's progress text.
/// </summary>
public delegate void CommissioningProgress(string progress);

public interface ICommissionManager
{
    Task<CommissionedDevice?> CommissionDeviceAsync(IPAddress ipAddress, ushort port, string passcode);
}
