/*
 * Stores and updates the player's campaign state: the day counter, gold, the rebirth currency, the
 * dungeon grid of rooms, and the monsters. Day and gold live in ObscuredPrefs, and each change
 * also updates quest logs, gold income and the top bar. Rooms and monsters are built by the
 * GetNew* methods, registered by the CreateNew* methods, and levelled by repeatedly spending
 * stored experience against the CalcNeedExp* curves. The dungeon-expand methods add rows or
 * columns of empty blueprint areas beside the current grid. The Prefing helpers keep int values
 * both in the current save's dictionary and in ObscuredPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CALMENO;

public partial class GC : MonoBehaviour
{
    #region <<<  PROPERTY  >>>
    public static int nDay
    {
        get
        {
			// The day count is read straight from ObscuredPrefs on every access, not from
			// current.nDay.
			return ObscuredPrefs.GetInt("CryptDay", 0);
        }
        set
        {
            // The difference is taken before the new value is stored, so nValue is the number of
            // days advanced. It is negative when the day moves backwards.
            int nValue = value - nDay;
			current.nDay = value;

			ObscuredPrefs.SetInt("CryptDay", value);

            // The random state is reseeded after each day change, so later GetRandom rolls follow
            // from this seed.
            UnityEngine.Random.InitState(GetRandomSeed(RandomKey.eNone, 0));

            // The per-difficulty log key is built by name, for example "eDaysMaxDiff2" when
            // nDifficult is 2. Enum.Parse throws if LogKey has no such member.
            LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + nDifficult);
            if (GetLog(eLogKey) < nDay)
            {
                SetLog(eLogKey, nDay);
            }
    
            // These "no X" counters grow by the days advanced, or shrink if nValue is negative.
            AddLog(LogKey.eNoCultureDays, nValue);
            AddLog(LogKey.eNoDealerDays, nValue);
            AddLog(LogKey.eNoSpecialModiRoomDays, nValue);
            AddLog(LogKey.eNoMWComposeDays, nValue);
            AddLog(LogKey.eNoBuildFunctionDays, nValue);

            // Each survival quest that is still possible records the best day reached in its log,
            // then calls CompleteQuest.
            if (PossibleQuest(QuestType.eSurvivalNoRest))
            {
                if (GetLog(LogKey.eNoRestDays) < nDay)
                {
                    SetLog(LogKey.eNoRestDays, nDay);
                }
                CompleteQuest(QuestType.eSurvivalNoRest);
            }
            if (PossibleQuest(QuestType.eSurvivalNoTrap))
            {
                if (GetLog(LogKey.eNoTrapDays) < nDay)
                {
                    SetLog(LogKey.eNoTrapDays, nDay);
                }
                CompleteQuest(QuestType.eSurvivalNoTrap);
            }
            if (PossibleQuest(QuestType.eSurvivalLeastGradeMonster2))
            {
                if (GetLog(LogKey.eBatchMonster1) < nDay)
                {
                    SetLog(LogKey.eBatchMonster1, nDay);
                }
                CompleteQuest(QuestType.eSurvivalLeastGradeMonster2);
            }
            if (PossibleQuest(QuestType.eSurvivalLeastGradeMonster3))
            {
                if (GetLog(LogKey.eBatchMonster2) < nDay)
                {
                    SetLog(LogKey.eBatchMonster2, nDay);
                }
                CompleteQuest(QuestType.eSurvivalLeastGradeMonster3);
            }
            if (PossibleQuest(QuestType.eSurvivalLeastGradeMonster4))
            {
                if (GetLog(LogKey.eBatchMonster3) < nDay)
                {
                    SetLog(LogKey.eBatchMonster3, nDay);
                }
                CompleteQuest(QuestType.eSurvivalLeastGradeMonster4);
            }
            if (PossibleQuest(QuestType.eSurvivalLeastGradeMonster5))
            {
                if (GetLog(LogKey.eBatchMonster4) < nDay)
                {
                    SetLog(LogKey.eBatchMonster4, nDay);
                }
                CompleteQuest(QuestType.eSurvivalLeastGradeMonster5);
            }
            if (PossibleQuest(QuestType.eSurvivalNoEvent))
            {
                if (GetLog(LogKey.eNoEventDays) < nDay)
                {
                    SetLog(LogKey.eNoEventDays, nDay);
                }
                CompleteQuest(QuestType.eSurvivalNoEvent);
            }
            if (PossibleQuest(QuestType.eSurvivalNoSpecial))
            {
                if (GetLog(LogKey.eNoSpecialBattleDays) < nDay)
                {
                    SetLog(LogKey.eNoSpecialBattleDays, nDay);
                }
                CompleteQuest(QuestType.eSurvivalNoSpecial);
            }
            if (PossibleQuest(QuestType.eSurvivalNoMonster))
            {
                if (GetLog(LogKey.eNoMonsterAddBatchDays) < nDay)
                {
                    SetLog(LogKey.eNoMonsterAddBatchDays, nDay);
                }
                CompleteQuest(QuestType.eSurvivalNoMonster);
            }

            int nAddGold = 0;
            // Gold from the eWayRich books is paid only when the day moves forward. Each read book
            // adds its GetBookReadValue once per change, however many days were skipped.
            if (nValue > 0 && isBookRead(BookKey.eWayRich1))
            {
                nAddGold += (int)GetBookReadValue(BookKey.eWayRich1);
            }            
            if (nValue > 0 && isBookRead(BookKey.eWayRich2))
            {
                nAddGold += (int)GetBookReadValue(BookKey.eWayRich2);
            }            
            if (nValue > 0 && isBookRead(BookKey.eWayRich3))
            {
                nAddGold += (int)GetBookReadValue(BookKey.eWayRich3);
            }            
            if (nValue > 0 && isBookRead(BookKey.eWayRich4))
            {
                nAddGold += (int)GetBookReadValue(BookKey.eWayRich4);
            }            
            if (nValue > 0 && isBookRead(BookKey.eWayRich5))
            {
                nAddGold += (int)GetBookReadValue(BookKey.eWayRich5);
            }
            if (nAddGold > 0)
            {
                nGold += nAddGold;
            }
        }
    }

    public static int nBossBattle
    {
        get
        {
            return GetInt(ValueKey.eBossBattle);
        }
        set
        {
            SetInt(ValueKey.eBossBattle, value);
        }
    }

    public static int nNotoriety
    {
        get
        {
            // Integer division truncates. For example, day 14 with 1 boss battle gives 8 + (14 + 6
            // - 10) / 2 = 13, and day 3 with no boss battles gives 8 + 9 / 2 = 12.
            return 8 + (GC.nDay + 6 - GC.nBossBattle * 10) / 2;
        }
    }

    public static long nGold
    {
        get
        {
            // Gold is read from the "CryptGold" pref, although the setter also writes
            // ValueKey.eGold.
            return (long) ObscuredPrefs.GetLong("CryptGold", 0);
        }

        set
        {
            // Values above nMaxGold are clamped before any logging, so eAccGold only counts gold
            // that is actually kept.
            if (value > nMaxGold)
            {
                value = nMaxGold;
            }


            if (value > GC.nGold)
            {
                // Only increases are added to the accumulated gold log, and the difference is
                // narrowed to int.
                GC.AddLog(LogKey.eAccGold, (int)(value - GC.nGold));
            }

            if (PossibleQuest(QuestType.eMaxGold))
            {
                if (GetLog(LogKey.eMaxGold) < value)
                {
                    SetLog(LogKey.eMaxGold, (int)value);
                }
                CompleteQuest(QuestType.eMaxGold);
            }

            SetLong(ValueKey.eGold, value);
            ObscuredPrefs.SetLong("CryptGold", value);            

            // The top bar is refreshed only while the defence page exists.
            if (pageDefence.obj != null)
            {
                pageDefence.obj.RefreshTopBar();
            }
                
        }

    }

    public static long uMaxMaseog
    {
        get
        {            
            // Total rebirth currency earned is not stored anywhere; it is rebuilt on every read
            // from the user rebirth level, quest rewards, shop purchases and challenge clears.
            long uMaxMaseog = nUserRebirthLv * nLvMaseog;
            List<QuestType> listQuest = new List<QuestType>(current.dictQuest.Keys);
            for (int i = 0; i < listQuest.Count; i++)
            {
                // A quest completed up to step n pays the first n entries of its listReward. For
                // example, step 2 adds listReward[0] + listReward[1].
                int nStep = GetPlayerQuestCompleteStep(listQuest[i]);
                if (nStep <= 0)
                {
                    continue;
                }
                QuestData data = BData.GetQuest(listQuest[i]);
                for (int j = 0; j < nStep; j++)
                {
                    uMaxMaseog += data.listReward[j];
                }
            }
            List<ShopID> listShopId = new List<ShopID>(current.dictShop.Keys);
            List<RebirthStorePackData> listStorePack = new List<RebirthStorePackData>();
            listStorePack.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));
            for (int f = 0; f < listShopId.Count; f++)
            {
                // Each owned shop ID is parsed by name into a ValueKey, so every ShopID name must
                // also exist in ValueKey or Enum.Parse throws.
                RebirthStorePackData data1 = BData.GetRebirthStorePackData((ValueKey)Enum.Parse(typeof(ValueKey), listShopId[f].ToString()));
                for (int k = 0; k < data1.listDetail.Count; k++)
                {
                    ValueKey eKey = data1.listDetail[k];
                    // For each detail key of the owned pack, the cost of every currency-category
                    // pack listing that key is added. A key that appears in two such packs
                    // therefore counts twice.
                    for (int j = 0; j < listStorePack.Count; j++)
                    {
                        if (listStorePack[j].listDetail.Contains(eKey))
                        {
                            uMaxMaseog += listStorePack[j].nCost;
                        }
                    }
                }
            }

            // Each cleared challenge adds its stage-0 reward, which is parsed from a string with
            // long.Parse.
            uMaxMaseog += CheckChallengeBattleClear(ChallengeBattleKey.eMetronome, 0) ? long.Parse(GetChallengeReward(ChallengeBattleKey.eMetronome, 0)) : 0;

            uMaxMaseog += CheckChallengeBattleClear(ChallengeBattleKey.eChoiceAB, 0) ? long.Parse(GetChallengeReward(ChallengeBattleKey.eChoiceAB, 0)) : 0;

            uMaxMaseog += CheckChallengeBattleClear(ChallengeBattleKey.eCareMawang, 0) ? long.Parse(GetChallengeReward(ChallengeBattleKey.eCareMawang, 0)) : 0;

            uMaxMaseog += CheckChallengeBattleClear(ChallengeBattleKey.ePoorTenant, 0) ? long.Parse(GetChallengeReward(ChallengeBattleKey.ePoorTenant, 0)) : 0;

            uMaxMaseog += CheckChallengeBattleClear(ChallengeBattleKey.eBreakIllusion, 0) ? long.Parse(GetChallengeReward(ChallengeBattleKey.eBreakIllusion, 0)) : 0;

            uMaxMaseog += CheckChallengeBattleClear(ChallengeBattleKey.eUnknownFate, 0) ? long.Parse(GetChallengeReward(ChallengeBattleKey.eUnknownFate, 0)) : 0;

            uMaxMaseog += CheckChallengeBattleClear(ChallengeBattleKey.eEarthquake, 0) ? long.Parse(GetChallengeReward(ChallengeBattleKey.eEarthquake, 0)) : 0;

            return uMaxMaseog;
        }
    }

    public static long uMaseog
    {
        get
        {
            // The spendable balance is earned minus spent, and both sides are recomputed on each
            // read.
            return uMaxMaseog - uConsMaseog;
        }
    }

    public static long uConsMaseog
    {
        get
        {
            long uConsMaseog = 0;
            List<RebirthStorePackData> listStorePack = new List<RebirthStorePackData>();
            listStorePack.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));
            for (int k = 0; k < listStorePack.Count; k++)
            {
                for (int m = 0; m < listStorePack[k].listDetail.Count; m++)
                {
                    // Spending is each currency-pack detail key's total buy count times that
                    // pack's cost.
                    uConsMaseog += GetRebirthStoreTotalBuyCnt(listStorePack[k].listDetail[m]) * listStorePack[k].nCost;
                }
            }

            return uConsMaseog;
        }
    }

    /// <summary>
    /// Returns the cost of the first currency-category pack whose detail list contains the key, or
    /// 0 if no pack lists it.
    /// </summary>
    public static int GetReturnMaseogCost(ValueKey _eKey)
    {
        List<RebirthStorePackData> listStorePack = new List<RebirthStorePackData>();
        listStorePack.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));
        for (int i = 0; i < listStorePack.Count; i++)
        {
            RebirthStorePackData data = listStorePack[i];
            if (data.listDetail.Contains(_eKey))
            {
                return data.nCost;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns null when no monster has this uid.
    /// </summary>
    public static PlayerMonsterData GetPlayerMonster(long uid)
    {
        if (current.dictMonster.ContainsKey(uid))
            return current.dictMonster[uid];
        return null;
    }

    /// <summary>
    /// A missing area gives Vector2.zero rather than null.
    /// </summary>
    public static Vector2 GetPlayerAreaPosition(long uid)
    {
        if (current.dictAreaBlueprint.ContainsKey(uid))
        {
            return new Vector2(current.dictAreaBlueprint[uid].fAreaPositionX, current.dictAreaBlueprint[uid].fAreaPositionY);
        }
        return Vector2.zero;
    }

    public static PlayerAreaData GetPlayerAreaData(long uID)
    {
        if (current.dictAreaBlueprint.ContainsKey(uID))
        {
            return current.dictAreaBlueprint[uID];
        }
        return null;
    }

    public static BattleAreaData GetBattleAreaData(long uID)
    {
        if (dictBattleArea.ContainsKey(uID))
        {
            return dictBattleArea[uID];
        }
        return null;
    }
    #endregion

    #region <<<  Area  >>>
    /// <summary>
    /// Collects the area IDs whose room could still be upgraded. Empty areas, the dark road,
    /// shrines and rooms already upgraded are left out.
    /// </summary>
    public static List<long> GetUnupgradePlayerAreas()
    {
        List<PlayerAreaData> listAreaData = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        List<long> listUnUpg = new List<long>();
        for (int i = 0; i < listAreaData.Count; i++)
        {
            if (listAreaData[i].eRoomID.Equals(RoomKey.eNone))
            {
                continue;
            }
            if (listAreaData[i].eRoomID.Equals(RoomKey.eDarkRoad))
            {
                continue;
            }
            if (BData.GetRoom(listAreaData[i].eRoomID).eRoomType.Equals(RoomType.eShrine))
            {
                continue;
            }
            if (listAreaData[i].bRoomUpgrade)
            {
                continue;
            }
            listUnUpg.Add(listAreaData[i].uID);
        }

        return listUnUpg;
    }

    /// <summary>
    /// Places a copy of the template room into an existing area. The area's grid cell and disuse
    /// count are kept from the old entry, and the dictionary slot is replaced. The area must
    /// already exist, because find is dereferenced without a check.
    /// </summary>
    public static PlayerAreaData CreateNewPlayerRoom(long uAreaID, PlayerAreaData pData)
    {
        PlayerAreaData find = GetPlayerAreaData(uAreaID);

        PlayerAreaData player = pData.copy;
        player.uID = uAreaID;
        player.nGridX = find.nGridX;
        player.nGridY = find.nGridY;
        player.nDisuseTimes = find.nDisuseTimes;

        current.dictAreaBlueprint[uAreaID] = player;

        if (pageDefence.obj != null)
        {
            // The area is queued for the build particle only once, even if it is rebuilt again
            // before the list is consumed.
            if (!pageDefence.obj.listBatchParticleArea.Contains(uAreaID))
            {
                pageDefence.obj.listBatchParticleArea.Add(uAreaID);
            }
        }

        // Building over an area with a real room counts as a rebuild, unless the room is a shrine.
        if (!pData.eRoomID.Equals(RoomKey.eNone) && !BData.GetRoom(pData.eRoomID).eRoomType.Equals(RoomType.eShrine))
        {
            AddLog(LogKey.eReBuildRoom);
        }

        List<PlayerAreaData> listAreaData = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        bool bUpgradeAll = true;
        // The all-rooms log fires only when no area in the blueprint is empty. The dark road and
        // shrines count as filled.
        for (int i = 0; i < listAreaData.Count; i++)
        {
            if (listAreaData[i].eRoomID.Equals(RoomKey.eNone))
            {
                bUpgradeAll = false;
            }
        }
        if (bUpgradeAll)
        {
            AddLog(LogKey.eReAllRoomInDungeon);
        }    

        AddItemLog(ItemType.eRoom, (object)player.eRoomID);

        return player;
    }


    public static PlayerAreaData GetNewPlayerRoom(RoomKey eKey, int nExp = -1, int nFixUpg = -1)
    {        
        // The relic forces the upgrade. Otherwise, a room whose grade is below the boss-battle
        // count has a 10% roll, and a non-default nFixUpg overrides both: 0 means not upgraded,
        // any other value means upgraded.
        bool bUpgrade = CheckRelic(RelicKey.eUnknowRelic3);
      
        PlayerAreaData room = new PlayerAreaData();

        if (BData.GetRoom(eKey).byGrade < nBossBattle && GetRandom(0, 100) < 10)
        {
            bUpgrade = true;
        }
        if (nFixUpg != -1)
        {
           
            bUpgrade = nFixUpg == 0 ? false : true;
        }

        room.eRoomID = eKey;
        room.bRoomUpgrade = bUpgrade;
        room.nDisuseTimes = 0;

        // By default the starting experience is rolled from the day. For example, day 5 rolls
        // between 50 and 100.
        room.nNewExp = nExp == -1 ? GetRandom(nDay * 10, nDay * 20) : nExp;


        // Rooms with zero base experience are skipped, because their level cost is always 0 and
        // the loop would never end.
        if (BData.GetRoom(eKey).nExp > 0)
        {
            while (CalcNeedExpRoom(eKey, room.nLevel) <= room.nNewExp)
            {
                LevelUpPlayerRoom(room);
            }
        }
        return room;
    }
    #endregion

    #region <<<  Monster  >>>
    /// <summary>
    /// Builds a monster that is not yet registered. Its upgrade flag follows the same pattern as
    /// rooms, with a 20% roll. Its default experience is rolled as GetRandom(nDay / 2, nDay) * 100;
    /// for example, day 7 gives a roll between 3 and 7, times 100. The default grade and skills
    /// come from the unit data.
    /// </summary>
    public static PlayerMonsterData GetNewPlayerMonsterData(short sID, long uBatchArea = 0, int nGrade = -1, List<SkillKey> listSkill = null, long nExp = -1, bool bCulture = false, int nFixUpg = -1)
    {
        bool bUpgrade = false;

        PlayerMonsterData monster = new PlayerMonsterData();
        UnitData unit = BData.GetUnit(sID);
        
        if (unit.byGrade < nBossBattle && GetRandom(0, 100) < 20)
        {
            bUpgrade = true;
        }
        if (nFixUpg != -1)
        {
            bUpgrade = nFixUpg == 0 ? false : true;
        }


        monster.sID = sID;
        if(listSkill == null)
        {
            monster.listSkill.AddRange(unit.listStartSkill);
        }
        else
        {
            monster.listSkill.AddRange(listSkill);
        }
        monster.uBattleArea = uBatchArea;
        monster.nLevel = 0;
        monster.bUpgrade = bUpgrade;

        monster.nNewExp = nExp == -1 ? GetRandom(nDay / 2, nDay) * 100 : nExp;

        monster.nGrade = nGrade < 0 ? BData.GetUnit(sID).byGrade : nGrade;

        // The rolled experience is converted into levels right away, leaving any remainder in
        // nNewExp.
        AutoLevelUpMonster(monster);


        if (bCulture)
        {
            // Cultured monsters gain bonus levels: the rounded fValue1 of every hatchery room,
            // plus the rebirth-store egg factor. Each bonus level adds exactly that level's cost
            // and then spends it, so leftover experience is unchanged.
            int nCnt = 0;
            List<PlayerAreaData> list = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].eRoomID != RoomKey.eHatchery)
                {
                    continue;
                }
                nCnt += Mathf.RoundToInt(list[i].fValue1);
            }
            nCnt += (int)GetRebirthStoreFactor(ValueKey.eEggMonsterLv);


            for (int i = 0; i < nCnt; i++)
            {
                monster.nNewExp += CalcNeedExpMonster(monster.nLevel, monster.byGrade);
                LevelUpPlayerMonster(monster, true);
            }
        }

        return monster;
    }

    /// <summary>
    /// Registers the monster under the next value of the eMonsterUID counter and returns that uid.
    /// Dictionary.Add throws if the uid is already present.
    /// </summary>
    public static long CreateNewPlayerMonster(PlayerMonsterData pData, bool bAny = true)
    {
        PlayerMonsterData monster = pData;
        monster.uID = AddLong(ValueKey.eMonsterUID, 1);
        current.dictMonster.Add(monster.uID, monster);


        AddLog(LogKey.eReCultureMon);
        AddLog(LogKey.eAccMonCnt);
        if (BData.GetUnit(pData.sID).eUnitType.Equals(UnitType.eMonGirl))
        {
            AddLog(LogKey.eReCultureGirlMon);
        }

        AddItemLog(ItemType.eUnit, (object)monster.sID);

        // bAny only controls the acquire animation; logging and registration always happen.
        if(pageDefence.obj != null && bAny)
        {
            pageDefence.obj.ShowAcquireMonster(monster);
        }
        
        return monster.uID;
    }

    public static PlayerEquipmentData CreateNewPlayerEquipment(bool bRare = false)
    {
        // These are relative weights for equipment grades 0 to 4. Grade 5 joins with weight 0.25
        // only once some grade-5 equipment is unlocked.
        List<float> listRate = new List<float>();
        listRate.Add(1.0f);
        listRate.Add(1.0f);
        listRate.Add(1.0f);
        listRate.Add(0.75f);
        listRate.Add(0.5f);

        if(BData.GetUnlockEquipmentByGrade(5).Count > 0)
        {
            listRate.Add(0.25f);
        }

        
        listRate[0] -= GetRebirthStoreFactor(ValueKey.eReduceEquipGrade0Rate);
        listRate[1] -= GetRebirthStoreFactor(ValueKey.eReduceEquipGrade1Rate);

        Debug.Log("1성 확롤: " + listRate[0] + " / 2성 확률 : " + listRate[1]);

        // This is a weighted pick over cumulative ranges. With weights 1, 1, 1, 0.75, 0.5, a roll
        // of 3.2 passes grades 0 to 2, whose ranges end at 3, and lands in grade 3's range, 3 to
        // 3.75.
        float total = 0;
        for (int i = 0; i < listRate.Count; i++)
        {
            total += listRate[i];
        }
        float value = GetRandom(0f, total);

        float currProb = 0.0f;
        byte byGrade = 0;
        for (int i = 0; i < listRate.Count; i++)
        {
            // A weight at or below zero is skipped, so a grade reduced to nothing by the rebirth
            // store is never picked. If no range matches, byGrade stays 0.
            if (listRate[i] <= 0)
            {
                continue;
            }
            if (currProb <= value && value < currProb + listRate[i])
            {
                byGrade = (byte)i;
                break;
            }
            else
            {
                currProb += listRate[i];
            }
        }

        List<EquipmentData> listPick = new List<EquipmentData>();

        if(bRare)
        {            
            listPick.AddRange(BData.listUnlockRareEquip);
        }
        else
        {
            listPick.AddRange(BData.GetUnlockEquipmentByGrade(byGrade));

            // If the chosen grade has no unlocked equipment, the pick falls back to the unlocked
            // rare list.
            if(listPick.Count < 1)
            {
                listPick.AddRange(BData.listUnlockRareEquip);
            }
        }

        EquipmentData pick = listPick[GetRandom(0, listPick.Count)];
        return GetNewPlayerEquipmentData(pick.sID);
    }

    public static PlayerEquipmentData GetNewPlayerEquipmentData(short sID)
    {
        EquipmentData equip = BData.GetEquipment(sID);
        PlayerEquipmentData data = new PlayerEquipmentData();
        data.sID = sID;
        // Equipment with a skill starts with that one skill in its list.
        if (equip.skill != SkillKey.eNone)
        {
            data.listSkill.Add(equip.skill);
        }

        return data;
    }

    /// <summary>
    /// Replaces a monster with another unit. The new monster keeps the battle area and the
    /// accumulated experience, and takes the new unit's grade and starting skills. The change
    /// animation plays first, then the removal and creation run without their own animations.
    /// </summary>
    public static void ChangePlayerMonster(PlayerMonsterData pData, short sID)
    {
        PlayerMonsterData newData = GetNewPlayerMonsterData(sID, pData.uBattleArea, BData.GetUnit(sID).byGrade, BData.GetUnit(sID).listStartSkill, GetAccuMonExp(pData), false);

        pageDefence.obj.ShowChangeMonster(pData, newData);

        RemovePlayerMonster(pData.uID, false);
        CreateNewPlayerMonster(newData, false);
    }

    /// <summary>
    /// The disappear animation reads the monster before it is removed, so it must run first.
    /// </summary>
    public static void RemovePlayerMonster(long uID, bool bAny = true)
    {
        if (pageDefence.obj != null && bAny)
        {
            pageDefence.obj.ShowDisappearMonster(current.dictMonster[uID]);
        }

        if (current.dictMonster.ContainsKey(uID))
        {
            current.dictMonster.Remove(uID);
        }
    }
    #endregion

    /// <summary>
    /// The area stays in the blueprint as an empty slot. The animation receives a copy taken before
    /// eRoomID is cleared, so it still sees the old room.
    /// </summary>
    public static void RemovePlayerArea(long uID, bool bAni = true, float fDelayTime = 0f)
    {
        PlayerAreaData area = GetPlayerAreaData(uID);
        if (pageDefence.obj != null && bAni)
        {
            pageDefence.obj.WaitAndActionEnter(fDelayTime, "RemoveRoom", area.copy);
        }
        area.eRoomID = RoomKey.eNone;
    }

    public static void UpgradePlayerAreaRoom(PlayerAreaData data)
    {
        data.bRoomUpgrade = true;
    }

    /// <summary>
    /// Only stores experience. AutoLevelUpMonster or AutoLevelUpRoom turns it into levels.
    /// </summary>
    public static void AddExpPlayerMonster(PlayerMonsterData data, long nExp)
    {
        data.nNewExp += nExp;
    }

    public static void AddExpPlayerRoom(PlayerAreaData data, long nExp)
    {
        data.nNewExp += nExp;
    }

    /// <summary>
    /// The cost grows quadratically with level: level 0 needs 80, level 4 needs 80 + 4 * (8 + 2) =
    /// 120. byGrade does not enter the formula.
    /// </summary>
    public static long CalcNeedExpMonster(long nLevel, int byGrade = 0)
    {
        return (long)(80f + nLevel * (8f + nLevel * 0.5f));
    }

    public static long CalcNeedExpRoom(RoomKey eID, long nLevel)
    {
        // The room's base experience grows 11% per level. For example, base 100 at level 2 gives
        // 100 * 1.2321, truncated to 123.
        return (long)(BData.GetRoom(eID).nExp * Mathf.Pow(1.11f, nLevel));
    }

    public static long CalcNeedExpMawangRebirth(long nLevel)
    {
        // From level 9 on, the quadratic base is multiplied by level * (level - 8)^2. For example,
        // level 8 costs 500 + 8 * 2750 = 22500, but level 10 costs 33000 * 40 = 1,320,000.
        return (500 + nLevel * (750 + nLevel * 250)) * (nLevel >= 9 ? nLevel * (nLevel - 8) * (nLevel - 8) : 1);
    }

    public static long CalcNeedExpUserRebirth(long nLevel)
    {
        // For example, level 0 costs 250 and level 2 costs 250 + 2 * (250 + 150) = 1050.
        return 250 + nLevel * (250 + nLevel * 75);
    }

    public static void LevelUpUserRebirth()
    {
        // User rebirth levels stop once nothing is left locked in the relic, room and monster
        // lists.
        if (BData.listLockRelic.Count == 0 && BData.listLockRoom.Count == 0&& BData.listLockMonster.Count == 0)
        {
            
            return;
        }
        // The cost is taken from the current level before it is incremented; LevelUpPlayerRoom
        // follows the same order.
        nUserRebirthExp -= CalcNeedExpUserRebirth(nUserRebirthLv);
        nUserRebirthLv++;
    }

    public static void LevelUpMawangRebirth(PlayerRebirthData data)
    {
        if (data.nRebirthLv == GetMawangMaxLevel(current.eMawang))
        {
            return;
        }
        data.nExp -= CalcNeedExpMawangRebirth(data.nRebirthLv);
        data.nRebirthLv++;
    }

    public static void AutoLevelUpRoom(PlayerAreaData data)
    {
        // The nExp > 0 test prevents an endless loop on rooms whose cost is always 0.
        while (BData.GetRoom(data.eRoomID).nExp > 0 && data.nNewExp >= CalcNeedExpRoom(data.eRoomID, data.nLevel))
        {
            LevelUpPlayerRoom(data);
        }
    }

    public static void AutoLevelUpMonster(PlayerMonsterData data)
    {
        // This loop ends in the care-mawang challenge too, because LevelUpPlayerMonster then
        // resets nNewExp to 0, which is below the level-0 cost of 80.
        while (data.nNewExp >= CalcNeedExpMonster(data.nLevel, data.byGrade))
        {
            LevelUpPlayerMonster(data);
        }
    }

    public static void LevelUpPlayerRoom(PlayerAreaData data)
    {
        data.nNewExp -= CalcNeedExpRoom(data.eRoomID, data.nLevel);
        data.nLevel++;
    }

    public static void LevelUpPlayerMonster(PlayerMonsterData data, bool bLearn = true)
    {
        // During the care-mawang challenge, the current mawang and any mawang-type unit are held
        // at level 0 with no experience.
        if (isPlayingChallenge(ChallengeBattleKey.eCareMawang))
        {
            if (data == current.dataMW || BData.GetUnit(data.sID).eUnitType == UnitType.eMawang)
            {
                data.nLevel = 0;
                data.nNewExp = 0;
                return;
            }
        }


        data.nNewExp -= CalcNeedExpMonster(data.nLevel, data.byGrade);
        data.nLevel++;

        if(!bLearn)
        {
            return;
        }

        // A monster whose uID is 0 gains the level but skips the level-up key and skill learning.
        // GetNewPlayerMonsterData levels monsters before CreateNewPlayerMonster assigns a uid.
        if(data.uID == 0)
        {
            return;
        }

        // Monsters with fewer than three skills draw from eRandomLevelUpKey; the others draw from
        // eRandomLevelUpKeyNoSkill.
        LevelUpKey key = data.listSkill.Count < 3 ? eRandomLevelUpKey : eRandomLevelUpKeyNoSkill;

        // Keys whose integer value lies in 12 through 15 teach one random skill, chosen from
        // learnable and unlocked skills the monster does not already have.
        if ((int)key >= 12 && (int)key <= 15)
        {                        
            List<SkillKey> skills = new List<SkillKey>();
            skills.AddRange(BData.listLearableSkill);
            skills.AddRange(current.listUnlockSkill);

            for (int i = 0; i < data.listSkill.Count; i++)
            {
                skills.Remove(data.listSkill[i]);
            }

            List<SkillKey> pool = new List<SkillKey>();

            for (int i = 0; i < skills.Count; i++)
            {
                pool.Add(skills[i]);
            }

            data.listSkill.Add(pool[GetRandom(0, pool.Count)]);
        }

        // dictLevelUp counts how many times each key has been rolled for this monster.
        if(!data.dictLevelUp.ContainsKey(key))
        {
            data.dictLevelUp.Add(key, 0);
        }

        data.dictLevelUp[key]++;
    }

    public static void UpgradePlayerMonster(long uID)
    {
        PlayerMonsterData data = GetPlayerMonster(uID);
        data.bUpgrade = true;
        current.dictMonster[uID] = data;
    }

    /// <summary>
    /// Creates an area at the given cell, using the next value of the blueprint uid counter. The
    /// room defaults to empty.
    /// </summary>
    public static long SetAreaBlueprint(int nGridX, int nGridY, RoomKey eRoomKey = RoomKey.eNone)
    {
        PlayerAreaData area = new PlayerAreaData();
        area.uID = AddLong(ValueKey.eBluePrintUID, 1);
        area.nGridX = nGridX;
        area.nGridY = nGridY;
        area.eRoomID = eRoomKey;
        current.dictAreaBlueprint.Add(area.uID, area);
        return area.uID;
    }

    public static List<long> GetAreaByRoomType(RoomType eType)
    {
        List<PlayerAreaData> list = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        List<long> rList = new List<long>();
        for (int i = 0; i < list.Count; i++)
        {
            if (BData.GetRoom(list[i].eRoomID).eRoomType.Equals(eType))
            {
                rList.Add(list[i].uID);
            }
        }
        return rList;
    }

    /// <summary>
    /// Adds one empty column at maxX + 1, with one area for each row in use. The dark road is left
    /// out of the scan and then moved to maxX + 2, so it stays past the new column. Nothing is
    /// added during the poor-tenant challenge or once the widest column equals nMaxDungeonX.
    /// </summary>
    public static void PlayerDungeonExpand()
    {
        if(isPlayingChallenge(ChallengeBattleKey.ePoorTenant))
        {
            return;
        }

        List<int> listGridY = new List<int>();
        int maxX = 0;
        long uDarkRoad = 0;
        List<PlayerAreaData> list = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].eRoomID.Equals(RoomKey.eDarkRoad))
            {
                uDarkRoad = list[i].uID;
                continue;
            }
            if (maxX < list[i].nGridX)
            {
                maxX = list[i].nGridX;
            }
            if (!listGridY.Contains(list[i].nGridY))
            {
                listGridY.Add(list[i].nGridY);
            }
        }

        if(maxX == nMaxDungeonX)
        {
            return;
        }

        for (int i = 0; i < listGridY.Count; i++)
        {
            SetAreaBlueprint(maxX + 1, listGridY[i]);
        }

        PlayerAreaData darkRoad = GetPlayerAreaData(uDarkRoad);
        darkRoad.nGridX = maxX + 2;
        current.dictAreaBlueprint[uDarkRoad] = darkRoad;

        if (pageDefence.obj != null)
            pageDefence.obj.RefreshDungeon();
    }

    public static void PlayerDungeonExpandVertical(int nSize)
    {
        if (isPlayingChallenge(ChallengeBattleKey.ePoorTenant))
        {
            return;
        }

        List<int> listGridX = new List<int>();
        int maxY = 0;
        long uDarkRoad = 0;
        List<PlayerAreaData> list = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].eRoomID.Equals(RoomKey.eDarkRoad))
            {
                uDarkRoad = list[i].uID;
                continue;
            }

            // maxY starts at 0, so a negative nSize tracks the lowest row and a positive one
            // tracks the highest. For example, with rows 0 to 2, nSize 1 adds row 3 and nSize -1
            // adds row -1.
            if(nSize < 0)
            {
                if (maxY > list[i].nGridY)
                {
                    maxY = list[i].nGridY;
                }
            }
            else
            {
                if (maxY < list[i].nGridY)
                {
                    maxY = list[i].nGridY;
                }
            }
            
            if (!listGridX.Contains(list[i].nGridX))
            {
                listGridX.Add(list[i].nGridX);
            }
        }


        // Growth stops at nMaxDungeonY when growing upwards, or at nMinDungeonY otherwise. The
        // dark road is not moved here.
        if (maxY == (nSize > 0 ? nMaxDungeonY : nMinDungeonY))
        {
            return;
        }

        for (int i = 0; i < listGridX.Count; i++)
        {
            SetAreaBlueprint(listGridX[i], maxY + nSize);
        }

        if (pageDefence.obj != null)
            pageDefence.obj.RefreshDungeon();
    }

    #region  Prefing Value
    public static int AddInt(ValueKey eKey, int nValue = 1)
    {
        // The sum is based on GetInt, which reads from prefs rather than the dictionary.
        return SetInt(eKey, GetInt(eKey) + nValue);
    }

    /// <summary>
    /// Writes the value to both the current save's dictionary and the "CryptInt" pref named after
    /// the key, then returns it.
    /// </summary>
    public static int SetInt(ValueKey eKey, int nValue)
    {
        if(!current.dictIntValues.ContainsKey(eKey))
        {
            current.dictIntValues.Add(eKey, 0);
        }
        current.dictIntValues[eKey] = nValue;
        ObscuredPrefs.SetInt("CryptInt" + eKey, nValue);
        
        return nValue;
    }

    public static int GetInt(ValueKey eKey)
    {
        return ObscuredPrefs.GetInt("CryptInt" + eKey, 0);
    }

    public static bool GetBool(ValueKey eKey)
    {
        // Bool values exist only in the current save's dictionary and are never written to prefs.
        // A missing key reads as false.
        if(current.dictBoolValues.ContainsKey(eKey))
        {
            return current.dictBoolValues[eKey];
        }
        return false;
    }

    public static bool SetBool(ValueKey eKey, bool bBool)
    {
        if (!current.dictBoolValues.ContainsKey(eKey))
        {
            current.dictBoolValues.Add(eKey, false);
        }
        current.dictBoolValues[eKey] = bBool;
        return bBool;
    }

    /// <summary>
    /// Returns the counter after adding. The UID helpers use this with uValue 1, so each new uid is
    /// one above the previous one.
    /// </summary>
    public static long AddLong(ValueKey eKey, long uValue)
    {
        return SetLong(eKey, GetLong(eKey) + uValue);
    }
    #endregion

}
