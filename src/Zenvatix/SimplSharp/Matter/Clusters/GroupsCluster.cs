/*
 * Exposes the Groups cluster to a SIMPL# program as commands: each public method awaits the Future
 * method of the same name with the same arguments, and the attribute handler discards reports.
 */
using Crestron.SimplSharp;
using System;
using Zenvatix.Matter.Core;
using Zenvatix.Matter.Core.Connection.Exchange;
using Zenvatix.Matter.Core.Utilities;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;


namespace Zenvatix.SimplSharp.Matter.Clusters
{
    public partial class GroupsCluster : ASimplCluster, IDataProcessor
    {
        public GroupsCluster()
            : base()
        {
            Cluster = Cluster.Groups;
        }

        /// <summary>
        /// Groups attribute reports are accepted but not decoded, cached or shown.
        /// </summary>
        public void ProcessData(ushort attribute, ATlvElement data)
        {
        }

        /// <summary>
        /// Callers cannot await these async void wrappers or see a result; handling of the response
        /// is left to the awaited Future method.
        /// </summary>
        public async void AddGroup(ushort groupId, string groupName)
        {
            await AddGroupFuture(groupId, groupName);
        }


        public async void ViewGroup(ushort groupId)
        {
            await ViewGroupFuture(groupId);
        }


        public async void GetGroupMembership(ushort groupId)
        {
            await GetGroupMembershipFuture(groupId);
        }


        public async void RemoveGroup(ushort groupId)
        {
            await RemoveGroupFuture(groupId);
        }


        public async void RemoveAllGroups()
        {
            await RemoveAllGroupsFuture();
        }


        public async void AddGroupIfIdentifying(ushort groupId, string groupName)
        {
            await AddGroupIfIdentifyingFuture(groupId, groupName);
        }
    }
}
