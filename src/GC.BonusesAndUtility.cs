/*
 * Static GC rules that read and change the shared save state in current and static totals such as
 * nGold, with values looked up through BData. Difficulty helpers compare a level with the active
 * nDifficult and feed store prices. The special fusion methods charge a price that rises with each
 * purchase, pool the materials' experience into a new room or monster and then remove the
 * materials. RefreshGlobalBonus rebuilds the static bonus multipliers from relics, owned rooms,
 * stored values and books, so it has to run again after any of those change. The rest are lookups
 * and small state changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using System;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GC : MonoBehaviour
{
    /// <summary>
    /// Returns the fValue of difficulty level nLevel only when it shares its type with the active
    /// nDifficult and does not exceed it, otherwise 0. With nDifficult 5, level 3 of the same type
    /// yields its own fValue, and lower levels are not summed; level 7, or a level of another type,
    /// yields 0.
    /// </summary>
    public static float GetDifficultValue(int nLevel)
    {
        if(BData.GetDifficultData(nLevel).eType == BData.GetDifficultData(nDifficult).eType)
            if(nLevel <= nDifficult)
                return BData.GetDifficultData(nLevel).fValue;
        return 0.0f;
    }
	/// <summary>
	/// Same test as GetDifficultValue, answered as a flag.
	/// </summary>
	public static bool CheckDifficult(int nLevel) {
		if (BData.GetDifficultData(nLevel).eType == BData.GetDifficultData(nDifficult).eType) {
			if (nLevel <= nDifficult)
				return true;
		}
		return false;
	}
    /// <summary>
    /// Unlike the two helpers above, reads the level's fExp whatever the active difficulty is.
    /// </summary>
    public static float GetDifficultExp(int nLevel)
    {
        return BData.GetDifficultData(nLevel).fExp;
    }
    /// <summary>
    /// Creates the unlock list on first use and adds without a duplicate check, so unlocking the
    /// same room twice stores it twice; the relic and unit variants below follow the same pattern.
    /// </summary>
    public static void AddUserUnlockRoom(CALMENO.RoomKey eKey)
    {
        if(current.listUnlockRoom == null)
            current.listUnlockRoom = new List<CALMENO.RoomKey>();
        current.listUnlockRoom.Add(eKey);
    }
    public static void AddUserUnlockRelic(CALMENO.RelicKey eKey)
    {
        if(current.listUnlockRelic == null)
            current.listUnlockRelic = new List<CALMENO.RelicKey>();
        current.listUnlockRelic.Add(eKey);
    }
    public static void AddUserUnlockUnit(short sID)
    {
        if(current.listUnlockUnit == null)
            current.listUnlockUnit = new List<short>();
        current.listUnlockUnit.Add(sID);
    }
    /// <summary>
    /// Fuses the listed areas into one new room of type eMain, and changes nothing when gold is
    /// short. The new room starts with the summed accumulated experience of every material, and
    /// AutoLevelUpRoom turns that into levels before the result is shown and appended to
    /// listDungeonSetData.
    /// </summary>
    public static void MakeSpecialModiRoom(CALMENO.RoomKey eMain, List<long> listUID)
    {
        if(nGold < GetStorePrice(CALMENO.ActionStoreKey.eRoomModi))
            return;
        // Materials are fetched before anything is removed, so ShowSpecialModiRoom still receives
        // their data.
        CALMENO.PlayerAreaData[] listSub = new CALMENO.PlayerAreaData[listUID.Count];
        long lBaseExp = 0;
        for(int i = 0; i < listUID.Count; i++)
        {
            listSub[i] = GetPlayerAreaData(listUID[i]);
            lBaseExp += GetAccuRoomExp(listSub[i]);
        }
        // The price is charged before eStoreBuyRoomModi is incremented, so this purchase pays the
        // old price: with nPrice 100 and nInc 20 after two earlier buys it costs 140 before relic
        // and difficulty factors, and the next one costs 160.
        nGold -= GetStorePrice(CALMENO.ActionStoreKey.eRoomModi);
        AddInt(CALMENO.ValueKey.eStoreBuyRoomModi, 1);
        CALMENO.PlayerAreaData dataArea = GetNewPlayerRoom(eMain, -1, -1);

        dataArea.nNewExp = lBaseExp;
        AutoLevelUpRoom(dataArea);
        pageDefence.obj.ShowSpecialModiRoom(listSub, dataArea);
        listDungeonSetData.Add(dataArea);

        // Materials are removed only after the new room is in listDungeonSetData and the
        // comparison view has received their data.
        for(int i = 0; i < listUID.Count; i++)
            RemovePlayerArea(listUID[i], false);

        pageDefence.obj.btnDungeonSet.gameObject.SetActive(false);
        pageDefence.obj.RefreshDungeon();
        pageDefence.obj.WaitAndSettingUIUnder(0, 0.5f, 2.5f, 1, false, CALMENO.UIActionType.eDungeonSet);

        SetLog(CALMENO.LogKey.eNoSpecialModiRoomDays, -1);
        AddLog(CALMENO.LogKey.eSpecialModiRoomOneGame, 1);
    }
    /// <summary>
    /// Fuses the listed monsters into one new monster of unit sMain, with the same gold check,
    /// charge-then-increment order and experience pooling as MakeSpecialModiRoom. The new monster
    /// keeps sMain's start skills and gains at most one inherited skill per material.
    /// </summary>
    public static void MakeSpecialModiMonster(short sMain, List<long> listUID)
    {
        if(nGold < GetStorePrice(CALMENO.ActionStoreKey.eMonModi))
            return;
        SetRandomSeed(CALMENO.RandomKey.eMonSpecialModiSkill, 0);

        CALMENO.PlayerMonsterData[] listSub = new CALMENO.PlayerMonsterData[listUID.Count];
        long lBaseExp = 0;

        for(int i = 0; i < listUID.Count; i++)
        {
            listSub[i] = GetPlayerMonster(listUID[i]);
            lBaseExp += GetAccuMonExp(listSub[i]);
        }

        nGold -= GetStorePrice(CALMENO.ActionStoreKey.eMonModi);
        AddInt(CALMENO.ValueKey.eStoreBuyMonModi, 1);

        List<CALMENO.SkillKey> listFinalSkill = new List<CALMENO.SkillKey>();
        CALMENO.UnitData dataMainUnit = BData.GetUnit(sMain);
        listFinalSkill.AddRange(dataMainUnit.listStartSkill);

        // Each material gives one random skill it holds beyond its own unit's start skills, and a
        // material with none gives nothing. With main start skills A and B, a material holding C,
        // D and E where C and D are its start skills adds E, giving A, B, E. No de-duplication is
        // done, so a skill can appear twice.
        for(int i = 0; i < listSub.Length; i++)
        {
            CALMENO.UnitData dataSub = BData.GetUnit(listSub[i].sID);
            List<CALMENO.SkillKey> listExtra = new List<CALMENO.SkillKey>();
            for(int j = 0; j < listSub[i].listSkill.Count; j++)
            {
                if(dataSub.listStartSkill.Contains(listSub[i].listSkill[j]) == false)
                    listExtra.Add(listSub[i].listSkill[j]);
            }
            if(listExtra.Count > 0)
                listFinalSkill.Add(listExtra[GetRandom(0, listExtra.Count)]);
        }

        CALMENO.PlayerMonsterData data = GetNewPlayerMonsterData(sMain, 0, -1, listFinalSkill);
        data.nNewExp = lBaseExp;
        AutoLevelUpMonster(data);

        CreateNewPlayerMonster(data, true);

        pageDefence.obj.ShowSpecialModiMon(listSub, data);

        // Materials are removed after CreateNewPlayerMonster and ShowSpecialModiMon have used
        // their data.
        for(int i = 0; i < listUID.Count; i++)
            RemovePlayerMonster(listUID[i]);
        
        pageDefence.obj.RefreshDungeon();
        pageDefence.obj.WaitAndSettingUIUnder(0, 0.5f, 2.5f, 1, false, CALMENO.UIActionType.eMonsterSet);

		AddLog(CALMENO.LogKey.eSpecialModiMonOneGame, 1);
    }
    /// <summary>
    /// Recomputes every static bonus from scratch. Each multiplier is reset to its base first, so
    /// repeated calls do not stack. The trap rate is the product of three (1 + x) factors: spanner
    /// 0.1, rose 0.2 and a stored rate of 0.05 give 1.1 × 1.2 × 1.05 = 1.386.
    /// </summary>
    public static void RefreshGlobalBonus()
    {
        fTrapBonusDmgRate = (1 + GetRelicValue02(CALMENO.RelicKey.eSpanner)) * (1 + GetRelicValue01(CALMENO.RelicKey.eRose)) * (1 + GetFloat(CALMENO.ValueKey.eTrapDamageRate));
        fTrapBonusDmg = GetFloat(CALMENO.ValueKey.eTrapDamage);
        fUnitBonusHP = GetFloat(CALMENO.ValueKey.eMonsterHP);
        fUnitBonusHPRate = 1 + GetFloat(CALMENO.ValueKey.eMonsterHPRate);
        fUnitBonusAtk = GetFloat(CALMENO.ValueKey.eMonsterATK);
        fUnitBonusAtkRate = 1 + GetFloat(CALMENO.ValueKey.eMonsterATKRate);
        fUnitBonusDef = GetFloat(CALMENO.ValueKey.eMonsterDEF);
        fUnitBonusDefRate = 1 + GetFloat(CALMENO.ValueKey.eMonsterDEFRate);
        fUnitBonusSpd = 1;
        fHeroBonusSpd = 1;
        fRechargeManaSpd = 1;
        fMonGiantBonusAtk = 1;
        fPoisonDmgInc = 1;
        fShockBonusDmg = 1;
        fHeroReduceAtk = 1;
        fHeroReduceHP = 1;

        List<CALMENO.PlayerAreaData> listData = new List<CALMENO.PlayerAreaData>(current.dictAreaBlueprint.Values);

        // arrRoomCount is replaced on every call and indexed by the RoomType value, so each of the
        // four counted RoomType values must be below 4.
        arrRoomCount = new int[4];

        for(int i = 0; i < listData.Count; i++)
        {
            switch(listData[i].eRoomID)
            {
                // eLounge adds fValue1 to flat attack and fValue2 to flat defence, not to the rate
                // multipliers.
                case CALMENO.RoomKey.eLounge :
                    fUnitBonusAtk += listData[i].fValue1;
                    fUnitBonusDef += listData[i].fValue2;
                    break;
                case CALMENO.RoomKey.eOpertaion :
                    fTrapBonusDmg += listData[i].fValue1;
                    break;
                case CALMENO.RoomKey.eTailwind :
                    fUnitBonusSpd += listData[i].fValue1;
                    break;
                // Each eFrostwind room multiplies hero speed by 1 minus its value, floored at 0.1
                // per room: two rooms at 0.3 give 0.7 × 0.7 = 0.49, and one at 0.95 gives 0.1.
                case CALMENO.RoomKey.eFrostwind :
                    fHeroBonusSpd *= Mathf.Max(0.1f, 1 - listData[i].fValue1);
                    break;
            }

            if(listData[i].eRoomID == CALMENO.RoomKey.eNone) continue;

            // Rooms missing from BData.dictRoomKind are skipped before BData.GetRoom is called and
            // are left out of arrRoomCount.
            if(BData.dictRoomKind.ContainsKey(listData[i].eRoomID) == false) continue;
            switch(BData.GetRoom(listData[i].eRoomID).eRoomType)
            {
                case CALMENO.RoomType.eFight : arrRoomCount[(int)CALMENO.RoomType.eFight]++; break;
                case CALMENO.RoomType.eFunction : arrRoomCount[(int)CALMENO.RoomType.eFunction]++; break;
                case CALMENO.RoomType.eTrap : arrRoomCount[(int)CALMENO.RoomType.eTrap]++; break;
                case CALMENO.RoomType.eShrine : arrRoomCount[(int)CALMENO.RoomType.eShrine]++; break;
            }
        }

        // relic
        {
            fSlowTrapBonusDmg = 1;
            if(CheckRelic(CALMENO.RelicKey.eSlowIncTrapDmg))
                fSlowTrapBonusDmg += GetRelicValue01(CALMENO.RelicKey.eSlowIncTrapDmg);

            // eDazeAddSlow replaces the default of 2 with its own value, while the betray relic
            // below adds to its 0.1 base.
            fDazeEffect = 2;
            if(CheckRelic(CALMENO.RelicKey.eDazeAddSlow))
                fDazeEffect = GetRelicValue01(CALMENO.RelicKey.eDazeAddSlow);

            fBetrayReverseChance = 0.1f;
            if(CheckRelic(CALMENO.RelicKey.eBetrayIncChance))
                fBetrayReverseChance += GetRelicValue01(CALMENO.RelicKey.eBetrayIncChance);
        }

        // book
        {
            // Each book adds GetBookReadValue, which is its clear count times its fValue, so more
            // clears raise the bonus.
            fMonGiantBonusAtk += isBookRead(CALMENO.BookKey.eLifeGoliath) ? GetBookReadValue(CALMENO.BookKey.eLifeGoliath) : 0;
        }
        {
            fPoisonDmgInc += isBookRead(CALMENO.BookKey.eMakingPoison) ? GetBookReadValue(CALMENO.BookKey.eMakingPoison) : 0;
        }
        {
            fShockBonusDmg += isBookRead(CALMENO.BookKey.ePrincipleOfElectricity) ? GetBookReadValue(CALMENO.BookKey.ePrincipleOfElectricity) : 0;
        }

        {
            fRechargeManaSpd += (isBookRead(CALMENO.BookKey.eManaUnderstan1) ? GetBookReadValue(CALMENO.BookKey.eManaUnderstan1) : 0) 
                            + (isBookRead(CALMENO.BookKey.eManaUnderstan2) ? GetBookReadValue(CALMENO.BookKey.eManaUnderstan2) : 0)
                            + (isBookRead(CALMENO.BookKey.eManaUnderstan3) ? GetBookReadValue(CALMENO.BookKey.eManaUnderstan3) : 0);
        }
        {
            // Hero reductions start at 1 and subtract book values with no lower bound: books worth
            // 0.1 and 0.05 leave fHeroReduceHP at 0.85, and values summing above 1 take it below
            // zero.
            fHeroReduceHP -= (isBookRead(CALMENO.BookKey.eChemiBioWeapon1) ? GetBookReadValue(CALMENO.BookKey.eChemiBioWeapon1) : 0) 
                                + (isBookRead(CALMENO.BookKey.eChemiBioWeapon3) ? GetBookReadValue(CALMENO.BookKey.eChemiBioWeapon3) : 0);
            fHeroReduceAtk -= (isBookRead(CALMENO.BookKey.eChemiBioWeapon2) ? GetBookReadValue(CALMENO.BookKey.eChemiBioWeapon2) : 0) 
                                + (isBookRead(CALMENO.BookKey.eChemiBioWeapon4) ? GetBookReadValue(CALMENO.BookKey.eChemiBioWeapon4) : 0);
        }
    }
    /// <summary>
    /// A single Tooltip instance is created from the "Tooltip" prefab on first use and is shared by
    /// both tooltip setters; each call reactivates it before filling it.
    /// </summary>
    public static void SetTooltip(string str, RectTransform trParent, RectTransform rtTopParent, bool bRev = false, RectTransform rtPopup = null)
    {
        if(tooltip == null)
        {
            GameObject objCreate = GameObject.Instantiate(ResourceMgr.GetEtcPrefab("Tooltip"));
            tooltip = objCreate.GetComponent<Tooltip>();
        }

        tooltip.gameObject.SetActive(true);
        tooltip.InitTooltip(str, trParent, rtTopParent, bRev, rtPopup);
    } 
    /// <summary>
    /// Uses the same shared instance as SetTooltip, filled through InitSimpleTootip with a title
    /// and a description instead of one string.
    /// </summary>
    public static void SetSimpleTooltip(string strTitle, string strDesc, RectTransform trParent, RectTransform rtTopParent, bool bRev = false, RectTransform rtPopup = null)
    {
        if(tooltip == null)
        {
            GameObject objCreate = GameObject.Instantiate(ResourceMgr.GetEtcPrefab("Tooltip"));
            tooltip = objCreate.GetComponent<Tooltip>();
        }

        tooltip.gameObject.SetActive(true);
        tooltip.InitSimpleTootip(strTitle, strDesc, trParent, rtTopParent, bRev, rtPopup);
    } 
    /// <summary>
    /// An action missing from BData.dictActionStore costs 999999, with no factors applied.
    /// Otherwise the base price rises by nInc per earlier purchase for the six counted actions, is
    /// scaled down by the eTransDeed relic and up by difficulty level 12's value, and is rounded
    /// up. Example: nPrice 100, nInc 20 and two purchases give 140; a relic value of 0.1 and a
    /// difficulty value of 0.25 give 140 × 0.9 × 1.25 = 157.5, returned as 158.
    /// </summary>
    public static long GetStorePrice(CALMENO.ActionStoreKey eKey)
    {
        if(BData.dictActionStore.ContainsKey(eKey) == false) return 999999;

        int nVal = BData.GetActionStoreData(eKey).nPrice;
        switch(eKey)
        {
            case CALMENO.ActionStoreKey.eEgg : nVal += BData.GetActionStoreData(eKey).nInc * GetInt(CALMENO.ValueKey.eStoreBuyEgg); break;
            case CALMENO.ActionStoreKey.eMonCompose : nVal += BData.GetActionStoreData(eKey).nInc * GetInt(CALMENO.ValueKey.eStoreBuyMonCompose); break;
            case CALMENO.ActionStoreKey.eMWCompose : nVal += BData.GetActionStoreData(eKey).nInc * GetInt(CALMENO.ValueKey.eStoreBuyMWCompose); break;
            case CALMENO.ActionStoreKey.eBuildPack : nVal += BData.GetActionStoreData(eKey).nInc * GetInt(CALMENO.ValueKey.eStoreBuyBuild); break;
            case CALMENO.ActionStoreKey.eRoomModi : nVal += BData.GetActionStoreData(eKey).nInc * GetInt(CALMENO.ValueKey.eStoreBuyRoomModi); break;
            case CALMENO.ActionStoreKey.eMonModi : nVal += BData.GetActionStoreData(eKey).nInc * GetInt(CALMENO.ValueKey.eStoreBuyMonModi); break;
        }

        // GetDifficultValue(12) is 0 unless the active difficulty is at least 12 and shares level
        // 12's type, so below that only the relic discount applies.
        nVal = Mathf.CeilToInt(nVal * (1 - GetRelicValue01(CALMENO.RelicKey.eTransDeed)) * (1 + GetDifficultValue(12)));

        return nVal;
    }
	#region Utility

	/// <summary>
	/// Groups every blueprint area's uID under its room key, in dictionary enumeration order: two
	/// eLounge areas with uIDs 3 and 8 give eLounge → [3, 8]. An empty blueprint gives an empty
	/// dictionary.
	/// </summary>
	public static Dictionary<CALMENO.RoomKey, List<long>> GetAreaByRoomKey()
	{
		Dictionary<CALMENO.RoomKey, List<long>> dictExist = new Dictionary<CALMENO.RoomKey, List<long>>();

		List<CALMENO.PlayerAreaData> listAreas = new List<CALMENO.PlayerAreaData>(current.dictAreaBlueprint.Values);
		for(int i = 0; i < listAreas.Count; i++)
		{
			List<long> listExist;
			if(dictExist.ContainsKey(listAreas[i].eRoomID))
				listExist = dictExist[listAreas[i].eRoomID];
			else
			{
				listExist = new List<long>();
				dictExist.Add(listAreas[i].eRoomID, listExist);
			}

			listExist.Add( listAreas[i].uID);

			dictExist[listAreas[i].eRoomID] = listExist;
		}

		return dictExist;
	}

	/// <summary>
	/// Same grouping for owned monsters, keyed by unit ID.
	/// </summary>
	public static Dictionary<short, List<long>> GetPlayerMonsterBySID()
	{
		Dictionary<short, List<long>> dictExist = new Dictionary<short, List<long>>();

		List<CALMENO.PlayerMonsterData> listData = new List<CALMENO.PlayerMonsterData>(current.dictMonster.Values);

		for(int i = 0; i < listData.Count; i++)
		{
			List<long> listExist;

			if(dictExist.ContainsKey(listData[i].sID))
				listExist = dictExist[listData[i].sID];
			else
			{
				listExist = new List<long>();
				dictExist.Add(listData[i].sID, listExist);
			}

			listExist.Add( listData[i].uID);

			dictExist[listData[i].sID] = listExist;
		}

		return dictExist;
	}

	/// <summary>
	/// Returns null when no record exists for that rebirth-store pack.
	/// </summary>
	public static CALMENO.PlayerRebirthStoreData GetPlayerRebirthStoreData(CALMENO.ValueKey eKey)
	{
		if(current.dictRebirthStore.ContainsKey(eKey))
			return current.dictRebirthStore[eKey];

		return null;
	}

	/// <summary>
	/// Writes only into the eRebirthPack1 record, and only when eKey is already one of its detail
	/// keys; with no such record or key nothing changes.
	/// </summary>
	public static void SetPLayerRebirthStoreDataCnt(CALMENO.ValueKey eKey, int nCnt)
	{
		if(current.dictRebirthStore.ContainsKey(CALMENO.ValueKey.eRebirthPack1))
		{
			CALMENO.PlayerRebirthStoreData data = current.dictRebirthStore[CALMENO.ValueKey.eRebirthPack1];

			if(data.dictDetail.ContainsKey(eKey))
				data.dictDetail[eKey] = nCnt;
			return;
		}
	}

	/// <summary>
	/// Yields 0 when either the pack record or the detail entry is absent.
	/// </summary>
	public static int GetPlayerRebirthStoreDetailCnt(CALMENO.ValueKey ePackKey, CALMENO.ValueKey eDetailKey)
	{
		if(current.dictRebirthStore.ContainsKey(ePackKey))
		{
			CALMENO.PlayerRebirthStoreData data = current.dictRebirthStore[ePackKey];

			if(data.dictDetail.ContainsKey(eDetailKey))
				return data.dictDetail[eDetailKey];
			return 0;
		}

		return 0;
	}

	/// <summary>
	/// The price grows by 5 for each earlier skill change plus nSkillCnt: after 3 changes with
	/// nSkillCnt 1 it is 10 + 5 × 4 = 30.
	/// </summary>
	public static int GetChangeUnitSkillPrice(int nSkillCnt = 0)
	{
		return 10 + 5 * (GetInt(CALMENO.ValueKey.eChangeUnitSkill) + nSkillCnt);
	}

	/// <summary>
	/// Even this read creates current.dictShop when it is null; an item never bought counts as 0.
	/// </summary>
	public static int GetShopPurchase(CALMENO.ShopID eID)
	{
		if(current.dictShop == null)
			current.dictShop = new Dictionary<CALMENO.ShopID, ObscuredInt>();
		if(current.dictShop.ContainsKey(eID))
			return current.dictShop[eID];

		return 0;
	}

	/// <summary>
	/// A first purchase inserts 0 and then increments it, so the stored count is 1 after one call.
	/// </summary>
	public static void AddShopPurchase(CALMENO.ShopID eID)
	{
		if(current.dictShop == null)
			current.dictShop = new Dictionary<CALMENO.ShopID, ObscuredInt>();
		if(current.dictShop.ContainsKey(eID) == false)
			current.dictShop.Add(eID, 0);
		
		current.dictShop[eID]++;
	}

	public static bool CheckShopPurchase(CALMENO.ShopID eID)
	{
		return GetShopPurchase(eID) > 0;
	}

	/// <summary>
	/// True only when the unit has at least one recipe and the player owns a monster of that unit;
	/// owned monsters are scanned linearly.
	/// </summary>
	public static bool CheckSpecialModiMonster(short sID)
	{
		if(BData.GetUnit(sID).listRecipe.Count == 0)
			return false;

		List<CALMENO.PlayerMonsterData> listData = new List<CALMENO.PlayerMonsterData>(current.dictMonster.Values);

		for(int i = 0; i < listData.Count; i++)
		{
			if(listData[i].sID == sID)
				return true;
		}

		return false;
	}
	#endregion

    /// <summary>
    /// Language code 1 and codes 3 and 4 get their own fonts, and every other code gets the
    /// default; the font is fetched from ResourceMgr on each access.
    /// </summary>
    public static Font fontText
    {
        get
        {
			if(option.nLanguage == 1)
				return ResourceMgr.GetFont("JKG-M_3");
			if(option.nLanguage == 3 || option.nLanguage == 4)
				return ResourceMgr.GetFont("AritaHeiti-Medium");
			return ResourceMgr.GetFont("GyeonggiBatang");
        }
    }
    /// <summary>
    /// Returns 0.95 for exactly the language codes that get a non-default font in fontText, so the
    /// two must change together.
    /// </summary>
    public static float fFontSize
    {
        get
        {
			if(option.nLanguage == 1)
				return 0.95f;
			if(option.nLanguage == 3 || option.nLanguage == 4)
				return 0.95f;
			return 1.0f;
        }
    }

    /// <summary>
    /// Starts from 9. eMWTest8 gains 5 once the eCareMawang challenge is cleared at difficulty
    /// index 2. Each of the seven other listed keys gains its wake rebirth item's fValue once that
    /// item is bought, for example 9 + 3 = 12. Keys outside the switch pass eNone to
    /// CheckBuyRebirthStoreItem.
    /// </summary>
    public static int GetMawangMaxLevel(CALMENO.MawangKey eMWKey)
    {
        int nMax = 9;

        CALMENO.ValueKey eValKey = CALMENO.ValueKey.eNone;

        switch(eMWKey)
        {
            case CALMENO.MawangKey.eMWTest : eValKey = CALMENO.ValueKey.eLilithWake; break;
            case CALMENO.MawangKey.eMWTest2 : eValKey = CALMENO.ValueKey.eElizabethWake; break;
            case CALMENO.MawangKey.eMWTest3 : eValKey = CALMENO.ValueKey.eRebeccaWake; break;
            case CALMENO.MawangKey.eMWTest4 : eValKey = CALMENO.ValueKey.eEmmaWake; break;
            case CALMENO.MawangKey.eMWTest5 : eValKey = CALMENO.ValueKey.eTaniaWake; break;
            case CALMENO.MawangKey.eMWTest6 : eValKey = CALMENO.ValueKey.eFloriaWake; break;
            case CALMENO.MawangKey.eMWTest7 : eValKey = CALMENO.ValueKey.eMarielleWake; break;
        }

        if(eMWKey == CALMENO.MawangKey.eMWTest8)
        {
            if(CheckChallengeBattleClear(CALMENO.ChallengeBattleKey.eCareMawang, 2))
                nMax += 5;
        }
        else
            if(CheckBuyRebirthStoreItem(eValKey))
                nMax += (int)BData.GetRebirthStore(eValKey).fValue;

        return nMax;
    }

    /// <summary>
    /// Swaps room key, upgrade flag, disuse count, level and new experience between the first two
    /// areas in the list, while uIDs, fValue1, fValue2, fDamage and buff arrays stay with their
    /// area. Each side's values are saved in locals first because both objects are overwritten in
    /// place. A list with fewer than two entries throws.
    /// </summary>
    public static void ExchangeRoom(List<CALMENO.PlayerAreaData> listAreas)
    {
        // 위치는 변하지 않고 방만 변한다.
        CALMENO.PlayerAreaData data1 = listAreas[0];
        CALMENO.RoomKey old1 = listAreas[0].eRoomID;
        bool bUp1 = listAreas[0].bRoomUpgrade;
        int nDis1 = listAreas[0].nDisuseTimes;
        int nLv1 = (int)listAreas[0].nLevel;
        long nExp1 = listAreas[0].nNewExp;

        CALMENO.PlayerAreaData data2 = listAreas[1];
        CALMENO.RoomKey old2 = listAreas[1].eRoomID;
        bool bUp2 = listAreas[1].bRoomUpgrade;
        int nDis2 = listAreas[1].nDisuseTimes;
        int nLv2 = (int)listAreas[1].nLevel;
        long nExp2 = listAreas[1].nNewExp;

        data1.eRoomID = old2;
        data1.bRoomUpgrade = bUp2;
        data1.nDisuseTimes = nDis2;
        data1.nLevel = nLv2;
        data1.nNewExp = nExp2;

        data2.eRoomID = old1;
        data2.bRoomUpgrade = bUp1;
        data2.nDisuseTimes = nDis1;
        data2.nLevel = nLv1;
        data2.nNewExp = nExp1;

        // Both areas are written back under their own uIDs, so the blueprint keys stay unchanged.
        current.dictAreaBlueprint[data1.uID] = data1;
        current.dictAreaBlueprint[data2.uID] = data2;
    }

    /// <summary>
    /// Each read draws anew from every hero upgrade except eHeroImmune upgrades the player already
    /// holds, so other upgrades can be drawn again. If no candidate remains, indexing the empty
    /// list throws.
    /// </summary>
    public static CALMENO.HeroUpgradeKey eRandomHeroUpgrade
    {
        get
        {
            List<CALMENO.HeroUpgradeKey> listKeys = new List<CALMENO.HeroUpgradeKey>(BData.dictHeroUpgrade.Keys);
            List<CALMENO.PlayerHeroUpgradeData> listChoose = new List<CALMENO.PlayerHeroUpgradeData>(current.dictHeroUpgrade.Values);
            List<CALMENO.HeroUpgradeKey> listKey = new List<CALMENO.HeroUpgradeKey>();
            for(int i = 0; i < listKeys.Count; i++)
            {
                if(BData.GetHeroUpgradeData(listKeys[i]).eInvokeType == CALMENO.BuffInvoke.eHeroImmune)
                {
                    if(CheckHeroUpgrade(listKeys[i]) == true)
                        continue;
                }
                listKey.Add(listKeys[i]);
            }
            return listKey[GetRandom(0, listKey.Count)];
        }
    }

    /// <summary>
    /// Linear scan of the owned upgrades; true when any of them has this key.
    /// </summary>
    public static bool CheckHeroUpgrade(CALMENO.HeroUpgradeKey eKey)
    {
        List<CALMENO.PlayerHeroUpgradeData> listChoose = new List<CALMENO.PlayerHeroUpgradeData>(current.dictHeroUpgrade.Values);
        for(int i = 0; i < listChoose.Count; i++)
        {
            if(listChoose[i].eKey == eKey)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The uID comes from AddLong on the eHeroUpgradeUID value, and nDay records when the upgrade
    /// was gained. The same key may be added more than once under different uIDs.
    /// </summary>
    public static void AddHeroUpgrade(CALMENO.HeroUpgradeKey eKey)
    {
        if(current.dictHeroUpgrade == null)
            current.dictHeroUpgrade = new Dictionary<long, CALMENO.PlayerHeroUpgradeData>();

        CALMENO.PlayerHeroUpgradeData data = new CALMENO.PlayerHeroUpgradeData();
        data.uID = AddLong(CALMENO.ValueKey.eHeroUpgradeUID, 1);
        data.eKey = eKey;
        data.nStartDay = nDay;

        Debug.Log(data.uID);

        current.dictHeroUpgrade.Add(data.uID, data);
    }

    /// <summary>
    /// The two rebirth factors are summed before truncation, and then the index 2 reward count of
    /// eBreakIllusion is added once that difficulty is cleared: factors 1.5 and 1.5 give 3, plus
    /// listRewardCnt[2] if cleared.
    /// </summary>
    public static int nMaxSuccessionMon
    {
        get
        {
            return (int)(GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionMon) + GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionMon2))
                + (CheckChallengeBattleClear(CALMENO.ChallengeBattleKey.eBreakIllusion, 2) ? BData.GetChallengeBattle(CALMENO.ChallengeBattleKey.eBreakIllusion).listRewardCnt[2] : 0);
        }
    }

    /// <summary>
    /// Same rule for rooms, using eEarthquake's index 2 reward.
    /// </summary>
    public static int nMaxSuccessionRoom
    {
        get
        {
            return (int)(GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom) + GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom2))
                + (CheckChallengeBattleClear(CALMENO.ChallengeBattleKey.eEarthquake, 2) ? BData.GetChallengeBattle(CALMENO.ChallengeBattleKey.eEarthquake).listRewardCnt[2] : 0);
        }
    }

    /// <summary>
    /// This cap and the ban caps below truncate their rebirth factor toward zero, so a factor of
    /// 1.5 allows 1.
    /// </summary>
    public static int nMaxBanMonster
    {
        get
        {
            return (int)GetRebirthStoreFactor(CALMENO.ValueKey.eMonsterBan);
        }
    }

    /// <summary>
    /// eChoiceAB adds its index 1 reward count here and its index 2 count to nMaxRoomContainer,
    /// each once that difficulty is cleared.
    /// </summary>
    public static int nMaxMonsterContainer
    {
        get
        {
            return (int)GetRebirthStoreFactor(CALMENO.ValueKey.eMonsterContainer) 
                + (CheckChallengeBattleClear(CALMENO.ChallengeBattleKey.eChoiceAB, 1) ? BData.GetChallengeBattle(CALMENO.ChallengeBattleKey.eChoiceAB).listRewardCnt[1] : 0);
        }
    }

    public static int nMaxRoomContainer
    {
        get
        {
            return (int)GetRebirthStoreFactor(CALMENO.ValueKey.eRoomContainer) 
                + (CheckChallengeBattleClear(CALMENO.ChallengeBattleKey.eChoiceAB, 2) ? BData.GetChallengeBattle(CALMENO.ChallengeBattleKey.eChoiceAB).listRewardCnt[2] : 0);
        }
    }

    public static int nMaxBanRelic
    {
        get
        {
            return (int)GetRebirthStoreFactor(CALMENO.ValueKey.eRelicBan);
        }
    }

    public static int nMaxBanRoom
    {
        get
        {
            return (int)GetRebirthStoreFactor(CALMENO.ValueKey.eRoomBan);
        }
    }

    public static bool CheckQuestFail(CALMENO.QuestType eKey)
    {
        return current.listQuestFail.Contains(eKey);
    }

    /// <summary>
    /// A quest is available when the active difficulty reaches the quest's required level and the
    /// quest is not marked failed.
    /// </summary>
    public static bool PossibleQuest(CALMENO.QuestType eKey)
    {
        if(nDifficult >= BData.GetQuest(eKey).nDifficult && CheckQuestFail(eKey) == false)
            return true;
        return false;
    }

    /// <summary>
    /// Records each failed quest at most once.
    /// </summary>
    public static void SetQuestFail(CALMENO.QuestType eKey)
    {
        if(current.listQuestFail.Contains(eKey) == false)
            current.listQuestFail.Add(eKey);
    }

	/// <summary>
	/// A skin matches only a unit of type eMawang whose ID equals the skin's sUnitIdx; eNone never
	/// matches.
	/// </summary>
	public static bool IsSkinMatch(CALMENO.UnitSkinKey eSkinKey, short sUnitID) {
		if (eSkinKey == CALMENO.UnitSkinKey.eNone)
			return false;

		if (BData.GetUnit(sUnitID).eUnitType != CALMENO.UnitType.eMawang)
			return false;

		short sSkinIdx = BData.GetUnitSkinData(eSkinKey).sUnitIdx;
		return sSkinIdx == sUnitID;

	}

	/// <summary>
	/// Resolves the mawang to its unit ID through sMonID and applies the check above.
	/// </summary>
	public static bool IsSkinMatch(CALMENO.UnitSkinKey eSkinKey, CALMENO.MawangKey eKey) {
		return IsSkinMatch(eSkinKey, BData.GetMawang(eKey).sMonID);
	}

	/// <summary>
	/// Needs exactly two materials, and a uID of 0 selects current.dataMW. Rejects a pair that
	/// compares equal, such as two zeros, and any material that cannot be found.
	/// </summary>
	public static bool CheckComposeMaterial(List<long> listMaterial)
	{
		if(listMaterial.Count != 2)
			return false;

		CALMENO.PlayerMonsterData data1 = listMaterial[0] == 0 ? GC.current.dataMW : GC.GetPlayerMonster(listMaterial[0]);
		CALMENO.PlayerMonsterData data2 = listMaterial[1] == 0 ? GC.current.dataMW : GC.GetPlayerMonster(listMaterial[1]);

		if(data1 == data2) return false;
		if(data1 == null || data2 == null) return false;

		return true;
	}

	/// <summary>
	/// Skips uIDs with no monster; each monster found adds its sale price to nGold and is then
	/// removed.
	/// </summary>
	public static void MonsterSale(List<long> listUID)
	{
		if(listUID.Count == 0)
			return;

		for(int i = 0; i < listUID.Count; i++)
		{
			CALMENO.PlayerMonsterData data = GetPlayerMonster(listUID[i]);
			if(data == null)
				continue;
				
			nGold += GetMonsterSalePrice(data);
			RemovePlayerMonster(data.uID);
		}
	}

	/// <summary>
	/// The price is (grade + 1) × 5 plus a tenth of the level, rounded: grade 2 at level 34 gives
	/// 15 + 3.4 = 18.4, returned as 18.
	/// </summary>
	public static int GetMonsterSalePrice(CALMENO.PlayerMonsterData data)
	{
		if(data == null)
			return 0;

		return Mathf.RoundToInt((data.byGrade + 1) * 5 + data.nLevel * 0.1f);
	}

	/// <summary>
	/// Returns null when no record exists; ChallengeBattleClear creates the record on the first
	/// clear.
	/// </summary>
	public static CALMENO.PlayerChallengeBattle GetPlayerChallengeBattle(CALMENO.ChallengeBattleKey eKey) {
		if (current.dictChallenge.ContainsKey(eKey))
			return current.dictChallenge[eKey];

		return null;
	}

    /// <summary>
    /// The label is the string for the type followed by the level, and eOrdeal levels are shown 10
    /// lower: an eOrdeal entry with nLevel 13 shows " 3" after its name. Any other type yields an
    /// empty string. N0 adds culture-specific group separators.
    /// </summary>
    public static string GetDifficultName(int nDiff) {
        string sname = string.Empty;
        CALMENO.DifficultData dataDiff = BData.GetDifficultData((int)nDiff);

        if (dataDiff.eType == CALMENO.DifficultType.eNormal) {
            sname = BData.GetStrings("UI0191");
        }
        else if (dataDiff.eType == CALMENO.DifficultType.eHard) {
            sname = BData.GetStrings("UI0192");
        }
        else if (dataDiff.eType == CALMENO.DifficultType.eOrdeal) {
            sname = BData.GetStrings("UI0305");
        }

        if (dataDiff.eType == CALMENO.DifficultType.eNormal) {
            sname = sname + " " + dataDiff.nLevel.ToString("N0");
        }
        else if (dataDiff.eType == CALMENO.DifficultType.eHard) {
            sname = sname + " " + dataDiff.nLevel.ToString("N0");
        }
        else if (dataDiff.eType == CALMENO.DifficultType.eOrdeal) {
            sname = sname + " " + (dataDiff.nLevel - 10).ToString("N0");
        }

        return sname;
    }
}
