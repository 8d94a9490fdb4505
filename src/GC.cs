/*
 * Static helpers on the shared `current` player state that set up a new run, derive values from
 * it, and track quest steps. SetStartData records the chosen mawang, mode and challenge, builds
 * the mawang's own monster data, and hands it to Rebirth. Rebirth resets counters and collections,
 * builds the task tree with SetActionTree, carries over succession monsters, lays out the starting
 * rooms and grants starting monsters, relics, gold and books before saving. The task tree is an
 * 11×20 grid on `current`. `listTaskTreePoint` is the list of visited points, and its last entry
 * gives nNowTaskTreeX/Y.
 */
using System;
using System.Collections.Generic;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

// 반복되는 속성 및 결과값을 가져오는 함수 구현용
public partial class GC : MonoBehaviour
{
	public static Tooltip tooltip;

	/// <summary>
	/// Largest nGridX among area blueprints, ignoring the dark road. It returns 0 when there are
	/// none. With Rebirth's starting layout (columns 0–2, dark road at 3) this is 2 before any
	/// expansion.
	/// </summary>
	private static int nNowMaxDungeonX
	{
		get
		{
			int nMax = 0;
			
			// Copies the dictionary values into a list so they can be indexed by position.
			var list = new List<PlayerAreaData>(current.dictAreaBlueprint.Values); 
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].eRoomID.Equals(RoomKey.eDarkRoad)) continue;
				if (nMax < list[i].nGridX)
					nMax = list[i].nGridX;
			}

			return nMax;
		}
	}

	public static int nNowMaxDungeonY
	{
		get
		{
			int nMax = 0;
			
			var list = new List<PlayerAreaData>(current.dictAreaBlueprint.Values); 
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].eRoomID.Equals(RoomKey.eDarkRoad)) continue;
				if (nMax < list[i].nGridY)
					nMax = list[i].nGridY;
			}
			
			return nMax;
		}
	}

	/// <summary>
	/// The running value starts at 0 instead of the first row, so only negative rows can lower it
	/// and the result is never above 0. With the starting rows −1..+1 it returns −1.
	/// </summary>
	public static int nNowMinDungeonY
	{
		get
		{
			int nMax = 0;
			
			var list = new List<PlayerAreaData>(current.dictAreaBlueprint.Values); 
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].eRoomID.Equals(RoomKey.eDarkRoad)) continue;
				if (nMax > list[i].nGridY)
					nMax = list[i].nGridY;
			}
			
			return nMax;
		}
	}

	public static long nMaxGold { get { return 1000000; } }

	/// <summary>
	/// The setter also writes the option data to storage right away.
	/// </summary>
	public static PowerKey eLastPower
	{
		get { return GC.option.eLastPower; }
		set
		{
			GC.option.eLastPower = value;
			SaveManager.OptionDataSave();
		}
	}

	/// <summary>
	/// Read from ObscuredPrefs on each access; the value is not cached.
	/// </summary>
	public static bool isVIP
	{
		get { return ObscuredPrefs.GetBool("VIP"); }
	}

	/// <summary>
	/// `eMawang` must be stored before Rebirth runs, because Rebirth reads `current.eMawang`
	/// through nRebirthLv to get the rebirth level.
	/// </summary>
	public static void SetStartData(BattleMode eBattleMode, MawangKey eMawang, int nDiff, UnitSkinKey eMWSkin,
		ChallengeBattleKey eChallengeBattle = ChallengeBattleKey.eNone, int nChallengeDiff = -1)
	{
		current.eMawang = eMawang;
		current.eBattleMode = eBattleMode;
		current.eChallengeBatteKey = eChallengeBattle;
		current.nChallengeBattleDiff = nChallengeDiff;

		// 마왕 과거정보 테이블이 없으면 신규생성
		if (!current.dictRebirth.ContainsKey(current.eMawang))
			current.dictRebirth.Add(current.eMawang, new PlayerRebirthData());

		// The mawang's monster data gets uID 0 and is not put in `dictMonster`; Rebirth keeps it
		// as `current.dataMW`.
		var dataMawang = BData.GetMawang(eMawang);
		var dataMonster = BData.GetUnit(dataMawang.sMonID);
		var dataPlayer = new PlayerMonsterData();
		dataPlayer.uID = 0;
		dataPlayer.uBattleArea = 0;
		dataPlayer.nNewExp = 0;
		dataPlayer.sID = dataMawang.sMonID;
		dataPlayer.bUpgrade = false;
		dataPlayer.listSkill.AddRange(dataMonster.listStartSkill);
		dataPlayer.eSkinKey = eMWSkin;

		RefreshMWRebirth();

		// In challenge mode with a challenge index of 0 or more, the difficulty comes from that
		// challenge's `listDifficult` entry. With the default index −1, `nDiff` is used as passed.
		var nDif = nDiff;
		if (eBattleMode == BattleMode.eChallenge && nChallengeDiff >= 0)
			nDif = BData.GetChallengeBattle(eChallengeBattle).listDifficult[nChallengeDiff];

		// Starts the run with the stored succession monsters and a notoriety of 0.
		Rebirth(dataPlayer, current.listSuccMonster, 0, nDif);

		BData.ResetMWUnlockItem();
		BData.RefreshGameData();
		RefreshAbsent();

		// Stores a value from 1000 to 99999 in eRandomKey first, and only then asks GetRandomSeed
		// for the seed given to UnityEngine.Random.
		var rand = new System.Random();
		SetInt(ValueKey.eRandomKey, rand.Next(1000, 100000));

		UnityEngine.Random.InitState(GetRandomSeed(RandomKey.eNone, 0));
	}

	/// <summary>
	/// Creates an empty rebirth record the first time a mawang is asked for, so the indexer below
	/// cannot miss.
	/// </summary>
	public static PlayerRebirthData GetMWRebirthData(MawangKey eMawang)
	{
		if (!current.dictRebirth.ContainsKey(eMawang))
			current.dictRebirth.Add(eMawang, new PlayerRebirthData());

		return current.dictRebirth[eMawang];
	}

	/// <summary>
	/// Resets every per-run value, then builds the new dungeon and starting forces. The run
	/// difficulty is set near the top because SetActionTree and the CheckDifficult calls later in
	/// this method read it.
	/// </summary>
	public static void Rebirth(PlayerMonsterData dataMawang, List<PlayerMonsterData> listMonster,
		float fLastNotoriety, int nDiffi)
	{
		current.bActive = true;

		// 기초 값 초기화
		SetLong(ValueKey.eMonsterUID, 1);
		SetLong(ValueKey.eBluePrintUID, 1);
		SetLong(ValueKey.eHeroUpgradeUID, 1);
		SetLong(ValueKey.eGold, 0);
		SetInt(ValueKey.eDifficult, nDiffi);
		SetLong(ValueKey.eEliteHeroKill, 0);
		SetLong(ValueKey.eNormalHeroKill, 0);
		SetLong(ValueKey.eEventPass, 0);
		SetLong(ValueKey.eMWRein, 0);
		SetLong(ValueKey.eRoomRein, 0);
		SetLong(ValueKey.eGetMonEquipment, 0);
		SetLong(ValueKey.eRoomChange, 0);
		SetLong(ValueKey.eMonsterCompose, 0);
		SetInt(ValueKey.eStoreBuyEgg, 0);
		SetInt(ValueKey.eStoreBuyMonCompose, 0);
		SetInt(ValueKey.eStoreBuyMWCompose, 0);
		SetInt(ValueKey.eStoreBuyBuild, 0);
		SetInt(ValueKey.eStoreBuyRoomModi, 0);
		SetInt(ValueKey.eStoreBuyMonModi, 0);
		SetInt(ValueKey.eChangeUnitSkill, 0);
		SetInt(ValueKey.eExtract, 0);
		SetInt(ValueKey.eResearch, 0);
		SetInt(ValueKey.eBeginRoom, 0);
		SetInt(ValueKey.eBeginMonster, 0);
		SetBool(ValueKey.eScoreUnlimitFromIntMaximum, true);
		SetLog(LogKey.eChallengeEarthquakeRemoveRoom, 0);
		SetFloat(ValueKey.eMonsterHP, 0);
		SetFloat(ValueKey.eMonsterHPRate, 0);
		SetFloat(ValueKey.eMonsterATK, 0);
		SetFloat(ValueKey.eMonsterATKRate, 0);
		SetFloat(ValueKey.eMonsterDEF, 0);
		SetFloat(ValueKey.eMonsterDEFRate, 0);
		SetFloat(ValueKey.eTrapDamage, 0);
		SetFloat(ValueKey.eTrapDamageRate, 0);
		
		// Drops the last action point so the new tree starts with no action selected.
		current.arrLastActionPoint = null;
		current.eLastActionEventKey = EventKey.eNone;
		current.eLastActionStoreItem = ActionStoreKey.eNone;
		current.bFinishMonsterCompose = false;

		SetLog(LogKey.eSpecialModiMonOneGame, 0);
		SetLog(LogKey.eSpecialModiRoomOneGame, 0);
		
		nBossBattle = 0;
		current.dictMonster.Clear();
		current.dictMWSkill.Clear();
		current.dictAreaBlueprint.Clear();
		current.dictRelic.Clear();
		current.dictMWStat.Clear();
		current.listEvent.Clear();
		current.listLevelUp.Clear();
		current.dictHeroUpgrade.Clear();
		current.listQuestFail.Clear();
		current.dictBook.Clear();

		nDay = 0;
		current.fMaxMana = 10f;

		// Puts the four first-tier level-up options back after the list was cleared above.
		current.listLevelUp.Add(LevelUpKey.eLVHP1);
		current.listLevelUp.Add(LevelUpKey.eLVATK1);
		current.listLevelUp.Add(LevelUpKey.eLVDEF1);
		current.listLevelUp.Add(LevelUpKey.eLVSKILL1);

		// Runs after nDay is set to 0 and the difficulty is stored, because the tree layout reads
		// both.
		SetActionTree();

		AddLong(ValueKey.eRebirth, 1);
		// Notoriety is cut down to a whole number here, and 100 more points are added near the
		// end.
		nRebirthPt += (long) fLastNotoriety;

		fMana = 0;
		
		PlayerMonsterData pData;
		// Number of levels granted to each succession monster. If it is 3, the loop below adds the
		// exp needed for levels 1, 2 and 3 in turn and calls LevelUpPlayerMonster after each.
		int lv = (int) GetRebirthStoreFactor(ValueKey.eSuccessionMonsterLv);
		
		for (int i = 0; i < listMonster.Count; i++)
		{
			pData = listMonster[i];
			// Succession monsters get fresh UIDs from the counter reset to 1 above, so their old
			// IDs are not reused.
			pData.uID = AddLong(ValueKey.eMonsterUID, 1);
			pData.uBattleArea = 0;
			pData.nNewExp = 0;
			pData.nLevel = 0;
			pData.bUpgrade = false;
			pData.dictLevelUp.Clear();
			pData.listEquipment.Clear();
			
			if (lv > 0)
			{
				// Always 0 here, since nLevel was reset a few lines above.
				int statLv = pData.nLevel;
				for (int lv2 = statLv + 1; lv2 <= statLv + lv; lv2++)
				{
					pData.nNewExp += CalcNeedExpMonster(lv2, pData.byGrade);
					LevelUpPlayerMonster(pData, true);
				}
			}

			current.dictMonster.Add(pData.uID, pData);
		}

		current.dataMW = dataMawang;
		if (isPlayingChallenge(ChallengeBattleKey.eCareMawang))
			current.dataMW.nLevel = 0;
		else
			current.dataMW.nLevel = nRebirthLv + (int)GetRebirthStoreFactor(ValueKey.eMWStartLv)
			                        + (int)GetRebirthStoreFactor(ValueKey.eMWStartLv2);
		// Taken after the mawang's level has been assigned.
		current.fMWHP = statMW.fCalcHP;

		long nBattleAreaUID = 0;
		RoomKey eProtect = RoomKey.eNone;
		if (CheckDifficult(16)) eProtect = RoomKey.eProtect;
		
		// Starting layout: a 3×3 block in columns 0–2 and rows −1..+1, plus a dark road at (3,0).
		// (0,0) holds a protect room when difficulty check 16 passes. The battle room sits at
		// (1,0), and its UID is kept so the starting monsters below are placed there.
		SetAreaBlueprint(0, +1, RoomKey.eNone);
		SetAreaBlueprint(0, +0, eProtect);
		SetAreaBlueprint(0, -1, RoomKey.eNone);
		SetAreaBlueprint(1, +1, RoomKey.eNone);
		nBattleAreaUID = SetAreaBlueprint(1, +0, RoomKey.eBattle);
		SetAreaBlueprint(1, -1, RoomKey.eNone);
		SetAreaBlueprint(2, +1, RoomKey.eNone);
		SetAreaBlueprint(2, +0, RoomKey.eNone);
		SetAreaBlueprint(2, -1, RoomKey.eNone);
		SetAreaBlueprint(3, +0, RoomKey.eDarkRoad);

		// Under the PoorTenant challenge, the rebirth-store dungeon expansions are not applied.
		if (!isPlayingChallenge(ChallengeBattleKey.ePoorTenant))
		{
			for (int i = 0; i < GetRebirthStoreFactor(ValueKey.eDungeonExpand); i++)
				PlayerDungeonExpand();
		}

		// A snapshot taken after expansion. Random picks re-roll until they land on a slot whose
		// room is eNone.
		var listA = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
		var listB = BData.GetUnlockRoomByType(RoomType.eShrine);

		for (int i = 0; i < GetDifficultValue(6); i++)
		{
			PlayerAreaData dataArea;
			dataArea = listA[GetRandom(0, listA.Count)];
			while (dataArea.eRoomID != RoomKey.eNone)
				dataArea = listA[GetRandom(0, listA.Count)];

			// Each shrine picked is removed from `listB`, so the same shrine type is not placed
			// twice.
			var dataShrine = listB[GetRandom(0, listB.Count)];
			CreateNewPlayerRoom(dataArea.uID, GetNewPlayerRoom(dataShrine.eRoomKey));
			listB.Remove(dataShrine);
		}

		// Adds a second protect room in a random empty slot, on top of the one set at (0,0).
		if (CheckDifficult(16))
		{
			PlayerAreaData dataArea;
			dataArea = listA[GetRandom(0, listA.Count)];
			while (dataArea.eRoomID != RoomKey.eNone)
				dataArea = listA[GetRandom(0, listA.Count)];

			CreateNewPlayerRoom(dataArea.uID, GetNewPlayerRoom(RoomKey.eProtect));
		}

		// Under the BreakIllusion challenge, these rebirth perks grant no monsters. The
		// TaniaPhoenix and IceGolem perks below are checked outside this condition and still
		// apply.
		if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion))
		{
			if (CheckMWRebirth(MWRebirthKey.eLilithSuccubus))
				CreateNewPlayerMonster(GetNewPlayerMonsterData(12, nBattleAreaUID));
			if (CheckMWRebirth(MWRebirthKey.eLilithSuccubus2))
			{
				CreateNewPlayerMonster(GetNewPlayerMonsterData(12, nBattleAreaUID));
				CreateNewPlayerMonster(GetNewPlayerMonsterData(12, nBattleAreaUID));
			}

			if (CheckMWRebirth(MWRebirthKey.eElizabethVampire))
				CreateNewPlayerMonster(GetNewPlayerMonsterData(23, nBattleAreaUID));
			if (CheckMWRebirth(MWRebirthKey.eElizabethVampire2))
			{
				CreateNewPlayerMonster(GetNewPlayerMonsterData(23, nBattleAreaUID));
				CreateNewPlayerMonster(GetNewPlayerMonsterData(23, nBattleAreaUID));
			}

			if (CheckMWRebirth(MWRebirthKey.eRebeccaReaper))
				CreateNewPlayerMonster(GetNewPlayerMonsterData(18, nBattleAreaUID));
			if (CheckMWRebirth(MWRebirthKey.eRebeccaRich))
				CreateNewPlayerMonster(GetNewPlayerMonsterData(22, nBattleAreaUID));

			if (CheckMWRebirth(MWRebirthKey.eEmmaMino))
				CreateNewPlayerMonster(GetNewPlayerMonsterData(1, nBattleAreaUID));
			if (CheckMWRebirth(MWRebirthKey.eEmmaMino2))
			{
				CreateNewPlayerMonster(GetNewPlayerMonsterData(1, nBattleAreaUID));
				CreateNewPlayerMonster(GetNewPlayerMonsterData(1, nBattleAreaUID));
			}
		}
		
		if (CheckMWRebirth(MWRebirthKey.eTaniaPhoenix))
			CreateNewPlayerMonster(GetNewPlayerMonsterData(132, nBattleAreaUID));

		if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion))
		{
			if (CheckMWRebirth(MWRebirthKey.eTaniaIfrit))
				CreateNewPlayerMonster(GetNewPlayerMonsterData(16, nBattleAreaUID));

			if (CheckMWRebirth(MWRebirthKey.eFlorialNymph))
				CreateNewPlayerMonster(GetNewPlayerMonsterData(5, nBattleAreaUID));
			if (CheckMWRebirth(MWRebirthKey.eFlorialEnt))
				CreateNewPlayerMonster(GetNewPlayerMonsterData(4, nBattleAreaUID));
		}

		if (CheckMWRebirth(MWRebirthKey.eMaryelleIceGolem))
			CreateNewPlayerMonster(GetNewPlayerMonsterData(121, nBattleAreaUID));
		if (CheckMWRebirth(MWRebirthKey.eMaryelleIceGolem2))
			CreateNewPlayerMonster(GetNewPlayerMonsterData(121, nBattleAreaUID));
		
		// These four starting monsters are added on every rebirth, whatever the perks or
		// challenge.
		CreateNewPlayerMonster(GetNewPlayerMonsterData(101, nBattleAreaUID));
		CreateNewPlayerMonster(GetNewPlayerMonsterData(101, nBattleAreaUID));
		CreateNewPlayerMonster(GetNewPlayerMonsterData(104, nBattleAreaUID));
		CreateNewPlayerMonster(GetNewPlayerMonsterData(104, nBattleAreaUID));

		// Random extra monsters are created without the battle-area UID, unlike the perk monsters
		// above.
		for (int i = 0; i < GetRebirthStoreFactor(ValueKey.eStartMonster); i++)
			CreateNewPlayerMonster(GetNewPlayerMonsterData(sRandomMonster));

		for (int i = 0; i < GetRebirthStoreFactor(ValueKey.eStartRelic); i++)
			AddRelic(eRandomRelic);

		// Assigned directly, so the gold reset to 0 earlier becomes 100 plus both start-gold store
		// factors.
		nGold = 100 + (long) (GetRebirthStoreFactor(ValueKey.eStartGold)
		                    + GetRebirthStoreFactor(ValueKey.eStartGold2));
		
		nRebirthPt += 100;

		AddBook(CALMENO.BookKey.eMWImperial1);
		AddBook(CALMENO.BookKey.eDungeonDefence1);
		AddBook(CALMENO.BookKey.eSurvivalTraining1);

		// The monster count includes succession, perk, fixed and random monsters. Every slot whose
		// room is neither eNone nor 0 counts as a room, so the battle and dark-road rooms are
		// included.
		SetInt(ValueKey.eBeginMonster, current.dictMonster.Count);
		listA = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
		for (int i = 0; i < listA.Count; i++)
		{
			if (listA[i].eRoomID != RoomKey.eNone && listA[i].eRoomID != 0)
				AddInt(ValueKey.eBeginRoom, 1);
		}
		
		SaveManager.PlayerDataSave();
	}

	#region 현재 마왕 관련
	/// <summary>
	/// Total of unlocked relics, rooms and units.
	/// </summary>
	public static int nTotalUserUnlockCnt
	{
		get { return current.listUnlockRelic.Count + current.listUnlockRoom.Count + current.listUnlockUnit.Count; }
	}

	public static PlayerRebirthData dataRebirth
	{
		get
		{
			if (!current.dictRebirth.ContainsKey(current.eMawang))
				current.dictRebirth.Add(current.eMawang, new PlayerRebirthData());

			return current.dictRebirth[current.eMawang];
		}
	}

	public static bool isBossKilled { get { return current.bBossKill; } }
	#endregion

	#region 방 정보
	/// <summary>
	/// Base value plus growth per level. For example, base 5, growth 2 and level 3 give 11.
	/// </summary>
	public static float GetRoomValue1(RoomKey eID, int nLv)
	{
		return BData.GetRoom(eID).fValue01 + BData.GetRoom(eID).fGrow01 * nLv;
	}

	public static float GetRoomValue2(RoomKey eID, int nLv)
	{
		return BData.GetRoom(eID).fValue02 + BData.GetRoom(eID).fGrow02 * nLv;
	}

	/// <summary>
	/// The level-scaled damage is multiplied by the global trap rate, then by the slow-trap bonus
	/// for slow traps. Shock traps get a further factor of (1 + perk value) when the Irea perk is
	/// owned. The flat bonus is added last, so no multiplier applies to it.
	/// </summary>
	public static float GetRoomDamage(RoomKey eID, int nLv)
	{
		var fResult = BData.GetRoom(eID).fDamage + BData.GetRoom(eID).fDamageGrow * nLv;

		fResult *= (float) fTrapBonusDmgRate;
		if (BData.GetRoom(eID).bSlowTrap)
			fResult *= (float) fSlowTrapBonusDmg;

		if (BData.GetRoom(eID).bShockTrap && CheckMWRebirth(MWRebirthKey.eIreaShockTrapIncDmg))
			fResult *= 1 + GetMWRebirthValue(MWRebirthKey.eIreaShockTrapIncDmg);

		fResult += (float) fTrapBonusDmg * BData.GetRoom(eID).fDamageBonus;
		
		return fResult;
	}

	public static BuffKey[] GetRoomBuffKey(RoomKey eID, int nLv)
	{
		return BData.GetRoom(eID).arrBuffKey;
	}

	/// <summary>
	/// The array length follows `arrBuffKey`, so `arrBuffValue` and `arrBuffGrow` must be at least
	/// that long.
	/// </summary>
	public static int[] GetRoomBuffValue(RoomKey eID, int nLv)
	{
		var arrResult = new int[BData.GetRoom(eID).arrBuffKey.Length];
		for (int i = 0; i < arrResult.Length; i++)
			arrResult[i] = BData.GetRoom(eID).arrBuffValue[i] + BData.GetRoom(eID).arrBuffGrow[i] * nLv;

		return arrResult;
	}

	public static int nRebirthLv { get { return (int) GetMWRebirthData(current.eMawang).nRebirthLv; } }
	#endregion
    #region 기본 데이터
    #region 환생력 및 별
    public static long nUserRebirthExp { get { return GetLong(ValueKey.eUserRebirthExp); } set { SetLong(ValueKey.eUserRebirthExp, value); } }
    public static int nUserRebirthLv { get { return GetInt(ValueKey.eUserRebirthLv); } set { SetInt(ValueKey.eUserRebirthLv, value); } }
    #endregion

    #region 업무 트리
    /// <summary>
    /// Builds a diamond-shaped tree. Row 0 is all general battles, row 18 all dungeons and row 19
    /// all boss battles. In Ordeal difficulty, the row whose day matches nHeroUpgradeCardDays
    /// becomes hero-upgrade cards. Every other cell still at eNone is filled from a weighted random
    /// list of tasks.
    /// </summary>
    public static void SetActionTree()
    {
    	current.eTaskTree = new TaskKey[11, 20];
        current.listTaskTreePoint.Clear();
	    eDungeonUIType = UIActionType.eActionCardTree;

	    var nStart = 3;													// 중간에서 3칸부터 시작
	    var listTreeX = current.eTaskTree.GetLength(0);					// 트리 가로
	    var nTreeY = current.eTaskTree.GetLength(1);					// 트리 세로
	    // With 11 columns the center is column 5.
	    var nTreeCenter = Mathf.FloorToInt((listTreeX - 1) * 0.5f);		// 트리 중앙값 (x : 0 ~ 10, 짝수면 기준 홀수)
	    var nRandomStart = 0;
	    var nNowDay = nDay;
	    var nHeroDay = nHeroUpgradeCardDays;

	    for (int y = 0; y < nTreeY; y++)
	    {
		    var nW = nStart + 2 * y;									// 중앙 좌우로 얼마만큼 늘릴지
		    // Half-width per row. Row 0: 3 becomes 1, giving columns 4–6. Row 1: 5 becomes 2,
		    // giving five cells. Row 4: 11 is not above 11, so it becomes 5 and fills the whole
		    // row. From row 5 on, the value is clamped to 11 and the bound check below skips
		    // anything past column 0.
		    nW = nW > current.eTaskTree.GetLength(0) ? current.eTaskTree.GetLength(0) : (int) (nW * 0.5f);

		    nNowDay = nDay + y + 1;
		    var key = TaskKey.eNone;
		    if (y == 0)
			    key = TaskKey.eGeneralBattle;						// 0레이어는 전부 추격전
		    else if (y == nTreeY - 2)
			    key = TaskKey.eDungeon;								// 마지막 "전" 레이어는 전부 던전
		    else if (y == nTreeY - 1)
			    key = TaskKey.eBossBattle;							// 마지막 레이어는 전부 마왕군 빌런 처치

		    if (BData.GetDifficultData(nDifficult).eType == DifficultType.eOrdeal && nHeroDay == nNowDay)
		    {
			    key = TaskKey.eHeroUpgrade;
			    Debug.Log("용사카드 추가!");
		    }

		    for (int x = 0; x <= nW; x++)
		    {
			    if (nTreeCenter - x < 0)								// 배열 넘어가면 패스
				    continue;

			    current.eTaskTree[nTreeCenter - x, y] = key;
			    current.eTaskTree[nTreeCenter + x, y] = key;

			    if (key.Equals(TaskKey.eNone))
			    {
				    // Counts the cells needing a random task: the center cell once and each
				    // mirrored pair twice. Row 1 therefore adds 1+2+2 = 5.
				    nRandomStart += x > 0 ? 2 : 1;
			    }
		    }
	    }

	    #region 업무 확률 랜덤 정렬
	    // 기본 리스트 복사 (원본은 안건드림)
	    var listTask = new List<TaskKey>();
	    var listTemp = new List<ActionData>(BData.dictAction.Values);
	    int nTotalRate = BData.nActionTotalRate;
	    // Without the rebirth-store fortuneteller, the astrologer is dropped and its weight is
	    // taken off the total.
	    if (!CheckBuyRebirthStoreItem(ValueKey.eAddFortuneteller))
	    {
		    nTotalRate -= BData.GetAction(TaskKey.eAstrologer).nRate;
		    listTemp.Remove(BData.GetAction(TaskKey.eAstrologer));
	    }

	    if (BData.GetDifficultData(nDifficult).eType != DifficultType.eOrdeal)
	    {
		    listTemp.Remove(BData.GetAction(TaskKey.eHeroUpgrade));
		    nTotalRate -= BData.GetAction(TaskKey.eHeroUpgrade).nRate;
	    }
			
	    for (int i = 0; i < nRandomStart; i++)
	    {
		    int nRateTemp = 0;						// 중간 확률계산 용도
		    // A number drawn from the whole weight range is matched against running weight ranges.
		    // With weights 30 and 50, a draw of 40 falls in [30,80) and picks the second task.
		    int nRandom = GetRandom(0, nTotalRate);	// 토탈 확률 중 랜덤 시드값
					
		    for (int j = 0; j < listTemp.Count; j++)
		    {
			    // Boss battles and sub-type tasks are never picked at random.
			    if (listTemp[j].eKey == TaskKey.eBossBattle || listTemp[j].eType == TaskType.eSub)
				    continue;
						
			    var nRateTemp2 = nRateTemp + listTemp[j].nRate;
			    if (nRateTemp <= nRandom && nRandom < nRateTemp2)
			    {
				    listTask.Add(listTemp[j].eKey);
				    break;
			    }

			    nRateTemp += listTemp[j].nRate;
		    }
	    }
	    // Shuffle
	    for(int u = 0; u < listTask.Count; ++u)
	    {
		    int rnd = GetRandom(0, listTask.Count);
		    var temp = listTask [u];
		    listTask[u] = listTask[rnd];
		    listTask[rnd] = temp;
	    }
	    #endregion

	    int nListIndex = 0;
	    // Walks the grid row by row and gives every cell still equal to eNone the next shuffled
	    // task, in order.
	    for (int i = 0; i < nTreeY; i++)
	    {
		    for (int j = 0; j < listTreeX; j++)
		    {
			    if (!current.eTaskTree[j, i].Equals(TaskKey.eNone))
				    continue;
				    
			    current.eTaskTree[j, i] = listTask[nListIndex];
			    nListIndex++;
		    }
	    }
	    
	    // Puts the starting point above row 0 at the center, so nNowTaskTreeY reads −1 until a
	    // move is recorded.
	    SetTaskTreePoint(nTreeCenter, -1);
	    
	    current.arrLastActionPoint = null;

	    SaveManager.PlayerDataSave();
    }

    public static int nHeroUpgradeCardDays
    {
	    get
	    {
		    // Integer division steps this every 40 days. nDay 20–59 gives 38, nDay 60–99 gives 78,
		    // and nDay 0–19 gives −2.
		    var temp = 38 + 40 * ((nDay + 20) / 40 - 1);
		    return temp;
	    }
    }
    #endregion

    /// <summary>
    /// The changed data is written back into the dictionary under the same UID.
    /// </summary>
    public static void SetAreaDisuseTimes(long uID, int nVal)
    {
        var data = GetPlayerAreaData(uID);
        data.nDisuseTimes = nVal;
        current.dictAreaBlueprint[uID] = data;
    }

    /// <summary>
    /// Each point is stored as a 1×2 array. The last one added counts as the current position.
    /// </summary>
    public static void SetTaskTreePoint(int x, int y)
    {
	    int[,] list = new int[,]
	    {
		    { x, y }
	    };
	    
	    current.listTaskTreePoint.Add(list);
    }

    public static int nNowTaskTreeX
    {
	    get
	    {
		    if (current.listTaskTreePoint.Count > 0)
			    return current.listTaskTreePoint[current.listTaskTreePoint.Count - 1][0, 0];

		    return -1;
	    }
    }

    public static int nNowTaskTreeY
    {
	    get
	    {
		    if (current.listTaskTreePoint.Count > 0)
			    return current.listTaskTreePoint[current.listTaskTreePoint.Count - 1][0, 1];

		    return -1;
	    }
    }

    /// <summary>
    /// No bounds check; x must be 0–10 and y 0–19 for the 11×20 grid.
    /// </summary>
    public static TaskKey GetTaskCard(int x, int y)
    {
	    return current.eTaskTree[x, y];
    }
    
    public static long nRebirthPt { get { return GetLong(ValueKey.eRebirthPt); } set { SetLong(ValueKey.eRebirthPt, value); } }
    public static int nDifficult { get { return GetInt(ValueKey.eDifficult); } }
    public static int nClearDiff { get { return GetInt(ValueKey.eClearDifficult); } set { SetInt(ValueKey.eClearDifficult, value); } }
    #endregion

    #region 퀘스트

    public static void CompleteQuest(QuestType eID)
    {
        CompleteQuest(BData.GetQuest(eID));
    }
    public static void CompleteQuest(QuestData data)
    {
        // Returns early once every step in `listMax` is done or the current step's progress is
        // below 1. Otherwise it moves that quest type up one step.
        int nStep = GetPlayerQuestCompleteStep(data.eType);
        if (nStep >= data.listMax.Count)
            return;

        float fProgress = CheckQuest(data);
        if (fProgress < 1f)
            return;

        if (current.dictQuest.ContainsKey(data.eType))
            current.dictQuest[data.eType]++;
        else
            current.dictQuest.Add(data.eType, 1);

        // The achievement report is skipped when the Google Play Games manager instance is null.
        if (GPGSMgr.single != null)
        {
            GPGSMgr.single.CheckAchievement(data.eType, current.dictQuest[data.eType]);
        }
    }

    /// <summary>
    /// Returns 0 for a quest type that has never been completed.
    /// </summary>
    public static int GetPlayerQuestCompleteStep(QuestType eType)
    {
        if (current.dictQuest.ContainsKey(eType))
            return current.dictQuest[eType];
        
        return 0;
    }
    #endregion
}
