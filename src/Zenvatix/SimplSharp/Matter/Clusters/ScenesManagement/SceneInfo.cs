/*
 * Holds a snapshot of scene state: the scene count, the current scene and group, a validity flag
 * and the remaining capacity.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.ScenesManagement
{
    public class SceneInfo
    {
        /// <summary>
        /// Values are stored as given, with no range checks, and every property stays writable
        /// after construction.
        /// </summary>
        public SceneInfo(byte sceneCount, byte currentScene, byte currentGroup, bool sceneValid, byte remainingCapacity)
        {
            SceneCount = sceneCount;
            CurrentScene = currentScene;
            CurrentGroup = currentGroup;
            SceneValid = sceneValid;
            RemainingCapacity = remainingCapacity;
        }

        public byte SceneCount { get; set; }
        public byte CurrentScene { get; set; }
        public byte CurrentGroup { get; set;}
        public bool SceneValid { get; set; }
        public byte RemainingCapacity { get; set; }
    }
}
