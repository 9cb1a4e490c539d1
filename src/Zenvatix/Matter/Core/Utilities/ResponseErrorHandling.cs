using System;
using System.Collections.Generic;

namespace Zenvatix.Matter.Core.Utilities
{
    /// <summary>
    /// Receives the raw bytes of a subscription data message.
    /// </summary>
    public delegate void SubscribeDataMessageDelegate(byte[] data);

    /// <summary>
    /// Represents the status code of a Matter device
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// Represents a successful operation.
        /// </summary>
        Success = 0x00,

        /// <summary>
        /// Represents a general failure code. 
        /// </summary>
        Failure = 0x01,

        /// <summary>
        /// The subscription does not exist.
        /// </summary>
        InvalidSubscription = 0x7D,

        /// <summary>
        /// The path indicated an attribute or event of an unsupported access type.
        /// </summary>
        UnsupportedAccess = 0x7E,

        /// <summary>
        /// The path indicated an unknown or unsupported endpoint.
        /// </summary>
        UnsupportedEndpoint = 0x7F,

        /// <summary>
        /// The requested action on the specified path is invalid.
        /// </summary>
        InvalidAction = 0x80,

        /// <summary>
        /// The path indicated an unknown or unsupported command.
        /// </summary>
        UnsupportedCommand = 0x81,

        /// <summary>
        /// A command is malformed, or it is not compliant with any other rules in section Command Response.
        /// </summary>
        InvalidCommand = 0x85,

        /// <summary>
        /// The path indicated an unknown or unsupported attribute for a PATH_CHECK operation.
        /// </summary>
        UnsupportedAttribute = 0x86,

        /// <summary>
        /// A constraint was violated when writing to an attribute.
        /// </summary>
        ConstraintError = 0x87,

        /// <summary>
        /// An attribute is not writable.
        /// </summary>
        UnsupportedWrite = 0x88,

        /// <summary>
        /// Resources, such as memory, are exhausted. This can be temporary.
        /// </summary>
        ResourceExhausted = 0x89,

        /// <summary>
        /// The specified Path does not exist.
        /// </summary>
        NotFound = 0x8B,

        /// <summary>
        /// The path indicated an attribute that has no Q quality, so cannot be reported.
        /// </summary>
        UnreportableAttribute = 0x8C,

        /// <summary>
        /// The value of an attribute of a List type is malformed.
        /// </summary>
        InvalidDataType = 0x8D,

        /// <summary>
        /// The path indicated an unknown or unsupported attribute for a read operation. An implementation MAY return this status to any operation, if it cannot disambiguate between unknown or unsupported paths.
        /// </summary>
        UnsupportedRead = 0x8F,

        /// <summary>
        /// The Path indicates a (collection of) Attribute(s) whose Data Version does not match the Data Versions known by the Publisher in a Fabric-Scoped write context.
        /// </summary>
        DataVersionMismatch = 0x92,

        /// <summary>
        /// Transactional interactions could not complete within the required window.
        /// </summary>
        Timeout = 0x94,

        /// <summary>
        /// The path indicates a node that is not in the Fabric that has been granted access to invoke commands.
        /// </summary>
        UnsupportedNode = 0x9B,

        /// <summary>
        /// Element or resource is busy.
        /// </summary>
        Busy = 0x9C,

        /// <summary>
        /// Access to an element or resource was denied by administrative restriction.
        /// </summary>
        AccessRestricted = 0x9D,

        /// <summary>
        /// The path indicated an unknown or unsupported cluster.
        /// </summary>
        UnsupportedCluster = 0xC3,

        /// <summary>
        /// There were no Paths specified while a Subscription was requested (Section Subscribe).
        /// </summary>
        NoUpstreamSubscription = 0xC5,

        /// <summary>
        /// Received an otherwise valid timed command. The publisher declined to complete it because it did not receive a corresponding Timed Request Action.
        /// </summary>
        NeedsTimedInteration = 0xC6,

        /// <summary>
        /// The path indicated an unknown or unsupported event.
        /// </summary>
        UnsupportedEvent = 0xC7,

        /// <summary>
        /// The publisher could not support the requested number of paths in the InvokeRequestMessage.
        /// </summary>
        PathsExhausted = 0xC8,

        /// <summary>
        /// Received a Timed Request Action that mismatches corresponding Invoke Request Message.
        /// The Invoke Request Message might be null due to earlier failure.
        /// </summary>
        TimedRequestMismatch = 0xC9,

        /// <summary>
        /// The command requires a fail-safe to be armed and none are armed.
        /// </summary>
        FailsafeRequired = 0xCA,

        /// <summary>
        /// The command is not allowed in the current state
        /// </summary>
        InvalidInState = 0xCB,

        /// <summary>
        /// The publisher has not configured or enabled a command response.
        /// </summary>
        NoCommandResponse = 0xCC,

        /// <summary>
        /// A client has provided an incomplete or stale version to the supported terms and conditions as part of arming the general commissioning cluster fail-safe timer.
        /// </summary>
        TermsAndConditionsChanged = 0xCD, // 205

        /// <summary>
        /// Maintenance required: indicates that a certificate used by a CS device is approaching expiry.
        /// </summary>
        MaintenanceRequired = 0xCE // 206
    }
}
