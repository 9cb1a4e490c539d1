/*
 * Builds the TLV fields for each Scenes Management command and sends them. The numeric fields get
 * their context tags from their position in the arguments given to Fields. Send awaits the
 * device's reply and passes it to ProcessCommandResult under the command's display name. AddScene
 * is the only command that appends fields after the numeric ones.
 */
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.SimplSharp.Matter.Clusters.ScenesManagement
{
    /// <summary>
    /// The Scenes Management commands: each sends its fields to the cluster's endpoint and shows
    /// its result.
    /// </summary>
    public partial class SimplScenesManagementCluster
    {
        /// <summary>
        /// The tag is the argument's position. Fields(groupId, sceneId, transitionTime) tags them
        /// 0, 1 and 2, so arguments must follow the command's field order. Every value is written
        /// as an unsigned integer, whatever its original width.
        /// </summary>
        private static TlvStructure Fields(params ulong[] values)
        {
            TlvStructure structure = ControlStructure;
            for (int tag = 0; tag < values.Length; tag++)
                structure.Children.Add(new TlvUnsignedInteger(values[tag], new TlvTag(TagControl.ContextSpecific, (ulong)tag)));
            return structure;
        }

        private async Task Send(ScenesManagementCommand command, TlvStructure fields, string name)
        {
            // If SendCommandAsync throws, ProcessCommandResult is skipped and the returned task
            // faults.
            MessageFrame response = await SendCommandAsync((byte)command, fields, name);
            ProcessCommandResult(name, response);
        }

        private Task AddSceneAsync(ushort groupId, byte sceneId, ushort transitionTime, string sceneName)
        {
            TlvStructure fields = Fields(groupId, sceneId, transitionTime);
            // The name has to follow the three numeric fields so that it lands at tag 3.
            fields.Children.Add(new TlvUtf8String(sceneName, new TlvTag(TagControl.ContextSpecific, 3)));
            // Adds an empty list at tag 4, so the scene is added without any entries in that list.
            fields.Children.Add(new TlvArray(new TlvTag(TagControl.ContextSpecific, 4)));
            return Send(ScenesManagementCommand.AddScene, fields, "Add Scene");
        }

        private Task ViewSceneAsync(ushort groupId, byte sceneId) =>
            Send(ScenesManagementCommand.ViewScene, Fields(groupId, sceneId), "View Scene");

        private Task RemoveSceneAsync(ushort groupId, byte sceneId) =>
            Send(ScenesManagementCommand.RemoveScene, Fields(groupId, sceneId), "Remove Scene");

        private Task RemoveAllScenesAsync(ushort groupId) =>
            Send(ScenesManagementCommand.RemoveAllScenes, Fields(groupId), "Remove All Scenes");

        private Task StoreSceneAsync(ushort groupId, byte sceneId) =>
            Send(ScenesManagementCommand.StoreScene, Fields(groupId, sceneId), "Store Scene");

        private Task RecallSceneAsync(ushort groupId, byte sceneId, ushort transitionTime) =>
            Send(ScenesManagementCommand.RecallScene, Fields(groupId, sceneId, transitionTime), "Recall Scene");

        private Task GetSceneMembershipAsync(ushort groupId) =>
            Send(ScenesManagementCommand.GetSceneMembership, Fields(groupId), "Get Scene Membership");

        private Task CopySceneAsync(byte mode, ushort groupIdentifierFrom, byte sceneIdentifierFrom, ushort groupIdentifierTo, byte sceneIdentifierTo) =>
            Send(ScenesManagementCommand.CopyScene, Fields(mode, groupIdentifierFrom, sceneIdentifierFrom, groupIdentifierTo, sceneIdentifierTo), "Copy Scene");
    }
}
