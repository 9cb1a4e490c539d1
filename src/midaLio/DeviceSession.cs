using System;

namespace midaLio;

/// <summary>
/// The resumed CASE session of a connected device, on which the clusters' command exchanges run.
/// </summary>
internal sealed class DeviceSession
{
    private readonly ConnectedDevice _device;
    private readonly SessionInfo _serverSessionInfo = new SessionInfo();

    public DeviceSession(ConnectedDevice device)
    {
        _device = device;
    }

    public DateTime LastConnectionRequest { get; set; }

    /// <summary>The device's session id, which outgoing messages carry.</summary>
    public ushort SessionId() => _device.SessionId;

    public SessionInfo ServerSessionInfo() => _serverSessionInfo;

    internal sealed class SessionInfo
    {
        /// <summary>The security session type of the messages sent on the session.</summary>
        public byte SessionType { get; set; }
    }
}
