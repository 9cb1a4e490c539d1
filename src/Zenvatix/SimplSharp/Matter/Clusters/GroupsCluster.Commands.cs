/*
 * Builds the TLV fields for each Groups command and sends them. Each Future method packs its
 * arguments as context-tagged fields through Fields and Tag. Send awaits the device's reply and
 * passes it to ProcessCommandResult under the command's display name. Fields appends to whatever
 * ControlStructure returns.
 */
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.SimplSharp.Matter.Clusters
{
    /// <summary>
    /// The Groups commands: each sends its fields to the cluster's endpoint and shows its result.
    /// </summary>
    public partial class GroupsCluster
    {
        private static TlvStructure Fields(params ATlvElement[] fields)
        {
            TlvStructure structure = ControlStructure;
            structure.Children.AddRange(fields);
            return structure;
        }

        /// <summary>
        /// The id is the field number inside the command's structure: 0 for the group id, 1 for the
        /// name.
        /// </summary>
        private static TlvTag Tag(ulong id) => new TlvTag(TagControl.ContextSpecific, id);

        private async Task Send(GroupsCommand command, TlvStructure fields, string name)
        {
            // If SendCommandAsync throws, ProcessCommandResult is skipped and the returned task
            // faults.
            MessageFrame response = await SendCommandAsync((byte)command, fields, name);
            ProcessCommandResult(name, response);
        }

        private Task AddGroupFuture(ushort groupId, string groupName) =>
            Send(GroupsCommand.AddGroup, Fields(new TlvUnsignedInteger(groupId, Tag(0)), new TlvUtf8String(groupName, Tag(1))), "Add Group");

        private Task ViewGroupFuture(ushort groupId) =>
            Send(GroupsCommand.ViewGroup, Fields(new TlvUnsignedInteger(groupId, Tag(0))), "View Group");

        private Task GetGroupMembershipFuture(ushort groupId) =>
            Send(GroupsCommand.GetGroupMembership, Fields(new TlvArray(Tag(0)) { Children = { new TlvUnsignedInteger(groupId) } }), "Get Group Membership");

        private Task RemoveGroupFuture(ushort groupId) =>
            Send(GroupsCommand.RemoveGroup, Fields(new TlvUnsignedInteger(groupId, Tag(0))), "Remove Group");

        private Task RemoveAllGroupsFuture() =>
            Send(GroupsCommand.RemoveAllGroups, Fields(), "Remove All Groups");

        private Task AddGroupIfIdentifyingFuture(ushort groupId, string groupName) =>
            Send(GroupsCommand.AddGroupIfIdentifying, Fields(new TlvUnsignedInteger(groupId, Tag(0)), new TlvUtf8String(groupName, Tag(1))), "Add Group If Identifying");
    }
}
