namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Exception thrown when Matter device validation fails
    /// </summary>
    public class MatterDeviceValidationException : MatterException
    {
        private readonly string _deviceId;

        public MatterDeviceValidationException(string message, string deviceId)
            : base(message)
        {
            _deviceId = deviceId;
        }

        public MatterDeviceValidationException(
            string message,
            string deviceId,
            System.Exception innerException
        )
            : base(message, innerException)
        {
            _deviceId = deviceId;
        }

        /// <summary>
        /// The ID of the device that failed validation
        /// </summary>
        public string DeviceId => _deviceId;
    }
}
