/*
 * Counts challenge clears per difficulty index 0 to 2 in current.dictChallenge and builds their
 * description and reward texts; CheckChallengeBattleClear on those counts also gates GC caps such
 * as nMaxSuccessionMon. The RefreshAbsent methods rebuild the static absent lists of rooms,
 * monsters, relics and events. RefreshBattleArea builds dictBattleArea from the blueprint in a set
 * order: copy each area, spread room bonuses to neighbours through dictAdjacentArea, add book
 * bonuses, then let CalcBattleArea scale damage and buff values once. Books are recorded and read
 * here, and each read refreshes level-up options, global bonuses and cached descriptions.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class GC : MonoBehaviour
{
    /// <summary>
    /// Gives the figure placed into the clear-condition text for difficulty index 0, 1 or 2; any
    /// other index, including -1, falls back to the index 2 figure.
    /// </summary>
    public static int GetChallengeBattleClear(int nDiff)
    {
        switch (nDiff)
        {
            case 0:
                return 120;
            case 1:
                return 340;
            case 2:
                return 500;
            default:
                return 500;
        }
    }

    /// <summary>
    /// Builds up to three sections, each under an orange header. A blank-line separator is appended
    /// after each of the first two steps whenever text is already non-empty, so the restriction
    /// section alone ends with four newlines. The reward section also needs nDiff of 0 or more,
    /// because it indexes per-difficulty lists.
    /// </summary>
    public static string GetChallengeBattleDesc(CALMENO.ChallengeBattleKey eKey, int nDiff, bool bViewRestric, bool bViewClear,
        bool bViewReward)
    {
        var data =
            BData.GetChallengeBattle(eKey);
        var text = string.Empty;
        if (bViewRestric)
        {
            text += "<color=orange>" + BData.GetStrings("UI0345") + "</color>\n" + data.strDesc;
        }

        if (text.Length > 0)
        {
            text += "\n\n";
        }

        if (bViewClear)
        {
            text += "<color=orange>" + BData.GetStrings("UI0346") + "</color>\n" +
                   BData.GetStrings("UI0358")
                       .Replace("[V1]", GetChallengeBattleClear(nDiff).ToString("N0"));
        }

        if (text.Length > 0)
        {
            text += "\n\n";
        }

        if (bViewReward && nDiff > -1)
        {
            // fExpBonus is printed with P0, so 0.5 shows as 50 percent in the culture's format.
            text += "<color=orange>" + BData.GetStrings("UI0362") + "</color>\n" +
                   BData.GetStrings("UI0059") + " x" + data.fExpBonus.ToString("P0") + "\n" +
                   GetChallengeBattleRewardDesc(data, nDiff);
        }

        return text;
    }

    /// <summary>
    /// Reward strings are parsed per type: relic and value keys through Enum.Parse, equipment and
    /// unit IDs through short.Parse, so a malformed entry throws. Types not listed give empty text,
    /// eSkin among them even though ChallengeBattleClear grants it. nDiff must be a valid index
    /// into the reward lists.
    /// </summary>
    public static string GetChallengeBattleRewardDesc(CALMENO.ChallengeBattleData data, int nDiff, bool bComplete = true)
    {
        var result = string.Empty;
        switch (data.listRewardType[nDiff])
        {
            case CALMENO.ItemType.eMaseog:
                result += BData.GetStrings("UI0201") + "x" + data.listReward[nDiff];
                break;
            case CALMENO.ItemType.eRelic:
            {
                result += BData.GetStrings("UI0010") + " <" +
                    BData.GetRelic((CALMENO.RelicKey)Enum.Parse(typeof(CALMENO.RelicKey), data.listReward[nDiff])).strName + ">";
                break;
            }
            case CALMENO.ItemType.eEquipment:
            {
                result += BData.GetStrings("UI0156") + " <" +
                    BData.GetEquipment(short.Parse(data.listReward[nDiff])).strName + ">";
                break;
            }
            case CALMENO.ItemType.eMW:
            {
                result += BData.GetStrings("UI0014") + " <" +
                         BData.GetUnit(short.Parse(data.listReward[nDiff])).strName + ">";
                break;
            }
            case CALMENO.ItemType.eRebirthStoreItem:
            {
                result += BData
                             .GetRebirthStore((CALMENO.ValueKey)Enum.Parse(typeof(CALMENO.ValueKey), data.listReward[nDiff])).strName +
                         "x" + data.listRewardCnt[nDiff];
                break;
            }
            case CALMENO.ItemType.eMWWake:
            {
                result += BData.GetStrings("UI0314") + " " + BData.GetStrings("UI0014") + " <" +
                         BData.GetUnit(short.Parse(data.listReward[nDiff])).strName + ">";
                break;
            }
            default:
                result += string.Empty;
                break;
        }

        // With bComplete set, an already cleared difficulty is greyed out and followed by the
        // UI0369 string in brackets.
        if (bComplete && CheckChallengeBattleClear(data.eKey, nDiff))
        {
            result = "<color='#828282FF'>" + result + " (" + BData.GetStrings("UI0369") + ")</color> ";
        }

        return result;
    }

    /// <summary>
    /// Acts only in challenge mode. It records one clear for the current challenge and difficulty,
    /// grants the reward only on the first clear of that difficulty, and then saves player data.
    /// </summary>
    public static void ChallengeBattleClear()
    {
        if (current.eBattleMode != CALMENO.BattleMode.eChallenge)
        {
            return;
        }

        // Read before the counter below is incremented; read afterwards, every clear would already
        // count as cleared and no reward would be granted.
        var flag = CheckChallengeBattleClear(current.eChallengeBatteKey, current.nChallengeBattleDiff);
        CALMENO.PlayerChallengeBattle playerChallengeBattle = null;
        // The first clear of a challenge creates its record in current.dictChallenge.
        if (current.dictChallenge.ContainsKey(current.eChallengeBatteKey))
        {
            playerChallengeBattle = current.dictChallenge[current.eChallengeBatteKey];
        }
        else
        {
            playerChallengeBattle = new CALMENO.PlayerChallengeBattle();
            playerChallengeBattle.eKey = current.eChallengeBatteKey;
            current.dictChallenge.Add(playerChallengeBattle.eKey, playerChallengeBattle);
        }

        // A difficulty index outside 0 to 2 increases no counter.
        if (current.nChallengeBattleDiff == 0)
        {
            current.dictChallenge[current.eChallengeBatteKey].nEasyClear++;
        }
        else if (current.nChallengeBattleDiff == 1)
        {
            current.dictChallenge[current.eChallengeBatteKey].nNormalClear++;
        }
        else if (current.nChallengeBattleDiff == 2)
        {
            current.dictChallenge[current.eChallengeBatteKey].nHardClear++;
        }

        if (!flag && current.nChallengeBattleDiff >= 0)
        {
            var itemType = BData.GetChallengeBattle(playerChallengeBattle.eKey).listRewardType[
                current.nChallengeBattleDiff];
            var item = BData.GetChallengeBattle(playerChallengeBattle.eKey).listReward[
                current.nChallengeBattleDiff];
            // Only relic, equipment, skin and wake-skin rewards are unlocked here, so types such
            // as eMaseog, eMW and eRebirthStoreItem are not granted by this method. Equipment and
            // skins are added without a duplicate check.
            switch (itemType)
            {
                case CALMENO.ItemType.eRelic:
                    AddUserUnlockRelic((CALMENO.RelicKey)Enum.Parse(typeof(CALMENO.RelicKey), item));
                    break;
                case CALMENO.ItemType.eEquipment:
                    current.listUnlockEquip.Add(short.Parse(item));
                    break;
                case CALMENO.ItemType.eSkin:
                    current.listUnlockUnitSkin.Add((CALMENO.UnitSkinKey)Enum.Parse(typeof(CALMENO.UnitSkinKey), item));
                    break;
                case CALMENO.ItemType.eMWWake:
                    current.listUnlockUnitSkin.Add(BData.GetUnitWakeSkin(short.Parse(item)));
                    break;
            }
        }

        SaveManager.PlayerDataSave();
    }

    /// <summary>
    /// Null-safe form in which a missing record counts as not cleared.
    /// </summary>
    public static bool CheckChallengeBattleClear(CALMENO.PlayerChallengeBattle data, int nDiff)
    {
        return data != null && CheckChallengeBattleClear(data.eKey, nDiff);
    }

    public static bool CheckChallengeBattleClear(CALMENO.ChallengeBattleKey eKey, int nDiff)
    {
        return GetChallengeBattleClearCnt(eKey, nDiff) > 0;
    }

    /// <summary>
    /// Returns the clear count for difficulty index 0, 1 or 2, and 0 for any other index or for a
    /// challenge with no record.
    /// </summary>
    public static int GetChallengeBattleClearCnt(CALMENO.ChallengeBattleKey eKey, int nDiff)
    {
        if (current.dictChallenge.ContainsKey(eKey))
        {
            if (nDiff == 0)
            {
                return current.dictChallenge[eKey].nEasyClear;
            }

            if (nDiff == 1)
            {
                return current.dictChallenge[eKey].nNormalClear;
            }

            if (nDiff == 2)
            {
                return current.dictChallenge[eKey].nHardClear;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the raw reward string for that difficulty, unparsed.
    /// </summary>
    public static string GetChallengeReward(CALMENO.ChallengeBattleKey eKey, int nDiff)
    {
        return BData.GetChallengeBattle(eKey).listReward[nDiff];
    }

    /// <summary>
    /// Shows a header, a per-index label and the game difficulty name that listDifficult maps the
    /// index to; index 2 uses UI0192, the same key GetDifficultName uses for eHard. Other indexes
    /// show "???", and eNone gives an empty string.
    /// </summary>
    public static string GetChallengeBattleDiffiDesc(CALMENO.ChallengeBattleKey eKey, int nDiff)
    {
        if (eKey == CALMENO.ChallengeBattleKey.eNone)
        {
            return string.Empty;
        }

        var challengeBattle = BData.GetChallengeBattle(eKey);
        var text = "<color=orange>" + BData.GetStrings("UI0347") + "</color> : ";
        if (nDiff == 0)
        {
            text += BData.GetStrings("UI0348") + "(" +
                   GetDifficultName(challengeBattle.listDifficult[nDiff]) + ")";
        }
        else if (nDiff == 1)
        {
            text += BData.GetStrings("UI0349") + "(" +
                   GetDifficultName(challengeBattle.listDifficult[nDiff]) + ")";
        }
        else if (nDiff == 2)
        {
            text += BData.GetStrings("UI0192") + "(" +
                   GetDifficultName(challengeBattle.listDifficult[nDiff]) + ")";
        }
        else
        {
            text += "???";
        }

        return text;
    }

    /// <summary>
    /// Buys and unlocks the skin's rebirth item in the pack that lists it, then repeats both steps
    /// for the value keys named by appending "Dummy" to the pack and item keys; Enum.Parse throws
    /// if such a name is missing from ValueKey. Nothing happens when no pack lists the item. Ends
    /// with a cloud save and a title-page refresh when that page exists.
    /// </summary>
    public static void BuyUnitSkin(CALMENO.UnitSkinKey eKey)
    {
        Debug.Log("Buy Skin : " + eKey);
        var rebirthStorePackOfItem = BData.GetRebirthPackOfItem(BData.GetRebirthStoreSkinIitem(eKey));
        if (rebirthStorePackOfItem == null)
        {
            return;
        }

        var rebirthStoreSkinIitem = BData.GetRebirthStoreSkinIitem(eKey);
        if (!rebirthStorePackOfItem.listDetail.Contains(rebirthStoreSkinIitem))
        {
            return;
        }

        BuyRebirthStore(rebirthStorePackOfItem.eKey, 1);
        UnlockRebirthStoreItem(rebirthStorePackOfItem.eKey, rebirthStoreSkinIitem);
        var key = (CALMENO.ValueKey)Enum.Parse(typeof(CALMENO.ValueKey), rebirthStorePackOfItem.eKey + "Dummy");
        var key2 = (CALMENO.ValueKey)Enum.Parse(typeof(CALMENO.ValueKey), rebirthStoreSkinIitem + "Dummy");
        BuyRebirthStore(key, 1);
        UnlockRebirthStoreItem(key, key2);
        GPGSMgr.single.CloudSave();
        if (pageTitle.obj != null)
        {
            pageTitle.obj.RefreshMW();
        }
    }

    /// <summary>
    /// Each list is cleared and rebuilt on its own, so the call order does not affect the result.
    /// </summary>
    public static void RefreshAbsent()
    {
        RefreshAbsentRelic();
        RefreshAbsentEvent();
        RefreshAbsentMonster();
        RefreshAbsentRoom();
    }

    /// <summary>
    /// The two ban lists are concatenated as they are, so a room in both appears twice.
    /// </summary>
    public static void RefreshAbsentRoom()
    {
        listAbsentRoom.Clear();
        listAbsentRoom.AddRange(current.listBanRoom);
        listAbsentRoom.AddRange(current.listBanUnlockRoom);
    }

    /// <summary>
    /// During the eBreakIllusion challenge every eMonGirl unit is added as well, skipping ones
    /// already listed.
    /// </summary>
    public static void RefreshAbsentMonster()
    {
        listAbsentMonster.Clear();
        listAbsentMonster.AddRange(current.listBanMonster);
        listAbsentMonster.AddRange(current.listBanUnlockMonster);
        var list = new List<CALMENO.UnitData>(BData.dictUnit.Values);
        for (var i = 0; i < list.Count; i++)
        {
            if (isPlayingChallenge(CALMENO.ChallengeBattleKey.eBreakIllusion) && list[i].eUnitType == CALMENO.UnitType.eMonGirl &&
                !listAbsentMonster.Contains(list[i].sID))
            {
                listAbsentMonster.Add(list[i].sID);
            }
        }
    }

    /// <summary>
    /// Besides both ban lists, every relic key in current.dictRelic is added unless already
    /// present. Then at most one challenge branch adds its extra relics, without a duplicate check.
    /// </summary>
    public static void RefreshAbsentRelic()
    {
        listAbsentRelic.Clear();
        listAbsentRelic.AddRange(current.listBanRelic);
        listAbsentRelic.AddRange(current.listBanUnlockRelic);
        var list = new List<CALMENO.RelicKey>(current.dictRelic.Keys);
        for (var i = 0; i < list.Count; i++)
        {
            if (!listAbsentRelic.Contains(list[i]))
            {
                listAbsentRelic.Add(list[i]);
            }
        }

        if (isPlayingChallenge(CALMENO.ChallengeBattleKey.ePoorTenant))
        {
            listAbsentRelic.Add(CALMENO.RelicKey.eDungeonExpandBottom);
            listAbsentRelic.Add(CALMENO.RelicKey.eDungeonExpandTop);
            listAbsentRelic.Add(CALMENO.RelicKey.eDungeonExpand);
            listAbsentRelic.Add(CALMENO.RelicKey.eDungeonExpand2);
            listAbsentRelic.Add(CALMENO.RelicKey.eDungeonExpand3);
        }
        else if (isPlayingChallenge(CALMENO.ChallengeBattleKey.eMetronome))
        {
            listAbsentRelic.Add(CALMENO.RelicKey.eUnknowRelic12);
            listAbsentRelic.Add(CALMENO.RelicKey.eUnknowRelic13);
            listAbsentRelic.Add(CALMENO.RelicKey.eHasteRdcDmg);
            listAbsentRelic.Add(CALMENO.RelicKey.eHasteIncEffectByStack);
            listAbsentRelic.Add(CALMENO.RelicKey.eBurnGiveHasteByAttack);
        }
        else if (isPlayingChallenge(CALMENO.ChallengeBattleKey.eChoiceAB))
        {
            listAbsentRelic.Add(CALMENO.RelicKey.eBookSale);
        }
        else if (isPlayingChallenge(CALMENO.ChallengeBattleKey.eBreakIllusion))
        {
            listAbsentRelic.Add(CALMENO.RelicKey.eGirlPanties);
        }
    }

    /// <summary>
    /// Adds each event in current.listEvent whose data is not bRepeat; the eCareMawang challenge
    /// also adds eBloodPortal.
    /// </summary>
    public static void RefreshAbsentEvent()
    {
        listAbsentEvent.Clear();
        for (var i = 0; i < current.listEvent.Count; i++)
        {
            if (!BData.GetEvent(current.listEvent[i]).bRepeat)
            {
                listAbsentEvent.Add(current.listEvent[i]);
            }
        }

        if (isPlayingChallenge(CALMENO.ChallengeBattleKey.eCareMawang))
        {
            listAbsentEvent.Add(CALMENO.EventKey.eBloodPortal);
        }
    }

    /// <summary>
    /// Copies a blueprint area into new battle data. The buff arrays go into fresh arrays, so
    /// CalcBattleArea can scale the battle values without touching the blueprint's arrays.
    /// </summary>
    public static CALMENO.BattleAreaData CreateNewBattleArea(CALMENO.PlayerAreaData pData)
    {
        var battleAreaData = new CALMENO.BattleAreaData();
        battleAreaData.uID = pData.uID;
        battleAreaData.nLevel = (int)pData.nLevel;
        battleAreaData.bUpgrade = pData.bRoomUpgrade;
        battleAreaData.eRoomID = pData.eRoomID;
        battleAreaData.fValue1 = pData.fValue1;
        battleAreaData.fValue2 = pData.fValue2;
        battleAreaData.fDamage = pData.fDamage;
        battleAreaData.arrBuffKey = new CALMENO.BuffKey[pData.arrBuffKey.Length];
        for (var i = 0; i < battleAreaData.arrBuffKey.Length; i++)
        {
            battleAreaData.arrBuffKey[i] = pData.arrBuffKey[i];
        }

        battleAreaData.arrBuffValue = new int[pData.arrBuffValue.Length];
        for (var i = 0; i < battleAreaData.arrBuffValue.Length; i++)
        {
            battleAreaData.arrBuffValue[i] = pData.arrBuffValue[i];
        }

        return battleAreaData;
    }

    /// <summary>
    /// Starts from data.copy and overwrites only the uID, room key, values, damage and buff arrays
    /// from pData, so level, upgrade flag and bonus fields come from the copy; CalcBattleArea then
    /// scales the fresh values.
    /// </summary>
    public static CALMENO.BattleAreaData UpgradeBattleArea(CALMENO.BattleAreaData data, CALMENO.PlayerAreaData pData)
    {
        data = data.copy;
        data.uID = pData.uID;
        data.eRoomID = pData.eRoomID;
        data.fValue1 = pData.fValue1;
        data.fValue2 = pData.fValue2;
        data.fDamage = pData.fDamage;
        data.arrBuffKey = new CALMENO.BuffKey[pData.arrBuffKey.Length];
        for (var i = 0; i < data.arrBuffKey.Length; i++)
        {
            data.arrBuffKey[i] = pData.arrBuffKey[i];
        }

        data.arrBuffValue = new int[pData.arrBuffValue.Length];
        for (var i = 0; i < data.arrBuffValue.Length; i++)
        {
            data.arrBuffValue[i] = pData.arrBuffValue[i];
        }

        CalcBattleArea(data);
        return data;
    }

    /// <summary>
    /// Scales in place and is not idempotent: each call multiplies the current values again, so it
    /// must run once on freshly copied values. Example: burn 10 with fBurnBonus 0.25 becomes
    /// ceil(12.5) = 13; with eFireSong read, fDamage 20 becomes 33; a trap bonus of 0.1 then gives
    /// 36.3.
    /// </summary>
    public static void CalcBattleArea(CALMENO.BattleAreaData data)
    {
        for (var i = 0; i < data.arrBuffKey.Length; i++)
        {
            switch (data.arrBuffKey[i])
            {
                case CALMENO.BuffKey.eBurn:
                    if ((float)data.fBurnBonus > 0f)
                    {
                        data.arrBuffValue[i] =
                            Mathf.CeilToInt(data.arrBuffValue[i] * (1f + (float)data.fBurnBonus));
                    }

                    // The burn value is added after its own bonus and before the trap multiplier
                    // at the end, so the trap bonus scales it too.
                    if (isBookRead(CALMENO.BookKey.eFireSong))
                    {
                        data.fDamage = (float)data.fDamage + data.arrBuffValue[i];
                    }

                    break;
                case CALMENO.BuffKey.eShock:
                    if ((float)data.fShockBonus > 0f)
                    {
                        data.arrBuffValue[i] =
                            Mathf.CeilToInt(data.arrBuffValue[i] * (1f + (float)data.fShockBonus));
                    }

                    break;
                case CALMENO.BuffKey.ePoison:
                    if ((float)data.fPoisonBonus > 0f)
                    {
                        data.arrBuffValue[i] =
                            Mathf.CeilToInt(data.arrBuffValue[i] * (1f + (float)data.fPoisonBonus));
                    }

                    break;
                case CALMENO.BuffKey.eSlow:
                    if ((float)data.fSlowBonus > 0f)
                    {
                        data.arrBuffValue[i] =
                            Mathf.CeilToInt(data.arrBuffValue[i] * (1f + (float)data.fSlowBonus));
                    }

                    break;
            }
        }

        if ((float)data.fTrapDmgBonus > 0f)
        {
            data.fDamage = (float)data.fDamage * (1f + (float)data.fTrapDmgBonus);
        }
    }

    /// <summary>
    /// Rebuilds dictBattleArea from the blueprint, then lets each area's own room key add its
    /// fValue1 to a bonus on every adjacent area, not on itself; an area beside two eFlameBlossom
    /// rooms of 0.2 gets fBurnBonus 0.4. Book bonuses are then added to every area, and
    /// CalcBattleArea applies all bonuses only once they are summed.
    /// </summary>
    public static void RefreshBattleArea()
    {
        dictBattleArea.Clear();
        foreach (var pair in current.dictAreaBlueprint)
        {
            var battleAreaData = CreateNewBattleArea(pair.Value);
            dictBattleArea.Add(battleAreaData.uID, battleAreaData);
        }

        var list = new List<long>();
        foreach (var pair in dictBattleArea)
        {
            if (!dictAdjacentArea.ContainsKey(pair.Key))
            {
                continue;
            }

            list = dictAdjacentArea[pair.Key];
            for (var j = 0; j < list.Count; j++)
            {
                // A neighbour uID that is not in the blueprint makes this lookup throw.
                var adjacentArea = dictBattleArea[list[j]];
                switch (pair.Value.eRoomID)
                {
                    case CALMENO.RoomKey.eRevenge:
                        adjacentArea.fHitDmgToRage = (float)adjacentArea.fHitDmgToRage + (float)pair.Value.fValue1;
                        break;
                    case CALMENO.RoomKey.eBloodShield:
                        adjacentArea.fAtkDmgToArmor =
                            (float)adjacentArea.fAtkDmgToArmor + (float)pair.Value.fValue1;
                        break;
                    case CALMENO.RoomKey.eFlameBlossom:
                        adjacentArea.fBurnBonus = (float)adjacentArea.fBurnBonus + (float)pair.Value.fValue1;
                        break;
                    case CALMENO.RoomKey.ePoisonousWeed:
                        adjacentArea.fPoisonBonus = (float)adjacentArea.fPoisonBonus + (float)pair.Value.fValue1;
                        break;
                    case CALMENO.RoomKey.eThunderBlossom:
                        adjacentArea.fShockBonus = (float)adjacentArea.fShockBonus + (float)pair.Value.fValue1;
                        break;
                    case CALMENO.RoomKey.eSpecialOperation:
                        adjacentArea.fTrapDmgBonus = (float)adjacentArea.fTrapDmgBonus + (float)pair.Value.fValue1;
                        break;
                    case CALMENO.RoomKey.eBlacksmith:
                        adjacentArea.fMonsterAtkBonus =
                            (float)adjacentArea.fMonsterAtkBonus + (float)pair.Value.fValue1;
                        break;
                    case CALMENO.RoomKey.eFoundry:
                        adjacentArea.fMonsterDefBonus =
                            (float)adjacentArea.fMonsterDefBonus + (float)pair.Value.fValue1;
                        break;
                }
            }
        }

        foreach (var pair in dictBattleArea)
        {
            var battleArea = pair.Value;
            battleArea.fBurnBonus = (float)battleArea.fBurnBonus +
                                  (isBookRead(CALMENO.BookKey.eTrapBurn) ? GetBookReadValue(CALMENO.BookKey.eTrapBurn) : 0f);
            battleArea.fShockBonus = (float)battleArea.fShockBonus +
                                   (isBookRead(CALMENO.BookKey.eTrapShock) ? GetBookReadValue(CALMENO.BookKey.eTrapShock) : 0f);
            battleArea.fPoisonBonus = (float)battleArea.fPoisonBonus +
                                    (isBookRead(CALMENO.BookKey.eTrapPoison) ? GetBookReadValue(CALMENO.BookKey.eTrapPoison) : 0f);
            battleArea.fSlowBonus = (float)battleArea.fSlowBonus +
                                  (isBookRead(CALMENO.BookKey.eTrapSlow) ? GetBookReadValue(CALMENO.BookKey.eTrapSlow) : 0f);
            CalcBattleArea(pair.Value);
        }
    }

    /// <summary>
    /// True only in challenge mode with this exact challenge selected.
    /// </summary>
    public static bool isPlayingChallenge(CALMENO.ChallengeBattleKey ekey)
    {
        return current.eBattleMode == CALMENO.BattleMode.eChallenge && current.eChallengeBatteKey == ekey;
    }

    /// <summary>
    /// Only default-category and eFunction items get a factor, equal to total bought count times
    /// fValue: 3 purchases at 0.5 give 1.5, which the GC caps truncate to 1.
    /// </summary>
    public static void RefreshRebirthStoreFactor()
    {
        dictRebirthStoreFactor.Clear();
        var list = new List<CALMENO.RebirthStoreData>(BData.dictRebirthStore.Values);
        for (var i = 0; i < list.Count; i++)
        {
            if (list[i].eCategory != default(CALMENO.RebirthStoreCategory) && list[i].eCategory != CALMENO.RebirthStoreCategory.eFunction)
            {
                continue;
            }

            float num = GetRebirthStoreTotalBuyCnt(list[i].eKey) * list[i].fValue;
            dictRebirthStoreFactor.Add(list[i].eKey, num);
        }

        // aryRoomGradeRate is reset to its five base entries before the rounded eRareRoomPro
        // factor is added to each, so repeated calls do not accumulate; a factor of 2 raises every
        // entry by 2.
        BData.aryRoomGradeRate = new[] { 100, 35, 10, 3, 1 };
        for (var j = 0; j < BData.aryRoomGradeRate.Length; j++)
        {
            BData.aryRoomGradeRate[j] +=
                Mathf.RoundToInt(GetRebirthStoreFactor(CALMENO.ValueKey.eRareRoomPro));
        }
    }

    /// <summary>
    /// eNone is ignored. A new book starts with zero counts and plays the acquisition effect when
    /// the defence page exists, while adding a known book keeps its counts. BData.RefreshAbleBook
    /// runs in either case.
    /// </summary>
    public static void AddBook(CALMENO.BookKey eKey)
    {
        if (eKey == CALMENO.BookKey.eNone)
        {
            return;
        }

        if (!current.dictBook.ContainsKey(eKey))
        {
            var playerBookData = new CALMENO.PlayerBookData();
            playerBookData.eKey = eKey;
            playerBookData.nReadClearCnt = 0;
            playerBookData.nTotalReadCnt = 0;
            current.dictBook.Add(eKey, playerBookData);
            if (pageDefence.obj != null)
            {
                pageDefence.obj.bGetRelicAni = true;
                pageDefence.obj.itemGetRelic.ShowBookAcquired(eKey);
            }
        }

        BData.RefreshAbleBook();
    }

    /// <summary>
    /// Unowned books are ignored, and every call raises nTotalReadCnt. A read level is cleared when
    /// nReadCnt equals the per-level maximum for the current clear count, the book is not all read
    /// and clears are below nMaxRead. Stat books then give the mawang the truncated (int)fValue as
    /// a stat.
    /// </summary>
    public static void ReadBook(CALMENO.BookKey eKey)
    {
        CALMENO.PlayerBookData playerBookData = null;
        if (current.dictBook.ContainsKey(eKey))
        {
            playerBookData = current.dictBook[eKey];
        }

        if (playerBookData == null)
        {
            return;
        }

        var book = BData.GetBook(eKey);
        playerBookData.nTotalReadCnt++;
        if (playerBookData.nReadCnt == BData.GetMaxBookReadCnt(eKey, playerBookData.nReadClearCnt) &&
            !playerBookData.isAllRead && playerBookData.nReadClearCnt < book.nMaxRead)
        {
            playerBookData.nReadClearCnt++;
            switch (eKey)
            {
                case CALMENO.BookKey.eSurvivalDiary1:
                case CALMENO.BookKey.eSurvivalDiary2:
                case CALMENO.BookKey.eSurvivalDiary3:
                case CALMENO.BookKey.eSurvivalDiary4:
                case CALMENO.BookKey.eSurvivalDiary5:
                    AddMWStat(CALMENO.BuffKey.eHP, (int)book.fValue);
                    break;
                case CALMENO.BookKey.eAtkIsBestDef1:
                case CALMENO.BookKey.eAtkIsBestDef2:
                case CALMENO.BookKey.eAtkIsBestDef3:
                case CALMENO.BookKey.eAtkIsBestDef4:
                case CALMENO.BookKey.eAtkIsBestDef5:
                    AddMWStat(CALMENO.BuffKey.eAttack, (int)book.fValue);
                    break;
                case CALMENO.BookKey.eDefIsBestAtk1:
                case CALMENO.BookKey.eDefIsBestAtk2:
                case CALMENO.BookKey.eDefIsBestAtk3:
                case CALMENO.BookKey.eDefIsBestAtk4:
                case CALMENO.BookKey.eDefIsBestAtk5:
                    AddMWStat(CALMENO.BuffKey.eDefence, (int)book.fValue);
                    break;
            }
        }

        // Level-up options, global bonuses and descriptions all depend on clear counts, so they
        // are refreshed after every read.
        current.dictBook[eKey] = playerBookData;
        RefreshLevelUpList();
        RefreshGlobalBonus();
        RefreshBookDesc();
    }

    /// <summary>
    /// The four base options always come first, and each book cleared at least once appends one
    /// higher HP, attack or defence tier.
    /// </summary>
    public static void RefreshLevelUpList()
    {
        current.listLevelUp.Clear();
        current.listLevelUp.Add(CALMENO.LevelUpKey.eLVHP1);
        current.listLevelUp.Add(CALMENO.LevelUpKey.eLVATK1);
        current.listLevelUp.Add(CALMENO.LevelUpKey.eLVDEF1);
        current.listLevelUp.Add(CALMENO.LevelUpKey.eLVSKILL1);
        if (isBookRead(CALMENO.BookKey.eMWImperial1))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVATK2);
        }

        if (isBookRead(CALMENO.BookKey.eMWImperial2))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVATK3);
        }

        if (isBookRead(CALMENO.BookKey.eMWImperial3))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVATK4);
        }

        if (isBookRead(CALMENO.BookKey.eDungeonDefence1))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVDEF2);
        }

        if (isBookRead(CALMENO.BookKey.eDungeonDefence2))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVDEF3);
        }

        if (isBookRead(CALMENO.BookKey.eDungeonDefence3))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVDEF4);
        }

        if (isBookRead(CALMENO.BookKey.eSurvivalTraining1))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVHP2);
        }

        if (isBookRead(CALMENO.BookKey.eSurvivalTraining2))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVHP3);
        }

        if (isBookRead(CALMENO.BookKey.eSurvivalTraining3))
        {
            current.listLevelUp.Add(CALMENO.LevelUpKey.eLVHP4);
        }
    }

    /// <summary>
    /// For an unowned book, returns a new zeroed record that is not stored, so changes made to it
    /// are lost.
    /// </summary>
    public static CALMENO.PlayerBookData GetPlayerBook(CALMENO.BookKey eKey)
    {
        if (current.dictBook.ContainsKey(eKey))
        {
            return current.dictBook[eKey];
        }

        return new CALMENO.PlayerBookData
        {
            eKey = eKey,
            nReadClearCnt = 0,
            nTotalReadCnt = 0
        };
    }

    public static int GetBookReadCount(CALMENO.BookKey eKey)
    {
        return !current.dictBook.ContainsKey(eKey) ? 0 : GetPlayerBook(eKey).nReadClearCnt;
    }

    public static bool isBookRead(CALMENO.BookKey eKey)
    {
        return GetBookReadCount(eKey) > 0;
    }

    /// <summary>
    /// Clear count times fValue: two clears of a 0.05 book give 0.1, and unowned books give 0.
    /// </summary>
    public static float GetBookReadValue(CALMENO.BookKey eKey)
    {
        return GetBookReadCount(eKey) * BData.GetBook(eKey).fValue;
    }

    /// <summary>
    /// Books with a volume get a dash and the UI0372 string with [V1] replaced by the volume
    /// number.
    /// </summary>
    public static string GetBookName(CALMENO.BookKey eKey, bool bDetail = false)
    {
        return BData.GetBook(eKey).nVolume > 0
            ? BData.GetBook(eKey).strName + "-" + BData.GetStrings("UI0372")
                .Replace("[V1]", BData.GetBook(eKey).nVolume.ToString("N0"))
            : BData.GetBook(eKey).strName;
    }

    /// <summary>
    /// The cache is built on first use, and a key missing from it throws KeyNotFoundException.
    /// </summary>
    public static string GetBookDesc(CALMENO.BookKey eKey)
    {
        if (dictBookDesc.Count == 0)
        {
            RefreshBookDesc();
        }

        return dictBookDesc[eKey];
    }

    /// <summary>
    /// [V1] is filled with N0 and [V1P] with P0, so a fValue of 0.25 shows as 0 and as 25 percent
    /// respectively. Every buff's replace token becomes its orange-coloured name. Each listed buff
    /// value then fills [BV] for the first buff and [BV2], [BV3] onward for the rest.
    /// </summary>
    public static void RefreshBookDesc()
    {
        dictBookDesc.Clear();
        var list = new List<CALMENO.BookData>(BData.dictBook.Values);
        for (var i = 0; i < list.Count; i++)
        {
            var book = list[i];
            var playerBook = GetPlayerBook(book.eKey);
            var text = book.strDesc;
            text = text.Replace("[V1]", book.fValue.ToString("N0")).Replace("[V1P]", book.fValue.ToString("P0"));
            var listBuff = new List<CALMENO.BuffData>(BData.dictBuff.Values);
            for (var j = 0; j < listBuff.Count; j++)
            {
                if (text.Contains(listBuff[j].strReplace))
                {
                    text = text.Replace(listBuff[j].strReplace, "<color=orange>" + listBuff[j].strName + "</color>");
                }
            }

            for (var k = 0; k < book.arrBuffKey.Length; k++)
            {
                text = text.Replace(BData.GetBuff(book.arrBuffKey[k]).strReplace,
                        "<color=orange>" + BData.GetBuff(book.arrBuffKey[k]).strName + "</color>")
                    .Replace("[BV" + (k == 0 ? string.Empty : (k + 1).ToString()) + "]", book.arrBuffVal[k].ToString("N0"));
            }

            dictBookDesc.Add(book.eKey, text);
        }
    }

    /// <summary>
    /// Each read draws up to five distinct books from a copy of BData.listAbleBook without
    /// replacement; fewer come back when fewer are available, and none when it is empty.
    /// </summary>
    public static List<CALMENO.BookKey> listRandomBook
    {
        get
        {
            var list = new List<CALMENO.BookKey>();
            var listBook = new List<CALMENO.BookData>();
            listBook.AddRange(BData.listAbleBook);
            if (listBook.Count > 0)
            {
                for (var i = 0; i < 5; i++)
                {
                    var bookData = listBook[GetRandom(0, listBook.Count)];
                    list.Add(bookData.eKey);
                    listBook.Remove(bookData);
                    if (listBook.Count == 0)
                    {
                        break;
                    }
                }
            }

            return list;
        }
    }

    public static void OnHackDetected()
    {
        ObscuredPrefs.SetBool("VIP", true);
    }
}
