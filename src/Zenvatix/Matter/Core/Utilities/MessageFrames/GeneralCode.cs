namespace Zenvatix.Matter.Core.Utilities.MessageFrames
{
    /// <summary>
    /// Represents general status codes used in Matter protocol responses.
    /// These codes provide a standardized way to indicate the outcome of operations
    /// between Matter devices and controllers.
    /// </summary>
    /// <remarks>
    /// The status codes follow the Matter specification and are used to:
    /// <list type="bullet">
    ///   <item>Indicate successful operation completion (Success = 0)</item>
    ///   <item>Report general failures (Failure = 1)</item>
    ///   <item>Communicate various error conditions and system states</item>
    /// </list>
    /// 
    /// Key categories of status codes:
    /// <list type="bullet">
    ///   <item>States: Success and Failure</item>
    ///   <item>Precondition issues: BadPrecondition, OutOfRange</item>
    ///   <item>Request problems: BadRequest, Unsupported, InvalidArgument</item>
    ///   <item>System states: Unexpected, Busy, Aborted</item>
    ///   <item>Resource issues: ResourceExhausted, Timeout</item>
    ///   <item>Entity status: NotFound, AlreadyExists</item>
    ///   <item>Permission/Security: PermissionDenied</item>
    /// </list>
    /// </remarks>
    public enum GeneralCode
    {
        /// <summary>
        /// Same numeric values as GeneralStatusCode, but this enum is int-backed and the last
        /// member is named differently, so equality relies on the number, not the name.
        /// </summary>
        Success = 0,
        Failure = 1,
        BadPrecondition = 2,
        OutOfRange = 3,
        BadRequest = 4,
        Unsupported = 5,
        Unexpected = 6,
        ResourceExhausted = 7,
        Busy = 8,
        Timeout = 9,
        Continue = 10,
        Aborted = 11,
        InvalidArgument = 12,
        NotFound = 13,
        AlreadyExists = 14,
        PermissionDenied = 15,
        DataLoss = 16,
        /// <summary>
        /// Value 17 corresponds to MessageTooLarge in GeneralStatusCode despite the different name.
        /// </summary>
        MessageTooLate = 17
    }
}
