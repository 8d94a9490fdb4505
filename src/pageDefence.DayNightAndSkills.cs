/*
 * Drives the defence screen's day and night cycle and resolves skills and buffs during battle.
 * RefreshDungeon rebuilds every Area and Room object from GC.current.dictAreaBlueprint and
 * recomputes adjacency in GC.dictAdjacentArea. SetDay resets per-battle state, calls
 * RefreshDungeon and then SetBattle, and on battle days starts mana recharge, relic heals and
 * goddess debuffs. SetNight reads what the battle left in listKill, listDeadMonster, nBattleGold
 * and the kill scores, turns it into logs, experience and GC.listBattleReward, and opens the
 * result panel. OnUnitAction, OnActiveSkill and OnBuffActive apply skill and buff effects to units
 * through GC's relic, rebirth and book checks.
 */
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{    
	/// <summary>
	/// Destroys every Area object and clears the room, adjacency, inout, center and start-position
	/// maps, then instantiates everything again from the blueprint. The data for every lookup below
	/// comes from GC, not from the old objects.
	/// </summary>
	public void RefreshDungeon()
	{
		// The bounds start at 0, so the origin is always inside them. For example, Xs {0,1,2,3}
		// and Ys {-1,0,1} give _column 0, _column2 3, _row -1 and _row2 1.
		int _column = 0;
		int _row = 0;
		int _column2 = 0;
		int _row2 = 0;
		
		foreach(var _Area in dictArea)
		{
			Destroy(_Area.Value.gameObject);
		}
		dictArea.Clear();
		dictRoom.Clear();
		GC.dictAdjacentArea.Clear();
		dictAreaByInout.Clear();
		dictAreaByCenter.Clear();
		dictStartPos.Clear();
		
		// The middle start is always registered. The top and bottom starts are registered, and
		// their markers shown, only when difficulty 18 is active.
		dictStartPos.Add(trYM, Vector2.zero);
		if(GC.CheckDifficult(18))
		{
			dictStartPos.Add(trYT, Vector2.zero);
			dictStartPos.Add(trYB, Vector2.zero);
			trYT.gameObject.SetActive(true);
			trYB.gameObject.SetActive(true);
		}
		else
		{
			trYT.gameObject.SetActive(false);
			trYB.gameObject.SetActive(false);
		}
		
		List<PlayerAreaData> _ListPlayerAreaData = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
		for(int i=0 ; i < _ListPlayerAreaData.Count ; i++)
		{
			// eDarkRoad areas are left out of the bounds, but the second loop still gives them an
			// Area and a Room.
			if(_ListPlayerAreaData[i].eRoomID.Equals(RoomKey.eDarkRoad))
				continue;
			
			int _column3 = _ListPlayerAreaData[i].nGridX;
			int _row3 = _ListPlayerAreaData[i].nGridY;
			
			if(_column3 < _column)
			{
				_column = _column3;
			}
			else if(_column3 > _column2)
			{
				_column2 = _column3;
			}
			
			if(_row3 < _row)
			{
				_row = _row3;
			}
			else if(_row3 > _row2)
			{
				_row2 = _row3;
			}
		}
		
		int nBuffCnt = 0;
		for(int i=0 ; i < _ListPlayerAreaData.Count ; i++)
		{
			Area _Area = null;
			if(!dictArea.ContainsKey(_ListPlayerAreaData[i].uID))
			{	
				string _Prefab = string.Empty;
				// Picks the map piece from the cell's place on the edge: R pieces on the min
				// column, L pieces on the max column, C01 and C03 on the top and bottom rows, C02
				// inside. With the bounds above, (0,0) skips R02 because its Y is 0 and ends as
				// C02, while (0,1) gets C01 when difficulty 18 is on and R01 otherwise. Matching
				// corners also move trYT and trYB to that area's y.
				if(_ListPlayerAreaData[i].nGridX == _column && _ListPlayerAreaData[i].nGridY == _row2)
				{
					if(dictStartPos.ContainsKey(trYT))
					{
						_Prefab = "C01";
						trYT.position = new Vector2(trYT.position.x, GC.GetPlayerAreaPosition(_ListPlayerAreaData[i].uID).y);
					}
					else
					{
						_Prefab = "R01";
					}
				}
				else if(_ListPlayerAreaData[i].nGridX == _column && _ListPlayerAreaData[i].nGridY == _row)
				{
					if(dictStartPos.ContainsKey(trYB))
					{
						_Prefab = "C03";
						trYB.position = new Vector2(trYB.position.x, GC.GetPlayerAreaPosition(_ListPlayerAreaData[i].uID).y);
					}
					else
					{
						_Prefab = "R03";
					}
				}
				else if(_ListPlayerAreaData[i].nGridX == _column && _ListPlayerAreaData[i].nGridY < _row2 && _ListPlayerAreaData[i].nGridY != 0)
				{
					_Prefab = "R02";
				}
				else if(_ListPlayerAreaData[i].nGridX == _column2 && _ListPlayerAreaData[i].nGridY == _row2)
				{
					_Prefab = "L01";
				}
				else if(_ListPlayerAreaData[i].nGridX == _column2 && _ListPlayerAreaData[i].nGridY == _row)
				{
					_Prefab = "L03";
				}
				else if(_ListPlayerAreaData[i].nGridX == _column2 && _ListPlayerAreaData[i].nGridY < _row2 && _ListPlayerAreaData[i].nGridY != 0)
				{
					_Prefab = "L02";
				}
				else if(_ListPlayerAreaData[i].nGridY == _row)
				{
					_Prefab = "C03";
				}
				else if(_ListPlayerAreaData[i].nGridY == _row2)
				{
					_Prefab = "C01";
				}
				else
				{
					_Prefab = "C02";
				}
				
				GameObject _goArea = Instantiate(ResourceMgr.GetMapPrefab(_Prefab));
				_goArea.transform.SetParent(trAreaGrp);
				_goArea.transform.localPosition = GC.GetPlayerAreaPosition(_ListPlayerAreaData[i].uID);
				_Area = _goArea.GetComponent<Area>();
				_Area.InitArea(_ListPlayerAreaData[i].uID);
				dictArea.Add(_ListPlayerAreaData[i].uID, _Area);
			}
			// Hides the build marker and resets its colour on every rebuild.
			dictArea[_ListPlayerAreaData[i].uID].goBuildChk.SetActive(false);
			dictArea[_ListPlayerAreaData[i].uID].srBuildChk.color = new Color(0.447058823f, 0.0f, 0.0f);
			
			if(!_ListPlayerAreaData[i].eRoomID.Equals(RoomKey.eNone))
			{	
				// nBuffCnt counts trap rooms. The log keeps the largest count seen, and any trap
				// at all fails eSurvivalNoTrap.
				if(BData.GetRoom(_ListPlayerAreaData[i].eRoomID).eRoomType == RoomType.eTrap)
				{
					nBuffCnt++;
				}	
				
				if(dictRoom.ContainsKey(_ListPlayerAreaData[i].uID))
				{
					dictRoom[_ListPlayerAreaData[i].uID].listMonster.Clear();
					dictRoom[_ListPlayerAreaData[i].uID].InitRoom(dictArea[_ListPlayerAreaData[i].uID], _ListPlayerAreaData[i].eRoomID, _ListPlayerAreaData[i].isUsable);
				}
				else
				{	
					GameObject _goRoom = Instantiate(ResourceMgr.GetEtcPrefab("Room"));
					_goRoom.transform.SetParent(dictArea[_ListPlayerAreaData[i].uID].transform);
					_goRoom.transform.localPosition = Vector2.zero;
					Room _Room = _goRoom.GetComponent<Room>();
					_Room.InitRoom(dictArea[_ListPlayerAreaData[i].uID], _ListPlayerAreaData[i].eRoomID, _ListPlayerAreaData[i].isUsable);
					dictRoom.Add(_ListPlayerAreaData[i].uID, _Room);
					// The room built for eDarkRoad becomes MWRoom, which SetDay later empties.
					if(_Room.eRoom.Equals(RoomKey.eDarkRoad))
					{
						MWRoom = _Room;
					}
				}
			}
		}
		if(GC.GetLog(LogKey.eBuildTrapCnt) < nBuffCnt)
		{
			GC.SetLog(LogKey.eBuildTrapCnt, nBuffCnt);
		}
		if(nBuffCnt > 0)
		{
			GC.SetQuestFail(QuestType.eSurvivalNoTrap);
		}	
		GC.CompleteQuest(QuestType.eBuildTrap);
		
		// Each area's neighbours are the other areas within ±1 on both axes, diagonals included.
		// Area (2,1) links to every area with X in 1..3 and Y in 0..2 except itself. Add throws if
		// two blueprint entries share a uID.
		for(int i=0 ; i < _ListPlayerAreaData.Count ; i++)
		{
			GC.dictAdjacentArea.Add(_ListPlayerAreaData[i].uID, new List<long>());
			for(int ii=0 ; ii < _ListPlayerAreaData.Count ; ii++)
			{
				if(_ListPlayerAreaData[i].nGridX == _ListPlayerAreaData[ii].nGridX && _ListPlayerAreaData[i].nGridY == _ListPlayerAreaData[ii].nGridY)
				{
					continue;
				}
				else if(_ListPlayerAreaData[ii].nGridX < _ListPlayerAreaData[i].nGridX - 1)
				{
					continue;
				}
				else if(_ListPlayerAreaData[ii].nGridX > _ListPlayerAreaData[i].nGridX + 1)
				{
					continue;
				}
				else if(_ListPlayerAreaData[ii].nGridY < _ListPlayerAreaData[i].nGridY - 1)
				{
					continue;
				}
				else if(_ListPlayerAreaData[ii].nGridY > _ListPlayerAreaData[i].nGridY + 1)
				{
					continue;
				}
				GC.dictAdjacentArea[_ListPlayerAreaData[i].uID].Add(_ListPlayerAreaData[ii].uID);
			}
		}
		
		GC.RefreshBattleArea();
		listPortal.Clear();
		
		foreach(var _Room in dictRoom)
		{	
			_Room.Value.RefreshAura();
		}	
		
		RefreshBatchMonster();
		GC.RefreshGlobalBonus();
	}
	
	/// <summary>
	/// Returns the room keys of the area's neighbours in GC.dictAdjacentArea order. The list is
	/// empty when the area has no adjacency entry.
	/// </summary>
	public List<RoomKey> GetAdjacentRoom(long uID)
	{
		List<RoomKey> _List = new List<RoomKey>();
		if(!GC.dictAdjacentArea.ContainsKey(uID))
		{
			return _List;
		}
		for(int i = 0 ; i < GC.dictAdjacentArea[uID].Count ; i++)
		{
			_List.Add(GC.GetPlayerAreaData(GC.dictAdjacentArea[uID][i]).eRoomID);
		}
		return _List;
	}
	
	/// <summary>
	/// Groups areas by a shared entry point, which GetNextArea uses to cross a doorway. For
	/// column-0 areas it also keeps the entry with the largest x as the start position of the
	/// middle, top or bottom lane, treating Vector2.zero as not yet set.
	/// </summary>
	public void AddAreaInout(long AreaUID, Vector2 vInout)
	{
		List<long> _List;
		if(dictAreaByInout.ContainsKey(vInout))
		{
			_List = dictAreaByInout[vInout];
			_List.Add(AreaUID);
			dictAreaByInout[vInout] = _List;
		}
		else
		{
			_List = new List<long>();
			_List.Add(AreaUID);
			dictAreaByInout.Add(vInout, _List);
		}
		
		PlayerAreaData _PlayerAreaData = GC.GetPlayerAreaData(AreaUID);
		if(_PlayerAreaData.nGridX == 0)
		{
			if(_PlayerAreaData.nGridY == 0)
			{
				if(dictStartPos[trYM] == Vector2.zero || dictStartPos[trYM].x < vInout.x)
				{
					dictStartPos[trYM] = vInout;
				}
			}
			else if(dictStartPos.ContainsKey(trYT) && _PlayerAreaData.nGridY == GC.nNowMaxDungeonY)
			{
				if(dictStartPos[trYT] == Vector2.zero || dictStartPos[trYT].x < vInout.x)
				{
					dictStartPos[trYT] = vInout;
				}
			}
			else if(dictStartPos.ContainsKey(trYB) && _PlayerAreaData.nGridY == GC.nNowMinDungeonY)
			{
				if(dictStartPos[trYB] == Vector2.zero || dictStartPos[trYB].x < vInout.x)
				{
					dictStartPos[trYB] = vInout;
				}
			}
		}
	}
	
	public void AddGold(long _nGold)
	{
		// Gold is scaled by the eWetPurse relic and truncated. 100 gold with a relic value of 0.2
		// adds 120.
		GC.nGold += (long)(_nGold * (1 + GC.GetRelicValue01(RelicKey.eWetPurse)));
		textGoldText.text = GC.nGold.ToString("N0");
	}
	
	public void SaveData()/** 저장하기 **/
	{
		SaveManager.PlayerDataSave();
	}
	
	/// <summary>
	/// Pops pages until the main page has focus, clears the units and per-battle counters, rebuilds
	/// the dungeon, then sets up the battle. Only when bBattle is true does it also start mana,
	/// speed, heals and debuffs.
	/// </summary>
	void SetDay(bool bBattle = false)
	{
		while(!isFocusedMain)
		{
			RemoveTop();
		}
		
		// Speed options in index order: 0.5, 1, 2, 3 when the speed-x3 item is bought, then 0
		// last. nAttackSpdIdx indexes this list.
		listAttackSpd = new List<float>();
		listAttackSpd.Add(0.5f);
		listAttackSpd.Add(1f);
		listAttackSpd.Add(2f);
		if(GC.CheckBuyRebirthStoreItem(ValueKey.eBattleSpeedx3))
		{
			listAttackSpd.Add(3f);
		}
		listAttackSpd.Add(0f);
		
		goGameSpeed.SetActive(true);
		goUIStartGame.SetActive(false);
		goTopbarMWTitle.SetActive(true);
		AttachTxt.gameObject.SetActive(true);
		AlertBox.gameObject.SetActive(false);
		BossAlertBox.gameObject.SetActive(false);
		
		itemGetRelic.gameObject.SetActive(false);
		itemBuffDesc.gameObject.SetActive(false);
		for(int i=0 ; i < listMWBuff.Count ; i++)
		{
			listMWBuff[i].gameObject.SetActive(false);
		}
		
		fBattleSpeed = 1;
		bEnterNight = false;
		if(MWUnit != null)
		{
			MWUnit.gameObject.SetActive(false);
			MWRoom.listMonster.Clear();
		}
		
		for(int i=0 ; i < listAllUnit.Count ; i++)
		{
			if(!listAllUnit[i].isMW)
			{
				listAllUnit[i].gameObject.SetActive(false);
			}	
		}
		listAllUnit.Clear();
		MWUnit = null;
		
		GC.nDay += 0;
		nDay = GC.nDay;
		textDay.text = "D+"+GC.nDay;
		
		
		nTempNotoriety = GC.nNotoriety;
		nMaxHeroCreate = 100;
		// Additive multiplier: 1 plus each read god-promotion book and the eCursedAmber relic. Two
		// books at 0.1 each give 1.2, so notoriety 50 becomes 60 and the hero cap becomes 120,
		// both rounded up by CeilToInt.
		float _fBonus = 1;
		if(GC.isBookRead(BookKey.eGodPromotion1))
		{
			_fBonus += GC.GetBookReadValue(BookKey.eGodPromotion1);
		}
		if(GC.isBookRead(BookKey.eGodPromotion2))
		{
			_fBonus += GC.GetBookReadValue(BookKey.eGodPromotion2);
		}
		if(GC.isBookRead(BookKey.eGodPromotion3))
		{
			_fBonus += GC.GetBookReadValue(BookKey.eGodPromotion3);
		}
		if(GC.isBookRead(BookKey.eGodPromotion4))
		{
			_fBonus += GC.GetBookReadValue(BookKey.eGodPromotion4);
		}
		if(GC.isBookRead(BookKey.eGodPromotion5))
		{
			_fBonus += GC.GetBookReadValue(BookKey.eGodPromotion5);
		}
		if(GC.CheckRelic(RelicKey.eCursedAmber))
		{
			_fBonus += GC.GetRelicValue01(RelicKey.eCursedAmber);
		}
		
		nTempNotoriety = Mathf.CeilToInt(nTempNotoriety * _fBonus);
		nMaxHeroCreate = Mathf.CeilToInt(nMaxHeroCreate * _fBonus);
		
		
		nCreateHeroListIdx = 0;
		nBattleGold = 0;
		listKill.Clear();
		listDeadMonster.Clear();
		bClearHero = false;
		fBuffTimer = 0;
		
		txtGoddess.text = string.Empty;
		bMWRoomEnter = false;
		bManaChanged = false;
		bAutoAtk = false;
		
		dictPlayerHeroUpgrade.Clear();
		List<PlayerHeroUpgradeData> _ListPlayerHeroUpgradeData = new List<PlayerHeroUpgradeData>(GC.current.dictHeroUpgrade.Values);	
		for(int i=0 ; i < _ListPlayerHeroUpgradeData.Count ; i++)
		{
			List<HeroUpgradeKey> _listHeroUpdate;	
			HeroUpgradeCmd _eHeroUpdateCmd = BData.GetHeroUpgradeData(_ListPlayerHeroUpgradeData[i].eKey).eCmd;
			if(dictPlayerHeroUpgrade.ContainsKey(_eHeroUpdateCmd))
			{
				_listHeroUpdate = dictPlayerHeroUpgrade[_eHeroUpdateCmd];
			}
			else
			{
				_listHeroUpdate = new List<HeroUpgradeKey>();
				dictPlayerHeroUpgrade.Add(_eHeroUpdateCmd, _listHeroUpdate);
			}
			_listHeroUpdate.Add(_ListPlayerHeroUpgradeData[i].eKey);
			dictPlayerHeroUpgrade[_eHeroUpdateCmd] = _listHeroUpdate;
		}
		
		RefreshDungeon();
		SetBattle();
		RefreshDungeonVisitBuff();	
		
		// The previous recharge coroutine is stopped on every call, so a non-battle day leaves
		// none running.
		if(crRechargeMana != null)
		{	
			StopCoroutine(crRechargeMana);
		}
		
		if(bBattle)
		{	
			bMWAutoAtk = GC.option.isAutoMWAtk;
			crRechargeMana = StartCoroutine(RechargeMana());
			if(eBattleKind == TaskKey.eBossBattle)
			{
				GC.current.bBossKill = true;
			}
			
			// A saved speed of 0 is replaced by 1, so a battle never opens paused. IndexOf returns
			// -1 when the saved speed isn't in the list, for example 3 saved without the x3 item.
			fBattleSpeed = PlayerPrefs.GetFloat("BattleSpeed" ,1);
			if(fBattleSpeed == 0)
			{
				fBattleSpeed = 1;
			}
			nAttackSpdIdx = listAttackSpd.IndexOf(fBattleSpeed);
			
			if(GC.CheckRelic(RelicKey.eGrindingLamp))
			{
				GC.HealMawangByRate(GC.GetRelicValue01(RelicKey.eGrindingLamp));
			}
			if(eBattleKind.Equals(TaskKey.eBossBattle) && GC.CheckRelic(RelicKey.eUnknowRelic15))
			{
				GC.HealMawangByRate(GC.GetRelicValue01(RelicKey.eUnknowRelic15));
			}
				
			OnReadyPower(BData.GetMawang(GC.current.eMawang).listPower[0]);
			StartCoroutine(ShowBattlePanel(true));
			RefreshPower();
			RefreshPowerAuto(GC.eLastPower);
			RefreshMana();
			
			// Start-of-battle mana relics stack additively on top of GC.fMana.
			if(GC.CheckRelic(RelicKey.eBattleStartMana1))
			{
				GC.fMana += GC.GetRelicValue01(RelicKey.eBattleStartMana1);
			}
			if(GC.CheckRelic(RelicKey.eBattleStartMana2))
			{
				GC.fMana += GC.GetRelicValue01(RelicKey.eBattleStartMana2);
			}
			if(GC.CheckRelic(RelicKey.eBattleStartMana3))
			{
				GC.fMana += GC.GetRelicValue01(RelicKey.eBattleStartMana3);
			}
			
			List<Unit> listMon = listAllMonster;
			// Each active goddess debuff is given to every monster in listAllMonster when the
			// battle starts, with the goddess value as the stack.
			if(CheckGoddess(GoddessType.eGoddessConfuse)) // 혼란
			{
				for(int i = 0 ; i < listMon.Count ; i++)
				{
					listMon[i].AddBuff(BuffKey.eConfuse, GetGoddessValue01ToInt(GoddessType.eGoddessConfuse));
				}
			}
			if(CheckGoddess(GoddessType.eGoddessPoison))
			{
				for(int i = 0 ; i < listMon.Count ; i++)
				{
					listMon[i].AddBuff(BuffKey.ePoison, GetGoddessValue01ToInt(GoddessType.eGoddessPoison));
				}
			}
		}
		
		toggleAutoAtkStateChange();
	}
	
	/// <summary>
	/// While the main page has focus, adds scaled frame time and grants one mana for each
	/// accumulated unit. A fRechargeManaSpd of 2 gives one mana every 0.5 s. Time spent under a
	/// popup doesn't count, and the check grants at most one mana per frame.
	/// </summary>
	IEnumerator RechargeMana()
	{
		float fTime = 0;
		while(true)
		{
			if(!isFocusedMain)
			{
				yield return null;
				continue;
			}
			fTime += Time.deltaTime * GC.fRechargeManaSpd;
			if(fTime >= 1)
			{
				GC.fMana++;
				fTime -= 1;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Ends the battle: relic heals, the mana reset, logs, experience, rewards and quest checks,
	/// then the result panel.
	/// </summary>
	public void SetNight()
	{
		if(crSetNight != null)
		{
			StopCoroutine(crSetNight);
		}
		
		AttachTxt.gameObject.SetActive(false);
		GoVictory.SetActive(false);
		for(int i =0; i < listBuffText.Count ; i++)
		{
			listBuffText[i].gameObject.SetActive(false);
		}
		bEnterNight = true;
		
		if(GC.CheckRelic(RelicKey.eFancyBed))
		{
			GC.HealMawangByRate(GC.GetRelicValue01(RelicKey.eFancyBed));
		}
		if(GC.CheckRelic(RelicKey.eHealBattleEndByMana))
		{
			// Heals by whole mana times the relic value: 7.6 mana at 0.02 heals 14%. This runs
			// before mana is cleared below.
			GC.HealMawangByRate(Mathf.FloorToInt(GC.fMana) * GC.GetRelicValue01(RelicKey.eHealBattleEndByMana));
		}
		if(!GC.CheckRelic(RelicKey.eKeepMana))
		{
			GC.fMana = 0;
		}	
		
		// Dead monsters go back into listAllUnit marked eDead, so the deployment check below
		// counts them. A count of exactly one logs a day without deployment.
		for(int i=0 ; i < listDeadMonster.Count ; i++)
		{
			if(!listAllUnit.Contains(listDeadMonster[i]))
			{
				listDeadMonster[i].eState = Unit.State.eDead;
				listAllUnit.Add(listDeadMonster[i]);
			}
		}
		
		if(listDeadMonster.Count == 0)
		{
			GC.AddLog(LogKey.eMonNoDieAlive, 1);
		}
		else
		{
			GC.SetLog(LogKey.eMonNoDieAlive, 0);
		}	
		
		bool _isElite = false;
		nBattleExp = 0;
		for(int i = 0 ; i < listKill.Count ; i++)
		{
			_isElite = BData.GetUnit(listKill[i].sID).eUnitType == UnitType.eHeroSpecial;
			nBattleExp += _isElite ? 2 : 1;
		}
		// A normal kill gives 1 and an elite 2. Three normal kills and one elite give 5; with a
		// difficulty-13 value of 0.2 and fHeroBonus 1 that rounds to 4. Unit experience is that
		// times 5 plus the amber relic values, so 20 with no amber.
		nBattleExp = Mathf.RoundToInt(nBattleExp * (1 - GC.GetDifficultValue(13)) * fHeroBonus);
		nBattleUnitExp = (int)(nBattleExp * (5 + GC.GetRelicValue01(RelicKey.eCursedAmber) + GC.GetRelicValue01(RelicKey.eFlawedAmber) + GC.GetRelicValue01(RelicKey.ePerfectAmber)));
		
		if(fHeroKillScore > 0)
		{
			GC.AddLong(ValueKey.eNormalHeroKill, Mathf.CeilToInt(fHeroKillScore * fHeroBonus));
		}
		
		if(fEliteKillScore > 0)
		{
			GC.AddLong(ValueKey.eEliteHeroKill, Mathf.CeilToInt(fEliteKillScore * fHeroBonus));
		}
		
		if(fBossKillScore > 0)
		{
			GC.AddLong(ValueKey.eBossBattle, Mathf.CeilToInt(fBossKillScore * fHeroBonus));
		}
		
		if(listAllUnit.Count == 1)
		{
			GC.AddLog(LogKey.eMonNoBatchDays, 1);
		}
		else
		{
			GC.SetLog(LogKey.eMonNoBatchDays, 0);
		}
		
		listDeadMonster.Clear();
		RefreshBatchMonster();
		
		List<long> _list = new List<long>(dictArea.Keys);
		for(int i=0 ; i < _list.Count ; i++)
		{	
			// Every built area's disuse count drops by one each night.
			GC.SetAreaDisuseTimes(_list[i], GC.GetPlayerAreaData(_list[i]).nDisuseTimes-1);
		}
		
		GC.listBattleReward.Clear();
		if(nBattleGold > 0)
		{
			// Book bonus with truncation through int: 7 gold at a 0.5 bonus gives 10. A battle
			// with no gold adds no eGold reward.
			nBattleGold = (long)(int)(nBattleGold * (1f + (GC.isBookRead(BookKey.eDistriRevolution) ? GC.GetBookReadValue(BookKey.eDistriRevolution) : 0)));
			GC.listBattleReward.Add(ItemType.eGold);
		}
		GC.listBattleReward.Add(ItemType.eBattleReward);
		
		if(eBattleKind.Equals(TaskKey.eSpecialBattle)) // 스페셜 방 유물
		{
			// Difficulty 19 may take the special relic away: with a value of 0.3, a roll above 0.3
			// still grants it, so about 70% of the time. eBlackBox can then add a second relic.
			if(!GC.CheckDifficult(19) || GC.GetRandom(0f, 1f) > GC.GetDifficultValue(19))
			{
				GC.listBattleReward.Add(ItemType.eRelicOne);
				if(GC.CheckRelic(RelicKey.eBlackBox) && GC.GetRandom(0f, 1f) < GC.GetRelicValue01(RelicKey.eBlackBox))
				{
					GC.listBattleReward.Add(ItemType.eRelicOne);
				}	
			}
		}
		else if(eBattleKind.Equals(TaskKey.eBossBattle)) // 보스방 유물
		{
			GC.listBattleReward.Add(ItemType.eRareRelics);
		}

		// The log keeps the largest single hit, rounded.
		if(GC.GetLog(LogKey.eOneAtkDamage) < GC.fHighestDmg)
		{
			GC.SetLog(LogKey.eOneAtkDamage, Mathf.RoundToInt(GC.fHighestDmg));
		}
		
		GC.CompleteQuest(QuestType.eMaxDebuffCount);
		GC.CompleteQuest(QuestType.eHighestDamage);
		// eOneMonsterAccRage is checked here only while none of its steps are complete.
		if(GC.GetPlayerQuestCompleteStep(QuestType.eOneMonsterAccRage) == 0)
		{
			GC.CompleteQuest(QuestType.eOneMonsterAccRage);
		}
		
		InitBattleResult();
		SettingUI(UIActionType.eBattleResult /* 전투결과창 띄움 */,true , string.Empty);
		btnTopBarActionCard.interactable = true;
		btnTopBarDungeon.interactable = true;
		btnTopBarMonster.interactable = true;
		btnTopBarQuest.interactable = true;
		
		// Counts a perfect battle only when no hero reached the dark lord's room, and only while
		// the quest can still progress.
		if(!bMWRoomEnter)
		{
			if(GC.PossibleQuest(QuestType.ePerfectGame))
			{
				GC.AddLog(LogKey.eNoMWRoomEnter, 1);
			}
			GC.CompleteQuest(QuestType.ePerfectGame);
		}
	}
	
	/// <summary>
	/// Returns the first area other than uAreaIdx registered at the same entry point. The lookup is
	/// by exact Vector2 equality and returns null when the point is unknown or only this area uses
	/// it.
	/// </summary>
	public Area GetNextArea(long uAreaIdx, Vector2 vNowPosi)
	{
		Area _Area = null;
		if(dictAreaByInout.ContainsKey(vNowPosi))
		{
			List<long> _List = dictAreaByInout[vNowPosi];
			for(int j = 0; j < _List.Count ; j++)
			{
				if(_List[j] != uAreaIdx)
				{
					_Area = dictArea[_List[j]];
					break;
				}
			}
		}
		return _Area;
	}
	
	public Area GetAreaByCenter(Vector2 vCenter)
	{
		if(dictAreaByCenter.ContainsKey(vCenter))
		{
			return dictAreaByCenter[vCenter];
		}
		return null;
	}
	
	/// <summary>
	/// The hero becomes a boss when its creation index equals nBossIndex, or when it is the second
	/// hero (index 1) under difficulty 15. The index is bumped only after setup, so the creation
	/// order decides which hero is the boss.
	/// </summary>
	void CreateHero(short _sHeroID)
	{
		short sHero = _sHeroID;
		GC.AddItemLog(ItemType.eHero, sHero);
		
		bool _bBoss = nCreateHeroListIdx == nBossIndex;
		if(GC.CheckDifficult(15) && nCreateHeroListIdx == 1)
		{
			_bBoss = true;
		}
		
		GameObject goHero = Instantiate(ResourceMgr.GetEtcPrefab("HeroUnit"));
		goHero.transform.SetParent(HeroGrp);
		goHero.transform.localPosition = Vector2.zero;
		goHero.transform.localScale = Vector2.one;
		goHero.transform.GetComponent<Hero>().name = "Hero";
		if(_bBoss)
		{
			BossAlertBox.InitAlert(BData.GetStrings("UI0062"), string.Empty, false);
		}
		Hero _Hero = goHero.transform.GetComponent<Hero>();
		_Hero.SetUnit(sHero, 0, BData.GetUnit(_sHeroID).byGrade, null, -1, false, _bBoss);
		AddGoddessToHero(_Hero);
		
		SetHeroUpgradeCard(_Hero);
		
		nCreateHeroListIdx++;
	}
	
	public float CalcSkillDamage(Unit pAtk, Unit pHit, float fDmgPlus, SkillKey eSkill)
	{
		return CalcGiveNTakeDamage(pAtk, pHit, eSkill);
	}
	
	public float CalcGiveNTakeDamage(Unit pAtk, Unit pHit, SkillKey eSkill)
	{
		// The attacker's outgoing damage for the skill is computed first, and the target's
		// CalcTakeDamage then applies its own reduction.
		return pHit.CalcTakeDamage(pAtk.CalcGiveDamage(eSkill, pHit), eSkill);
	}
	
	/// <summary>
	/// Applies skill damage as fDamage + fAtkFac × fFixAtk; 10 + 0.5 × 40 hits each target for 30.
	/// Heals use the same formula, and each target also gets the skill's buff. The charge is spent
	/// even when the unit is outside a room.
	/// </summary>
	public void OnActiveSkill(Unit unit, SkillKey eSkill)
	{
		if(unit.isDead)
			return;
		SkillData _Skill = BData.GetSkill(eSkill);
		switch(eSkill)
		{
			case SkillKey.eGoblin :
			nBattleGold++;
			break;
		}
		
		if(unit.nowArea != null && unit.nowArea.scRoom != null)
		{
			List<Unit> listTarget = GetTarget(unit.nowArea.uAreaUID, unit.isHero, _Skill.eTarget, 1, unit, true);
			for(int i=0 ; i < listTarget.Count ; i++)
			{
				if(_Skill.fDamage > 0)
				{
					listTarget[i].SetDamage(_Skill.fDamage + _Skill.fAtkFac * unit.fFixAtk, false);
				}
				if(_Skill.fHeal > 0)
				{
					OnUnitHeal(listTarget[i], _Skill.fHeal + _Skill.fAtkFac * unit.fFixAtk);
				}
				listTarget[i].AddBuff(_Skill.eID, unit);
			}
		}
		unit.UseSkillCharge(eSkill);
	}
	
	/// <summary>
	/// Relics first adjust the stack: poison 4 with burn 6 and a value of 0.5 becomes 7, and vamp
	/// is doubled. The effect resolves, then one stack is removed.
	/// </summary>
	public void OnBuffActive(Unit unit, BuffKey eBuff)
	{
		int nStack = unit.GetBuffStack(eBuff);
		if(nStack <= 0)
			return;
		
		if(GC.CheckRelic(RelicKey.ePoisonWithBurnDmg) && eBuff.Equals(BuffKey.ePoison))
		{
			nStack += Mathf.RoundToInt(GC.GetRelicValue01(RelicKey.ePoisonWithBurnDmg) * unit.GetBuffStack(BuffKey.eBurn));
		}	
		if(GC.CheckRelic(RelicKey.eCorpsebombWithBurn) && eBuff.Equals(BuffKey.eCorpsebomb))
		{
			nStack +=Mathf.RoundToInt(GC.GetRelicValue01(RelicKey.eCorpsebombWithBurn) * unit.GetBuffStack(BuffKey.eBurn));
		}
		
		if(GC.CheckRelic(RelicKey.eDoubleVamp) && eBuff.Equals(BuffKey.eVamp))
		{
			nStack *= 2;
		}
		
		float _fHPBefore = 0;
		switch(eBuff)
		{
			case BuffKey.eRegen :
			OnUnitHeal(unit, nStack, unit);
			if(!unit.isHero)
			{
				if(GC.CheckRelic(RelicKey.eRegenToArmor))
				{
					unit.AddBuff(BuffKey.eArmor, Mathf.RoundToInt(nStack * GC.GetRelicValue01(RelicKey.eRegenToArmor)));
				}
				if(GC.CheckRelic(RelicKey.eRegenToRage))
				{
					unit.AddBuff(BuffKey.eRage, Mathf.RoundToInt(nStack * GC.GetRelicValue01(RelicKey.eRegenToRage)));
				}
			}
			break;
			
			case BuffKey.eVamp :
			_fHPBefore = unit.fCurrentHP;
			OnUnitHeal(unit, nStack, unit);
			if(!unit.isHero && GC.CheckMWRebirth(MWRebirthKey.eElizabethVampRage))
			{
				unit.AddBuff(BuffKey.eRage, nStack);
			}
			if(GC.CheckMWRebirth(MWRebirthKey.eElizabethVampArmor) && unit.fCurrentHP - _fHPBefore > 0)
			{
				unit.AddBuff(BuffKey.eArmor, Mathf.RoundToInt((unit.fCurrentHP - _fHPBefore) * GC.GetMWRebirthValue(MWRebirthKey.eElizabethVampArmor)));
			}
			break;
			
			case BuffKey.ePoison :
			// Poison goes through the target's damage reduction, then GC.fPoisonDmgInc scales it.
			unit.SetDamage(unit.CalcTakeDamage(nStack, SkillKey.eNone) * GC.fPoisonDmgInc, false);
			break;
			
			case BuffKey.eCorpsebomb :
			if(GC.CheckMWRebirth(MWRebirthKey.eRebeccaCorpsebombExpand))
			{	
				DealDamageToArea(unit.isHero, unit.nowArea.uAreaUID, nStack , GC.isBookRead(BookKey.eDeadManCity));
			}
			else
			{
				unit.nowArea.scRoom.GiveDamageToSide(unit.isHero, nStack, GC.isBookRead(BookKey.eDeadManCity));
			}
			break;
		}
		
		// Under this rebirth, the dark lord keeps its vamp stack when it was already at full HP
		// before healing.
		if(eBuff == BuffKey.eVamp && unit.isMW && GC.CheckMWRebirth(MWRebirthKey.eElizabethPreventVampRdc) && _fHPBefore >= unit.fFixMaxHP)
		{
			return;
		}	
		
		unit.ReduceBuff(eBuff);
	}
	
	/// <summary>
	/// A stunned unit shows STUN and uses no skill, but the dark lord's mana gain and the
	/// end-of-action steps still run. Otherwise the skill type comes from the first non-zero field,
	/// in the order damage, heal, buffs.
	/// </summary>
	public void OnUnitAction(Unit unit, SkillKey eSkill)
	{
		if(unit.isDead)
			return;
		SkillData _Skill = BData.GetSkill(eSkill);
		if(unit.CheckBuff(BuffKey.eStun))
		{
			ShowUnitStateText("STUN" ,unit.transform.position);
		}
		else
		{
			if(eSkill != SkillKey.eAttack)
			{
				ShowUnitActionText(_Skill.strName ,unit.transform.position);
			}
			
			if(_Skill.fDamage != 0) // 공격 스킬.
			{
				OnSkillAttack(unit, eSkill);
			}
			else if(_Skill.fHeal != 0) // 회복 스킬.
			{
				OnSkillHeal(unit, eSkill);
			}
			else if(_Skill.arrBuffKey.Length != 0) // 버프 스킬.
			{
				OnSkillBuff(unit, eSkill);
			}
			
			// Invisibility and survival instinct pull the unit out of the battle in its current
			// room.
			if(eSkill.Equals(SkillKey.eInvisibility) || eSkill.Equals(SkillKey.eSurvivalInstinct))
			{
				if(unit.nowArea != null && unit.nowArea.scRoom != null && unit.nowArea.scRoom.eRoom != RoomKey.eNone)
				{
					OnUnitBattleLeave(unit, unit.nowArea.uAreaUID);
				}
			}	
			
			if(!string.IsNullOrEmpty(_Skill.strSound))
			{
				PlaySoundOneShot(_Skill.strSound);
			}
			
			if(!unit.isDead)
			{
				unit.SetAttackMotion(true);
			}
		}
		
		if(unit.isMW)
		{
			// The dark lord gains 0.1 mana per action, even when stunned.
			GC.fMana += 0.1f;
			if(GC.CheckRelic(RelicKey.eVampLimit))
			{
				MWUnit.AddBuff(BuffKey.eVamp, GC.GetRelicValue01ToInt(RelicKey.eVampLimit));
			}
		}	
		
		unit.lastDealTarget = null;
		unit.OnUnitEndAction();
			
		//신성
		if(CheckGoddess(GoddessType.eGoddessDeepPoison) && !unit.isHero)
		{
			// Deep poison takes a share of current HP from each non-hero after it acts: 200 HP at
			// 0.05 loses 10.
			unit.SetDamage(unit.fCurrentHP * GetGoddessValue01(GoddessType.eGoddessDeepPoison), false);
		}
	}
}
