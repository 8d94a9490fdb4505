// The wiring that the scene file and prefabs would hold in Unity, for the title scene ("1_Title") and the prefabs its jobs open.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static partial void SetupTitleScene(GameObject go)
    {
    }

    static partial void SetupTitlePrefab(string strName, GameObject go)
    {
    }
}
