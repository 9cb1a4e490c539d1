using System;
using Zenvatix.Matter.Core.Utilities.Clusters;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using midaLio;

namespace Zenvatix.SimplSharp.Matter.Clusters.ScenesManagement
{
    public partial class SimplScenesManagementCluster : ASimplCluster, IDataProcessor
    {
        public SimplScenesManagementCluster()
        {
            Cluster = Cluster.SceneManagement;
        }

        public void ProcessData(ushort attribute, ATlvElement data)
        {
        }

        /// <summary>
        /// Each wrapper is async void, so the caller returns before the command completes and
        /// cannot observe its result or catch its exceptions. Group ids go on as 16-bit values; the
        /// 8-bit scene ids are cast to byte, which keeps only the low 8 bits.
        /// </summary>
        public async void AddScene(ushort groupId, ushort sceneId, ushort transitionTime, string sceneName)
            => await AddSceneAsync(groupId, (byte)sceneId, transitionTime, sceneName);

        public async void ViewScene(ushort groupId, ushort sceneId)
            => await ViewSceneAsync(groupId, (byte)sceneId);

        public async void RemoveScene(ushort groupId, ushort sceneId)
            => await RemoveSceneAsync(groupId, (byte)sceneId);

        public async void RemoveAllScenes(ushort groupId)
            => await RemoveAllScenesAsync(groupId);

        public async void StoreScene(ushort groupId, ushort sceneId)
            => await StoreSceneAsync(groupId, (byte)sceneId);

        /// <summary>
        /// The transition time is passed on as a full ushort without narrowing.
        /// </summary>
        public async void RecallScene(ushort groupId, ushort sceneId, ushort transitionTime)
            => await RecallSceneAsync(groupId, (byte)sceneId, transitionTime);

        public async void GetSceneMembership(ushort groupId)
            => await GetSceneMembershipAsync(groupId);

        /// <summary>
        /// The mode is narrowed to byte the same way as the scene identifiers.
        /// </summary>
        public async void CopyScene(ushort mode, ushort groupIdentifierFrom, ushort sceneIdentifierFrom, ushort groupIdentifierTo, ushort sceneIdentifierTo)
            => await CopySceneAsync((byte)mode, groupIdentifierFrom, (byte)sceneIdentifierFrom, groupIdentifierTo, (byte)sceneIdentifierTo);
    }
}
