// The wiring that the scene file and prefabs would hold in Unity, for the battles, powers and game over of the defence scene.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static partial void SetupBattleScene(GameObject go)
    {
    }

    static partial void SetupBattlePrefab(string strName, GameObject go)
    {
    }
}
