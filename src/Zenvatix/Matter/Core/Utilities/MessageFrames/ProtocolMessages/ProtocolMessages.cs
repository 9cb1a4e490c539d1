using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Utilities.MessageFrames.ProtocolMessages;

/// <summary>Matter protocol ids, as the payload header carries them.</summary>
public enum ProtocolId : ushort
{
    InteractionModel = 0x0001,
}

/// <summary>Which side opened an exchange.</summary>
public enum Role
{
    Initiator,
}

/// <summary>The message an initiator opens an exchange with.</summary>
public enum ProtocolInitiatorMethods
{
    SelectPbkdfParamRequest,
}

/// <summary>
/// A cluster command to a device endpoint, encrypted and numbered only when it is sent on an
/// exchange of the device's secure session.
/// </summary>
public class UserDataMessageFrame
{
    public Cluster Cluster { get; }
    public ulong NodeId { get; }
    public ushort Endpoint { get; }
    public byte Command { get; }
    public TlvStructure Fields { get; }

    /// <summary>A timed invoke: a TimedRequest goes first on the same exchange.</summary>
    public bool Timed { get; }

    public UserDataMessageFrame(Cluster cluster, ulong nodeId, ushort endpoint, byte command, TlvStructure fields, bool timed)
    {
        Cluster = cluster;
        NodeId = nodeId;
        Endpoint = endpoint;
        Command = command;
        Fields = fields;
        Timed = timed;
    }

    /// <summary>The Invoke Request bytes, from this controller to the device.</summary>
    public byte[] Build(AResult session, Exchange exchange) =>
        MessageBuilder.BuildInvokeRequest(session, exchange, Cluster, Command, Fields, CoreNodeCertificate.CoreNodeId,
            NodeId, ExchangeFlags.R, (byte)Endpoint, 0, Timed);
}

public static class ClusterMessageExtensions
{
    /// <summary>Every cluster is served by the Interaction Model.</summary>
    public static ProtocolId GetProtocolId(this Cluster cluster) => ProtocolId.InteractionModel;

    public static UserDataMessageFrame GetUserDataMessageFrame(this Cluster cluster, ulong nodeId, ushort endpoint, byte command, TlvStructure data) =>
        new UserDataMessageFrame(cluster, nodeId, endpoint, command, data, false);

    /// <summary>The timed form, which Matter requires for lock and unlock commands.</summary>
    public static UserDataMessageFrame GetInvokeRequestMessageFrame(this Cluster cluster, ulong nodeId, ushort endpoint, byte command, TlvStructure data) =>
        new UserDataMessageFrame(cluster, nodeId, endpoint, command, data, true);
}
