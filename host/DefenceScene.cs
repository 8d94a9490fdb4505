// The wiring that the scene file and prefabs would hold in Unity, for the defence scene ("2_Defence") and the prefabs its jobs open.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static partial void SetupDefenceScene(GameObject go)
    {
    }

    static partial void SetupDefencePrefab(string strName, GameObject go)
    {
    }
}
