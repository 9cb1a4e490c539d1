namespace Zenvatix.Matter.Core.Commissioning.GetDeviceInformation
{
    /// <summary>
    /// The network a device is reached over.
    /// </summary>
    public enum CommunicationType
    {
        WiFi = 0,
        Thread = 1,
    }
}
