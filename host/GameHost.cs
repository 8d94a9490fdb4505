/*
 * The engine's part that a Unity build would play: loads the tables into BData, fills ResourceMgr
 * with blank placeholder assets and prefabs under the names the scripts ask for, builds the three
 * scenes (what the scene files hold in Unity) and runs the typed commands frame by frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public static partial class GameHost
{
    public const string strFirstScene = "0_Start";

    static readonly Assembly asmGame = typeof(BData).Assembly;
    static GameObject goPrefabs;

    // 페이지 프리팹 이름 중 클래스 이름과 다른 것
    static readonly Dictionary<string, Type> dictPrefabAlias = new Dictionary<string, Type>
    {
        { "PopupOption", typeof(pageOption) },
        { "PopupHeroUpgrade", typeof(PopupHeroUpgarde) },
        { "PopupSuccession", typeof(PopupSuccessionMsg) },
        { "PopupRelicInven", typeof(popupRelicInven) },
        { "PopupCongratulation", typeof(popupCongratulation) },
        { "Tooltip", typeof(Tooltip) },
        { "CardItem", typeof(ScrollItemCard) },
        { "ActionCardItem", typeof(ActionCard) },
        { "HeroUnit", typeof(Hero) },
        { "Room", typeof(Room) },
    };

    public static string strDataDir = Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>
    /// Starts the game as the engine would: registers the scenes and loads the first one.
    /// strSaveDir is the folder of the prefs file and the cloud saves.
    /// </summary>
    public static void Start(string strSaveDir)
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(strSaveDir);
        Application.persistentDataPath = strSaveDir;
        goPrefabs = null;
        listEffect = null;

        EngineLoop.RegisterScene(strFirstScene, BuildFirstScene);
        EngineLoop.RegisterScene("1_Title", () => AddPage(typeof(pageTitle), SetupTitleScene));
        EngineLoop.RegisterScene("2_Defence", () => AddPage(typeof(pageDefence), go =>
        {
            SetupDefenceScene(go);
            SetupBattleScene(go);
            SetupActionScene(go);
        }));
        EngineLoop.LoadScene(strFirstScene);
    }

    static void BuildFirstScene()
    {
        GameObject goData = new GameObject("BData");
        goData.SetActive(false);
        BData data = goData.AddComponent<BData>();
        LoadTables(data);
        goData.SetActive(true);

        GameObject goRes = new GameObject("ResourceMgr");
        goRes.SetActive(false);
        FillResources(goRes.AddComponent<ResourceMgr>());
        goRes.SetActive(true);

        new GameObject("SaveManager").AddComponent<SaveManager>();
        new GameObject("GPGSMgr").AddComponent<GPGSMgr>();
        new GameObject("Purchaser").AddComponent<Purchaser>();
        AddPage(typeof(pageStart), null);
    }

    // 씬마다, 프리팹마다 씬 파일이 하는 배선 (TitleScene.cs, DefenceScene.cs ...)
    static partial void SetupTitleScene(GameObject go);
    static partial void SetupDefenceScene(GameObject go);
    static partial void SetupTitlePrefab(string strName, GameObject go);
    static partial void SetupStorePrefab(string strName, GameObject go);
    static partial void SetupDefencePrefab(string strName, GameObject go);
    static partial void SetupPanelPrefab(string strName, GameObject go);
    static partial void SetupBattleScene(GameObject go);
    static partial void SetupBattlePrefab(string strName, GameObject go);
    static partial void SetupActionScene(GameObject go);
    static partial void SetupActionPrefab(string strName, GameObject go);

    /// <summary>
    /// A scene's page: its scripts wake once the setup has wired what the scene file would.
    /// </summary>
    static GameObject AddPage(Type type, Action<GameObject> setup)
    {
        GameObject go = new GameObject(type.Name);
        go.SetActive(false);
        go.AddComponent<Canvas>();
        go.AddComponent<GraphicRaycaster>();
        go.AddComponent(type);
        setup?.Invoke(go);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// n blank children of go carrying T, for an array or list that the code indexes.
    /// </summary>
    public static T[] Children<T>(GameObject go, string strName, int n) where T : Component
    {
        T[] ary = new T[n];
        for (int i = 0; i < n; i++)
        {
            GameObject goChild = new GameObject(strName + i);
            goChild.transform.SetParent(go.transform);
            ary[i] = goChild.AddComponent<T>();
        }
        return ary;
    }

    /// <summary>
    /// Puts the objects (GameObjects or components) under parent, as the scene's hierarchy holds them.
    /// </summary>
    static void Under(UnityEngine.Object parent, params UnityEngine.Object[] items)
    {
        Transform tParent = parent is GameObject goParent ? goParent.transform : ((Component)parent).transform;
        foreach (UnityEngine.Object item in items)
        {
            (item is GameObject goItem ? goItem.transform : ((Component)item).transform).SetParent(tParent);
        }
    }

    /// <summary>
    /// A clone of the "CardItem" prefab under goParent.
    /// </summary>
    static ScrollItemCard CardItem(GameObject goParent, bool bActive = true)
    {
        GameObject goCard = UnityEngine.Object.Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
        goCard.transform.SetParent(goParent.transform);
        goCard.SetActive(bActive);
        return goCard.GetComponent<ScrollItemCard>();
    }

    /// <summary>
    /// data/<Class>.json -> the field of BData that has that type.
    /// </summary>
    static void LoadTables(BData data)
    {
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        foreach (FieldInfo field in typeof(BData).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            string strPath = Path.Combine(strDataDir, field.FieldType.Name + ".json");
            if (!typeof(ScriptableObject).IsAssignableFrom(field.FieldType) || !File.Exists(strPath))
            {
                continue;
            }
            object table = JsonSerializer.Deserialize(File.ReadAllText(strPath), field.FieldType, options);
            ((ScriptableObject)table).name = field.FieldType.Name;
            field.SetValue(data, table);
        }
    }

    static T Asset<T>(string strName) where T : UnityEngine.Object, new()
    {
        return new T { name = strName };
    }

    static void AddSprites(List<Sprite> list, IEnumerable<string> names)
    {
        list.AddRange(names.Where(s => !string.IsNullOrEmpty(s)).Distinct().Select(Asset<Sprite>));
    }

    /// <summary>
    /// Blank placeholders under every name that a throwing getter of ResourceMgr is asked for.
    /// </summary>
    static void FillResources(ResourceMgr res)
    {
        List<string> listController = new List<string>();
        foreach (UnitData unit in BData.dictUnit.Values)
        {
            listController.Add(unit.strController);
            AddSprites(res.listUnitSprite, new[] { unit.strSprite, unit.strIcon, unit.strSpriteDead, unit.strSprite + "_idle01", unit.strSprite + "_damage", unit.strSprite + "_icon" });
        }
        foreach (UnitSkinData skin in BData.dictUnitSkin.Values)
        {
            listController.Add(skin.strController);
            AddSprites(res.listUnitSprite, new[] { skin.strSprite, skin.strSprite + "_idle01", skin.strSprite + "_damage", skin.strSprite + "_icon" });
        }
        res.listUnitController.AddRange(listController.Where(s => !string.IsNullOrEmpty(s))
            .SelectMany(s => new[] { s, s + "_UI" }).Distinct().Select(Asset<RuntimeAnimatorController>));

        AddSprites(res.listEventSprite, Enum.GetNames(typeof(EventKey)));
        AddSprites(res.listRelicSprite, Enum.GetNames(typeof(RelicKey)));
        AddSprites(res.listPowerSprite, Enum.GetNames(typeof(PowerKey)));
        AddSprites(res.listRebirthStoreIcon, Enum.GetNames(typeof(ValueKey)));
        AddSprites(res.listChallengeBattle, Enum.GetNames(typeof(ChallengeBattleKey)));
        AddSprites(res.listEggSprite, BData.dictEgg.Values.Select(e => e.strSprite));
        AddSprites(res.listEquipment, BData.dictEquipment.Values.Select(e => e.strIcon));
        AddSprites(res.listBuffIcon, BData.dictBuff.Values.Select(b => b.strReplace.Replace("[", string.Empty).Replace("]", string.Empty)));
        AddSprites(res.listQuestIcon, BData.dictQuest.Values.SelectMany(q => q.listMax.Select(n => q.eType + "_" + n)));
        res.listFont.AddRange(new[] { "JKG-M_3", "AritaHeiti-Medium", "GyeonggiBatang" }.Select(Asset<Font>));
        // 코드와 표가 틀거나 울리는 소리마다 빈 소리
        res.listAudioClip.AddRange(new[] { "intro", "bgm_event", "readyForBattle2", "battle03", "battle04", "Menu3D_pageStart", "Pickup&Clicks114_btClick",
            "DropScroll02", "DropBones01_selectCard", "DropAmuletGemsRingsSounds07_getReward", "Sword confirm", "010_01", "010_02", "011_01", "011_02",
            "033_01", "033_02", "033_04", "033_05", "se_051_monCom", "se_097_actioncardselect", "se_101_onbattle", "se_108_gold", "se_110_lvup",
            "se_111_rebirth", "PowerUp04_culture", "PowerUp68_getReward", "Dead0", "Dead1", "Dead2", "victory2", "mawangDead", "MonsterShot",
            "DropGems08_getMs", "DropGauntlets01_setEq", "CraftingWood01_build", "heroBoss" }
            .Concat(BData.dictSkill.Values.Select(d => d.strSound)).Concat(BData.dictPower.Values.Select(d => d.strSound))
            .Concat(BData.dictRoomKind.Values.Select(d => d.strSound)).Where(s => !string.IsNullOrEmpty(s)).Distinct().Select(Asset<AudioClip>));

        foreach (string strMap in new[] { "C01", "C02", "C03", "R01", "R02", "R03", "L01", "L02", "L03" })
        {
            res.listMap.Add(Prefab(strMap, typeof(Area)));
        }
        // 별칭이 먼저: ResourceMgr 는 소문자 이름이 같은 것 중 처음 것을 쓴다 (PopupRelicInven, popupRelicInven)
        foreach (KeyValuePair<string, Type> pair in dictPrefabAlias)
        {
            res.listEtcPrefab.Add(Prefab(pair.Key, pair.Value));
        }
        foreach (Type type in asmGame.GetTypes().Where(t => typeof(UIPage).IsAssignableFrom(t) && !typeof(UIMgr).IsAssignableFrom(t)))
        {
            res.listEtcPrefab.Add(Prefab(type.Name, type));
        }
    }

    /// <summary>
    /// A prefab: an object kept under an inactive holder so that its scripts wake only in clones.
    /// </summary>
    static GameObject Prefab(string strName, Type type)
    {
        if (goPrefabs == null)
        {
            goPrefabs = new GameObject("Prefabs");
            goPrefabs.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(goPrefabs);
        }
        GameObject go = new GameObject(strName);
        go.transform.SetParent(goPrefabs.transform);
        if (typeof(UIPage).IsAssignableFrom(type))
        {
            go.AddComponent<Canvas>();
            go.AddComponent<GraphicRaycaster>();
        }
        go.AddComponent(type);
        SetupTitlePrefab(strName, go);
        SetupStorePrefab(strName, go);
        SetupDefencePrefab(strName, go);
        SetupPanelPrefab(strName, go);
        SetupBattlePrefab(strName, go);
        SetupActionPrefab(strName, go);
        return go;
    }

    #region Commands
    /// <summary>
    /// Runs one typed command and the frame after it; returns what it prints.
    /// </summary>
    public static string Command(string strLine)
    {
        string[] words = strLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        string strOut = string.Empty;
        switch (words[0])
        {
            case "tap":
                Input.QueueTap();
                break;
            case "key":
                Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "wait":
                Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                return string.Empty;
            case "call":
                strOut = Call(words[1], words.Skip(2).ToArray());
                break;
            case "screen":
                return Screen();
            default:
                return "unknown command: " + words[0];
        }
        EngineLoop.Frame();
        return strOut;
    }

    public static void Wait(float fSeconds)
    {
        for (float f = 0; f < fSeconds && !Application.bQuit; f += EngineLoop.fStep)
        {
            EngineLoop.Frame();
        }
    }

    /// <summary>
    /// TYPE[#N].METHOD ARGS: the public method of the first (or Nth, from 1) active component of
    /// that type, as a button's click would call it.
    /// </summary>
    static string Call(string strTarget, string[] args)
    {
        int nDot = strTarget.LastIndexOf('.');
        string strType = strTarget.Substring(0, nDot);
        string strMethod = strTarget.Substring(nDot + 1);
        int nIndex = 1;
        int nHash = strType.IndexOf('#');
        if (nHash >= 0)
        {
            nIndex = int.Parse(strType.Substring(nHash + 1));
            strType = strType.Substring(0, nHash);
        }
        Type type = asmGame.GetTypes().Concat(typeof(Slider).Assembly.GetTypes()).FirstOrDefault(t => t.Name == strType);
        if (type == null)
        {
            return "no type " + strType;
        }
        Component target = EngineLoop.AllObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent(type)).Where(c => c != null).Skip(nIndex - 1).FirstOrDefault();
        if (target == null)
        {
            return "no active " + strType;
        }
        // 인자를 받을 수 있는 첫 오버로드, 단추가 부르는 것부터 (단추가 넘기는 항목이면 그 항목을 받는 것)
        foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => m.Name == strMethod && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
            .OrderBy(m => IsHandler(m) ? 0 : 1))
        {
            ParameterInfo[] pars = method.GetParameters();
            object[] values = new object[pars.Length];
            try
            {
                for (int i = 0; i < pars.Length; i++)
                {
                    values[i] = i < args.Length ? Convert(args[i], pars[i].ParameterType) : pars[i].DefaultValue;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is InvalidOperationException)
            {
                continue;
            }
            string strRefusal = Refusal(target, method, args, values);
            if (strRefusal != null)
            {
                return strRefusal;
            }
            object ret = method.Invoke(method.IsStatic ? null : target, values);
            return ret == null ? string.Empty : ret.ToString();
        }
        return "no method " + strMethod + " that takes " + string.Join(" ", args);
    }

    static object Convert(string strArg, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, strArg);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            // TYPE[#N]: the first (or Nth) active component of that type, as a button passes its item
            string[] parts = strArg.Split('#');
            Type typeArg = asmGame.GetTypes().FirstOrDefault(t => t.Name == parts[0] && type.IsAssignableFrom(t));
            if (typeArg == null)
            {
                // 오브젝트 이름: 그 이름의 활성 오브젝트가 가진 것 (분류 단추의 Image 등)
                return EngineLoop.AllObjects().First(go => go.activeInHierarchy && go.name == strArg).GetComponent(type);
            }
            return EngineLoop.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent(typeArg))
                .Where(c => c != null).Skip(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0).First();
        }
        return System.Convert.ChangeType(strArg, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The focused page's name and the words of its active Text components.
    /// </summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        UIPage page = UIMgr.focused;
        if (page == null)
        {
            return "(no page)";
        }
        sb.AppendLine("[" + page.GetType().Name + "]");
        foreach (Text text in page.GetComponentsInChildren<Text>(false))
        {
            if (!string.IsNullOrEmpty(text.text))
            {
                sb.AppendLine(text.name + ": " + text.text);
            }
        }
        // 던전의 방들 (그림으로만 보이는 것): 칸 번호와 방
        foreach (Room room in page.GetComponentsInChildren<Room>(false))
        {
            sb.AppendLine("Room" + room.scArea.uAreaUID + ": " + room.eRoom);
        }
        return sb.ToString().TrimEnd();
    }
    #endregion
}
