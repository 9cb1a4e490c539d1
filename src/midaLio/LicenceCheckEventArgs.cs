/*
 * Event arguments that carry a licence check result: validity, expiry, a numeric code and a
 * status. Each value has its own getter and setter and is set independently of the others.
 */
using System;

namespace midaLio;

internal sealed class LicenceCheckEventArgs : EventArgs
{
    private bool _valid;
    private bool _expired;
    private int _code;
    /// <summary>
    /// This defaults to LicenceStatus.Valid (0), while _valid defaults to false.
    /// </summary>
    private LicenceStatus _status;

    public LicenceCheckEventArgs() { }

    public bool IsValid() { return _valid; }
    public void SetValid(bool valid) { _valid = valid; }

    public bool IsExpired() { return _expired; }
    public void SetExpired(bool expired) { _expired = expired; }

    public int GetCode() { return _code; }
    public void SetCode(int code) { _code = code; }

    public LicenceStatus GetStatus() { return _status; }
    public void SetStatus(LicenceStatus status) { _status = status; }
}
