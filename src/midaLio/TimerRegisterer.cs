using System;

namespace midaLio;

/// <summary>Keeps, for each device session, the time of its last outgoing request.</summary>
internal sealed class TimerRegisterer
{
    public void UpdateLastConnectionRequest(DeviceSession session)
    {
        session.LastConnectionRequest = DateTime.UtcNow;
    }
}
