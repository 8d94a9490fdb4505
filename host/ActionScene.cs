// The wiring that the scene file and prefabs would hold in Unity, for the action cards of the defence scene (rest, books, dealer, events ...).
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static partial void SetupActionScene(GameObject go)
    {
    }

    static partial void SetupActionPrefab(string strName, GameObject go)
    {
    }
}
