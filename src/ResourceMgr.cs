/*
 * Turns asset lists assigned in the Inspector into name-keyed lookups that any code reaches
 * through static getters. Awake copies each list into a static dictionary keyed by the lower-cased
 * asset name, so lookups ignore case and the tables outlive the component that filled them. The
 * getters lower-case the requested name the same way. They find nothing until some instance has
 * run Awake. On a missing name, a few return null, but most throw KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceMgr : MonoBehaviour {

    /// <summary>
    /// These lists are only read in Awake. Adding to them later does not reach the lookups.
    /// </summary>
    public List<Sprite> listUnitSprite = new List<Sprite>();
    public List<RuntimeAnimatorController> listUnitController = new List<RuntimeAnimatorController>();
    public List<AudioClip> listAudioClip = new List<AudioClip>();
    public List<GameObject> listMap = new List<GameObject>();
    public List<Sprite> listMapSprite = new List<Sprite>();
    public List<Sprite> listEtcSprite = new List<Sprite>();
    public List<GameObject> listEtcPrefab = new List<GameObject>();
    public List<GameObject> listRoom = new List<GameObject>();
    public List<Sprite> listRoomSprite = new List<Sprite>();
    public List<Sprite> listEggSprite = new List<Sprite>();
    public List<Sprite> listEventSprite = new List<Sprite>();
    public List<Sprite> listRelicSprite = new List<Sprite>();
    public List<Sprite> listPowerSprite = new List<Sprite>();
    public List<Sprite> listEquipment = new List<Sprite>();
    public List<Sprite> listRebirthStoreIcon = new List<Sprite>();
    public List<Font> listFont = new List<Font>();
    public List<Sprite> listBuffIcon = new List<Sprite>();
    public List<Sprite> listQuestIcon = new List<Sprite>();
    public List<Sprite> listChallengeBattle = new List<Sprite>();

    /// <summary>
    /// The dictionaries are static, so every ResourceMgr instance shares them. They keep their
    /// entries until the domain reloads, and nothing here removes entries.
    /// </summary>
    protected static Dictionary<string, Sprite> dicUnitSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, RuntimeAnimatorController> dicUnitController = new Dictionary<string, RuntimeAnimatorController>();
    protected static Dictionary<string, AudioClip> dicAudioClip = new Dictionary<string, AudioClip>();
    protected static Dictionary<string, GameObject> dicMap = new Dictionary<string, GameObject>();
    protected static Dictionary<string, Sprite> dicMapSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dicEtcSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, GameObject> dicEtcPrefab = new Dictionary<string, GameObject>();
    protected static Dictionary<string, GameObject> dictRoom = new Dictionary<string, GameObject>();
    protected static Dictionary<string, Sprite> dictRoomSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictEggSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictEventSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictRelicSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictPowerSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictEquipment = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictRebirthStoreIcon = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Font> dictFont = new Dictionary<string, Font>();
    protected static Dictionary<string, Sprite> dictBuffIcon = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictQuestIcon = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictChallengeBattle = new Dictionary<string, Sprite>();

    /// <summary>
    /// Each list is handled the same way: null slots are skipped, and only the first asset with a
    /// given lower-cased name is kept. For example, sprites named "Slime" and "slime" both map to
    /// "slime", and the later one is dropped without notice. A second instance's Awake only adds
    /// names not seen before.
    /// </summary>
    void Awake() {
        foreach(Sprite sprite in listUnitSprite) {
            if(sprite == null) continue;
            if(!dicUnitSprite.ContainsKey(sprite.name.ToLower())) {
                dicUnitSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(Sprite sprite in listMapSprite) {
            if(sprite == null) continue;
            if(!dicMapSprite.ContainsKey(sprite.name.ToLower())) {
                dicMapSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        // Animator controllers are keyed exactly like sprites, by their lower-cased asset name.
        foreach(var sprite in listUnitController) {
            if(sprite == null) continue;
            if(!dicUnitController.ContainsKey(sprite.name.ToLower())) {
                dicUnitController.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(var audioClip in listAudioClip) {
            if(audioClip == null) continue;
            if(!dicAudioClip.ContainsKey(audioClip.name.ToLower())) {
                dicAudioClip.Add(audioClip.name.ToLower(), audioClip);
            }
        }

        foreach(var map in listMap) {
            if(map == null) continue;
            if(!dicMap.ContainsKey(map.name.ToLower())) {
                dicMap.Add(map.name.ToLower(), map);
            }
        }

        foreach(var sprite in listEtcSprite) {
            if(sprite == null) continue;
            if(!dicEtcSprite.ContainsKey(sprite.name.ToLower())) {
                dicEtcSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(var etcPrefab in listEtcPrefab) {
            if(etcPrefab == null) continue;
            if(!dicEtcPrefab.ContainsKey(etcPrefab.name.ToLower())) {
                dicEtcPrefab.Add(etcPrefab.name.ToLower(), etcPrefab);
            }
        }

        foreach(GameObject room in listRoom) {
            if(room == null) continue;
            if(!dictRoom.ContainsKey(room.name.ToLower())) {
                dictRoom.Add(room.name.ToLower(), room);
            }
        }

        foreach(Sprite sprite in listRoomSprite) {
            if(sprite == null) continue;
            if(!dictRoomSprite.ContainsKey(sprite.name.ToLower())) {
                dictRoomSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(Sprite sprite in listEggSprite) {
            if(sprite == null) continue;
            if(!dictEggSprite.ContainsKey(sprite.name.ToLower())) {
                dictEggSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(Sprite sprite in listEventSprite) {
            if(sprite == null) continue;
            if(!dictEventSprite.ContainsKey(sprite.name.ToLower())) {
                dictEventSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(Sprite sprite in listRelicSprite) {
            if(sprite == null) continue;
            if(!dictRelicSprite.ContainsKey(sprite.name.ToLower())) {
                dictRelicSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(Sprite sprite in listPowerSprite) {
            if(sprite == null) continue;
            if(!dictPowerSprite.ContainsKey(sprite.name.ToLower())) {
                dictPowerSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(var sprite in listEquipment) {
            if(sprite == null) continue;
            if(!dictEquipment.ContainsKey(sprite.name.ToLower())) {
                dictEquipment.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(var sprite in listRebirthStoreIcon) {
            if(sprite == null) continue;
            if(!dictRebirthStoreIcon.ContainsKey(sprite.name.ToLower())) {
                dictRebirthStoreIcon.Add(sprite.name.ToLower(), sprite);
            }
        }

        // Fonts are keyed by their asset name too, so GetFont needs the font asset's name, not a
        // family name.
        foreach(var font in listFont) {
            if(font == null) continue;
            if(!dictFont.ContainsKey(font.name.ToLower())) {
                dictFont.Add(font.name.ToLower(), font);
            }
        }

        foreach(var sprite in listBuffIcon) {
            if(sprite == null) continue;
            if(!dictBuffIcon.ContainsKey(sprite.name.ToLower())) {
                dictBuffIcon.Add(sprite.name.ToLower(), sprite);
            }
        }
        foreach(var sprite in listQuestIcon) {
            if(sprite == null) continue;
            if(!dictQuestIcon.ContainsKey(sprite.name.ToLower())) {
                dictQuestIcon.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach(var sprite in listChallengeBattle) {
            if(sprite == null) continue;
            if(!dictChallengeBattle.ContainsKey(sprite.name.ToLower())) {
                dictChallengeBattle.Add(sprite.name.ToLower(), sprite);
            }
        }
    }

    #region GetResource Functions
    /// <summary>
    /// Logs and returns null when the name is absent, so callers must handle a null sprite. A null
    /// name throws on ToLower here and in every getter below.
    /// </summary>
    public static Sprite GetSprite(string name) {
        if(!dicUnitSprite.ContainsKey(name.ToLower())) {
            Debug.Log(name + " sprite not find!!!");
            return null;
        }
        return dicUnitSprite[name.ToLower()];
    }

    /// <summary>
    /// This getter has no presence check, so an unknown name throws KeyNotFoundException, as it
    /// does in the later getters that use only the indexer.
    /// </summary>
    public static Sprite GetMapSprite(string name) {
        return dicMapSprite[name.ToLower()];
    }

    /// <summary>
    /// Returns null without logging when the clip is absent.
    /// </summary>
    public static AudioClip GetAudio(string name) {
        if(!dicAudioClip.ContainsKey(name.ToLower())) return null;
        return dicAudioClip[name.ToLower()];
    }

    public static RuntimeAnimatorController GetUnitController(string name) {
        return dicUnitController[name.ToLower()];
    }

    public static GameObject GetMapPrefab(string name) {
        return dicMap[name.ToLower()];
    }

    /// <summary>
    /// Logs the requested name as given, before lower-casing, and returns null when it is absent.
    /// The strName and sprite lookups in ActionData depend on this null result.
    /// </summary>
    public static Sprite GetEtcSprite(string name) {
        if(!dicEtcSprite.ContainsKey(name.ToLower())) {
            Debug.Log("Not Find \"" + name + "\" Sprite!!!");
            return null;
        }

        return dicEtcSprite[name.ToLower()];
    }

    /// <summary>
    /// The missing name is logged first, but the indexer still runs, so an absent prefab throws
    /// KeyNotFoundException after the log.
    /// </summary>
    public static GameObject GetEtcPrefab(string name) {
        if(!dicEtcPrefab.ContainsKey(name.ToLower()))
            Debug.Log(name);
        return dicEtcPrefab[name.ToLower()];
    }

    public static GameObject GetRoomPrefab(string name) {
        return dictRoom[name.ToLower()];
    }

    /// <summary>
    /// Returns null without logging when the room sprite is absent.
    /// </summary>
    public static Sprite GetRoomSprite(string name) {
        if(dictRoomSprite.ContainsKey(name.ToLower())) {
            return dictRoomSprite[name.ToLower()];
        }
        else return null;
    }

    public static Sprite GetEggSprite(string name) {
        return dictEggSprite[name.ToLower()];
    }

    public static Sprite GetEventSprite(string name) {
        return dictEventSprite[name.ToLower()];
    }

    public static Sprite GetRelicSprite(string name) {
        return dictRelicSprite[name.ToLower()];
    }

    public static Sprite GetPowerSprite(string name) {
        return dictPowerSprite[name.ToLower()];
    }

    public static Sprite GetEquipment(string name) {
        return dictEquipment[name.ToLower()];
    }

    public static Sprite GetRebirthStoreIcon(string name) {
        return dictRebirthStoreIcon[name.ToLower()];
    }
    /// <summary>
    /// Throws KeyNotFoundException when the name is absent.
    /// </summary>
    public static Font GetFont(string name) {
        return dictFont[name.ToLower()];
    }

    public static Sprite GetBuffIcon(string name) {
        return dictBuffIcon[name.ToLower()];
    }
    public static Sprite GetQuestIcon(string name) {
        return dictQuestIcon[name.ToLower()];
    }

    /// <summary>
    /// Uses the indexer directly, like the other sprite getters without a check.
    /// </summary>
    public static Sprite GetChallengeBattle(string name) {
        return dictChallengeBattle[name.ToLower()];
    }
    #endregion
}
