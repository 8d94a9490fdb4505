/*
 * Provides player-state helpers for stored numbers, the rebirth store, relics, battle stats and
 * description text. Long and float values are written both to in-memory dictionaries and to
 * ObscuredPrefs, but the getters read back only from ObscuredPrefs. Rebirth store purchases and
 * unlocks update player data, then save, refresh game data and recompute store factors, in that
 * order. Relic counts in dictRelic drive the boolean relic checks and the relic terms in
 * CalcBaseStat, which builds stats for monsters, the MW and heroes. The description builders
 * replace bracketed placeholders in data text with formatted, colour-tagged values.
 */
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public partial class GC : MonoBehaviour
{
    #region 숫자 변수 Enum Key 관리
    /// <summary>
    /// Writes the value to dictLongValues and to ObscuredPrefs under "CryptLong" plus the enum
    /// name, then returns the value it stored.
    /// </summary>
    public static long SetLong(ValueKey eKey, long uValue)
    {
        if (!current.dictLongValues.ContainsKey(eKey))
        {
            current.dictLongValues.Add(eKey, (ObscuredLong)0L);
        }
        current.dictLongValues[eKey] = (ObscuredLong)uValue;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong("CryptLong" + eKey.ToString(), uValue);
        return uValue;
    }

    /// <summary>
    /// Reads only the ObscuredPrefs copy, not dictLongValues, so a value is visible here only after
    /// SetLong stores it under the same key name.
    /// </summary>
    public static long GetLong(ValueKey eKey)
    {
        return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong("CryptLong" + eKey.ToString());
    }

    /// <summary>
    /// Does a read-modify-write through the prefs copy: a stored 1.5 plus 0.5 stores and returns 2.
    /// </summary>
    public static float AddFloat(ValueKey eKey, float fValue)
    {
        return SetFloat(eKey, GetFloat(eKey) + fValue);
    }

    /// <summary>
    /// Mirrors SetLong for floats with the "CryptFloat" prefix, so long and float values under the
    /// same key name are kept apart.
    /// </summary>
    public static float SetFloat(ValueKey eKey, float fValue)
    {
        if (!current.dictFloatValues.ContainsKey(eKey))
        {
            current.dictFloatValues.Add(eKey, (ObscuredFloat)0f);
        }
        current.dictFloatValues[eKey] = (ObscuredFloat)fValue;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("CryptFloat" + eKey.ToString(), fValue);
        return fValue;
    }

    public static float GetFloat(ValueKey eKey)
    {
        return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("CryptFloat" + eKey.ToString());
    }

    /// <summary>
    /// Replaces an existing monster entry by uID. Data for a uID not in dictMonster is ignored, so
    /// this never adds monsters.
    /// </summary>
    public static void SetPlayerMonsterData(PlayerMonsterData data)
    {
        if (current.dictMonster.ContainsKey(data.uID))
        {
            current.dictMonster[data.uID] = data;
        }
    }

    /// <summary>
    /// Looks up the cached factor from dictRebirthStoreFactor. A key with no entry reads as 0,
    /// which leaves multipliers of the form 1 + factor unchanged.
    /// </summary>
    public static float GetRebirthStoreFactor(ValueKey eKey)
    {
        if (!dictRebirthStoreFactor.ContainsKey(eKey))
            return 0f;
        return (float)dictRebirthStoreFactor[eKey];
    }
    #endregion

    #region 환생 상점
    /// <summary>
    /// Counts how often an item was unlocked by summing GetPlayerRebirthStoreDetailCnt for eKey
    /// over every pack in dictRebirthStore.
    /// </summary>
    public static int GetRebirthStoreTotalBuyCnt(ValueKey eKey)
    {
        int nCnt = 0;
        List<PlayerRebirthStoreData> list = new List<PlayerRebirthStoreData>(current.dictRebirthStore.Values);
        for (int i = 0; i < list.Count; i++)
        {
            nCnt += GetPlayerRebirthStoreDetailCnt(list[i].eKey, eKey);
        }
        return nCnt;
    }

    public static bool CheckBuyRebirthStoreItem(ValueKey eKey)
    {
        return GetRebirthStoreTotalBuyCnt(eKey) > 0;
    }

    /// <summary>
    /// Records nCnt more purchases of a pack, creating the player record on the first purchase. The
    /// save comes before BData.RefreshGameData and RefreshRebirthStoreFactor, and all three run
    /// after the new count is already in current.
    /// </summary>
    public static void BuyRebirthStore(ValueKey eKey, int nCnt)
    {
        Debug.Log(eKey + " buying!!!");
        PlayerRebirthStoreData data;
        if (current.dictRebirthStore.ContainsKey(eKey))
            data = current.dictRebirthStore[eKey];
        else
        {
            data = new PlayerRebirthStoreData();
            data.eKey = eKey;
            current.dictRebirthStore.Add(eKey, data);
        }
        data.nBuyCnt += nCnt;
        current.dictRebirthStore[eKey] = data;

        SaveManager.PlayerDataSave();
        BData.RefreshGameData();
        RefreshRebirthStoreFactor();

        if (pageTitle.obj != null)
            pageTitle.obj.InitState();
    }

    /// <summary>
    /// Unlocks item eKey inside pack ePackKey. It bumps the pack's detail count, then adds the
    /// unlocked thing to the matching player list, creating that list if it is null. A pack the
    /// player does not own makes the call return with nothing changed.
    /// </summary>
    public static void UnlockRebirthStoreItem(ValueKey ePackKey, ValueKey eKey)
    {
        Debug.Log(ePackKey + " buy ! " + eKey);
        PlayerRebirthStoreData packData = GetPlayerRebirthStoreData(ePackKey);
        if (packData == null)
            return;

        if (packData.dictDetail.ContainsKey(eKey))
            packData.dictDetail[eKey]++;
        else
            packData.dictDetail.Add(eKey, 1);
        current.dictRebirthStore[ePackKey] = packData;
        RebirthStoreData data = BData.GetRebirthStore(eKey);
        // Units and equipment come from fValue cast to short, while rooms, relics, skills and
        // skins are parsed by name from strValue. The MW wake branch and the skin branch both feed
        // listUnlockUnitSkin. Those two branches, plus the skill and equipment branches, skip a
        // key already present.
        if (data.eSubCategory == RebirthStoreCategory.eUnlockUnit)
        {
            if (current.listUnlockUnit == null)
                current.listUnlockUnit = new List<short>();
            current.listUnlockUnit.Add((short)data.fValue);
        }
        else if (data.eSubCategory == RebirthStoreCategory.eUnlockRoom)
        {
            if (current.listUnlockRoom == null)
                current.listUnlockRoom = new List<RoomKey>();
            current.listUnlockRoom.Add((RoomKey)System.Enum.Parse(typeof(RoomKey), data.strValue));
        }
        else if (data.eSubCategory == RebirthStoreCategory.eUnlockRelic)
        {
            if (current.listUnlockRelic == null)
                current.listUnlockRelic = new List<RelicKey>();
            current.listUnlockRelic.Add((RelicKey)System.Enum.Parse(typeof(RelicKey), data.strValue));
        }
        else if (data.eSubCategory == RebirthStoreCategory.eWakeMW)
        {
            if (current.listUnlockUnitSkin == null)
                current.listUnlockUnitSkin = new List<UnitSkinKey>();
            UnitSkinKey key = (UnitSkinKey)System.Enum.Parse(typeof(UnitSkinKey), data.strValue);
            if (!current.listUnlockUnitSkin.Contains(key))
                current.listUnlockUnitSkin.Add(key);
        }
        else if (data.eSubCategory == RebirthStoreCategory.eUnlockSkill)
        {
            if (current.listUnlockSkill == null)
                current.listUnlockSkill = new List<SkillKey>();
            SkillKey key = (SkillKey)System.Enum.Parse(typeof(SkillKey), data.strValue);
            if (!current.listUnlockSkill.Contains(key))
                current.listUnlockSkill.Add(key);
        }
        else if (data.eSubCategory == RebirthStoreCategory.eUnlockEquip)
        {
            if (current.listUnlockEquip == null)
                current.listUnlockEquip = new List<short>();
            if (!current.listUnlockEquip.Contains((short)data.fValue))
                current.listUnlockEquip.Add((short)data.fValue);
        }
        else if (data.eSubCategory == RebirthStoreCategory.eUnlockSkin)
        {
            if (current.listUnlockUnitSkin == null)
                current.listUnlockUnitSkin = new List<UnitSkinKey>();
            UnitSkinKey key = (UnitSkinKey)System.Enum.Parse(typeof(UnitSkinKey), data.strValue);
            if (!current.listUnlockUnitSkin.Contains(key))
                current.listUnlockUnitSkin.Add(key);
        }
        // After the lists change, the data is saved, game data and MW unlock items are rebuilt,
        // and factors are recomputed. The title page is reinitialised only for the listed
        // succession, ban and container keys.
        SaveManager.PlayerDataSave();
        BData.RefreshGameData();
        BData.ResetMWUnlockItem();
        RefreshRebirthStoreFactor();
        if (eKey == ValueKey.eSuccessionMon || eKey == ValueKey.eSuccessionMon2 || eKey == ValueKey.eSuccessionRoom
            || eKey == ValueKey.eSuccessionRoom2 || eKey == ValueKey.eMonsterBan || eKey == ValueKey.eMonsterContainer || eKey == ValueKey.eRoomContainer)
        {
            if (pageTitle.obj != null)
                pageTitle.obj.InitState();
        }
        // dictDetail[eKey] is sure to exist here, since the code above either incremented it or
        // added it.
        Debug.Log(ePackKey + " : " + eKey + "/" + current.dictRebirthStore[ePackKey].dictDetail[eKey]);
    }
    #endregion

    #region 유물 관련
    /// <summary>
    /// 유물 제거
    /// </summary>
    public static void RemoveRelic(RelicKey eKey)
    {
        // Removing the key, unlike InActiveRelic, also makes the GetRelicValue functions return 0,
        // since they test only ContainsKey.
        if (current.dictRelic.ContainsKey(eKey))
            current.dictRelic.Remove(eKey);
    }

    /// <summary>
    /// Gives the player a relic with count 1; owning it already resets the count to 1 rather than
    /// adding to it. Immediate one-time effects follow: stat changes to the MW, heals, gold or
    /// extra max mana, depending on the relic. The UI refresh and RefreshAbsentRelic run only when
    /// the defence page exists.
    /// </summary>
    public static void AddRelic(RelicKey eKey)
    {
        if (!current.dictRelic.ContainsKey(eKey))
            current.dictRelic.Add(eKey, (ObscuredInt)1);
        else
            current.dictRelic[eKey] = (ObscuredInt)1;
        AddItemLog(ItemType.eRelic, eKey);
        switch (eKey)
        {
            case RelicKey.eApple:
            case RelicKey.eGrape:
            case RelicKey.eOrange:
            case RelicKey.eBiscuit:
                // GetRelicValue01ToInt includes per-level growth, so the bonus is fixed at the MW
                // level at pickup; AddMWStat stores it once and later level gains do not change
                // it. For eBiscuit, the full heal below runs after this HP bonus, so it fills to
                // the raised maximum.
                AddMWStat(BuffKey.eHP, GetRelicValue01ToInt(eKey));
                break;
            case RelicKey.eSpanner:
                AddMWStat(BuffKey.eAttack, -GetRelicValue01ToInt(eKey));
                break;
        }

        // 생명의 물약
        if (eKey == RelicKey.eLifePotion)
            HealMawangByRate(1f);
        // 안전제일주의
        else if (eKey == RelicKey.eBiscuit)
            HealMawangByRate(1f);
        // 파편 전대
        else if (eKey == RelicKey.eUnknowRelic17)
        {
            // Gold is paid once, then InActiveRelic drops the count to 0. CheckRelic then reports
            // the relic inactive while its key stays in dictRelic.
            nGold += GetRelicValue01ToInt(RelicKey.eUnknowRelic17);
            InActiveRelic(eKey);
        }
        // 피의 상처
        else if (eKey == RelicKey.eUnknowRelic3)
        {
            // The count is overwritten with the relic's value, so InActiveRelic can spend it down
            // one per call until CheckRelic turns false. A value of 3 allows three decrements;
            // eBiography below is set the same way.
            current.dictRelic[eKey] = (ObscuredInt)GetRelicValue01ToInt(eKey);
        }
        // 만드라
        else if (eKey.Equals(RelicKey.eGetMana1))
            nMaxMana += GetRelicValue01ToInt(RelicKey.eGetMana1);
        // 얀자크
        else if (eKey.Equals(RelicKey.eGetMana2))
            nMaxMana += GetRelicValue01ToInt(RelicKey.eGetMana2);
        // 회르뉭
        else if (eKey.Equals(RelicKey.eGetMana3))
            nMaxMana += GetRelicValue01ToInt(RelicKey.eGetMana3);
        // 도감
        else if (eKey.Equals(RelicKey.eBiography))
            current.dictRelic[eKey] = (ObscuredInt)GetRelicValue01ToInt(eKey);

        // Without a defence page, the relic is recorded but the top bar, the acquisition display
        // and RefreshAbsentRelic are skipped.
        if (pageDefence.obj == null)
            return;

        // Refreshes the top bar so gold, mana or HP changed by the effects above show at once.
        pageDefence.obj.RefreshTopBar();
        pageDefence.obj.itemGetRelic.ShowRelicAcquired(eKey);
        RefreshAbsentRelic();
    }

    /// <summary>
    /// Heals by a fraction of the MW's current max HP; 1 restores to full, and a negative rate
    /// deals damage through the same path.
    /// </summary>
    public static void HealMawangByRate(float fHeal)
    {
        HealMawangByNumber(statMW.fCalcHP * fHeal);
    }

    /// <summary>
    /// Adds fHeal to the MW's HP, with negative values as damage. With eTreasureMap held, damage is
    /// cut by its value: at 0.2, -100 becomes -80. HP is clamped between 0 and max. At 0, a held
    /// Phoenix Feather revives the MW to its fraction of max and is spent. If HP still ends at 0,
    /// the game over popup opens.
    /// </summary>
    public static void HealMawangByNumber(float fHeal)
    {
        if (CheckRelic(RelicKey.eTreasureMap) && fHeal < 0f)
            fHeal *= 1f - GetRelicValue01(RelicKey.eTreasureMap);
        // statMW recomputes the whole stat set on each read, so max HP here already includes relic
        // and MW stat bonuses.
        current.fMWHP = (ObscuredFloat)Mathf.Clamp(current.fMWHP + fHeal, 0f, statMW.fCalcHP);
        if (current.fMWHP <= 0f && CheckRelic(RelicKey.ePhoenixFeather))
        {
            current.fMWHP = (ObscuredFloat)(statMW.fCalcHP * GetRelicValue01(RelicKey.ePhoenixFeather));
            InActiveRelic(RelicKey.ePhoenixFeather);
        }

        if (pageDefence.obj != null)
        {
            pageDefence.obj.RefreshTopBar();

            // Keeps the on-field unit's HP in step with the stored value.
            if (pageDefence.obj.MWUnit != null)
                pageDefence.obj.MWUnit.fCurrentHP = current.fMWHP;
        }

        if (current.fMWHP <= 0f)
        {
            PopupGameOver pop = UIMgr.AddPage("PopupGameOver") as PopupGameOver;
            pop.Init(false);
        }
    }

    /// <summary>
    /// Forces HP to 0 and opens the game over popup directly, without the Phoenix Feather revive in
    /// HealMawangByNumber.
    /// </summary>
    public static void OnRetire()
    {
        current.fMWHP = 0f;
        PopupGameOver pop = UIMgr.AddPage("PopupGameOver") as PopupGameOver;
        pop.Init(false);
    }

    /// <summary>
    /// Spends one use of a relic without removing its key. The count can reach 0 or below, and
    /// CheckRelic treats any such count as inactive.
    /// </summary>
    public static void InActiveRelic(RelicKey eKey)
    {
        if (current.dictRelic.ContainsKey(eKey))
            current.dictRelic[eKey] -= 1;
    }

    /// <summary>
    /// True only for a key with a positive count.
    /// </summary>
    public static bool CheckRelic(RelicKey eKey)
    {
        return current.dictRelic.ContainsKey(eKey) ? (int)current.dictRelic[eKey] > 0 : false;
    }

    /// <summary>
    /// Clamps non-positive counts to 0, so spent relics report 0.
    /// </summary>
    public static int GetRelicCount(RelicKey eKey)
    {
        return current.dictRelic.ContainsKey(eKey) ? (int)current.dictRelic[eKey] <= 0 ? 0 : (int)current.dictRelic[eKey] : 0;
    }

    /// <summary>
    /// Returns the table value whenever the key is present, even when its count is 0, unlike
    /// CheckRelic.
    /// </summary>
    public static float GetRelicValue01(RelicKey eKey)
    {
        return current.dictRelic.ContainsKey(eKey) ? BData.GetRelic(eKey).fValue01 : 0f;
    }

    /// <summary>
    /// Adds per-level growth to the base value using the MW level, then rounds. Example: fValue01
    /// 10, fV1Lv 2 and level 3 give 16.
    /// </summary>
    public static int GetRelicValue01ToInt(RelicKey eKey)
    {
        return current.dictRelic.ContainsKey(eKey) ? Mathf.RoundToInt(BData.GetRelic(eKey).fValue01 + BData.GetRelic(eKey).fV1Lv * (int)current.dataMW.nLevel) : 0;
    }

    public static float GetRelicValue02(RelicKey eKey)
    {
        return current.dictRelic.ContainsKey(eKey) ? BData.GetRelic(eKey).fValue02 : 0f;
    }

    public static int GetRelicValue02ToInt(RelicKey eKey)
    {
        return current.dictRelic.ContainsKey(eKey) ? Mathf.RoundToInt(BData.GetRelic(eKey).fValue02) : 0;
    }
    #endregion

    #region Battle Logic
    /// <summary>
    /// Lists the player's monsters placed in battle area uID by scanning every monster.
    /// </summary>
    public static List<PlayerMonsterData> GetBatchMonsterByArea(long uID)
    {
        List<PlayerMonsterData> list = new List<PlayerMonsterData>();
        List<PlayerMonsterData> lstMon = new List<PlayerMonsterData>(current.dictMonster.Values);

        for (int i = 0; i < lstMon.Count; i++)
        {
            if (lstMon[i].uBattleArea == uID)
                list.Add(lstMon[i]);
        }
        return list;
    }
    #endregion

    #region Battle Stat
    /// <summary>
    /// Builds a unit's battle stats. Monsters and the MW start from base plus growth times the
    /// grade steps above the unit's own grade, plus the first equipment item's stats. The MW adds
    /// level growth, MW stat totals, doubled action speed and room-count relic multipliers. Other
    /// monsters add level-up and collection bonuses. Both get the battle area's bonus. Heroes use
    /// base stats times the hero factors, with 0 defence. Skill start buffs are added last for
    /// every kind of unit.
    /// </summary>
    public static BattleStat CalcBaseStat(short sID, bool bUpgrade, bool isHero, bool isMW, int nLevel, byte byGrade, List<SkillKey> listSkill, Dictionary<LevelUpKey, ObscuredInt> dictLevelUp, List<PlayerEquipmentData> listEquipment, long uAreaID = 0)
    {
        UnitData data = BData.GetUnit(sID);
        BattleStat stat = new BattleStat();
        int nAdd = bUpgrade ? 1 : 0;
        stat.fActionSpd = 1f;

        if (!isHero)
        {
            // Grade growth example: HP base 100, growth 20, unit grade 1, grade 3 and upgraded
            // gives 100 + 20 × (1 + 2) = 160 before equipment. Only listEquipment[0] is counted.
            stat.fCalcHP = (data.fHPBase + (data.fHPGrow * (nAdd + (byGrade - data.byGrade)))) + (listEquipment.Count > 0 ? BData.GetEquipment(listEquipment[0].sID).nHP : 0);
            stat.fCalcAtk = (data.fATKBase + (data.fATKGrow * (nAdd + (byGrade - data.byGrade)))) + (listEquipment.Count > 0 ? BData.GetEquipment(listEquipment[0].sID).nAttack : 0);
            stat.fCalcDef = (data.fDEFBase + (data.fDEFGrow * (nAdd + (byGrade - data.byGrade)))) + (listEquipment.Count > 0 ? BData.GetEquipment(listEquipment[0].sID).nDefence : 0);
            if (isMW)
            {
                stat.fCalcHP += (data.fHPGrow * nLevel) + GetMWStat(BuffKey.eHP);
                stat.fCalcAtk += (data.fATKGrow * nLevel) + GetMWStat(BuffKey.eAttack);
                stat.fCalcDef += (data.fDEFGrow * nLevel) + GetMWStat(BuffKey.eDefence);
                stat.fActionSpd *= 2;
                float fAtk = 1f, fDef = 1f;
                // 약속같은 소리
                if (CheckRelic(RelicKey.eBrokenPromise))
                {
                    // The room counts come from arrRoomCount by index. Example: 4 rooms at index 1
                    // and 2 at index 2 with eBrokenPromise at 0.05 add 6 × 0.05, making fAtk 1.3.
                    fAtk += ((arrRoomCount[1] + arrRoomCount[2])) * GetRelicValue01(RelicKey.eBrokenPromise);
                }
                // 비밀기술 설계도
                if (CheckRelic(RelicKey.eBluePrint))
                {
                    fDef += arrRoomCount[2] * GetRelicValue01(RelicKey.eBluePrint);
                }
                // 살인광선
                if (CheckRelic(RelicKey.eMawangAtkByTrapCnt))
                {
                    fAtk += arrRoomCount[1] * GetRelicValue01(RelicKey.eMawangAtkByTrapCnt);
                }
                // 살육용 이상한 총
                if (CheckRelic(RelicKey.eMawangAtkByBattleCnt))
                {
                    fAtk += arrRoomCount[0] * GetRelicValue01(RelicKey.eMawangAtkByBattleCnt);
                }
                // The four relics above sum into one factor before this single multiplication. The
                // shrine relics below multiply afterwards, so they compound on top of it.
                stat.fCalcAtk *= fAtk;
                stat.fCalcDef *= fDef;
                // 소등뼈고기
                if (CheckRelic(RelicKey.eMawangAtkByShrineCnt))
                {
                    stat.fCalcAtk *= 1f + (arrRoomCount[3] * GetRelicValue01(RelicKey.eMawangAtkByShrineCnt));
                }
                if (CheckRelic(RelicKey.eMawangDefByShrineCnt))
                {
                    stat.fCalcDef *= 1f + (arrRoomCount[3] * GetRelicValue01(RelicKey.eMawangDefByShrineCnt));
                }
            }
            else
            {
                ObscuredInt nLvCnt = (ObscuredInt)0;
                // Loops over enum values from eLVHP1 to eLVHP4, so each key whose value lies in
                // that range counts. Each adds its fValue times the number of times it was taken.
                for (LevelUpKey key = LevelUpKey.eLVHP1; key <= LevelUpKey.eLVHP4; key++)
                {
                    if (dictLevelUp.TryGetValue(key, out nLvCnt))
                    {
                        stat.fCalcHP += BData.GetLevelUp(key).fValue * (int)nLvCnt;
                    }
                }
                for (LevelUpKey key = LevelUpKey.eLVATK1; key <= LevelUpKey.eLVATK4; key++)
                {
                    if (dictLevelUp.TryGetValue(key, out nLvCnt))
                    {
                        stat.fCalcAtk += BData.GetLevelUp(key).fValue * (int)nLvCnt;
                    }
                }
                for (LevelUpKey key = LevelUpKey.eLVDEF1; key <= LevelUpKey.eLVDEF4; key++)
                {
                    if (dictLevelUp.TryGetValue(key, out nLvCnt))
                    {
                        stat.fCalcDef += BData.GetLevelUp(key).fValue * (int)nLvCnt;
                    }
                }

                // 용사 도감 체력
                stat.fCalcHP += fUnitBonusHP;
                // The flat collection bonus is added before the rate multiplies, so the rate also
                // scales the flat part.
                stat.fCalcHP *= fUnitBonusHPRate;
                // 용사 도감 공격력
                stat.fCalcAtk += fUnitBonusAtk;
                stat.fCalcAtk *= fUnitBonusAtkRate;
                // 용사 도감 방어력
                stat.fCalcDef += fUnitBonusDef;
                stat.fCalcDef *= fUnitBonusDefRate;
            }

            // 몬스터형 cc
            BattleAreaData area = GetBattleAreaData(uAreaID);
            // Area bonuses are fractions, so 0.1 raises the stat by 10 percent. statMW passes no
            // area ID and so uses the default 0.
            if (area != null)
            {
                stat.fCalcAtk *= 1f + (float)area.fMonsterAtkBonus;
                stat.fCalcDef *= 1f + (float)area.fMonsterDefBonus;
            }
        }
        else
        {
            // The 1.3 boss factor scales both hero HP and hero attack.
            float fAtk = eBattleType == TaskKey.eBossBattle ? 1.3f : 1f;
            stat.fCalcHP = data.fHPBase * fHeroHealth * fAtk;
            stat.fCalcAtk = data.fATKBase * fHeroAttack * fAtk;
            stat.fCalcDef = 0f;
        }
        SkillData skill;
        int nSBLvBonus = 0;
        for (int i = 0; i < listSkill.Count; i++)
        {
            skill = BData.GetSkill(listSkill[i]);
            // The start buff level bonus rounds up: fSBLvFac 0.3 at level 5 gives ceil(1.5) = 2.
            // It is added to every start buff of the skill, for heroes too, using nLevel.
            nSBLvBonus = Mathf.CeilToInt(skill.fSBLvFac * nLevel);
            for (int j = 0; j < skill.arrStartBuffKey.Length; j++)
            {
                switch (skill.arrStartBuffKey[j])
                {
                    case BuffKey.eAttack:
                        stat.fCalcAtk += skill.arrStartBuffValue[j] + nSBLvBonus;
                        break;
                    case BuffKey.eDefence:
                        stat.fCalcDef += skill.arrStartBuffValue[j] + nSBLvBonus;
                        break;
                    case BuffKey.eHP:
                        stat.fCalcHP += skill.arrStartBuffValue[j] + nSBLvBonus;
                        break;
                }
            }
        }

        return stat;
    }

    /// <summary>
    /// Treats the unit as the MW when data is the player's current MW object or isMW is set. bUpg
    /// can apply the upgrade step even when data.bUpgrade is false.
    /// </summary>
    public static BattleStat GetBaseStat(PlayerMonsterData data, bool bUpg, bool isMW = false)
    {
        return CalcBaseStat(data.sID, data.bUpgrade || bUpg, false, data == current.dataMW || isMW, (int)data.nLevel, data.byGrade, data.listSkill, data.dictLevelUp, data.listNewEquipment, data.uBattleArea);
    }

    /// <summary>
    /// Computes the MW's stats fresh on every read, with no battle area. Before an MW exists, it
    /// returns fixed defaults of 100 HP, 30 attack and 10 defence.
    /// </summary>
    public static BattleStat statMW
    {
        get
        {
            if (current.dataMW != null)
                return CalcBaseStat(current.dataMW.sID, current.dataMW.bUpgrade, false, true, (int)current.dataMW.nLevel, current.dataMW.byGrade, current.dataMW.listSkill, current.dataMW.dictLevelUp, current.dataMW.listNewEquipment);
            else
                return new BattleStat() { fActionSpd = 1f, fCalcHP = 100f, fCalcAtk = 30f, fCalcDef = 10f };
        }
    }
    #endregion

    /// <summary>
    /// Parses a "TYPE,value" string into a boxed value: "INT,5" gives int 5, and "ROOMKEY,x" parses
    /// x as a RoomKey name. Only the first two comma parts are read. An unknown tag gives null,
    /// while a malformed value makes the parse throw.
    /// </summary>
    public static object ConvertEventValue(string strVal)
    {
        string[] strArray = strVal.Split(',');
        if (strArray[0].Equals("RELICKEY"))
            return (RelicKey)System.Enum.Parse(typeof(RelicKey), strArray[1]);
        else if (strArray[0].Equals("BUFFKEY"))
            return (BuffKey)System.Enum.Parse(typeof(BuffKey), strArray[1]);
        else if (strArray[0].Equals("SHORT"))
            return short.Parse(strArray[1]);
        else if (strArray[0].Equals("ROOMKEY"))
            return (RoomKey)System.Enum.Parse(typeof(RoomKey), strArray[1]);
        else if (strArray[0].Equals("INT"))
            return int.Parse(strArray[1]);
        else if (strArray[0].Equals("FLOAT"))
            return float.Parse(strArray[1]);
        else
            return null;
    }

    /// <summary>
    /// Returns the shared array itself, so a caller's writes change the counts CalcBaseStat reads.
    /// </summary>
    public static int[] GetRoomCount()
    {
        return arrRoomCount;
    }

    #region Description
    /// <summary>
    /// An upgraded room is described two levels higher: level 1 with bUpg reads its damage and
    /// values at level 3.
    /// </summary>
    public static string GetRoomDesc(RoomKey eID, int nLv = 0, bool bUpg = false)
    {
        if (bUpg)
            nLv += 2;
        return GetRoomDesc(eID, GetRoomDamage(eID, nLv), GetRoomValue1(eID, nLv), GetRoomValue2(eID, nLv), GetRoomBuffValue(eID, nLv), bUpg);
    }

    public static string GetRoomDesc(BattleAreaData bData, bool bUpg = false)
    {
        return GetRoomDesc(bData.eRoomID, bData.fDamage, bData.fValue1, bData.fValue2, bData.arrBuffValue, bUpg);
    }

    /// <summary>
    /// Replaces buff tags with orange buff names, then fills each value tag with a template. It
    /// uses strUpg when bUpg is set and that stat grows, and strNoUpg otherwise; both templates
    /// carry a [TEXT] slot. [DMG] shows a half-to-full range, so an fDmg of 40 gives "20~40".
    /// </summary>
    public static string GetRoomDesc(RoomKey eID, float fDmg, float fV1, float fV2, int[] arrBuffValue, bool bUpg)
    {
        RoomData data = BData.GetRoom(eID);
        string strRet = data.strDesc;
        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);
        for (int i = 0; i < listBuff.Count; i++)
        {
            strRet = strRet.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
        }
        strRet = strRet.Replace("[V1]", (bUpg && data.fGrow01 > 0 ? strUpg : strNoUpg).Replace("[TEXT]", fV1.ToString("N0")))
                        .Replace("[V1P]", (bUpg && data.fGrow01 > 0 ? strUpg : strNoUpg).Replace("[TEXT]", fV1.ToString("P0")))
                        .Replace("[V2]", (bUpg && data.fGrow02 > 0 ? strUpg : strNoUpg).Replace("[TEXT]", fV2.ToString("N0")))
                        .Replace("[V2P]", (bUpg && data.fGrow02 > 0 ? strUpg : strNoUpg).Replace("[TEXT]", fV2.ToString("P0")))
                        .Replace("[DMG]", (bUpg && data.fDamageGrow > 0 ? strUpg : strNoUpg).Replace("[TEXT]", (fDmg * 0.5f).ToString("N0") + "~" + fDmg.ToString("N0")));
        for (int i = 0; i < arrBuffValue.Length; i++)
        {
            // Buff tags are numbered from the second entry on: index 0 fills [BV], index 1 fills
            // [BV2], and so on. arrBuffGrow is read at the same index.
            strRet = strRet.Replace("[BV" + (i == 0 ? string.Empty : (i + 1).ToString()) + "]", (bUpg && data.arrBuffGrow[i] > 0 ? strUpg : strNoUpg).Replace("[TEXT]", arrBuffValue[i].ToString("N0")));
        }
        return strRet;
    }

    /// <summary>
    /// Fills a relic's description. Buff and power tags become orange labels. [V1] and [V1P] get a
    /// per-level growth note appended when fV1Lv is positive, the same level term
    /// GetRelicValue01ToInt adds.
    /// </summary>
    public static string GetRelicDesc(RelicKey eID)
    {
        RelicData data = BData.GetRelic(eID);
        string strRet = data.strDesc;
        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);
        for (int i = 0; i < listBuff.Count; i++)
        {
            strRet = strRet.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
        }
        List<PowerData> listPow = new List<PowerData>(BData.dictPower.Values);
        for (int i = 0; i < listPow.Count; i++)
        {
            strRet = strRet.Replace(listPow[i].strReplace, "<color='orange'>'" + BData.GetStrings("UI0124") + " : " + BData.GetStrings(listPow[i].strName) + "'</color>");
        }
        string strAddVal = string.Empty;
        if (data.fV1Lv > 0f)
        {
            strAddVal = BData.GetStrings("UI0266").Replace("[V1]", data.fV1Lv.ToString("###0.0#"));
        }
        strRet = strRet.Replace("[V1]", data.fValue01.ToString("N0") + strAddVal)
                        .Replace("[V1P]", data.fValue01.ToString("P0") + strAddVal)
                        .Replace("[V2]", data.fValue02.ToString("N0"))
                        .Replace("[V2P]", data.fValue02.ToString("P0"))
                        .Replace("[MANACRYSTAL]", "<color='cyan'>" + BData.GetStrings("UI0125") + "</color>")
                        .Replace("[EMPTY_MANACRYSTAL]", "<color='cyan'>" + BData.GetStrings("UI0126") + "</color>");
        return strRet;
    }

    /// <summary>
    /// Builds a skill's description, with a bracketed first line for non-active skills. Damage and
    /// heal show the attack-factor note when fAtkFac is positive. [BV] gets the buff level note
    /// only on the first entry, while every [SBV] gets the start buff level note, in line with
    /// CalcBaseStat adding the level bonus to each start buff.
    /// </summary>
    public static string GetSkillDesc(SkillKey eID)
    {
        SkillData data = BData.GetSkill(eID);
        string strRet = string.Empty;
        if (data.eType != CALMENO.SkillType.eActive)
            strRet += "(" + BData.GetStrings("UI0340") + ")\n";
        strRet += data.strDesc;
        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);
        for (int i = 0; i < listBuff.Count; i++)
        {
            strRet = strRet.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
        }
        strRet = strRet.Replace("[DMG]", data.fDamage.ToString("N0") + (data.fAtkFac > 0 ? "(+" + data.fAtkFac.ToString("##0.0#") + BData.GetStrings("UI0094") + ")" : string.Empty))
                        .Replace("[HEAL]", data.fHeal.ToString("N0") + (data.fAtkFac > 0 ? "(+" + data.fAtkFac.ToString("##0.0#") + BData.GetStrings("UI0094") + ")" : string.Empty))
                        .Replace("[CHARGE]", data.nCharge.ToString("N0"))
                        .Replace("[REPEAT]", data.nRepeat.ToString("N0"))
                        .Replace("[V1]", data.fValue01.ToString("N0") + (data.fV1LvFac > 0 ? "(+" + data.fV1LvFac.ToString("##0.0#") + BData.GetStrings("UI0123") + ")" : string.Empty))
                        .Replace("[V1P]", data.fValue01.ToString("P0"))
                        .Replace("[V2]", data.fValue02.ToString("N0"))
                        .Replace("[V2P]", data.fValue02.ToString("P0"));

        for (int i = 0; i < data.arrBuffValue.Length; i++)
        {
            strRet = strRet.Replace("[BV" + (i == 0 ? string.Empty : (i + 1).ToString()) + "]", data.arrBuffValue[i].ToString() + (i == 0 && data.fBuffLvFac > 0 ? "(+" + data.fBuffLvFac.ToString("##0.0#") + BData.GetStrings("UI0123") + ")" : string.Empty));
        }
        for (int i = 0; i < data.arrStartBuffValue.Length; i++)
        {
            strRet = strRet.Replace("[SBV" + (i == 0 ? string.Empty : (i + 1).ToString()) + "]", data.arrStartBuffValue[i].ToString() + (data.fSBLvFac > 0 ? "(+" + data.fSBLvFac.ToString("##0.0#") + BData.GetStrings("UI0123") + ")" : string.Empty));
        }
        return strRet;
    }
    #endregion
}
