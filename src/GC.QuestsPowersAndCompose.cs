/*
 * Static helpers read and change the save object held in current. Quest status is worked out from
 * the log dictionary and from rebirth data. Mana writes are clamped against the rounded maximum.
 * Description strings are built by swapping placeholder tokens for BData table values. Fusion
 * turns material monsters into accumulated-experience totals, then either creates a new monster or
 * levels an existing one, and the materials are removed only after the result exists. Random
 * choices go through GetRandom on Unity's global generator, so calling SetRandomSeed first makes
 * fusion and similar rolls repeat for the same day, stored key, action and factor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GC : MonoBehaviour {

#region DM and Quest
    /// <summary>
    /// Reduces a quest type to one progress number. A survival-day quest for difficulty N takes the
    /// highest eDaysMaxDiff value over difficulties N to 20, so a run on a harder difficulty also
    /// counts toward easier quests. For example, eSurvivalDaysDiff3 with eDaysMaxDiff3 = 5 and
    /// eDaysMaxDiff7 = 9 gives 9. Types with no case keep 0.
    /// </summary>
    public static int GetQuestStatus(QuestData dataQuest) {
        int nStatus = 0;
        switch (dataQuest.eType) {
            case QuestType.eSurvivalDays:
                // The key name is built from the loop index and parsed, so every LogKey member
                // from eDaysMaxDiff0 to eDaysMaxDiff20 must exist, or Enum.Parse throws
                // ArgumentException. This plain survival case starts at 0, so difficulty 0 is
                // included here only.
                for (int i = 0; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff1:
                for (int i = 1; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff2:
                for (int i = 2; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff3:
                for (int i = 3; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff4:
                for (int i = 4; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff5:
                for (int i = 5; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff6:
                for (int i = 6; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff7:
                for (int i = 7; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff8:
                for (int i = 8; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff9:
                for (int i = 9; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff10:
                for (int i = 10; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eLilithRebirthLv:
                // The +1 turns a stored rebirth level of 0 into a status of 1, so the quest target
                // is compared against a one-based level. The same offset is applied for every
                // rebirth quest below.
                nStatus = (int)GetMWRebirthData(MawangKey.eMWTest).nRebirthLv + 1;
                break;
            case QuestType.eElizabethRebirthLv:
                nStatus = (int)GetMWRebirthData(MawangKey.eMWTest2).nRebirthLv + 1;
                break;
            case QuestType.eRebeccaRebirthLv:
                nStatus = (int)GetMWRebirthData(MawangKey.eMWTest3).nRebirthLv + 1;
                break;
            case QuestType.eEmmaRebirthLv:
                nStatus = (int)GetMWRebirthData(MawangKey.eMWTest4).nRebirthLv + 1;
                break;
            case QuestType.eTaniaRebirthLv:
                nStatus = (int)GetMWRebirthData(MawangKey.eMWTest5).nRebirthLv + 1;
                break;
            case QuestType.eFloriaRebirthLv:
                nStatus = (int)GetMWRebirthData(MawangKey.eMWTest6).nRebirthLv + 1;
                break;
            case QuestType.eMaryElleRebirthLv:
                nStatus = (int)GetMWRebirthData(MawangKey.eMWTest7).nRebirthLv + 1;
                break;
            case QuestType.eNoCultureSurvival:
                nStatus = GetLog(LogKey.eNoCultureDays);
                break;
            case QuestType.eNoDearlerSurvival:
                nStatus = GetLog(LogKey.eNoDealerDays);
                break;
            case QuestType.eNoSpecialModiRoomSurvival:
                nStatus = GetLog(LogKey.eNoSpecialModiRoomDays);
                break;
            case QuestType.eNoMWUpgradeSurvival:
                nStatus = GetLog(LogKey.eNoMWComposeDays);
                break;
            case QuestType.eNoBuildFunctionSurvival:
                nStatus = GetLog(LogKey.eNoBuildFunctionDays);
                break;
            case QuestType.eSpecialModiMonsterOneGame:
                nStatus = GetLog(LogKey.eSpecialModiMonOneGame);
                break;
            case QuestType.eSpecialModiRoomOneGame:
                nStatus = GetLog(LogKey.eSpecialModiRoomOneGame);
                break;
            case QuestType.eMWLv:
                // Same one-based offset as the rebirth quests: a stored maximum level of 0 reports
                // 1.
                nStatus = GetLog(LogKey.eMWLvMax) + 1;
                break;
            case QuestType.eMonsterBatch:
                nStatus = GetLog(LogKey.eBatchMonsterCnt);
                break;
            case QuestType.eBuildTrap:
                nStatus = GetLog(LogKey.eBuildTrapCnt);
                break;
            case QuestType.eOneMonsterAccRage:
                nStatus = GetLog(LogKey.eMonsterRage);
                break;
            case QuestType.eSurvivalDaysDiff11:
                for (int i = 11; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff12:
                for (int i = 12; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff13:
                for (int i = 13; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff14:
                for (int i = 14; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff15:
                for (int i = 15; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff16:
                for (int i = 16; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff17:
                for (int i = 17; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff18:
                for (int i = 18; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff19:
                for (int i = 19; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff20:
                for (int i = 20; i <= 20; i++) {
                    LogKey eLogKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eLogKey)) nStatus = GetLog(eLogKey);
                }
                break;
            case QuestType.eSurvivalNoRest:
                nStatus = GetLog(LogKey.eNoRestDays);
                break;
            case QuestType.eSurvivalNoTrap:
                nStatus = GetLog(LogKey.eNoTrapDays);
                break;
            case QuestType.eSurvivalLeastGradeMonster2:
                nStatus = GetLog(LogKey.eBatchMonster1);
                break;
            case QuestType.eSurvivalLeastGradeMonster3:
                nStatus = GetLog(LogKey.eBatchMonster2);
                break;
            case QuestType.eSurvivalLeastGradeMonster4:
                nStatus = GetLog(LogKey.eBatchMonster3);
                break;
            case QuestType.eSurvivalLeastGradeMonster5:
                nStatus = GetLog(LogKey.eBatchMonster4);
                break;
            case QuestType.eSurvivalNoEvent:
                nStatus = GetLog(LogKey.eNoEventDays);
                break;
            case QuestType.eHighestDamage:
                nStatus = GetLog(LogKey.eOneAtkDamage);
                break;
            case QuestType.eSurvivalNoSpecial:
                nStatus = GetLog(LogKey.eNoSpecialBattleDays);
                break;
            case QuestType.eSurvivalNoMonster:
                nStatus = GetLog(LogKey.eNoMonsterAddBatchDays);
                break;
            case QuestType.eMaxGold:
                nStatus = GetLog(LogKey.eMaxGold);
                break;
            case QuestType.ePerfectGame:
                nStatus = GetLog(LogKey.eNoMWRoomEnter);
                break;
            case QuestType.eMaxDebuffCount:
                nStatus = GetLog(LogKey.eMaxHeroDebuff);
                break;
        }
        // Log values can be negative (MWCompose writes -1 to eNoMWComposeDays), so the result is
        // floored at 0 before it is returned.
        nStatus = nStatus < 0 ? 0 : nStatus;
        return nStatus;
    }
#endregion

#region Log
    /// <summary>
    /// Inserts the key or overwrites its value, with no range check, so negative values are stored
    /// as given.
    /// </summary>
    public static void SetLog(LogKey eKey, int nVal) {
        if (current.dictLog.ContainsKey(eKey)) {
            current.dictLog[eKey] = nVal;
        } else {
            current.dictLog.Add(eKey, nVal);
        }
    }
    /// <summary>
    /// Read-modify-write through GetLog, so a missing key starts from 0. For example, an absent key
    /// with nValue 3 stores 3. The addition is plain int arithmetic.
    /// </summary>
    public static void AddLog(LogKey eKey, int nValue = 1) {
        SetLog(eKey, GetLog(eKey) + nValue);
    }
    /// <summary>
    /// Records each key at most once per item type. Each list is created lazily on first use, and a
    /// key is added only if it is absent, so repeated calls leave one entry. obj is unboxed to the
    /// exact type of its case (RoomKey, RelicKey or short), so a boxed int passed for a unit,
    /// equipment or hero throws InvalidCastException. Other item types are ignored.
    /// </summary>
    public static void AddItemLog(ItemType eType, object obj) {
        switch (eType) {
            case ItemType.eRoom:
                RoomKey eKey = (RoomKey)obj;
                if (current.listLogRoom == null) current.listLogRoom = new List<RoomKey>();
                if (!current.listLogRoom.Contains(eKey)) current.listLogRoom.Add(eKey);
                break;
            case ItemType.eRelic:
                RelicKey rKey = (RelicKey)obj;
                if (current.listLogRelic == null) current.listLogRelic = new List<RelicKey>();
                if (!current.listLogRelic.Contains(rKey)) current.listLogRelic.Add(rKey);
                break;
            case ItemType.eUnit:
                short uKey = (short)obj;
                if (current.listLogUnit == null) current.listLogUnit = new List<short>();
                if (!current.listLogUnit.Contains(uKey)) current.listLogUnit.Add(uKey);
                break;
            case ItemType.eEquipment:
                short qKey = (short)obj;
                if (current.listLogEquipment == null) current.listLogEquipment = new List<short>();
                if (!current.listLogEquipment.Contains(qKey)) current.listLogEquipment.Add(qKey);
                break;
            case ItemType.eHero:
                short hKey = (short)obj;
                if (current.listLogHero == null) current.listLogHero = new List<short>();
                if (!current.listLogHero.Contains(hKey)) current.listLogHero.Add(hKey);
                break;

        }
    }
    /// <summary>
    /// A missing key reads as 0, which AddLog and GetQuestStatus rely on for counters that were
    /// never written.
    /// </summary>
    public static int GetLog(LogKey eKey) {
        if (current.dictLog.ContainsKey(eKey)) return current.dictLog[eKey] ;
        return 0;
    }
#endregion

#region Mana
    /// <summary>
    /// The maximum is stored as a float and read through Mathf.RoundToInt. Setting it assigns fMana
    /// to itself so that the current mana is clamped to the new limit. For example, lowering the
    /// maximum from 100 to 60 while holding 80 mana leaves 60.
    /// </summary>
    public static int nMaxMana {
        get { return Mathf.RoundToInt(current.fMaxMana); }
        set {
            current.fMaxMana = value;
            fMana = fMana;
        }
    }
    /// <summary>
    /// Every write is clamped to the range 0 to nMaxMana (the rounded maximum). When the defence
    /// page exists, each write also raises its bManaChanged flag. Reads return the stored float
    /// unchanged.
    /// </summary>
    public static float fMana {
        get { return current.fMana; }
        set {
            current.fMana = Mathf.Clamp(value, 0, nMaxMana);
            if (pageDefence.obj != null) pageDefence.obj.bManaChanged = true;
        }
    }
#endregion

    /// <summary>
    /// Builds rich text for a power: an optional orange name prefix, then the table description
    /// with its tokens replaced. Buff tokens are replaced first, then the value tokens, then [BV],
    /// [BV2] and so on with buff values by index. Each Replace runs on the output of the previous
    /// one, so text inserted earlier is also searched for later tokens.
    /// </summary>
    public static string GetPowerDesc(PowerKey eID, float fAtk = 10, bool bContainName = true) {
        PowerData dataPower = BData.GetPower(eID);
        string strDesc = string.Empty;
        // fAtk defaults to 10 and only feeds the [DMG] token. For example, a table fDmg of 20 with
        // an attack factor of 1.5 gives 20 + 1.5 * 10 = 35.
        float fDmg = GetPowerDmg(eID, fAtk);

        if (bContainName) strDesc += "<color='orange'>" + BData.GetStrings("UI0124") + " : " + dataPower.strName + "</color> ~ ";
        strDesc += dataPower.strDesc;

        // Buff tokens are plain substrings replaced in dictionary enumeration order, each with its
        // localized name in orange.
        List<BuffData> listTemp = new List<BuffData>(BData.dictBuff.Values);
        for(int i = 0; i < listTemp.Count; i++) {
            strDesc = strDesc.Replace(listTemp[i].strReplace, "<color='orange'>" + BData.GetStrings(listTemp[i].strName) + "</color>");
        }

        // N0 rounds to a whole number with group separators, and P0 prints a fraction as a whole
        // percentage (0.25 becomes 25 %), both in the current culture. [V2LV] and [V3LV] insert
        // the UI0266 string with its own [V1] filled by the value in default float format. That
        // inner [V1] is filled before insertion, and the outer [V1] pass has already run, so the
        // inserted text is not reformatted.
        strDesc = strDesc
            .Replace("[V1]", dataPower.fValue01.ToString("N0"))
            .Replace("[V1P]", dataPower.fValue01.ToString("P0"))
            .Replace("[DMG]", fDmg.ToString("N0"))
            .Replace("[V2]", dataPower.fValue02.ToString("N0"))
            .Replace("[V2LV]", BData.GetStrings("UI0266").Replace("[V1]", dataPower.fValue02.ToString()))
            .Replace("[V2P]", dataPower.fValue02.ToString("P0"))
            .Replace("[V3]", dataPower.fValue03.ToString("N0"))
            .Replace("[V3P]", dataPower.fValue03.ToString("P0"))
            .Replace("[V3LV]", BData.GetStrings("UI0266").Replace("[V1]", dataPower.fValue03.ToString()));

        // arrBuffValue must be at least as long as arrBuffKey, or indexing throws. Index 0 maps to
        // [BV], index 1 to [BV2], index 2 to [BV3].
        for (int i = 0; i < dataPower.arrBuffKey.Length; i++) {
            strDesc = strDesc.Replace("[BV" + (i==0 ? string.Empty : (i + 1).ToString()) + "]"
                , dataPower.arrBuffValue[i].ToString("N0"));
        }
        return strDesc;
    }

    /// <summary>
    /// Starts nCost from the table cost. For four specific powers it subtracts the value of the
    /// matching relic when that relic is held, then adds the goddess modifier's value when the
    /// defence page has it active. For example, a base of 30, a relic value of 5 and a goddess
    /// value of 10 leave nCost at 35.
    /// </summary>
    public static int GetPowerCost(PowerKey eID) {
        PowerData dataPower = BData.GetPower(eID);
        int nCost = dataPower.nCost;

        switch (eID) {
            case PowerKey.eCharm:
                if (CheckRelic(RelicKey.eAdorCostReduce)) nCost -= GetRelicValue01ToInt(RelicKey.eAdorCostReduce);
                break;
            case PowerKey.eLove:
                if (CheckRelic(RelicKey.eDarkHealCostReduce)) nCost -= GetRelicValue01ToInt(RelicKey.eDarkHealCostReduce);
                break;
            case PowerKey.eBatswarm:
                if (CheckRelic(RelicKey.eBatSwarmCostReduce)) nCost -= GetRelicValue01ToInt(RelicKey.eBatSwarmCostReduce);
                break;
            case PowerKey.eBloodlord:
                if (CheckRelic(RelicKey.eBloodLordCostReduce)) nCost -= GetRelicValue01ToInt(RelicKey.eBloodLordCostReduce);
                break;
        }

        if (pageDefence.obj != null && pageDefence.obj.CheckGoddess(GoddessType.eGoddessPowerCostInc)) {
            nCost += pageDefence.obj.GetGoddessValue01ToInt(GoddessType.eGoddessPowerCostInc); // 현재 대상 전부 비용 증가만 지님
        }

        return nCost;
    }

    /// <summary>
    /// Builds a fresh key list on every read and counts only the dictRelic keys that pass
    /// CheckRelic, so entries present in the dictionary but failing that check are not counted.
    /// </summary>
    public static int nRelicCount {
        get {
            List<RelicKey> listTemp = new List<RelicKey>(current.dictRelic.Keys);
            int nCount = 0;
            for (int i = 0; i < listTemp.Count; i++) {
                if (CheckRelic(listTemp[i])) nCount++;
            }
            return nCount;
        }
    }

    /// <summary>
    /// Flat damage plus the attack scaling factor times fAtk, both read from the same table row.
    /// </summary>
    public static float GetPowerDmg(PowerKey eID, float fAtk) {
        return BData.GetPower(eID).fDmg + BData.GetPower(eID).fAtk * fAtk;
    }

    /// <summary>
    /// Feeds one material into a kept monster. dataStan must match one of the two materials by uID,
    /// and the other becomes the material. The work is done on dataStan.copy, which is what gets
    /// returned. The material's whole accumulated experience is added and applied as level-ups.
    /// Then, if there is room under five skills, one random non-starting skill of the material is
    /// added.
    /// </summary>
    public static PlayerMonsterData UnitNewCompose(PlayerMonsterData dataStan, List<PlayerMonsterData> listMaterial) {
        PlayerMonsterData dataA = listMaterial[0];
        PlayerMonsterData dataB = listMaterial[1];

        short nResultSID = 0;
        int nResultGrade = 0;
        List<SkillKey> listNewSkill = new List<SkillKey>();
        long nNewNextExp = 0;
        UnitData dataUnitA = BData.GetUnit(dataA.sID), dataUnitB = BData.GetUnit(dataB.sID);
        List<SkillKey> listSkillUnqA = new List<SkillKey>(), listSkillUnqB = new List<SkillKey>();
        listSkillUnqA.AddRange(dataA.listSkill);
        listSkillUnqB.AddRange(dataB.listSkill);

        // Strips each unit's starting skills so that only later-gained skills remain as
        // inheritance candidates. List.Remove drops only the first match, so a duplicated starting
        // skill leaves one copy behind.
        for (int i = 0; i < dataUnitA.listStartSkill.Count; i++) {
            if (listSkillUnqA.Contains(dataUnitA.listStartSkill[i])) listSkillUnqA.Remove(dataUnitA.listStartSkill[i]);
        }
        for (int i = 0; i < dataUnitB.listStartSkill.Count; i++) {
            if (listSkillUnqB.Contains(dataUnitB.listStartSkill[i])) listSkillUnqB.Remove(dataUnitB.listStartSkill[i]);
        }

        PlayerMonsterData dataMat = null;
        if (dataA.uID == dataStan.uID) {
            dataMat = dataB;
        } else {
            dataMat = dataA;
        }

        if (dataMat == null) {
            Debug.Log("[Error] Material is Null");
        }

        nNewNextExp = GetAccuMonExp(dataMat);
        dataStan = dataStan.copy;
        dataStan.nNewExp += nNewNextExp;
        // Loops because one large transfer can cover several levels. It relies on
        // LevelUpPlayerMonster lowering nNewExp or raising the requirement on each call.
        while (dataStan.nNewExp >= CalcNeedExpMonster(dataStan.nLevel, dataStan.byGrade)) {
            LevelUpPlayerMonster(dataStan, true);
        }

        // Caps skills at five and inherits at most one per fusion. The candidate list is picked by
        // uID: the other material's stripped skills.
        if (dataStan.listSkill.Count < 5) {
            List<SkillKey> listUnq = (dataA.uID == dataStan.uID ? listSkillUnqB : dataB.uID == dataStan.uID ? listSkillUnqA : null);
            if (listUnq.Count > 0) {
                dataStan.listSkill.Add(listUnq[GetRandom(0, listUnq.Count)]);
            }
        }

        return dataStan;
    }

    /// <summary>
    /// Creates a brand-new monster from two materials. It rolls a grade, picks a random unit of
    /// that grade, and gives it that unit's starting skills plus up to one random non-starting
    /// skill from each material. Experience carried over is 3/5 of both materials' accumulated
    /// total, plus 50 per day, raised further by the monster-nest relic.
    /// </summary>
    public static PlayerMonsterData UnitNewCompose(List<PlayerMonsterData> listMaterial) {
        PlayerMonsterData dataA = listMaterial[0];
        PlayerMonsterData dataB = listMaterial[1];

        short nResultSID = 0;
        int nResultGrade = 0;
        List<SkillKey> listSkill = new List<SkillKey>();
        long nNewNextExp = 0;
        UnitData dataUnitA = BData.GetUnit(dataA.sID), dataUnitB = BData.GetUnit(dataB.sID);
        List<SkillKey> listSkillUnqA = new List<SkillKey>(), listSkillUnqB = new List<SkillKey>();
        listSkillUnqA.AddRange(dataA.listSkill);
        listSkillUnqB.AddRange(dataB.listSkill);

        for(int i = 0; i < dataUnitA.listStartSkill.Count; i++) {
            if (listSkillUnqA.Contains(dataUnitA.listStartSkill[i])) listSkillUnqA.Remove(dataUnitA.listStartSkill[i]);
        }
        for (int i = 0; i < dataUnitB.listStartSkill.Count; i++) {
            if (listSkillUnqB.Contains(dataUnitB.listStartSkill[i])) listSkillUnqB.Remove(dataUnitB.listStartSkill[i]);
        }


        int nMinGrNum = Mathf.Min(dataA.byGrade, dataB.byGrade);
        int nMaxGrNum = Mathf.Max(dataA.byGrade, dataB.byGrade);
        // Integer GetRandom excludes its upper bound, so the grade ranges from max(higher, lower +
        // 1) to higher + 2 and is capped at 4. For example, grades 1 and 1 give 2 to 3, and grades
        // 3 and 1 give 3 to 5, capped to 4. Grades 4 and 4 always give 4.
        nResultGrade = Mathf.Min(4, GetRandom(Mathf.Max(nMaxGrNum, nMinGrNum + 1), nMaxGrNum + 3));
        // If no unit exists for the grade, Random.Range(0, 0) returns 0 and indexing the empty
        // list throws.
        List<UnitData> listSource = BData.GetMonsterByGrade(0, (byte)nResultGrade);
        UnitData dataResult = listSource[GetRandom(0, listSource.Count)];
        nResultSID = dataResult.sID;

        listSkill.AddRange(dataResult.listStartSkill);
        // Inherited skills are not checked against the starting skills or against each other, so
        // the same key can appear twice.
        if (listSkillUnqA.Count > 0) listSkill.Add(listSkillUnqA[GetRandom(0, listSkillUnqA.Count)]);
        if (listSkillUnqB.Count > 0) listSkill.Add(listSkillUnqB[GetRandom(0, listSkillUnqB.Count)]);

        // Integer division happens before the multiplication. For example, a total of 1004 gives
        // 1004 / 5 = 200, times 3 = 600, not 602. On day 4, another 200 is then added.
        nNewNextExp = (GetAccuMonExp(dataA) + GetAccuMonExp(dataB)) / 5 * 3;
        nNewNextExp += nDay * 50;
        // Scales by 1 plus the relic value and rounds. For example, 800 with a relic value of 0.25
        // becomes 1000.
        if (CheckRelic(RelicKey.eMonsterNest)) nNewNextExp = Mathf.RoundToInt(nNewNextExp * (1 + GetRelicValue01(RelicKey.eMonsterNest)));

        return GetNewPlayerMonsterData(nResultSID, 0, nResultGrade, listSkill, nNewNextExp);
    }

    /// <summary>
    /// Commits a fusion of two monsters. A uID of 0 selects current.dataMW instead of a stored
    /// monster. The new monster is created and fetched before either material is removed. Then the
    /// fusion counter is raised, the result is shown, and bFinishMonsterCompose is set.
    /// </summary>
    public static void UnitCompose(List<long> listUnits) {
        // Returns silently, with no change, when CheckComposeMaterial rejects the list.
        if (!CheckComposeMaterial(listUnits)) return;
        PlayerMonsterData dataA = listUnits[0] == 0 ? current.dataMW : GetPlayerMonster(listUnits[0]);
        PlayerMonsterData dataB = listUnits[1] == 0 ? current.dataMW : GetPlayerMonster(listUnits[1]);

        PlayerMonsterData newMonsterData = null;
        long uID = CreateNewPlayerMonster(UnitNewCompose(new List<PlayerMonsterData>() { dataA, dataB }), false);
        newMonsterData = GetPlayerMonster(uID);
        // dataA and dataB are still held after removal, so ShowComposeMonster can display the
        // consumed materials beside the result.
        RemovePlayerMonster(dataA.uID, false);
        RemovePlayerMonster(dataB.uID, false);

        AddLong(ValueKey.eMonsterCompose, 1);
        pageDefence.obj.ShowComposeMonster(new PlayerMonsterData[] { dataA, dataB }, newMonsterData);
        current.bFinishMonsterCompose = true;

        if (GetTaskCard(nNowTaskTreeX, nNowTaskTreeY) == TaskKey.eDealer) SaveManager.PlayerDataSave();// Task 카드 일때만 세이브 / 합성 이후 첫 트리 이동 카드의 보상으로 알을 받았을시 다시 합성 본능이 튀어나오는 문제로 인해 세이브로 대체
    }

    /// <summary>
    /// Consumes the monster with uID listUnits[0] into current.dataMW. dataB is a copy taken before
    /// any change, so the display shows the before state next to the updated data. 4/5 of the
    /// material's accumulated experience is added. For example, 1003 gives 1003 / 5 * 4 = 800,
    /// which is then applied as level-ups.
    /// </summary>
    public static void MWCompose(List<long> listUnits) {
        PlayerMonsterData dataA = GetPlayerMonster(listUnits[0]);
        PlayerMonsterData dataB = current.dataMW.copy;
        UnitData dataUnitA = BData.GetUnit(dataA.sID);
        List<SkillKey> listSkillUnqA = new List<SkillKey>();
        listSkillUnqA.AddRange(dataA.listSkill);
        long nNewNextExp = GetAccuMonExp(dataA);

        current.dataMW.nNewExp += nNewNextExp / 5 * 4;
        while (current.dataMW.nNewExp >= CalcNeedExpMonster(current.dataMW.nLevel, current.dataMW.byGrade)) {
            LevelUpPlayerMonster(current.dataMW, false);
        }

        // Starting skills are stripped only when there is room under five skills, and at most one
        // inherited skill is added.
        if (current.dataMW.listSkill.Count < 5) {
            for (int i = 0; i < dataUnitA.listStartSkill.Count; i++) {
                if (listSkillUnqA.Contains(dataUnitA.listStartSkill[i])) listSkillUnqA.Remove(dataUnitA.listStartSkill[i]);
            }
            if (listSkillUnqA.Count > 0) {
                current.dataMW.listSkill.Add(listSkillUnqA[GetRandom(0, listSkillUnqA.Count)]);
            }
        }

        // Removes every uID in the list, although only the first supplied experience and skills.
        for (int i = 0; i < listUnits.Count; i++) {
            RemovePlayerMonster(listUnits[i], false);
        }

        AddLong(ValueKey.eMWRein, 1);

        pageDefence.obj.ShowComposeMonster(new PlayerMonsterData[] { dataA, dataB }, current.dataMW);

        // Writes -1, which GetQuestStatus reports as 0 for the matching quest.
        SetLog(LogKey.eNoMWComposeDays, -1);
    }

    /// <summary>
    /// Replaces rather than appends: the list is cleared, so it holds exactly this one item
    /// afterwards. The top bar refresh is gated on a reference comparison with current.dataMW. The
    /// equipment id is logged once for collection, and the acquisition counter is raised on every
    /// call.
    /// </summary>
    public static void AddMonsterEquipment(PlayerMonsterData data, PlayerEquipmentData dataEquip) {
        data.listNewEquipment.Clear();
        data.listNewEquipment.Add(dataEquip);
        if(data == current.dataMW) pageDefence.obj.RefreshTopBar();
        AddItemLog(ItemType.eEquipment, dataEquip.sID);
        AddLong(ValueKey.eGetMonEquipment, 1);
    }

    /// <summary>
    /// Total experience invested in a room: its partial experience, plus each level requirement
    /// from 0 to nLevel - 1, plus a base of 100 + 100 * (1 + grade), plus 500 if upgraded. For
    /// example, level 0 with no experience and grade 2, not upgraded, gives 100 + 300 = 400. Null
    /// gives 0.
    /// </summary>
    public static long GetAccuRoomExp(PlayerAreaData data) {
        if (data == null) return 0;
        long nExp = data.nNewExp;

        for (int i = 0; i < data.nLevel; i++) {
            nExp += CalcNeedExpRoom(data.eRoomID, i);
        }

        long nAddExp = BData.GetRoom(data.eRoomID).byGrade;

        nExp += 100 + 100 * (1 + nAddExp);

        if (data.bRoomUpgrade) {
            nExp += 500;
        }

        return nExp;
    }

    /// <summary>
    /// Same rule for monsters, using byGrade and bUpgrade. This is the value fusion hands on, so
    /// grade and upgrade raise a material's worth. For example, an upgraded grade 1 monster at
    /// level 0 with no experience gives 100 + 200 + 500 = 800.
    /// </summary>
    public static long GetAccuMonExp(PlayerMonsterData data) {
        if (data == null) return 0;
        long nExp = data.nNewExp;

        for(int i = 0; i < data.nLevel; i++) {
            nExp += CalcNeedExpMonster(i, data.byGrade);
        }

        long nAddExp = data.byGrade;

        nExp += 100 + 100 * (1 + nAddExp);

        if (data.bUpgrade) {
            nExp += 500;
        }

        return nExp;
    }

#region Contract
    /// <summary>
    /// Clears and rebuilds listMWRebirth from the table. It keeps entries whose eMawang matches
    /// current.eMawang and whose nLv is at most the rebirth level + 1, so nRebirthLv 2 unlocks
    /// levels up to 3. CheckMWRebirth reads only this list, so this must run again after eMawang or
    /// the rebirth level changes.
    /// </summary>
    public static void RefreshMWRebirth() {
        List<MWRebirthCharData> listSource = new List<MWRebirthCharData>(BData.dictMWRebirthChar.Values);
        int nMaxLv = (int)dataRebirth.nRebirthLv + 1;
        listMWRebirth.Clear();
        for (int i = 0; i < listSource.Count; i++) {
            if (listSource[i].eMawang != current.eMawang) continue;
            if (listSource[i].nLv > nMaxLv) continue;
            listMWRebirth.Add(listSource[i].eID);
        }
    }

    public static bool CheckMWRebirth(MWRebirthKey eID) {
        return listMWRebirth.Contains(eID);
    }

    /// <summary>
    /// Returns the table value without consulting listMWRebirth.
    /// </summary>
    public static float GetMWRebirthValue(MWRebirthKey eID) {
        return BData.GetMWRebirthChar(eID).fValue01;
    }
    /// <summary>
    /// Mathf.RoundToInt rounds to the nearest integer, and exact halves go to the even neighbour.
    /// </summary>
    public static int GetMWRebirthValueToInt(MWRebirthKey eID) {
        return Mathf.RoundToInt(GetMWRebirthValue(eID));
    }

    public static float GetMWRebirthValue2(MWRebirthKey eID) {
        return BData.GetMWRebirthChar(eID).fValue02;
    }
    public static int GetMWRebirthValue2ToInt(MWRebirthKey eID) {
        return Mathf.RoundToInt(GetMWRebirthValue2(eID));
    }
    /// <summary>
    /// Works like GetPowerDesc but highlights in white and leaves out the [V3] and [BV] tokens. It
    /// also replaces power tokens with a quoted UI0124 label and the localized power name.
    /// </summary>
    public static string GetMWRebirthDesc(MWRebirthKey eID) {
        MWRebirthCharData data = BData.GetMWRebirthChar(eID);
        string strDesc = data.strDesc;

        List<BuffData> listTemp = new List<BuffData>(BData.dictBuff.Values);
        for (int i = 0; i < listTemp.Count; i++) {
            strDesc = strDesc.Replace(listTemp[i].strReplace, "<color='white'>" + BData.GetStrings(listTemp[i].strName) + "</color>");
        }

        List<PowerData> listTemp2 = new List<PowerData>(BData.dictPower.Values);
        for (int i = 0; i < listTemp2.Count; i++) {
            strDesc = strDesc.Replace(listTemp2[i].strReplace, "<color='white'>'" + BData.GetStrings("UI0124") + " : " + BData.GetStrings(listTemp2[i].strName) + "'</color>");
        }

        return strDesc
            .Replace("[V1]", data.fValue01.ToString("N0"))
            .Replace("[V1P]", data.fValue01.ToString("P0"))
            .Replace("[V2P]", data.fValue02.ToString("P0"))
            .Replace("[V2]", data.fValue02.ToString("N0"))
            .Replace("[V2LV]", BData.GetStrings("UI0266").Replace("[V1]", data.fValue02.ToString()));
    }
#endregion Contract

#region RandomSeed
    //몹합성, 던전, 특수 전투에 대한 시드 일관성 부여
    private static int nRandomSeedKey { get { return GetInt(ValueKey.eRandomKey); } }
    /// <summary>
    /// Stored as a long. GetRandomSeed casts the sum to int, keeping its low 32 bits.
    /// </summary>
    private static long uRandomRebirthStoreSeedKey { get { return GetLong(ValueKey.eRandomRebirthStoreKey); } }
    /// <summary>
    /// Reseeds Unity's global generator, so every later GetRandom call anywhere follows this
    /// sequence until the next reseed.
    /// </summary>
    public static void SetRandomSeed(RandomKey eAct = RandomKey.eNone, int nFac = 0) {
        UnityEngine.Random.InitState(GetRandomSeed(eAct, nFac));
    }

    private static int GetRandomSeed(RandomKey eAct = RandomKey.eNone, int nFac = 0) {
        // The rebirth store unlock ignores nDay, so its rolls repeat across days until the stored
        // key changes.
        if (eAct == RandomKey.eRebirthStoreUnlock) return (int)(uRandomRebirthStoreSeedKey + nFac);
        // For example, day 3, key 7, action value 2 and factor 1 give 300 + 7 + 10 + 1 = 318.
        // Different inputs can collide: action 1 with factor 0 matches action 0 with factor 5.
        return nDay * 100 + nRandomSeedKey + 5 * (int)eAct + nFac;
    }

    /// <summary>
    /// Integer overload: nMax is exclusive, so GetRandom(0, list.Count) is always a valid index for
    /// a non-empty list.
    /// </summary>
    public static int GetRandom(int nMin, int nMax) {
        return UnityEngine.Random.Range(nMin, nMax);
    }

    /// <summary>
    /// Float overload: Unity treats both bounds as inclusive.
    /// </summary>
    public static float GetRandom(float nMin, float nMax) {
        return UnityEngine.Random.Range(nMin, nMax);
    }
#endregion RandomSeed

    /// <summary>
    /// Grades 1 to 5 map to C, B, A, S and SS. Any other value, including 0 and negatives, yields
    /// D.
    /// </summary>
    public static string GetSkillGrade(int nGrade) {
        switch (nGrade) {
            case 1: return "C";
            case 2: return "B";
            case 3: return "A";
            case 4: return "S";
            case 5: return "SS";
        }
        return "D";
    }
}
