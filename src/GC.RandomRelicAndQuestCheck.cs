/*
 * Builds display text for rebirth store entries and draws the random outcomes of a run: relic
 * offers, boss relic offers, room offers, monster grades and spawns, promotion grades and level-up
 * keys. The relic and room pickers share one pattern. Unlocked entries are split into grade pools
 * 0 to 2, a weighted grade roll chooses a pool, and a roll that lands on an empty pool falls back
 * to another grade. Multi-pick getters remove each pick from its pool, so one call yields no
 * repeats from a pool. It also keeps running MW stat totals and reports quest progress as a 0 to 1
 * fraction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;
using CALMENO;

public partial class GC : MonoBehaviour
{
    /// <summary>
    /// Fills the placeholders in a store entry's description according to its sub-category. Ability
    /// and function entries get [UNIT_NAME] for the eight eMWBonusExp keys, which map to unit IDs
    /// 1001 to 1008, plus [V1] and [V1P] from fValue in yellow. Unlock entries swap in the name of
    /// the unlocked unit, room, relic, equipment or skin. Any other category returns the raw text.
    /// </summary>
    public static string GetRebirthStoreDesc(CALMENO.ValueKey eKey)
    {
        CALMENO.RebirthStoreData dataStore = BData.GetRebirthStore(eKey);
        string strDes = string.Empty;

        if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eAbility || dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eFunction)
        {
            strDes = dataStore.strDesc;
            
            switch (dataStore.eKey)
            {
                case CALMENO.ValueKey.eMWBonusExp1001: strDes = strDes.Replace("[UNIT_NAME]", BData.GetUnit(1001).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1002: strDes = strDes.Replace("[UNIT_NAME]", BData.GetUnit(1002).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1003: strDes = strDes.Replace("[UNIT_NAME]", BData.GetUnit(1003).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1004: strDes = strDes.Replace("[UNIT_NAME]", BData.GetUnit(1004).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1005: strDes = strDes.Replace("[UNIT_NAME]", BData.GetUnit(1005).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1006: strDes = strDes.Replace("[UNIT_NAME]", BData.GetUnit(1006).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1007: strDes = strDes.Replace("[UNIT_NAME]", BData.GetUnit(1007).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1008: strDes = strDes.Replace("[UNIT_NAME]", BData.GetUnit(1008).strName); break;
            }

            // [V1] prints fValue as it is, while [V1P] prints it with the P0 percent format, so an
            // fValue of 0.25 shows as 25 with a percent sign. The two tags let one stored value
            // serve both flat and rate wordings.
            strDes = strDes.Replace("[V1]", "<color='yellow'>" + dataStore.fValue +"</color>").Replace("[V1P]", "<color='yellow'>" + dataStore.fValue.ToString("P0") + "</color>");
            
        }
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockUnit) strDes = dataStore.strDesc.Replace("[UNIT_NAME]", BData.GetUnit((short)dataStore.fValue).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockRoom) strDes = dataStore.strDesc.Replace("[ROOM_NAME]", BData.GetRoom((CALMENO.RoomKey)Enum.Parse(typeof(CALMENO.RoomKey), dataStore.strValue)).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockRelic) strDes = dataStore.strDesc.Replace("[RELIC_NAME]", BData.GetRelic((CALMENO.RelicKey)Enum.Parse(typeof(CALMENO.RelicKey), dataStore.strValue)).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockEquip) strDes = dataStore.strDesc.Replace("[EQUIPMENT_NAME]", BData.GetEquipment((short)dataStore.fValue).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockSkin) strDes = dataStore.strDesc.Replace("[SKIN_NAME]", BData.GetUnitSkinData((CALMENO.UnitSkinKey)Enum.Parse(typeof(CALMENO.UnitSkinKey), dataStore.strValue)).strName);
        else strDes = dataStore.strDesc;

        return strDes;
    }

    /// <summary>
    /// Does the same substitution for the entry's title, with different coverage. eUnlockMW titles
    /// take [UNIT_NAME] from fValue like unlock-unit entries, and eUnlockSkill titles take
    /// [SKILL_NAME] parsed from strValue. Ability and function titles get only the unit name, with
    /// no [V1] substitution.
    /// </summary>
    public static string GetRebirthStoreName(CALMENO.ValueKey eKey)
    {
        CALMENO.RebirthStoreData dataStore = BData.GetRebirthStore(eKey);
        string strName = string.Empty;

        // Unit and equipment IDs are stored in the float fValue and cast to short. Room, relic,
        // skill and skin keys are stored as enum names in strValue and read with Enum.Parse, which
        // throws if the name is not a member.
        if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockUnit || dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockMW) strName = dataStore.strName.Replace("[UNIT_NAME]", BData.GetUnit((short)dataStore.fValue).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockRoom) strName = dataStore.strName.Replace("[ROOM_NAME]", BData.GetRoom((CALMENO.RoomKey)Enum.Parse(typeof(CALMENO.RoomKey), dataStore.strValue)).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockRelic) strName = dataStore.strName.Replace("[RELIC_NAME]", BData.GetRelic((CALMENO.RelicKey)Enum.Parse(typeof(CALMENO.RelicKey), dataStore.strValue)).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eAbility || dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eFunction)
        {
            strName = dataStore.strName;
            switch (dataStore.eKey)
            {
                case CALMENO.ValueKey.eMWBonusExp1001: strName = strName.Replace("[UNIT_NAME]", BData.GetUnit(1001).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1002: strName = strName.Replace("[UNIT_NAME]", BData.GetUnit(1002).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1003: strName = strName.Replace("[UNIT_NAME]", BData.GetUnit(1003).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1004: strName = strName.Replace("[UNIT_NAME]", BData.GetUnit(1004).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1005: strName = strName.Replace("[UNIT_NAME]", BData.GetUnit(1005).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1006: strName = strName.Replace("[UNIT_NAME]", BData.GetUnit(1006).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1007: strName = strName.Replace("[UNIT_NAME]", BData.GetUnit(1007).strName); break;
                case CALMENO.ValueKey.eMWBonusExp1008: strName = strName.Replace("[UNIT_NAME]", BData.GetUnit(1008).strName); break;
            }
        }
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockEquip) strName = dataStore.strName.Replace("[EQUIPMENT_NAME]", BData.GetEquipment((short)dataStore.fValue).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockSkill) strName = dataStore.strName.Replace("[SKILL_NAME]", BData.GetSkill((CALMENO.SkillKey)Enum.Parse(typeof(CALMENO.SkillKey), dataStore.strValue)).strName);
        else if (dataStore.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockSkin) strName = dataStore.strName.Replace("[SKIN_NAME]", BData.GetUnitSkinData((CALMENO.UnitSkinKey)Enum.Parse(typeof(CALMENO.UnitSkinKey), dataStore.strValue)).strName);
        else strName = dataStore.strName;

        return strName;
    }

    /// <summary>
    /// Draws one relic through eRandomRelic and hands it to the defence page's GetRelic, skipping
    /// the hand-off when the draw is eNone.
    /// </summary>
    public static void AddRandomRelic()
    {
        CALMENO.RelicKey eRelic = eRandomRelic;
        if (eRelic != CALMENO.RelicKey.eNone)
        {
            pageDefence.obj.GetRelic(eRelic);
        }
    }

    /// <summary>
    /// Draws a single unlocked relic of grade 0 to 2. The grade comes from BData.GetRandomGrade
    /// over grades 0, 1 and 2. If that pool is empty, it falls back to grade 0, then 1, then 2.
    /// With all three pools empty, it returns eLittleCoin when that relic is in the unlocked list
    /// and eLifePotion otherwise, so the getter always yields a key.
    /// </summary>
    public static CALMENO.RelicKey eRandomRelic
    {
        get
        {
            List<List<RelicData>> listRelic = new List<List<RelicData>>();
            listRelic.Add(new List<RelicData>()); listRelic.Add(new List<RelicData>()); listRelic.Add(new List<RelicData>());
            listRelic[0].AddRange(BData.GetUnlockRelicByGrade(0)); listRelic[1].AddRange(BData.GetUnlockRelicByGrade(1)); listRelic[2].AddRange(BData.GetUnlockRelicByGrade(2));
            byte byGrade = BData.GetRandomGrade(new int[] { 0, 1, 2 });
            if (listRelic[(int)byGrade].Count <= 0)
            {
                if (listRelic[0].Count > 0) byGrade = 0;
                else if (listRelic[1].Count > 0) byGrade = 1;
                else if (listRelic[2].Count > 0) byGrade = 2;
                else
                {
                    if(current.listUnlockRelic.Contains(CALMENO.RelicKey.eLittleCoin)) return CALMENO.RelicKey.eLittleCoin;
                    else return CALMENO.RelicKey.eLifePotion;
                }
            }
            // The result of GetRandom(0, Count) is used as an index, so it is relied on to stay
            // below Count. The pools are rebuilt on every call, so repeated calls can return the
            // same relic.
            return listRelic[(int)byGrade][GetRandom(0, listRelic[(int)byGrade].Count)].eKey;
        }
    }

    /// <summary>
    /// Builds an offer of exactly five relic keys. Each pick is removed from its pool, so no relic
    /// repeats. When every pool is empty, continue skips that slot, and the second loop pads the
    /// list with eLifePotion up to five. Example: with only two unlocked relics, the result is
    /// those two followed by three eLifePotion entries.
    /// </summary>
    public static List<CALMENO.RelicKey> listRandomRelic
    {
        get
        {
            List<List<RelicData>> listRelic = new List<List<RelicData>>();
            listRelic.Add(new List<RelicData>()); listRelic.Add(new List<RelicData>()); listRelic.Add(new List<RelicData>());
            listRelic[0].AddRange(BData.GetUnlockRelicByGrade(0)); listRelic[1].AddRange(BData.GetUnlockRelicByGrade(1)); listRelic[2].AddRange(BData.GetUnlockRelicByGrade(2));
            int[] nWeight = { 0, 1, 2 };
            byte byGrade = 0;
            RelicData dataRelic = null;
            List<CALMENO.RelicKey> listResult = new List<CALMENO.RelicKey>();
            for (int i = 0; i < 5; i++)
            {
                byGrade = BData.GetRandomGrade(nWeight);
                // A roll that lands on an empty pool is redirected to the lowest non-empty grade,
                // checked in the order 0, 1, 2, rather than to a neighbouring grade.
                if (listRelic[(int)byGrade].Count <= 0)
                {
                    if (listRelic[0].Count > 0) byGrade = 0;
                    else if (listRelic[1].Count > 0) byGrade = 1;
                    else if (listRelic[2].Count > 0) byGrade = 2;
                    else continue;
                }
                dataRelic = listRelic[(int)byGrade][GetRandom(0, listRelic[(int)byGrade].Count)];
                listResult.Add(dataRelic.eKey);
                listRelic[(int)byGrade].Remove(dataRelic);
            }
            for (int i = listResult.Count; i < 5; i++)
            {
                listResult.Add(CALMENO.RelicKey.eLifePotion);
            }
            return listResult;
        }
    }

    /// <summary>
    /// Builds the boss reward offer of up to three relics from the grade 3 pool. Dungeon expansion
    /// relics are dropped from the pool once the dungeon already reaches its limit in that
    /// direction. The first slot is reserved for eDungeonExpand while that relic is not active and
    /// is still in the pool.
    /// </summary>
    public static List<CALMENO.RelicKey> listRandomBossRelic
    {
        get
        {
            List<RelicData> listRelic = new List<RelicData>();
            List<CALMENO.RelicKey> listReturn = new List<RelicKey>();
            listRelic.AddRange(BData.GetUnlockRelicByGrade(3));
            // The X limit check removes all three horizontal expansion tiers together. The Y
            // checks below handle the top and bottom relics separately, each only against its own
            // bound.
            if (nMaxDungeonX <= nNowMaxDungeonX)
            {
                if (listRelic.Contains(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand)))
                    listRelic.Remove(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand));
                if (listRelic.Contains(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand2)))
                    listRelic.Remove(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand2));
                if (listRelic.Contains(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand3)))
                    listRelic.Remove(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand3));
            }
            if (nMaxDungeonY <= nNowMaxDungeonY)
            {
                if (listRelic.Contains(BData.GetRelic(CALMENO.RelicKey.eDungeonExpandTop)))
                    listRelic.Remove(BData.GetRelic(CALMENO.RelicKey.eDungeonExpandTop));
            }
            if (nMinDungeonY >= nNowMinDungeonY)
            {
                if (listRelic.Contains(BData.GetRelic(CALMENO.RelicKey.eDungeonExpandBottom)))
                    listRelic.Remove(BData.GetRelic(CALMENO.RelicKey.eDungeonExpandBottom));
            }
            RelicData dataRelic = null;

            for (int i = 0; i < 3; i++)
            {
                // Taking eDungeonExpand also drops tiers 2 and 3 from the pool, so one offer never
                // shows two horizontal expansions.
                if (i == 0 && !CheckRelic(CALMENO.RelicKey.eDungeonExpand) && listRelic.Contains(BData.GetRelic(RelicKey.eDungeonExpand)))
                {
                    listReturn.Add(CALMENO.RelicKey.eDungeonExpand);
                    listRelic.Remove(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand));
                    listRelic.Remove(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand2));
                    listRelic.Remove(BData.GetRelic(CALMENO.RelicKey.eDungeonExpand3));
                }
                else
                {
                    // When the grade 3 pool runs dry, it is refilled with the five regular relics
                    // from listRandomRelic, so later slots fall back to ordinary rewards. These
                    // can include eLifePotion padding.
                    if (listRelic.Count < 1)
                    {
                        List<CALMENO.RelicKey> listRandom = new List<RelicKey>();
                        listRandom.AddRange(listRandomRelic);
                        for (int j = 0; j < listRandom.Count; j++)
                            listRelic.Add(BData.GetRelic(listRandom[j]));
                    }
                    // Each pick leaves the pool, so the slots differ unless the refill itself
                    // carried duplicates, such as repeated eLifePotion entries.
                    if (listRelic.Count > 0)
                    {
                        dataRelic = listRelic[GetRandom(0, listRelic.Count)];
                        listRelic.Remove(dataRelic);
                        listReturn.Add(dataRelic.eKey);
                    }
                }
            }
            return listReturn;
        }
    }

    /// <summary>
    /// Picks one room by building a full five-room offer through listRandomRoom and choosing one of
    /// its entries at random.
    /// </summary>
    public static CALMENO.RoomKey eRandomRoom
    {
        get
        {
            var list = listRandomRoom;
            return list[GetRandom(0, list.Count)];
        }
    }

    /// <summary>
    /// Returns five room keys drawn without replacement. listWeight holds only the grades that have
    /// rooms. Each pick removes its room, and once a grade's pool empties, that grade leaves
    /// listWeight so GetRandomRoomGrade cannot choose it again. Example: with grade pools of 3, 1
    /// and 2 rooms, after the single grade 1 room is taken, only grades 0 and 2 remain eligible.
    /// </summary>
    public static List<CALMENO.RoomKey> listRandomRoom
    {
        get
        {
            List<List<RoomData>> listRoom = new List<List<RoomData>>();
            listRoom.Add(new List<RoomData>()); listRoom.Add(new List<RoomData>()); listRoom.Add(new List<RoomData>());
            List<RoomData> listTemp = null;
            List<int> listWeight = new List<int>();
            listTemp = BData.GetRoomByGrade(0);
            if (listTemp.Count > 0)
            {
                listRoom[0].AddRange(listTemp);
                listWeight.Add(0);
            }
            listTemp = BData.GetRoomByGrade(1);
            if (listTemp.Count > 0)
            {
                listRoom[1].AddRange(listTemp);
                listWeight.Add(1);
            }
            listTemp = BData.GetRoomByGrade(2);
            if (listTemp.Count > 0)
            {
                listRoom[2].AddRange(listTemp);
                listWeight.Add(2);
            }

            byte byGrade = 0;
            RoomData dataRoom = null;
            List<CALMENO.RoomKey> listResult = new List<CALMENO.RoomKey>();
            for (int i = 0; i < 5; i++)
            {
                byGrade = BData.GetRandomRoomGrade(listWeight);
                dataRoom = listRoom[(int)byGrade][GetRandom(0, listRoom[(int)byGrade].Count)];
                listResult.Add(dataRoom.eRoomKey);
                listRoom[(int)byGrade].Remove(dataRoom);
                if (listRoom[(int)byGrade].Count == 0)
                    listWeight.Remove((int)byGrade);
            }

            return listResult;

        }
    }

    /// <summary>
    /// Rolls a monster grade from 0 to 4 with weights that shift with nDay. On day 0 the weights
    /// are 5000, 2500, 1000, 300 and 100, a total of 8900. On day 40 they are 4000, 3500, 1600, 700
    /// and 300. The grade 0 weight stops falling at 1000 from day 160 on, while the others keep
    /// rising, so later days favour higher grades.
    /// </summary>
    public static byte byRandomGradeForMonster
    {
        get
        {
            
            int[] listWeight =
            {
                Mathf.Max(5000 - 25 * nDay, 1000), //1
                2500 + nDay * 25, //2
                1000 + nDay * 15, //3
                300 + nDay * 10, //4
                100 + nDay * 5 //5
            };

            // The eRareMonPro purchase raises only grades 3 and 4. With a factor of 0.5, a day 40
            // weight of 700 becomes 1050 and 300 becomes 450.
            if (CheckBuyRebirthStoreItem(ValueKey.eRareMonPro))
            {
                listWeight[3] = Mathf.RoundToInt(listWeight[3] * (1 + GetRebirthStoreFactor( ValueKey.eRareMonPro)));
                listWeight[4] = Mathf.RoundToInt(listWeight[4] * (1 + GetRebirthStoreFactor(ValueKey.eRareMonPro)));
            }

            int nMax = 0;

            for (int i = 0; i < listWeight.Length; i++) nMax += listWeight[i];

            int nNow = GetRandom(0, nMax);

            int nIndex = 0;
            // Walks cumulative bands. With day 0 weights, nNow 0 to 4999 gives grade 0, 5000 to
            // 7499 grade 1, 7500 to 8499 grade 2, and so on. The final return 0 is reached only if
            // nNow falls outside every band.
            for (int i = 0; i < listWeight.Length; i++)
            {
                if (nIndex <= nNow && nNow < nIndex + listWeight[i]) return (byte)i;
                else nIndex += listWeight[i];
            }
            return 0;

        }
    }

    /// <summary>
    /// Picks a monster ID of the rolled grade. If no monster has exactly that grade, it widens the
    /// range to grades 0 through the rolled grade, then raises the upper bound by one each pass,
    /// capped at 4. Example: a rolled grade 2 with none found tries 0 to 2, then 0 to 3, then 0 to
    /// 4, and keeps trying 0 to 4 after that.
    /// </summary>
    public static short sRandomMonster
    {
        get
        {
            byte byGrade = byRandomGradeForMonster;
            List<UnitData> listMonster = BData.GetMonsterByGrade(byGrade, byGrade);
            int nPlus = 0;
            while(listMonster.Count == 0)
            {
                byte by = (byte)(byGrade + nPlus >= 5 ? 4 : byGrade + nPlus);
                listMonster = BData.GetMonsterByGrade(0, by);
                nPlus++;
            }
            return listMonster[GetRandom(0, listMonster.Count)].sID;
        }
    }

    /// <summary>
    /// Picks a monster of grade 3 or 4. When none exists, it lowers the lower bound each pass,
    /// trying 2 to 4, then 1 to 4, then 0 to 4, and repeats 0 to 4 after that.
    /// </summary>
    public static short sRandomRareMonster
    {
        get
        {
            List<UnitData> listMonster = BData.GetMonsterByGrade(3,4);
            int nPlus = 1;
            while (listMonster.Count == 0)
            {
                byte by = (byte)(3 - nPlus < 0 ? 0 : 3 - nPlus);
                listMonster = BData.GetMonsterByGrade(by, (byte)4);
                nPlus++;
            }
            return listMonster[GetRandom(0, listMonster.Count)].sID;
        }
    }

    /// <summary>
    /// Collects the distinct grades below 4 among the player's monsters and passes them to
    /// BData.GetRandomGrade. The roll therefore only ranges over grades the player already owns
    /// that are below 4. An empty roster gives an empty array.
    /// </summary>
    public static byte byRandomPromotion
    {
        get
        {
            List<PlayerMonsterData> listMonster = new List<PlayerMonsterData>(current.dictMonster.Values);
            List<int> listWeight = new List<int>();
            for (int i = 0; i < listMonster.Count; i++)
            {
                if (!listWeight.Contains(listMonster[i].byGrade) && listMonster[i].byGrade < 4)
                    listWeight.Add(listMonster[i].byGrade);
            }
            int[] listArr = listWeight.ToArray();

            return BData.GetRandomGrade(listArr);
        }
    }

    /// <summary>
    /// Adds nValue to an accumulated MW stat, creating the entry at 0 first, so the value is a
    /// running total and a negative nValue lowers it. The MW unit's stats and the top bar are
    /// refreshed only while the defence page exists. CalcBaseStat reads these totals through
    /// GetMWStat.
    /// </summary>
    public static void AddMWStat(CALMENO.BuffKey eID, int nValue)
    {
        if (!current.dictMWStat.ContainsKey(eID))
        {
            current.dictMWStat.Add(eID, 0);
        }
        current.dictMWStat[eID] = (int)current.dictMWStat[eID] + nValue;

        //Update MW stat
        if (pageDefence.obj != null)
        {
            if(pageDefence.obj.MWUnit != null) pageDefence.obj.MWUnit.RefreshStat();
            pageDefence.obj.RefreshTopBar();
        }
        
    }

    /// <summary>
    /// Returns 0 for a stat never added, so callers can sum it without a key check.
    /// </summary>
    public static int GetMWStat(CALMENO.BuffKey eID)
    {
        if (!current.dictMWStat.ContainsKey(eID)) return 0;
        return (int)current.dictMWStat[eID];
    }

    /// <summary>
    /// Weighted draw over the player's level-up keys by their nRate, with bands assigned from the
    /// top down. With rates 10, 30 and 60 the total is 100: nNow 90 to 99 returns the first key, 60
    /// to 89 the second and 0 to 59 the third. An empty list gives a total of 0, no band matches,
    /// and eLVHP1 is returned.
    /// </summary>
    public static CALMENO.LevelUpKey eRandomLevelUpKey
    {
        get
        {
            int nMax = 0;
            for (int i = 0; i < current.listLevelUp.Count; i++)
            {
                nMax += BData.GetLevelUp(current.listLevelUp[i]).nRate;
            }

            int nNow = GetRandom(0, nMax);

            for (int i = 0; i < current.listLevelUp.Count; i++)
            {
                if(nNow < nMax && nNow >= nMax - BData.GetLevelUp(current.listLevelUp[i]).nRate)
                {
                    return current.listLevelUp[i];
                }

                nMax -= (BData.GetLevelUp(current.listLevelUp[i]).nRate);
            }

            return CALMENO.LevelUpKey.eLVHP1;
        }
    }

    /// <summary>
    /// Runs the same top-down weighted draw as eRandomLevelUpKey on a copy of the list, so the
    /// player's own list is untouched. One occurrence of each of the four skill level-up keys is
    /// removed from the copy first. If nothing remains, eLVHP1 is returned.
    /// </summary>
    public static CALMENO.LevelUpKey eRandomLevelUpKeyNoSkill
    {
        get
        {
            int nMax = 0;

            List<CALMENO.LevelUpKey> list = new List<LevelUpKey>();
            list.AddRange(current.listLevelUp);
            list.Remove(CALMENO.LevelUpKey.eLVSKILL1);
            list.Remove(CALMENO.LevelUpKey.eLVSKILL2);
            list.Remove(CALMENO.LevelUpKey.eLVSKILL3);
            list.Remove(CALMENO.LevelUpKey.eLVSKILL4);

            for (int i = 0; i < list.Count; i++)
            {
                nMax += BData.GetLevelUp(list[i]).nRate;
            }

            int nNow = GetRandom(0, nMax);

            for (int i = 0; i < list.Count; i++)
            {
                if (nNow < nMax && nNow >= nMax - BData.GetLevelUp(list[i]).nRate)
                {
                    return list[i];
                }

                nMax -= (BData.GetLevelUp(list[i]).nRate);
            }

            return CALMENO.LevelUpKey.eLVHP1;
        }
    }

    /// <summary>
    /// Returns quest progress as a fraction clamped to 0..1. With nStep left at -1, the player's
    /// completed step for the quest type is used, and a step past the end of listMax uses its last
    /// target. Example: listMax {10, 50} at step 3 with status 20 gives nMax 50 and 0.4. A status
    /// of 60 gives 1.2, clamped to 1, and a status of 0 or less gives 0.
    /// </summary>
    public static float CheckQuest(CALMENO.QuestData dataQuest, int nStep = -1)
    {
        float value = 0;
        nStep = nStep == -1 ? GC.GetPlayerQuestCompleteStep(dataQuest.eType) : nStep;
        int nMax = nStep >= dataQuest.listMax.Count ? dataQuest.listMax[dataQuest.listMax.Count - 1] : dataQuest.listMax[nStep];
        int nOrigin = GC.GetQuestStatus(dataQuest);
        value = nOrigin > 0 ? (float)nOrigin / (float)nMax : 0;
        return value > 1 ? 1 : value;
    }

}
