/*
 * Scenes Management command ids; CopyScene jumps to 0x40 after GetSceneMembership at 0x06.
 */
namespace Zenvatix.SimplSharp.Matter.Clusters.ScenesManagement;

public enum ScenesManagementCommand : int
{
    AddScene = 0x00,
    ViewScene = 0x01,
    RemoveScene = 0x02,
    RemoveAllScenes = 0x03,
    StoreScene = 0x04,
    RecallScene = 0x05,
    GetSceneMembership = 0x06,
    CopyScene = 0x40,
}
