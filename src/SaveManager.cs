/*
 * Persists the game's player state (GC.current) and options (GC.option) with BinaryFormatter, as
 * Base64 strings in the anti-cheat library's ObscuredPrefs, and also turns the player state into
 * raw bytes for cloud save. Loading fills in null collections, copies saved value dictionaries
 * into GC's live getters and setters, then runs CheckVIP. CheckVIP rebuilds the expected Maseog
 * balance from progress and purchases and sets a "VIP" pref on a mismatch. Saving does the reverse
 * copy first, so the dictionaries hold current values. Player data must load before options,
 * because the option load reads GC.current.dataMW.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using CALMENO;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Pref key for the Base64 player save written by PlayerDataSave and read by PlayerDataLoad.
    /// </summary>
    protected static string dataKey = "GameData";
    /// <summary>
    /// Pref key for the Base64 option save.
    /// </summary>
    protected static string optionKey = "OptionData";

    /// <summary>
    /// Assigned only in Start, so it is still null while Awake runs the loads.
    /// </summary>
    public static SaveManager obj = null;

    /// <summary>
    /// Holds a deserialized cloud save apart from GC.current; GetLoadData fills it and the popup is
    /// then told it is ready.
    /// </summary>
    public static SaveData cloudData;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Player data loads first: OptionDataLoad checks GC.current.dataMW to decide whether to
        // keep eLastPower.
        PlayerDataLoad();
        OptionDataLoad();
    }
    private void Start()
    {
        obj = this;
    }

    #region Local Save/Load

    //player data
    public static void PlayerDataSave()
    {
        // Nothing is written while GC.isVIP is true, so the last stored save is left as it was.
        if(GC.isVIP)
        {
            return;
        }

        // Copies live GC values into the save dictionaries so the serialized object holds current
        // numbers.
        CallPrefsDataBeforeSave();

        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();
        bf.Serialize(stream, GC.current);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(dataKey, Convert.ToBase64String(stream.GetBuffer()));
    }

    public static void PlayerDataLoad()
    {
        string strJsonUserBase64 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(dataKey);
        // With no stored save, deserialization is skipped and GC.current keeps whatever it already
        // held; the checks below still run.
        if (strJsonUserBase64 != string.Empty)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(strJsonUserBase64));
            GC.current = (SaveData)bf.Deserialize(stream);

            // A negative rebirth exp read from the save is clamped to 0.
            if (GC.nUserRebirthExp < 0)
            {
                GC.nUserRebirthExp = 0;
            }
            RefreshNullList(); //null 되는 리스트 체크
            SavePrefsDataAfterLoad();
        }
        // Makes sure the store key is set: System.Random.Next excludes its upper bound, so the
        // value is a six-digit number from 100000 to 999999.
        if (GC.GetLong(ValueKey.eRandomRebirthStoreKey) == 0)
        {
            System.Random r = new System.Random();
            GC.SetLong(ValueKey.eRandomRebirthStoreKey, r.Next(100000, 1000000));
        }
        // Moves any amount held in the int slot of eUserRebirthExp into its long slot and zeroes
        // the int. For example, int 40 and long 100 become long 140 and int 0.
        if (GC.GetInt(ValueKey.eUserRebirthExp) > 0)
        {
            GC.AddLong(ValueKey.eUserRebirthExp, GC.GetInt(ValueKey.eUserRebirthExp));
            GC.SetInt(ValueKey.eUserRebirthExp, 0);
        }

        CheckVIP();
    }

    /// <summary>
    /// Sets the "VIP" bool in ObscuredPrefs when the current Maseog balance disagrees with the
    /// total rebuilt here from rebirth level, quest rewards, shop bonuses and challenge rewards,
    /// minus store spending. It only ever sets the flag to true and never clears it.
    /// </summary>
    public static void CheckVIP()
    {
        // Starting total: rebirth level times Maseog per level, e.g. level 3 with 10 per level
        // gives 30.
        long JewelAll = GC.nUserRebirthLv * GC.nLvMaseog;
        List<QuestType> listQuestClearKey = new List<QuestType>(GC.current.dictQuest.Keys);
        for (int i = 0; i < listQuestClearKey.Count; i++)
        {
            int step = GC.GetPlayerQuestCompleteStep(listQuestClearKey[i]);
            if (step <= 0)
                continue;

            QuestData queslData = BData.GetQuest(listQuestClearKey[i]);
            // Adds the reward of each completed step. With step 2, listReward[0] and listReward[1]
            // are added, so listReward needs at least step entries.
            for (int j = 0; j < step; j++)
            {
                JewelAll = JewelAll + queslData.listReward[j];
            }
        }

        List<ShopID> listShopKey = new List<ShopID>(GC.current.dictShop.Keys);
        List<RebirthStorePackData> listSpecialData = new List<RebirthStorePackData>();
        listSpecialData.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));
        for (int i = 0; i < listShopKey.Count; i++)
        {
            // Each ShopID name is parsed as a ValueKey. Enum.Parse throws if there is no ValueKey
            // with that name.
            RebirthStorePackData storeData = BData.GetRebirthStorePackData((ValueKey)Enum.Parse(typeof(ValueKey), listShopKey[i].ToString()));
            for (int j = 0; j < storeData.listDetail.Count; j++)
            {
                ValueKey key = storeData.listDetail[j];
                // Each detail key of a bought shop pack adds the cost of every eMaseog-category
                // pack that lists that key, so a key found in two such packs adds both costs.
                for (int k = 0; k < listSpecialData.Count; k++)
                {
                    if (listSpecialData[k].listDetail.Contains(key))
                    {
                        JewelAll = JewelAll + listSpecialData[k].nCost;
                    }
                }
            }
        }
        // Each of the seven challenges cleared at index 0 adds its reward string parsed as a long.
        // long.Parse throws if the string is not numeric.
        JewelAll = JewelAll + (GC.CheckChallengeBattleClear(ChallengeBattleKey.eMetronome, 0) ? long.Parse(GC.GetChallengeReward(ChallengeBattleKey.eMetronome, 0)) : 0);
        JewelAll = JewelAll + (GC.CheckChallengeBattleClear(ChallengeBattleKey.eChoiceAB, 0) ? long.Parse(GC.GetChallengeReward(ChallengeBattleKey.eChoiceAB, 0)) : 0);
        JewelAll = JewelAll + (GC.CheckChallengeBattleClear(ChallengeBattleKey.eCareMawang, 0) ? long.Parse(GC.GetChallengeReward(ChallengeBattleKey.eCareMawang, 0)) : 0);
        JewelAll = JewelAll + (GC.CheckChallengeBattleClear(ChallengeBattleKey.ePoorTenant, 0) ? long.Parse(GC.GetChallengeReward(ChallengeBattleKey.ePoorTenant, 0)) : 0);
        JewelAll = JewelAll + (GC.CheckChallengeBattleClear(ChallengeBattleKey.eBreakIllusion, 0) ? long.Parse(GC.GetChallengeReward(ChallengeBattleKey.eBreakIllusion, 0)) : 0);
        JewelAll = JewelAll + (GC.CheckChallengeBattleClear(ChallengeBattleKey.eUnknownFate, 0) ? long.Parse(GC.GetChallengeReward(ChallengeBattleKey.eUnknownFate, 0)) : 0);
        JewelAll = JewelAll + (GC.CheckChallengeBattleClear(ChallengeBattleKey.eEarthquake, 0) ? long.Parse(GC.GetChallengeReward(ChallengeBattleKey.eEarthquake, 0)) : 0);


        // Maseog spent: for every detail of each eMaseog pack, total buy count times that pack's
        // cost.
        long uSub = 0;
        List<RebirthStorePackData> listJewel = new List<RebirthStorePackData>();
        listJewel.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));
        for (int i = 0; i < listJewel.Count; i++)
        {
            for (int j = 0; j < listJewel[i].listDetail.Count; j++)
            {
                uSub = uSub + (GC.GetRebirthStoreTotalBuyCnt(listJewel[i].listDetail[j]) * listJewel[i].nCost);
            }
        }

        // Flags when the balance is above 50000, negative, or not exactly earned minus spent.
        // Example: earned 500 and spent 200 pass only with uMaseog 300; 301 sets the flag.
        if (GC.uMaseog > 50000 || GC.uMaseog < 0 || (JewelAll - uSub) - GC.uMaseog != 0)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("VIP", true);
        }
    }

    /// <summary>
    /// Gives every listed collection in GC.current an empty instance if the deserialized save left
    /// it null, so later code can use them without null checks.
    /// </summary>
    public static void RefreshNullList()
    {
        if (GC.current.listUnlockRoom == null)
            GC.current.listUnlockRoom = new List<RoomKey>();
        if (GC.current.listUnlockRelic == null)
            GC.current.listUnlockRelic = new List<RelicKey>();
        if (GC.current.listUnlockUnit == null)
            GC.current.listUnlockUnit = new List<short>();

        if (GC.current.listLogRoom == null)
            GC.current.listLogRoom = new List<RoomKey>();
        if (GC.current.listLogRelic == null)
            GC.current.listLogRelic = new List<RelicKey>();
        if (GC.current.listLogUnit == null)
            GC.current.listLogUnit = new List<short>();
        if (GC.current.listLogHero == null)
            GC.current.listLogHero = new List<short>();
        if (GC.current.listLogEquipment == null)
            GC.current.listLogEquipment = new List<short>();


        if (GC.current.listSuccMonster == null)
            GC.current.listSuccMonster = new List<PlayerMonsterData>();
        if (GC.current.listSuccRoom == null)
            GC.current.listSuccRoom = new List<PlayerAreaData>();

        if (GC.current.dictRebirthStore == null)
            GC.current.dictRebirthStore = new Dictionary<ValueKey, PlayerRebirthStoreData>();
        if (GC.current.dictShop == null)
            GC.current.dictShop = new Dictionary<ShopID, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();

        if (GC.current.listUnlockUnitSkin == null)
            GC.current.listUnlockUnitSkin = new List<UnitSkinKey>();

        if (GC.current.dictHeroUpgrade == null)
            GC.current.dictHeroUpgrade = new Dictionary<long, PlayerHeroUpgradeData>();

        if (GC.current.listSaveRoom == null)
            GC.current.listSaveRoom = new List<PlayerAreaData>();
        if (GC.current.listSaveMonster == null)
            GC.current.listSaveMonster = new List<PlayerMonsterData>();

        if (GC.current.listUnlockEquip == null)
            GC.current.listUnlockEquip = new List<short>();

        if (GC.current.listUnlockSkill == null)
            GC.current.listUnlockSkill = new List<SkillKey>();

        if (GC.current.listQuestFail == null)
            GC.current.listQuestFail = new List<QuestType>();

        if (GC.current.listTaskTreePoint == null) //이곳에 SetTaskTree도 넣어줌.
            GC.current.listTaskTreePoint = new List<int[,]>();
        if (GC.current.dictChallenge == null)
            GC.current.dictChallenge = new Dictionary<ChallengeBattleKey, PlayerChallengeBattle>();

        // Must come after the null check above. An empty point list sets up the task tree: a
        // missing grid becomes 11 by 20, GetLength(0) is 11, the center row is floor(10 * 0.5) =
        // 5, and SetTaskTreePoint(5, -1) is called.
        if (GC.current.listTaskTreePoint.Count == 0)
        {
            if (GC.current.eTaskTree == null)
                GC.current.eTaskTree = new TaskKey[11, 20];

            int iY = GC.current.eTaskTree.GetLength(0);
            int iYCenter = Mathf.FloorToInt((iY - 1) * 0.5f);

            //task tree
            GC.SetTaskTreePoint(iYCenter, -1);
        }

        if (GC.current.listBanMonster == null)
            GC.current.listBanMonster = new List<short>();
        if (GC.current.listBanRelic == null)
            GC.current.listBanRelic = new List<RelicKey>();
        if (GC.current.listBanUnlockMonster == null)
            GC.current.listBanUnlockMonster = new List<short>();
        if (GC.current.listBanUnlockRelic == null)
            GC.current.listBanUnlockRelic = new List<RelicKey>();
        if (GC.current.listBanUnlockRoom == null)
            GC.current.listBanUnlockRoom = new List<RoomKey>();
        if (GC.current.listBanRoom == null)
            GC.current.listBanRoom = new List<RoomKey>();

        if (GC.current.dictBook == null)
            GC.current.dictBook = new Dictionary<BookKey, PlayerBookData>();
    }

    //option data
    public static void OptionDataSave()
    {
        Debug.Log("save option data");

        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();

        // Serializes the whole SaveOption object, then stores it Base64-encoded under optionKey.
        bf.Serialize(stream, GC.option);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(optionKey, Convert.ToBase64String(stream.GetBuffer()));
    }

    public static void OptionDataLoad()
    {
        Debug.Log("load option data");

        string str = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(optionKey);
        if (str != string.Empty)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(str));

            GC.option = (SaveOption)bf.Deserialize(stream);

            // The remembered power is cleared when there is no dataMW, or when that power's
            // sUserID differs from dataMW.sID.
            if (GC.option.eLastPower != PowerKey.eNone)
            {
                if (GC.current.dataMW != null)
                {
                    if (BData.GetPower(GC.option.eLastPower).sUserID != GC.current.dataMW.sID)
                    {
                        GC.option.eLastPower = PowerKey.eNone;
                    }
                }
                else
                {
                    GC.option.eLastPower = PowerKey.eNone;
                }
            }

            Debug.Log("Save Power : " + GC.option.eLastPower);
        }
        else
        {
            Debug.Log("New Option Data");
            GC.option = new SaveOption();

            // A first run picks the language index from the device language, and both Chinese and
            // ChineseSimplified map to 3. Any language not listed gets 2.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    GC.option.nLanguage = 0;
                    break;
                case SystemLanguage.Japanese:
                    GC.option.nLanguage = 1;
                    break;
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.Chinese:
                    GC.option.nLanguage = 3;
                    break;
                case SystemLanguage.ChineseTraditional:
                    GC.option.nLanguage = 4;
                    break;
                default:
                    GC.option.nLanguage = 2;
                    break;
            }
        }
    }

    #endregion

    #region Cloud

    //Cloud Save
    public static byte[] GetSaveData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();

        // Syncs the value dictionaries as PlayerDataSave does. This path does not check GC.isVIP.
        CallPrefsDataBeforeSave();


        SaveData sourceData = GC.current;
        bf.Serialize(stream, sourceData);

        // ToArray returns only the bytes written, and the cloud code receives them raw, not as
        // Base64.
        return stream.ToArray();
    }

    public static void GetLoadData(byte[] bytes)
    {
        // Null and empty inputs both report failure through GPGSMgr and stop before
        // deserialization.
        if (bytes == null)
        {
            GPGSMgr.single.OnCloudLoadFailed();
            return;
        }
        if(bytes.Length == 0)
        {
            GPGSMgr.single.OnCloudLoadFailed();
            return;
        }


        BinaryFormatter bf = new BinaryFormatter();
        // With Simple assembly style, types are resolved without requiring an exact assembly
        // version match.
        bf.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
        // The result goes to cloudData and not GC.current. A malformed byte array makes
        // Deserialize throw, and nothing catches it here.
        cloudData = (SaveData)bf.Deserialize(new MemoryStream(bytes));

        if (PopupCloudData.obj != null)
        {
            PopupCloudData.obj.SetState(PopupCloudData.State.eCloudLoadReady);
        }
    }

    #endregion


    #region ETC
    public static void CallPrefsDataBeforeSave()
    {
        // Self-assignment, left as is. If nGold is a property, both its getter and setter run
        // here.
        GC.nGold = GC.nGold; //이거신기함.
        GC.current.nDay = GC.nDay;
        List<ValueKey> keyList = null;
        // Only keys already in each dictionary are refreshed, so a value never added to a
        // dictionary is not saved. Copying the keys into a list first lets the loop assign through
        // the indexer without enumerating the dictionary it changes.
        keyList = new List<ValueKey>(GC.current.dictLongValues.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            GC.current.dictLongValues[keyList[i]] = GC.GetLong(keyList[i]);
        }
        keyList = new List<ValueKey>(GC.current.dictIntValues.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            GC.current.dictIntValues[keyList[i]] = GC.GetInt(keyList[i]);
        }
        keyList = new List<ValueKey>(GC.current.dictFloatValues.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            GC.current.dictFloatValues[keyList[i]] = GC.GetFloat(keyList[i]);
        }

        // Stamps the save with the running application version.
        GC.current.strVersion = Application.version;
    }

    public static void SavePrefsDataAfterLoad()
    {
        // Gold is restored from the eGold entry before the generic loop also passes it to SetLong.
        if (GC.current.dictLongValues.ContainsKey(ValueKey.eGold))
        {
            GC.nGold = GC.current.dictLongValues[ValueKey.eGold];
        }


        List<ValueKey> keyList = null;
        // Pushes every saved long, int and float back through GC's setters, the reverse of
        // CallPrefsDataBeforeSave.
        keyList = new List<ValueKey>(GC.current.dictLongValues.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            GC.SetLong(keyList[i], GC.current.dictLongValues[keyList[i]]);
        }
        keyList = new List<ValueKey>(GC.current.dictIntValues.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            GC.SetInt(keyList[i], GC.current.dictIntValues[keyList[i]]);
        }
        keyList = new List<ValueKey>(GC.current.dictFloatValues.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            GC.SetFloat(keyList[i], GC.current.dictFloatValues[keyList[i]]);
        }
        GC.nDay = GC.current.nDay;
    }

    #endregion
}
