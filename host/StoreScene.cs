// The wiring that the prefabs of the store and cloud pages would hold in Unity.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static partial void SetupStorePrefab(string strName, GameObject go)
    {
    }
}
