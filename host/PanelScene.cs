// The wiring that the scene file and prefabs would hold in Unity, for the option, language and dictionary pages.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static partial void SetupPanelPrefab(string strName, GameObject go)
    {
    }
}
