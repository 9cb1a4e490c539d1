/*
 * Command ids of the Groups cluster, numbered 0x00 to 0x05 with no gaps.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters;

public enum GroupsCommand : int
{
    AddGroup = 0x00,
    ViewGroup = 0x01,
    GetGroupMembership = 0x02,
    RemoveGroup = 0x03,
    RemoveAllGroups = 0x04,
    AddGroupIfIdentifying = 0x05,
}
