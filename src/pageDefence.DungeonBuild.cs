/*
 * Drives the build phase of a defence run and the boss-room effects: SetBuildArea previews what
 * the head of GC.listDungeonSetData would do to the chosen slot, and the confirm handlers commit
 * that result, pop the queue head and call DungeonSettingNextWork to pick the next UI step. The
 * fields dataDungeonSet, dataDungeonUpg and dataDungeonChn carry each preview to its confirm
 * handler, so SetBuildArea must run before any of them. Goddess bonuses and several relic and
 * rebirth effects are applied to heroes and the boss unit MWUnit. Detail cards, special-merge
 * lists and the panel registry used to hide every panel are also built here.
 */
using CALMENO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    public void SetBuildArea(long uID)
    {
        // Only the previously chosen slot is cleared here; the loop below clears every slot's
        // marker anyway, so an unknown old uID would throw at this lookup first.
        if (uBuildAreaUID > 0)
        {
            dictArea[uBuildAreaUID].goBuildChk.SetActive(false);
        }
        uBuildAreaUID = uID;

        List<Area> list = new List<Area>(dictArea.Values);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].goBuildChk.SetActive(false);
        }

        PlayerAreaData selArea = GC.GetPlayerAreaData(uBuildAreaUID);
        btnDungeonSet.gameObject.SetActive(false);
        btnDungeonUpg.gameObject.SetActive(false);
        btnDungeonChn.gameObject.SetActive(false);
        itemDungeonSet.gameObject.SetActive(false);
        itemDungeonUpg.gameObject.SetActive(false);
        itemDungeonChn.gameObject.SetActive(false);
        goItemLeftCard.SetActive(false);
        goItemRightCard.SetActive(false);

        // With no queued room there is nothing to preview, so every button and card stays hidden.
        if (GC.listDungeonSetData.Count < 1) 
            return;
        PlayerAreaData dataNew = GC.listDungeonSetData[0];

        // The relic is consumed as soon as a slot is chosen. Its effect is to mark whichever
        // preview does not already have bRoomUpgrade set.
        bool bUnknownRelic3 = false;
        if (GC.CheckRelic(RelicKey.eUnknowRelic3))
        {
            bUnknownRelic3 = true;
            GC.InActiveRelic(RelicKey.eUnknowRelic3);
        }

        // An empty slot offers only a fresh build; an occupied slot offers either an upgrade of
        // the existing room or an exchange for the queued one.
        if (selArea.eRoomID.Equals(RoomKey.eNone))
		{
			txtDungeonSet.text = BData.GetStrings("UI0158");
			btnDungeonSet.gameObject.SetActive(true);

			// The new room takes over the slot's uID so CreateNewPlayerRoom writes it into that
			// slot.
			dataDungeonSet = dataNew.copy;
			dataDungeonSet.uID = selArea.uID;
            dataDungeonSet.bRoomUpgrade = dataDungeonSet.bRoomUpgrade == false ? bUnknownRelic3 : dataDungeonSet.bRoomUpgrade;
            itemDungeonSet.InitRoomCard(CardCmd.eRoomDetail, dataDungeonSet);
		}
		else
		{
			txtDungeonUpg.text = BData.GetStrings("UI0159");
			btnDungeonUpg.gameObject.SetActive(true);
			txtDungeonChn.text = BData.GetStrings("UI0160");
			btnDungeonChn.gameObject.SetActive(true);

			// Upgrade keeps the existing room and adds the queued room's accumulated exp; exchange
			// places the queued room in the slot and inherits the old room's accumulated exp, so
			// neither choice loses experience.
			dataDungeonUpg = selArea.copy;
			dataDungeonUpg.nNewExp += GC.GetAccuRoomExp(dataNew);
			dataDungeonChn = dataNew.copy;
			dataDungeonChn.uID = selArea.uID;
			dataDungeonChn.nNewExp += GC.GetAccuRoomExp(selArea);
            dataDungeonUpg.bRoomUpgrade = dataDungeonUpg.bRoomUpgrade == false ? bUnknownRelic3 : dataDungeonUpg.bRoomUpgrade;
            dataDungeonChn.bRoomUpgrade = dataDungeonChn.bRoomUpgrade == false ? bUnknownRelic3 : dataDungeonChn.bRoomUpgrade;

            // Levels up repeatedly while the carried exp still meets the requirement for the
            // current level. Rooms whose base data has nExp of 0 never level this way.
            while (BData.GetRoom(dataDungeonChn.eRoomID).nExp > 0 && dataDungeonChn.nNewExp >= GC.CalcNeedExpRoom(dataDungeonChn.eRoomID, dataDungeonChn.nLevel))
            {
                GC.LevelUpPlayerRoom(dataDungeonChn);
            }

            while (BData.GetRoom(dataDungeonUpg.eRoomID).nExp > 0 && dataDungeonUpg.nNewExp >= GC.CalcNeedExpRoom(dataDungeonUpg.eRoomID, dataDungeonUpg.nLevel))
            {
                GC.LevelUpPlayerRoom(dataDungeonUpg);
            }

            // Levels gained, e.g. a room going from level 2 to level 4 gives upgCnt 2.
            int upgCnt = dataDungeonUpg.nLevel - selArea.nLevel;
            int chnCnt = dataDungeonChn.nLevel - dataNew.nLevel;
            // Fraction toward the next level, forced to 0 when no exp is left over; e.g. 30
            // leftover exp against a need of 120 at the new level shows 0.25.
            float fUpgToNextPer = dataDungeonUpg.nNewExp <= 0 || GC.CalcNeedExpRoom(dataDungeonUpg.eRoomID, dataDungeonUpg.nLevel) <= 0 ? 0f : (float)dataDungeonUpg.nNewExp / GC.CalcNeedExpRoom(dataDungeonUpg.eRoomID, dataDungeonUpg.nLevel);
            float fChnToNextPer = dataDungeonChn.nNewExp <= 0 || GC.CalcNeedExpRoom(dataDungeonChn.eRoomID, dataDungeonChn.nLevel) <= 0 ? 0f : (float)dataDungeonChn.nNewExp / GC.CalcNeedExpRoom(dataDungeonChn.eRoomID, dataDungeonChn.nLevel);

            // The cards receive the pre-change data plus the gain count and fraction, so they can
            // show the before state and the improvement together.
            itemDungeonUpg.InitRoomCard(CardCmd.eRoomDetail, selArea.copy, true, upgCnt, fUpgToNextPer);
			itemDungeonChn.InitRoomCard(CardCmd.eRoomDetail, dataNew.copy, true, chnCnt, fChnToNextPer);
        }
    }

    public void OnDungeonRoomUpg()
    {
        // Commits the upgraded copy into its slot, then drops the queue head from both the success
        // list and the queue before refreshing. DungeonSettingNextWork reads the queue length, so
        // the removal must come first.
        GC.CreateNewPlayerRoom(dataDungeonUpg.uID, dataDungeonUpg);
        if(GC.current.listSuccRoom.Contains(GC.listDungeonSetData[0]))
        {
            GC.current.listSuccRoom.Remove(GC.listDungeonSetData[0]);
        }
        GC.listDungeonSetData.RemoveAt(0);
        RefreshDungeon();
        PlaySoundOneShot("PowerUp04_culture");
        DungeonSettingNextWork(dataDungeonUpg);
        GC.AddLong(ValueKey.eRoomRein, 1);
    }

    public void OnDungeonRoomChn()
    {
        GC.CreateNewPlayerRoom(dataDungeonChn.uID, dataDungeonChn);
        if (GC.current.listSuccRoom.Contains(GC.listDungeonSetData[0]))
        {
            GC.current.listSuccRoom.Remove(GC.listDungeonSetData[0]);
        }
        GC.listDungeonSetData.RemoveAt(0);
        RefreshDungeon();
        PlaySoundOneShot("DropScroll02");
        DungeonSettingNextWork(dataDungeonChn);
        // When the relic is held, exchanging a room adds its value to the eMonsterHP value.
        if(GC.CheckRelic(RelicKey.eUnknowRelic5))
        {
            GC.AddFloat(ValueKey.eMonsterHP, GC.GetRelicValue01(RelicKey.eUnknowRelic5));
        }
        GC.AddLong(ValueKey.eRoomChange, 1L);
        // Building or exchanging into a function room writes -1 to the eNoBuildFunctionDays log.
        if (BData.GetRoom(dataDungeonChn.eRoomID).eRoomType == RoomType.eFunction)
            GC.SetLog(LogKey.eNoBuildFunctionDays, -1);
    }

    public void OnDungeonRoomSet()
    {
        GC.CreateNewPlayerRoom(dataDungeonSet.uID, dataDungeonSet);
        if (GC.current.listSuccRoom.Contains(GC.listDungeonSetData[0]))
        {
            GC.current.listSuccRoom.Remove(GC.listDungeonSetData[0]);
        }
        GC.listDungeonSetData.RemoveAt(0);
        RefreshDungeon();
        DungeonSettingNextWork(dataDungeonSet);
        if (BData.GetRoom(dataDungeonSet.eRoomID).eRoomType == RoomType.eFunction)
            GC.SetLog(LogKey.eNoBuildFunctionDays, -1);
    }

    public void DungeonSettingNextWork(CALMENO.PlayerAreaData data)
    {
        int monsterCount = GC.GetBatchMonsterByArea(data.uID).Count;
        // The test is "not equal", so a room holding more monsters than its nBatchMonster also
        // counts as needing placement.
        if (GC.listDungeonSetData.Count == 0 && monsterCount != BData.GetRoom(data.eRoomID).nBatchMonster)
        {
            SettingUI(UIActionType.eMonsterSet);
            StartCoroutine(ViewBatchRoomMonster(true));
        }
        else if(GC.listDungeonSetData.Count > 0)
        {
            if(monsterCount != BData.GetRoom(data.eRoomID).nBatchMonster)
            {
                GC.bDungeonSetToMonSet = true;
            }
            SettingUI(UIActionType.eDungeonSet);
            StartCoroutine(ViewBatchRoomMonster(true));
        }
        else
        {
            StartCoroutine(ViewBatchRoomMonster(false));
            StartCoroutine(WaitAndAction(1.5f, "NextScene"));
        }
    }

    public void SaveMonsterBatch(bool bSave = false)
    {
        List<Area> list = new List<Area>(dictArea.Values);
        // Calc BatchMonster 
        if (!bSave)
        {
            bool bFull = true;
            for (int i = 0; i < list.Count; i++)
            {
                // Slots without a room are ignored in the fullness check.
                if(list[i].scRoom == null)
                    continue;
                if (BData.GetRoom(list[i].scRoom.eRoom).nBatchMonster > list[i].scRoom.listMonster.Count)
                {
                    bFull = false;
                    break;
                }
            }

            if (!bFull && listUnLocationMonstersAddBattleStat.Count > 0)
            {
                // The confirmation dialog is keyed "MonsterBatch" and this call returns without
                // advancing, so nothing below runs until the flow is re-entered.
                SetYesOrNo("MonsterBatch", BData.GetStrings("UI0169"), false);
                return;
            }
        }        
            
        for (int i = 0; i < list.Count; i++)
        {
            list[i].goBuildChk.SetActive(false);
        }
        // The confirm sound plays only on the direct path, not when bSave is true.
        if (!bSave)
            PlaySoundOneShot("Sword confirm");
        // Clears the per-phase monster success list and the compose flag before leaving the scene.
        GC.current.listSuccMonster.Clear();
        GC.current.bFinishMonsterCompose = false;
        NextScene(true);
    }
    
    public void SkipBuild()
    {
        // Only asks for confirmation with the key "SkipBuild"; the skip itself happens in
        // RealSkipBuild.
        GetMsg().SetYesNo("SkipBuild", BData.GetStrings("UI0162"), false);
    }

    public void RealSkipBuild()
    {
        goItemRightCard.SetActive(false);
        if(GC.listDungeonSetData.Count > 0)
        {
            PlayerAreaData skipData = GC.listDungeonSetData[0];
            GC.listDungeonSetData.RemoveAt(0);
            if(GC.current.listSuccRoom.Count > 0 && GC.current.listSuccRoom.Contains(skipData))
            {
                GC.current.listSuccRoom.Remove(skipData);
            }
        }
        if (GC.listDungeonSetData.Count > 0)
            SettingUI(UIActionType.eDungeonSet);
        else
        {
            NextScene(true);
        }
    }

    public void UIDataCancel()
    {
    }

    public Unit GetMonsterPrefab()
    {
        for(int i = 0; i < listMonsterPool.Count; i++)
        {
            if(!listMonsterPool[i].gameObject.activeSelf && !listDeadMonster.Contains(listMonsterPool[i]))
            {
                return listMonsterPool[i];
            }
        }
        GameObject go = Instantiate(listMonsterPool[0].gameObject);
        go.transform.SetParent(listMonsterPool[0].transform.parent, false);
        // The clone's scale and local position are reset so it does not copy the template's
        // current transform.
        go.transform.localScale = Vector2.one;
        go.transform.localPosition = Vector2.zero;
        Unit unit = go.GetComponent<Monster>();
        listMonsterPool.Add(unit);
        return unit;
    }

    public bool CheckGoddess(GoddessType type)
    {
        return listGoddess.Contains(type);
    }

    public float GetGoddessValue01(GoddessType type)
    {
        if (!dictGoddess.ContainsKey(type))
            return 0f;
        return dictGoddess[type].fValue01;
    }

    public int GetGoddessValue01ToInt(GoddessType type)
    {
        // Mathf.RoundToInt rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        return Mathf.RoundToInt(GetGoddessValue01(type));
    }

    public float GetGoddessValue02(GoddessType type)
    {
        if (!dictGoddess.ContainsKey(type))
            return 0f;
        return dictGoddess[type].fValue02;
    }

    public int GetGoddessValue02ToInt(GoddessType type)
    {
        return Mathf.RoundToInt(GetGoddessValue02(type));
    }

    public void AddGoddessToHero(Unit unit)
    {
        if(CheckGoddess(GoddessType.eGoddessGiant))
        {
            unit.AddBuff(BuffKey.eHP, GetGoddessValue01ToInt(GoddessType.eGoddessGiant));
        }
        if (CheckGoddess(GoddessType.eGoddessRage))
        {
            unit.AddBuff(BuffKey.eAttack, GetGoddessValue01ToInt(GoddessType.eGoddessRage));
            unit.AddBuff(BuffKey.eRage, GetGoddessValue02ToInt(GoddessType.eGoddessRage));
        }
        if (CheckGoddess(GoddessType.eGoddessBlock))
        {
            unit.AddBuff(BuffKey.eDefence, GetGoddessValue01ToInt(GoddessType.eGoddessBlock));
            unit.AddBuff(BuffKey.eBlock, GetGoddessValue02ToInt(GoddessType.eGoddessBlock));

        }
        if (CheckGoddess(GoddessType.eGoddessSpeed))
        {
            unit.AddBuff(BuffKey.eHaste, GetGoddessValue02ToInt(GoddessType.eGoddessSpeed));
        }
        if (CheckGoddess(GoddessType.eGoddessTrap))
        {
            unit.AddBuff(BuffKey.eTrapevade, GetGoddessValue01ToInt(GoddessType.eGoddessTrap));
            unit.AddBuff(BuffKey.eHP, GetGoddessValue02ToInt(GoddessType.eGoddessTrap));
        }
        if (CheckGoddess(GoddessType.eGoddessEvade))
        {
            unit.AddBuff(BuffKey.eEvade, GetGoddessValue01ToInt(GoddessType.eGoddessEvade));
            unit.AddBuff(BuffKey.eFocus, GetGoddessValue02ToInt(GoddessType.eGoddessEvade));
        }
        if (CheckGoddess(GoddessType.eGoddessImmune))
        {
            unit.AddBuff(BuffKey.eImmune, GetGoddessValue01ToInt(GoddessType.eGoddessImmune));
        }
        if (CheckGoddess(GoddessType.eGoddessShield))
        {
            unit.AddBuff(BuffKey.eShield, GetGoddessValue01ToInt(GoddessType.eGoddessShield));
        }
        if (CheckGoddess(GoddessType.eGoddessRegen))
        {
            unit.AddBuff(BuffKey.eRegen, GetGoddessValue01ToInt(GoddessType.eGoddessRegen));
        }
        if (CheckGoddess(GoddessType.eGoddessAbsorb))
        {
            unit.AddBuff(BuffKey.eAbsorb, GetGoddessValue01ToInt(GoddessType.eGoddessAbsorb));
        }
        if (CheckGoddess(GoddessType.eGoddessUndead))
        {
            unit.AddBuff(BuffKey.eUndead, GetGoddessValue01ToInt(GoddessType.eGoddessUndead));
        }
        if (CheckGoddess(GoddessType.eGoddessAttack))
        {
            // Scales with the hero's fFixAtk and rounds up, e.g. fFixAtk 45 at 0.1 gives 4.5, so 5
            // attack.
            unit.AddBuff(BuffKey.eAttack, Mathf.CeilToInt(unit.fFixAtk * GetGoddessValue01(GoddessType.eGoddessAttack)));
        }
    }

    public void OnMWRoomEnter(Unit unit)
    {
        if (!unit.isHero)
            return;
        // The entry flag is set only while the boss unit is alive, but the effects below run
        // either way.
        if (!MWUnit.isDead)
            bMWRoomEnter = true;

        if (obj.CheckGoddess(GoddessType.eGoddessBomb))
        {
            // Damages the boss by a fraction of its current HP, e.g. 1000 HP at 0.2 takes 200.
            // Repeated entries therefore shrink each hit.
            MWUnit.SetDamage(MWUnit.fCurrentHP * obj.GetGoddessValue01(GoddessType.eGoddessBomb), false);
        }
        if (GC.CheckRelic(RelicKey.eCharmMawangRoom))
        {
            // The cast truncates toward zero, so a relic value of 1.9 gives a 1-turn charm.
            unit.AddBuff(BuffKey.eCharm, (int)GC.GetRelicValue01(RelicKey.eCharmMawangRoom));
        }
        if (GC.CheckRelic(RelicKey.eShieldMWRoom))
        {
            MWUnit.AddBuff(BuffKey.eShield, GC.GetRelicValue01ToInt(RelicKey.eShieldMWRoom));
        }
        if (GC.CheckMWRebirth(MWRebirthKey.eLilithMWRoomCharm))
        {
            // This rebirth bonus always gives the entering hero 1 charm and 1 focus, without
            // reading a value.
            unit.AddBuff(BuffKey.eCharm, 1);
            unit.AddBuff(BuffKey.eFocus, 1);
        }
        if (GC.CheckMWRebirth(MWRebirthKey.eElizabethMWRoomVamp))
        {
            MWUnit.AddBuff(BuffKey.eVamp, GC.GetMWRebirthValueToInt(MWRebirthKey.eElizabethMWRoomVamp));
        }
        if (GC.CheckMWRebirth(MWRebirthKey.eRebeccaMWRoomFear))
        {
            unit.AddBuff(BuffKey.eFear, GC.GetMWRebirthValueToInt(MWRebirthKey.eRebeccaMWRoomFear));
        }
        if (GC.CheckMWRebirth(MWRebirthKey.eEmmaMWRoomStun))
        {
            unit.AddBuff(BuffKey.eStun, GC.GetMWRebirthValueToInt(MWRebirthKey.eEmmaMWRoomStun));
        }
        if (GC.CheckMWRebirth(MWRebirthKey.eTaniaMWRoomHaste))
        {
            MWUnit.AddBuff(BuffKey.eHaste, GC.GetMWRebirthValueToInt(MWRebirthKey.eTaniaMWRoomHaste));
        }
        if (GC.CheckMWRebirth(MWRebirthKey.eFlorialMWRoomSeed))
        {
            MWUnit.AddBuff(BuffKey.eSeed, GC.GetMWRebirthValueToInt(MWRebirthKey.eFlorialMWRoomSeed));
        }
        if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleMWRoomEvade))
        {            
            MWUnit.AddBuff(BuffKey.eEvade, GC.GetMWRebirthValueToInt(MWRebirthKey.eMaryelleMWRoomEvade));
        }
        if(GC.CheckRelic(RelicKey.eUnknowRelic16))
        {
            // Flat damage from the relic value, dealt to every living hero in listAllHero, not
            // only the one that entered.
            float fDmg = GC.GetRelicValue01(RelicKey.eUnknowRelic16);
            List<Unit> heroes = listAllHero;
            for (int i = 0; i < heroes.Count; i++)
            {
                if (!heroes[i].isHero)
                    continue;
                if (heroes[i].isDead)
                    continue;

                heroes[i].SetDamage(fDmg, false);
            }
        }
    }

    public void SettingLeftCard(ItemType _eItemType, object _objItem = null)
    {
        if (_objItem == null)
        {
            goItemLeftCard.SetActive(false);
            return;
        }
        goItemLeftCard.SetActive(true);
        switch (_eItemType)
        {
            case ItemType.eRoom:
                itemLeftCard.InitRoomCard(CardCmd.eRoomDetail, (PlayerAreaData)_objItem);
                break;
            case ItemType.eUnit:
                itemLeftCard.InitUnitCard(CardCmd.eUnitDetail, (PlayerMonsterData)_objItem);
                break;
            case ItemType.eRelic:
                itemLeftCard.InitRelicCard(CardCmd.eRelicDetail, (RelicKey)_objItem);
                break;
            case ItemType.ePlayerMonster:
                PlayerMonsterData data = (PlayerMonsterData)_objItem;
                long id = data.uID;
                // A uID of 0 selects the boss data GC.current.dataMW. Any other id is looked up
                // again, so the card shows the stored record rather than the object passed in.
                PlayerMonsterData findMon = id == 0 ? GC.current.dataMW : GC.GetPlayerMonster(id);
                itemLeftCard.InitUnitCard(CardCmd.ePlayerMonsterDetail, findMon);
                break;
        }
    }

    public void SettingRightCard(ItemType _eItemType, object _objItem = null)
    {
        if (_objItem == null)
        {
            goItemRightCard.SetActive(false);
            return;
        }
        goItemRightCard.SetActive(true);
        switch (_eItemType)
        {
            case ItemType.eRoom:
                itemRightCard.InitRoomCard(CardCmd.eRoomDetail, (PlayerAreaData)_objItem);
                break;
            case ItemType.eUnit:
                itemRightCard.InitUnitCard(CardCmd.eUnitDetail, (PlayerMonsterData)_objItem);
                break;
            case ItemType.eRelic:
                itemRightCard.InitRelicCard(CardCmd.eRelicDetail, (RelicKey)_objItem);
                break;
            case ItemType.ePlayerMonster:
                PlayerMonsterData data = (PlayerMonsterData)_objItem;
                long id = data.uID;
                PlayerMonsterData findMon = id == 0 ? GC.current.dataMW : GC.GetPlayerMonster(id);
                itemRightCard.InitUnitCard(CardCmd.ePlayerMonsterDetail, findMon);
                break;
        }
    }

    public void RefreshRoomSpecialModiList()
    {
        for (int i = 0; i < listSpecialModiList.Count; i++)
        {
            listSpecialModiList[i].gameObject.SetActive(false);
        }

        // need room list copy
        Dictionary<RoomKey, List<long>> dictArea = GC.GetAreaByRoomKey();
        // The local dictArea above shadows the field of the same name, so this method works only
        // on the uID lists grouped by RoomKey.
        List<RoomData> listRoomData = BData.listSpeialModiRoom;

        List<Dictionary<RoomKey, List<long>>> listHaveRoom = new List<Dictionary<RoomKey, List<long>>>();
        List<RoomData> listAble = new List<RoomData>();
        List<RoomData> listDeficit = new List<RoomData>();
        List<RoomData> listLock = new List<RoomData>();
        
        for (int i = 0; i < listRoomData.Count; i++)
        {
            // Two deep copies of the ownership map are made per recipe. The first is kept for
            // display. The second is consumed by CheckSpecialModiAble, so a recipe needing the
            // same room twice needs two distinct owned rooms.
            Dictionary<RoomKey, List<long>> tempArea = new Dictionary<RoomKey, List<long>>();
            Dictionary<RoomKey, List<long>> tempArea2 = new Dictionary<RoomKey, List<long>>();
            foreach (KeyValuePair<RoomKey,List<long>> pair in dictArea)
            {
                List<long> uids = new List<long>();
                List<long> uids2 = new List<long>();
                uids.AddRange(pair.Value);
                uids2.AddRange(pair.Value);
                tempArea.Add(pair.Key, uids);
                tempArea2.Add(pair.Key, uids2);
            }
            listHaveRoom.Add(tempArea);
            bool bUnLock = BData.listUnlockModiRoom.Contains(listRoomData[i]);
            if(bUnLock == false)
            {
                listLock.Add(listRoomData[i]);
            }
            else
            {
                bool bBreakCheck = true;
                for (int j = 0; j < listRoomData[i].listRecipe.Count; j++)
                {
                    // One failing ingredient marks the whole recipe as deficit. Example: recipe
                    // [A, A] with one A owned; the first check consumes A and removes its key, so
                    // the second fails.
                    if (!CheckSpecialModiAble(listRoomData[i].listRecipe[j], tempArea2))
                    {
                        listDeficit.Add(listRoomData[i]);
                        bBreakCheck = false;
                        break;
                    }
                }
                if (bBreakCheck)
                {
                    listAble.Add(listRoomData[i]);
                }
            }
        }

        List<RoomData> listItem = new List<RoomData>();
        listItem.AddRange(listAble);
        listItem.AddRange(listDeficit);
        listItem.AddRange(listLock);
        for (int i = 0; i < listItem.Count; i++)
        {
            // Every listHaveRoom entry is an identical, unconsumed copy, so pairing it by the
            // reordered index still gives each item the full ownership map.
            nextSpecialModiListItem.InitItem(listItem[i], listHaveRoom[i], rtTopBoard);
        }
    }

    public void RefreshMonsterSpecialModiList()
    {
        for (int i = 0; i < listSpecialMonsterModiList.Count; i++)
        {
            listSpecialMonsterModiList[i].gameObject.SetActive(false);
        }

        Dictionary<short, List<long>> dictMonster = GC.GetPlayerMonsterBySID();
        List<UnitData> listUnitData = BData.listSpecialModiMonster;

        List<Dictionary<short, List<long>>> listHaveMonster = new List<Dictionary<short, List<long>>>();
        List<UnitData> listAble = new List<UnitData>();
        List<UnitData> listDeficit = new List<UnitData>();
        List<UnitData> listLock = new List<UnitData>();
        
        for (int i = 0; i < listUnitData.Count; i++)
        {
            Dictionary<short, List<long>> tempMonster = new Dictionary<short, List<long>>();
            Dictionary<short, List<long>> tempMonster2 = new Dictionary<short, List<long>>();
            foreach (KeyValuePair<short, List<long>> pair in dictMonster)
            {
                List<long> uids = new List<long>();
                List<long> uids2 = new List<long>();
                uids.AddRange(pair.Value);
                uids2.AddRange(pair.Value);
                tempMonster.Add(pair.Key, uids);
                tempMonster2.Add(pair.Key, uids2);
            }
            listHaveMonster.Add(tempMonster);
            bool bUnLock = BData.listUnlockModiMonster.Contains(listUnitData[i]);
            if (bUnLock == false)
            {
                listLock.Add(listUnitData[i]);
            }
            else
            {
                bool bBreakCheck = true;
                for (int j = 0; j < listUnitData[i].listRecipe.Count; j++)
                {
                    if (!CheckSpecialModiAble(listUnitData[i].listRecipe[j], tempMonster2))
                    {
                        listDeficit.Add(listUnitData[i]);
                        bBreakCheck = false;
                        break;
                    }
                }
                if (bBreakCheck)
                {
                    listAble.Add(listUnitData[i]);
                }
            }
        }

        List<UnitData> listItem = new List<UnitData>();
        listItem.AddRange(listAble);
        listItem.AddRange(listDeficit);
        listItem.AddRange(listLock);
        for (int i = 0; i < listItem.Count; i++)
        {
            nextSpecialMonsterModiListItem.InitItem(listItem[i], listHaveMonster[i] as Dictionary<short, List<long>>, rtTopBoard);
        }
    }

    public bool CheckSpecialModiAble(RoomKey eKey, Dictionary<RoomKey, List<long>> dicHaveRoom)
    {
        if (dicHaveRoom.ContainsKey(eKey))
        {
            List<long> list = dicHaveRoom[eKey];
            if (list.Count > 0)
            {
                list.RemoveAt(0);
                dicHaveRoom[eKey] = list;
            }
            if (list.Count == 0)
            {
                dicHaveRoom.Remove(eKey);
            }
            return true;
        }
        return false;
    }

    public bool CheckSpecialModiAble(short sID, Dictionary<short, List<long>> dictHaveUnit)
    {
        if(dictHaveUnit.ContainsKey(sID))
        {
            List<long> list = dictHaveUnit[sID];
            if(list.Count > 0)
            {
                list.RemoveAt(0);
                dictHaveUnit[sID] = list;
            }
            if(list.Count == 0)
            {
                dictHaveUnit.Remove(sID);
            }
            return true;
        }
        return false;
    }

    public void AllUIViewOff()
    {
        // UI Active 초기화
        if (dictUIActive == null)
        {
            dictUIActive = new Dictionary<GameObject, bool>();
            dictUIActive.Add(goUIBattle, false);
            dictUIActive.Add(goUIBattleReward, false);
            dictUIActive.Add(actionTreeCanvas.gameObject, false);
            dictUIActive.Add(goUICardSelect, false);
            dictUIActive.Add(goUIPlayerCardList, false);
            dictUIActive.Add(goUIDealerStore, false);
            dictUIActive.Add(goUIActionEvent, false);
            dictUIActive.Add(goUIMonsterSet, false);
            dictUIActive.Add(goUIDungeonSet, false);
            dictUIActive.Add(goItemLeftCard, false);
            dictUIActive.Add(goItemRightCard, false);
            dictUIActive.Add(goUIBattleResult, false);
            dictUIActive.Add(goUIQuest, false);
            dictUIActive.Add(goMenuTitle, false);
            dictUIActive.Add(goTopDesc, false);
            dictUIActive.Add(goMiddleDesc, false);
            dictUIActive.Add(goUITopbarMonView, false);
            dictUIActive.Add(goUIMWCompose, false);
            dictUIActive.Add(goUIMonsterList, false);
            dictUIActive.Add(goUIRoomSpecialModiList, false);
            dictUIActive.Add(goUIRoomSpecialModi, false);
            dictUIActive.Add(goUIMonsterComposeList, false);
            dictUIActive.Add(goUIMonsterSpecialModiList, false);
            dictUIActive.Add(goUIMonsterSpecialModi, false);
            dictUIActive.Add(goTutorial, false);
            dictUIActive.Add(goTutorialButton, false);
            dictUIActive.Add(goUIChoiceMonCompose, false);
            dictUIActive.Add(goUIUnitSkillChange, false);
            dictUIActive.Add(goUIRoomExchange, false);
            dictUIActive.Add(goUIHeroUpgrade, false);
            dictUIActive.Add(goUIRoomUpgrade, false);
            dictUIActive.Add(goUIMonsterSale, false);
            dictUIActive.Add(goUIFreeSelectItem, false);
            dictUIActive.Add(goFreeSelectDetail, false);
        }

        List<GameObject> keyList = new List<GameObject>(dictUIActive.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            keyList[i].SetActive(false);
        }

        // Also resets the action tree scroll position and hides the selected action card, which
        // are not in the registry.
        actionTreeCanvas.actionTreertTransform.localPosition = Vector3.zero;
        selectActionCard.gameObject.SetActive(false);
    }

    public IEnumerator WaitAndSettingUI(float fWait, UIActionType eType, PlayerAreaData _dataRoom = null, bool bSound = true)
    {
        yield return new WaitForSeconds(fWait);

        if (_dataRoom != null)
        {
            GC.listDungeonSetData.Add(_dataRoom);
        }

        SettingUI(eType, bSound);
    }

    public void WaitAndActionEnter(float fWait, string strCmd, PlayerAreaData dataArea = null)
    {
        StartCoroutine(WaitAndAction(fWait, strCmd, dataArea));
    }

    public IEnumerator WaitAndAction(float fWait, string strCmd, PlayerAreaData dataArea = null)
    {
        yield return new WaitForSeconds(fWait);

        switch (strCmd)
        {
            case "NextScene":
                NextScene(true);
                break;
            case "RemoveRoom":
                if (dataArea == null)
                    break;
                ShowDisappearRoom(dataArea);
                break;
        }
    }
}
