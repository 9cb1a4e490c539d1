namespace midaLio;

/// <summary>What the licence client asks the licence server about.</summary>
internal sealed class ConnectionOptions
{
    internal string ProductCode { get; private set; }
    internal string ProductName { get; private set; }
    internal string SharedSecret { get; private set; }
    internal bool CheckOnStart { get; private set; }
    internal bool KeepChecking { get; private set; }

    /// <summary>The product code the licence is for.</summary>
    public void R(string productCode) => ProductCode = productCode;

    /// <summary>The product name.</summary>
    public void f(string productName) => ProductName = productName;

    /// <summary>The secret that signs each check.</summary>
    public void L(string sharedSecret) => SharedSecret = sharedSecret;

    /// <summary>Check as soon as the session is created.</summary>
    public void R(bool checkOnStart) => CheckOnStart = checkOnStart;

    /// <summary>Check again every hour.</summary>
    public void f(bool keepChecking) => KeepChecking = keepChecking;
}
