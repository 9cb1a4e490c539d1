/*
 * ICD Management client types and command ids; each request and its response, such as
 * RegisterClient and RegisterClientResponse, take adjacent ids.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.Icd;

public enum IcdClientType : byte
{
    Permanent = 0x00,
    Ephemeral = 0x01,
}

public enum IcdManagementCommand : byte
{
    RegisterClient              = 0x00,
    RegisterClientResponse      = 0x01,
    UnregisterClient            = 0x02,
    StayActiveRequest           = 0x03,
    StayActiveResponse          = 0x04,
}
