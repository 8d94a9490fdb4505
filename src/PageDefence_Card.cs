/*
 * Applies comma-separated event commands to the shared game state held by GC and its current run,
 * and also fills and clears the card-selection UI of the defence page. CalcActionEvent walks an
 * array of commands, turns the first field of each into an EventCmd, and changes gold, HP, relics,
 * monsters, rooms and stat modifiers; it redraws the matching UI after room or monster changes.
 * Several commands only open a card list in a given CardCmd mode and leave the actual choice to
 * the card handlers. The pooling helpers hand out an inactive UI item or clone the first one. The
 * SetRandom methods fill the selection grid with room, egg, relic, equipment, book or monster
 * cards drawn from GC's random lists, and RemoveSelectItemCards tears that grid down again.
 */
using System.Collections.Generic;
using UnityEngine;
using CALMENO;

public partial class pageDefence
{
    /// <summary>
    /// Runs each command in array order; an entry is "Name,arg", where Name must be an EventCmd
    /// member and arg is read only by the commands that need it. Returns false when an eRandom roll
    /// fails, which stops at once so later commands are skipped, or when ePromoteMonster takes its
    /// destroy branch; otherwise true. An unknown name, a missing second field or a malformed
    /// number throws, and commands already applied stay applied.
    /// </summary>
    public bool CalcActionEvent(string[] _aryCmd)
    {
        bool bResult = true;
        // A null array counts as success with nothing done; an empty array reaches the same result
        // through the loop.
        if (_aryCmd == null) return bResult;
        
        string[] aryCmd;
        for (int i=0; i<_aryCmd.Length; ++i)
        {
            // Splits on commas only; the first field names the command, and the second, when used,
            // is its count, amount, rate or key name.
            aryCmd = _aryCmd[i].Split(new char[1] { ',' } );
            // Enum.Parse with this overload is case-sensitive, so the command name must match the
            // enum member exactly.
            switch ((EventCmd)System.Enum.Parse(typeof(EventCmd), aryCmd[0]))
            {
                case EventCmd.eMWLevelUp:

                    // Snapshot taken before any change so ShowChangeMonster can compare the old
                    // state with the new one.
                    PlayerMonsterData copy = GC.current.dataMW.copy;
                    int nLevelCount = int.Parse(aryCmd[1]);
                    // Adds the experience needed for each of the next nLevelCount levels at the
                    // current grade; at level 3 with argument 2 this adds CalcNeedExpMonster(3)
                    // plus CalcNeedExpMonster(4).
                    for (int j = (int)GC.current.dataMW.nLevel; j < (int)GC.current.dataMW.nLevel + nLevelCount; ++j)
                    {
                        GC.AddExpPlayerMonster(GC.current.dataMW, GC.CalcNeedExpMonster(j, GC.current.dataMW.byGrade));
                    }
                    // Turns the banked experience into levels one pass at a time, re-reading the
                    // requirement for the current level on every test.
                    while (GC.current.dataMW.nNewExp >= GC.CalcNeedExpMonster((int)GC.current.dataMW.nLevel, GC.current.dataMW.byGrade))
                    {
                        GC.LevelUpPlayerMonster(GC.current.dataMW);
                    }
                    ShowChangeMonster(copy, GC.current.dataMW);
                    break;
                case EventCmd.eDungeonExpand:           // 탐험시 덩쥔 갯수증가
                    GC.PlayerDungeonExpand();
                    break;

                case EventCmd.eLoseHP:
                    // Loss commands reuse the heal calls with a negated argument, so "eLoseHP,10"
                    // heals by -10.
                    GC.HealMawangByNumber(-int.Parse(aryCmd[1]));
                    break;
                case EventCmd.eLoseHPRate:
                    GC.HealMawangByRate(-float.Parse(aryCmd[1]));
                    break;
                case EventCmd.eHealHP:
                    GC.HealMawangByNumber(int.Parse(aryCmd[1]));
                    break;
                case EventCmd.eHealHPRate:
                    GC.HealMawangByRate(float.Parse(aryCmd[1]));
                    break;
                case EventCmd.eHealMaxHP:
                    GC.HealMawangByRate(1f);
                    break;

                case EventCmd.eLoseGold:              // 골드 소모
                    // Gold commands add or subtract the argument straight onto GC.nGold.
                    GC.nGold -= int.Parse(aryCmd[1]);
                    break;
                case EventCmd.eGainGold:                // 골드 획득.
                    GC.nGold += int.Parse(aryCmd[1]);
                    break;

                case EventCmd.eGainRelic:               // 유물 획득
                    GC.AddRandomRelic();
                    break;
                case EventCmd.eGainSpecificRelic:
                    // The second field must be a RelicKey member name.
                    GetRelic((RelicKey)System.Enum.Parse(typeof(RelicKey), aryCmd[1]));
                    break;
                case EventCmd.eGainMonster:             // 랜덤 괴물 획득 
                    // sRandomMonster is read once per creation, so the multi-monster cases below
                    // draw each monster separately.
                    GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster));
                    // Redraws the monster setting UI; the multi-monster cases do this once after
                    // their loop.
                    SettingUI(UIActionType.eMonsterSet, true);
                    break;
                case EventCmd.eGainMonsters:            // 랜덤 괴물 여럿 획득 
                    int nCount = int.Parse(aryCmd[1]);
                    for (int j = 0; j < nCount; ++j)
                    {
                        GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster));
                    }
                    SettingUI(UIActionType.eMonsterSet, true);
                    break;
                case EventCmd.eGainSpecificMonster:             // 특정 괴물 획득 
                    // The second field is a numeric unit ID, parsed as short.
                    GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(short.Parse(aryCmd[1])));
                    SettingUI(UIActionType.eMonsterSet, true);
                    break;
                case EventCmd.eGainRareMonster:         // 특별 괴물 획득
                    int nMonCount = int.Parse(aryCmd[1]);
                    for (int j = 0; j < nMonCount; ++j)
                    {
                        GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomRareMonster));
                    }
                    SettingUI(UIActionType.eMonsterSet, true);
                    break;
                case EventCmd.eGainRoom:                // 보상 룸 획득
                    PlayerAreaData paRand = GC.GetNewPlayerRoom(GC.eRandomRoom);
                    // New rooms are appended to listDungeonSetData instead of being placed into an
                    // area of dictAreaBlueprint, unlike eRandomGainTrap and eShrine, which place
                    // them.
                    GC.listDungeonSetData.Add(paRand);
                    SettingUI(UIActionType.eDungeonSet, true);
                    break;
                case EventCmd.eGainTrap:                // 보상 함정 획득
                    // Each pass draws a trap again from the unlocked trap rooms, so the same trap
                    // type can be granted more than once.
                    for(int j=0; j<int.Parse(aryCmd[1]); ++j)
                    {
                        List<RoomData> listTrap = BData.GetUnlockRoomByType(RoomType.eTrap);
                        PlayerAreaData paTrap = GC.GetNewPlayerRoom(listTrap[GC.GetRandom(0, listTrap.Count)].eRoomKey);
                        GC.listDungeonSetData.Add(paTrap);
                    }
                    SettingUI(UIActionType.eDungeonSet, true);
                    break;
                case EventCmd.eRandomGainTrap:          // 보상 함정 모종 배치
                    {   // 후보 방 목록 설정.
                        // Candidate areas are the empty ones (RoomKey.eNone); only when none is
                        // empty does it fall back to any area that is neither the dark road nor a
                        // shrine, and that area's room is then replaced.
                        List<PlayerAreaData> listAllArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listCandidateArea = new List<long>();
                        for (int j = 0; j < listAllArea.Count; ++j) { if (listAllArea[j].eRoomID.Equals(RoomKey.eNone)) { listCandidateArea.Add(listAllArea[j].uID); } }
                        if (listCandidateArea.Count == 0) { for (int j = 0; j < listAllArea.Count; ++j) { if (!listAllArea[j].eRoomID.Equals(RoomKey.eDarkRoad) && !BData.GetRoom(listAllArea[j].eRoomID).eRoomType.Equals(RoomType.eShrine)) { listCandidateArea.Add(listAllArea[j].uID); } } }

                        for(int j=0; j<int.Parse(aryCmd[1]); ++j)
                        {
                            List<RoomData> listTrap = BData.GetUnlockRoomByType(RoomType.eTrap);
                            long lNewAreaID = listCandidateArea[GC.GetRandom(0, listCandidateArea.Count)];
                            GC.CreateNewPlayerRoom(lNewAreaID, GC.GetNewPlayerRoom(listTrap[GC.GetRandom(0, listTrap.Count)].eRoomKey));
                            // Dropping the chosen ID keeps two traps from landing on the same area
                            // within one command.
                            listCandidateArea.Remove(lNewAreaID);
                        }
                        // The dungeon is redrawn once after all placements.
                        RefreshDungeon();
                    }
                    break;
                case EventCmd.eRandomGainMonster:      // 랜덤 괴물 획득 및 배치
                    int nMonsterCount = int.Parse(aryCmd[1]);
                    List<PlayerMonsterData> listGainMonster = new List<PlayerMonsterData>();
                    for (int j = 0; j < nMonsterCount; ++j)
                    {
                        // Each new monster is looked up again by its returned ID and gathered, so
                        // ShowAcquireMonster gets the whole batch at once.
                        listGainMonster.Add(GC.GetPlayerMonster(GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster), false)));
                    }
                    ShowAcquireMonster(listGainMonster);
                    break;
                case EventCmd.eGainSpecificRoom:         // 특정 방 획득.
                    PlayerAreaData spParand = GC.GetNewPlayerRoom((RoomKey)System.Enum.Parse(typeof(RoomKey), aryCmd[1]));
                    GC.listDungeonSetData.Add(spParand);
                    SettingUI(UIActionType.eDungeonSet, true);
                    break;
                case EventCmd.eSealRoom:                    // 방 봉인
                    int nSealRoom = int.Parse(aryCmd[1]);
                    for (int j = 0;j< nSealRoom; ++j)
                    {
                        // The candidate list is rebuilt from the current blueprint on every pass:
                        // occupied, usable areas other than the dark road. When none remains the
                        // loop ends early, so a count larger than the eligible rooms is not an
                        // error.
                        List<PlayerAreaData> listAllArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listAreaID = new List<long>();
                        for (int k = 0; k < listAllArea.Count; ++k)
                        {
                            if (listAllArea[k].eRoomID != RoomKey.eNone && listAllArea[k].eRoomID != RoomKey.eDarkRoad && listAllArea[k].isUsable)
                                listAreaID.Add(listAllArea[k].uID);
                        }
                        if (listAreaID.Count == 0)
                            break;

                        PlayerAreaData paSealTarget = GC.GetPlayerAreaData(listAreaID[GC.GetRandom(0, listAreaID.Count)]);
                        // Sets the disuse counter to 1 and writes the record back under its uID so
                        // the dictionary holds the changed entry.
                        paSealTarget.nDisuseTimes = 1;
                        GC.current.dictAreaBlueprint[paSealTarget.uID] = paSealTarget;
                    }
                    break;
                case EventCmd.eChangeRoom:              // 방 교환
                    // The manual variants only open the player's card list in the matching CardCmd
                    // mode; the change itself happens when a card is picked there.
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eRoomChange);
                    break;
                case EventCmd.eChangeRandRoom:          // 랜덤 방 교환
                    int nChangeRoomCount = int.Parse(aryCmd[1]);
                    for (int j = 0; j < nChangeRoomCount; ++j)
                    {
                        List<PlayerAreaData> listAllArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listAreaID = new List<long>();
                        for (int k = 0; k < listAllArea.Count; ++k)
                        {
                            if (listAllArea[k].eRoomID != RoomKey.eNone && listAllArea[k].eRoomID != RoomKey.eDarkRoad)
                                listAreaID.Add(listAllArea[k].uID);
                        }
                        if (listAreaID.Count == 0)
                            break;
                        // A random occupied area other than the dark road is chosen, and a fresh
                        // random room is built to take its place.
                        PlayerAreaData paNest = GC.GetPlayerAreaData(listAreaID[GC.GetRandom(0, listAreaID.Count)]);
                        PlayerAreaData paNew = GC.GetNewPlayerRoom(GC.eRandomRoom);
                        // The replacement inherits the old room's accumulated experience. It
                        // levels only while its room type earns experience (nExp > 0) and the
                        // requirement for its current level is covered, so a type with nExp 0
                        // keeps its starting level whatever it inherits.
                        paNew.nNewExp += GC.GetAccuRoomExp(paNest);
                        while(BData.GetRoom(paNew.eRoomID).nExp>0 && GC.CalcNeedExpRoom(paNew.eRoomID, (int)paNew.nLevel) <= paNew.nNewExp)
                        {
                            GC.LevelUpPlayerRoom(paNew);
                        }
                        // The new room goes into the same area uID, taking the old room's slot.
                        GC.CreateNewPlayerRoom(paNest.uID, paNew);
                    }
                    RefreshDungeon();
                    StartCoroutine(ViewBatchRoomMonster(true));
                    break;
                case EventCmd.eDestroyRoom:             // 방 폐기
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eRoomDestroy);
                    break;
                case EventCmd.eDestroyRandRoom:             // 방 폐기
                    int nDestoryRoomCount = int.Parse(aryCmd[1]);
                    for (int j = 0; j < nDestoryRoomCount; ++j)
                    {
                        List<PlayerAreaData> listAllArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listAreaID = new List<long>();
                        for (int k = 0; k < listAllArea.Count; ++k)
                        {
                            if (listAllArea[k].eRoomID != RoomKey.eNone && listAllArea[k].eRoomID != RoomKey.eDarkRoad)
                                listAreaID.Add(listAllArea[k].uID);
                        }
                        if (listAreaID.Count == 0)
                            break;

                        // Each pass removes one random occupied area (dark road excluded) and
                        // rebuilds the list, stopping once none is left.
                        GC.RemovePlayerArea(listAreaID[GC.GetRandom(0, listAreaID.Count)]);
                    }
                    RefreshDungeon();
                    break;
                case EventCmd.eUpgradeRoom:             // 방 업글
                    UIActionType eTemp = UIActionType.eRoomUpgrade;
                    // Opens the room-upgrade UI with the string-table entry UI0100 as its text.
                    string strTemp = BData.GetStrings("UI0100");
                    SettingUI(eTemp, true, strTemp);
                    break;
                case EventCmd.eUpgradeRandRoom:             // 방 업글
                    int nUpgradeCount = int.Parse(aryCmd[1]);
                    for (int j = 0; j < nUpgradeCount; ++j)
                    {
                        List<PlayerAreaData> listAllArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listAreaID = new List<long>();
                        for (int k = 0; k < listAllArea.Count; ++k)
                        {
                            // Only rooms whose isUpgraded is false qualify, read fresh from the
                            // blueprint on every pass.
                            if (listAllArea[k].eRoomID != RoomKey.eNone && listAllArea[k].eRoomID != RoomKey.eDarkRoad && !listAllArea[k].isUpgraded)
                                listAreaID.Add(listAllArea[k].uID);
                        }
                        if (listAreaID.Count == 0)
                            break;
                        GC.UpgradePlayerAreaRoom(GC.GetPlayerAreaData(listAreaID[GC.GetRandom(0, listAreaID.Count)]));
                    }
                    break;
                case EventCmd.eChangeMonster:           // 괴물 교환
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eMonChange);
                    break;
                case EventCmd.eChangeRandMonster:           // 괴물 교환
                    // Replacement IDs come from the unlocked monster list, so it must be non-empty
                    // whenever a monster is owned.
                    List<UnitData> listUnlockMon = BData.listUnlockMonster;
                    int nChangeMonsterCount = int.Parse(aryCmd[1]);
                    for (int j=0; j<nChangeMonsterCount; ++j)
                    {
                        List<PlayerMonsterData> listPlayerMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        if (listPlayerMonster.Count == 0)
                            break;
                        PlayerMonsterData pmOld = GC.GetPlayerMonster(listPlayerMonster[GC.GetRandom(0, listPlayerMonster.Count)].uID);
                        GC.ChangePlayerMonster(pmOld, listUnlockMon[GC.GetRandom(0, listUnlockMon.Count)].sID);
                    }
                    RefreshBatchMonster();
                    break;
                case EventCmd.eDestroyMonster:          // 괴물 폐기
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eMonDestroy);
                    break;
                case EventCmd.eDestroyRandMonster:          // 괴물 폐기
                    int nDestroyMonsterCount = int.Parse(aryCmd[1]);
                    for (int j = 0; j < nDestroyMonsterCount; ++j)
                    {
                        List<PlayerMonsterData> listPlayerMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        if (listPlayerMonster.Count == 0)
                            break;
                        // Removes one random owned monster per pass, stopping once none are left.
                        GC.RemovePlayerMonster(listPlayerMonster[GC.GetRandom(0, listPlayerMonster.Count)].uID);
                    }
                    RefreshBatchMonster();
                    break;
                case EventCmd.eUpgradeMonster:          // 괴물 승급
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eMonUpgrade);
                    break;
                case EventCmd.eUpgradeRandMonster:          // 괴물 승급
                    int nUpgradeMonsterCount = int.Parse(aryCmd[1]);
                    for(int j=0; j<nUpgradeMonsterCount; ++j)
                    {
                        List<PlayerMonsterData> listPlayerMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        List<long> listNotUpgradeMonsterID = new List<long>();
                        // Only monsters without bUpgrade qualify; when all are upgraded the loop
                        // ends early.
                        for (int k = 0; k < listPlayerMonster.Count; ++k) { if (!listPlayerMonster[k].bUpgrade) { listNotUpgradeMonsterID.Add(listPlayerMonster[k].uID); } }
                        if (listNotUpgradeMonsterID.Count == 0)
                            break;
                        GC.UpgradePlayerMonster(listNotUpgradeMonsterID[GC.GetRandom(0, listNotUpgradeMonsterID.Count)]);
                    }
                    break;

                case EventCmd.eUpgradeTrapAll:       // 모든 트랩의 레벨이 1 상승합니다.              
                    {
                        List<PlayerAreaData> listAllArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        for (int k = 0; k < listAllArea.Count; ++k)
                        {
                            // Every area whose room type is a trap gets one UpgradePlayerAreaRoom
                            // call.
                            if (BData.GetRoom(listAllArea[k].eRoomID).eRoomType == RoomType.eTrap)
                            {
                                GC.UpgradePlayerAreaRoom(listAllArea[k]);
                            }
                        }
                    }
                    break;
                case EventCmd.eUpgradeMonsterAll:   // 모든 괴물의 승급을 완료합니다
                    {
                        List<PlayerMonsterData> listPlayerMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        for (int k = 0; k < listPlayerMonster.Count; ++k)
                        {
                            PlayerMonsterData pmMonster = GC.GetPlayerMonster(listPlayerMonster[k].uID);
                            // Sets the flag directly rather than going through
                            // UpgradePlayerMonster, and stores the record back under its uID.
                            pmMonster.bUpgrade = true;
                            GC.current.dictMonster[pmMonster.uID] = pmMonster;
                        }
                    }
                    break;
                case EventCmd.eLoseMaxHP:
                    // Max HP and stat commands go through AddMWStat with the matching BuffKey; the
                    // loss form passes the negated value.
                    GC.AddMWStat(BuffKey.eHP, -int.Parse(aryCmd[1]));
                    break;
                case EventCmd.eGainMaxHP:
                    GC.AddMWStat(BuffKey.eHP, int.Parse(aryCmd[1]));
                    break;
                case EventCmd.eGainAtk:
                    GC.AddMWStat(BuffKey.eAttack, int.Parse(aryCmd[1]));
                    break;
                case EventCmd.eGainDef:
                    GC.AddMWStat(BuffKey.eDefence, int.Parse(aryCmd[1]));
                    break;
                case EventCmd.eRandom:                  // 이벤트 확률 발생
                    // The argument is the success chance: with 0.3, any roll of 0.3 or higher
                    // fails. The method then returns false at once and no later command in the
                    // array runs, so eRandom must come before the commands it guards.
                    if (GC.GetRandom(0f,1f) >= float.Parse(aryCmd[1]))
                    {
                        bResult = false;
                        return bResult;
                    }
                    break;

                case EventCmd.eShrine:          // 특수 룸 획득
                    // The second field names the room to place.
                    RoomKey eRoomKey = (RoomKey)System.Enum.Parse(typeof(RoomKey), aryCmd[1]);
                    List<PlayerAreaData> listShrineArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                    List<long> listShrineAreaID = new List<long>();
                    // Same area choice as eRandomGainTrap: empty areas first, otherwise any area
                    // that is neither the dark road nor a shrine.
                    for (int k = 0; k < listShrineArea.Count; ++k) { if (listShrineArea[k].eRoomID.Equals(RoomKey.eNone)) { listShrineAreaID.Add(listShrineArea[k].uID); } }
                    if (listShrineAreaID.Count == 0) { for (int k = 0; k < listShrineArea.Count; ++k) { if (!listShrineArea[k].eRoomID.Equals(RoomKey.eDarkRoad) && !BData.GetRoom(listShrineArea[k].eRoomID).eRoomType.Equals(RoomType.eShrine)) { listShrineAreaID.Add(listShrineArea[k].uID); } } }
                
                    // CreateNewPlayerRoom returns the placed room, which ShowAcquireRoom presents
                    // after the redraw.
                    PlayerAreaData paShrine = GC.CreateNewPlayerRoom(listShrineAreaID[GC.GetRandom(0, listShrineAreaID.Count)], GC.GetNewPlayerRoom(eRoomKey));
                
                    RefreshDungeon();
                    ShowAcquireRoom(paShrine);
                    break;
                case EventCmd.eRandomShrine:     // 임의의 특수 룸 획득
                    {
                        // Shrines are drawn only from unlocked shrine rooms.
                        List<RoomData> listShrineData = BData.GetUnlockRoomByType(RoomType.eShrine);
                        RoomData rdShrine = listShrineData[GC.GetRandom(0, listShrineData.Count)];

                        List<PlayerAreaData> listShrineRandArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listShrineRandAreaID = new List<long>();
                        for (int k = 0; k < listShrineRandArea.Count; ++k)
                        {
                            if (listShrineRandArea[k].eRoomID.Equals(RoomKey.eNone)) { listShrineRandAreaID.Add(listShrineRandArea[k].uID); }
                        }
                        if (listShrineRandAreaID.Count == 0)
                        {
                            for (int k = 0; k < listShrineRandArea.Count; ++k)
                            {
                                if (!listShrineRandArea[k].eRoomID.Equals(RoomKey.eDarkRoad) && !BData.GetRoom(listShrineRandArea[k].eRoomID).eRoomType.Equals(RoomType.eShrine))
                                {
                                    listShrineRandAreaID.Add(listShrineRandArea[k].uID);
                                }
                            }
                        }

                        PlayerAreaData paRanddomShrine = GC.CreateNewPlayerRoom(listShrineRandAreaID[GC.GetRandom(0, listShrineRandAreaID.Count)], GC.GetNewPlayerRoom(listShrineData[GC.GetRandom(0, listShrineData.Count)].eRoomKey));

                        // The dungeon is redrawn before the placed shrine is announced.
                        RefreshDungeon();
                        ShowAcquireRoom(paRanddomShrine);
                    }
                    break;
                case EventCmd.eGainAmber:           //랜덤으로 앰버 하나 획득.
                    {
                        float fRand = UnityEngine.Random.Range(0f,1f);
                        List<RelicKey> candidateAmbers = new List<RelicKey>();
                        // Builds a weighted pool of up to 10 entries: Perfect 3, Flawed 5, Cursed
                        // 2, skipping any amber in listBanRelic. With none banned Flawed comes up
                        // 5 times in 10; if Perfect is banned the pool holds 7 and Flawed gets 5
                        // in 7.
                        if (!GC.current.listBanRelic.Contains(RelicKey.ePerfectAmber))
                        {
                            for(int k=0; k<3; ++k)
                            {
                                candidateAmbers.Add(RelicKey.ePerfectAmber);
                            }
                        }
                        if (!GC.current.listBanRelic.Contains(RelicKey.eFlawedAmber))
                        {
                            for (int k = 0; k < 5; ++k)
                            {
                                candidateAmbers.Add(RelicKey.eFlawedAmber);
                            }
                        }
                        if (!GC.current.listBanRelic.Contains(RelicKey.eCursedAmber))
                        {
                            for (int k = 0; k < 2; ++k)
                            {
                                candidateAmbers.Add(RelicKey.eCursedAmber);
                            }
                        }
                        // With all three banned nothing is granted. The int overload of
                        // Random.Range excludes the upper bound, so every index drawn is in range.
                        if (candidateAmbers.Count>0)
                        {
                            GetRelic(candidateAmbers[UnityEngine.Random.Range(0, candidateAmbers.Count)]);
                        }
                    }
                    break;
                case EventCmd.ePromoteMonster:
                    SettingUI(UIActionType.eViewCardList);
                    // Random.Range(0, 100) yields 0 to 99, so values 0 to 69 (70 of 100) open the
                    // promote list. The rest open the destroy list and make the method return
                    // false, though the remaining commands still run.
                    bResult = (UnityEngine.Random.Range(0, 100) < 70);
                    if (bResult)
                    {
                        InitPlayerCardList(CardCmd.eMonPromote);
                    }
                    else
                    {
                        InitPlayerCardList(CardCmd.eMonDestroy);
                    }
                    break;
                case EventCmd.eEquipAllMonster:
                    {
                        List<PlayerMonsterData> listPlayerMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        for (int k = 0; k < listPlayerMonster.Count; ++k)
                        {
                            // Monsters already holding any equipment are skipped; each monster
                            // with none gets one new piece.
                            if (listPlayerMonster[k].listNewEquipment.Count > 0)
                                continue;
                            GC.AddMonsterEquipment(listPlayerMonster[k], GC.CreateNewPlayerEquipment(false));
                        }
                    }
                    break;
                case EventCmd.eGainEquip:
                    // Queues a card-selection entry in the same "Name,arg" form instead of
                    // granting equipment now.
                    GC.listCardSelector.Add("eEquipment,3");
                    break;
                case EventCmd.eGainRareEquip:
                    GC.listCardSelector.Add("eRareEquipment,3");
                    break;
                case EventCmd.eMonsterLevel:
                    {
                        int nBonusLevel = int.Parse(aryCmd[1]);
                        List<PlayerMonsterData> listPlayerMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        for(int k = 0;k < listPlayerMonster.Count;++k)
                        {
                            for(int j=0; j<nBonusLevel; ++j)
                            {
                                // For every owned monster, each bonus level adds exactly the
                                // experience its current level needs at its grade and then levels
                                // it, so the requirement is re-read after each level-up.
                                listPlayerMonster[k].nNewExp += GC.CalcNeedExpMonster((int)listPlayerMonster[k].nLevel, listPlayerMonster[k].byGrade);
                                GC.LevelUpPlayerMonster(listPlayerMonster[k]);
                            }
                        }
                    }
                    break;
                case EventCmd.eMonsterHP:
                    {
                        // Each monster and trap modifier command adds its argument onto the
                        // matching ValueKey through GC.AddFloat; flat and Rate forms are separate
                        // keys.
                        GC.AddFloat(ValueKey.eMonsterHP, float.Parse(aryCmd[1]));
                    }
                    break;
                case EventCmd.eMonsterHPRate:
                    {
                        GC.AddFloat(ValueKey.eMonsterHPRate, float.Parse(aryCmd[1]));
                    }
                    break;
                case EventCmd.eMonsterATK:
                    {
                        GC.AddFloat(ValueKey.eMonsterATK, float.Parse(aryCmd[1]));
                    }
                    break;
                case EventCmd.eMonsterATKRate:
                    {
                        GC.AddFloat(ValueKey.eMonsterATKRate, float.Parse(aryCmd[1]));
                    }
                    break;
                case EventCmd.eMonsterDEF:
                    {
                        GC.AddFloat(ValueKey.eMonsterDEF, float.Parse(aryCmd[1]));
                    }
                    break;
                case EventCmd.eMonsterDEFRate:
                    {
                        GC.AddFloat(ValueKey.eMonsterDEFRate, float.Parse(aryCmd[1]));
                    }
                    break;
                case EventCmd.eTrapDamage:
                    {
                        GC.AddFloat(ValueKey.eTrapDamage, float.Parse(aryCmd[1]));
                    }
                    break;
                case EventCmd.eTrapDamageRate:
                    {
                        GC.AddFloat(ValueKey.eTrapDamageRate, float.Parse(aryCmd[1]));
                    }
                    break;
                case EventCmd.eDestroyRelic:
                    // Opens the card list in relic-destroy mode.
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eRelicDestroy);
                    break;
            }
        }

        return bResult;
    }

    /// <summary>
    /// Returns the first inactive reward item, else clones element 0, so the list must hold at
    /// least one item. The clone is parented beside the template with worldPositionStays false, its
    /// scale is set to 1 and its position to zero, and it joins the list for reuse. Every pooled
    /// item was active when cloning is reached, so the clone starts active too.
    /// </summary>
    public ScrollItemCard GetBattleRewardUIItem()
    {
        for (int i = 0; i < listBattleRewardItem.Count; ++i)
        {
            if (!listBattleRewardItem[i].gameObject.activeSelf)
                return listBattleRewardItem[i];
        }

        //Object 복사 생성
        GameObject newCardSelectItemObj = Instantiate(listBattleRewardItem[0].gameObject);
        RectTransform rtrCard = (newCardSelectItemObj.transform as RectTransform);
        rtrCard.SetParent(listBattleRewardItem[0].transform.parent, false);
        rtrCard.localScale = new Vector2(1f, 1f);
        rtrCard.localPosition = Vector2.zero;
        ScrollItemCard newCardSelectItem = newCardSelectItemObj.GetComponent<ScrollItemCard>();
        listBattleRewardItem.Add(newCardSelectItem);
        return newCardSelectItem;
    }

    /// <summary>
    /// Same pooling as GetBattleRewardUIItem, but the clone takes the template's local position
    /// instead of zero.
    /// </summary>
    private ScrollItemPlayerMonster GetBatchMon()
    {
        ScrollItemPlayerMonster newItem = null;

        for (int i = 0; i < listBatchMonItem.Count; ++i)
        {
            if (!listBatchMonItem[i].gameObject.activeSelf)
                return listBatchMonItem[i];
        }

        //Object 복사 생성
        GameObject newObj = Instantiate(listBatchMonItem[0].gameObject);
        RectTransform rtr = (newObj.transform as RectTransform);
        rtr.SetParent(listBatchMonItem[0].transform.parent, false);
        rtr.localScale = Vector2.one;
        rtr.localPosition = listBatchMonItem[0].transform.localPosition;
        newItem = newObj.GetComponent<ScrollItemPlayerMonster>();
        listBatchMonItem.Add(newItem);

        return newItem;
    }

    public void SetRandomEgg()
    {
        // One egg card per selection slot, each drawn separately from all eggs in BData.dictEgg,
        // so the same egg can appear more than once.
        for (int i = 0; i < nCardSelectCnt; ++i)
            {
                List<EggData> listTemp = new List<EggData>(BData.dictEgg.Values);

                GetCardSelectItem().InitEggCard(CardCmd.eEgg, listTemp[GC.GetRandom(0, listTemp.Count)].sID);
            }
    }

    public void SetRandomRelic(CardCmd eCmd)
    {
        List<RelicKey> listRelicKey = new List<RelicKey>();
        // Only eRelic and eRareRelic choose a source list; any other command leaves the list
        // empty, and the method returns before making a card.
        if (eCmd== CardCmd.eRelic)
        {
            listRelicKey = GC.listRandomRelic;
        }
        else if (eCmd == CardCmd.eRareRelic)
        {
            listRelicKey = GC.listRandomBossRelic;
        }

        for (int i = 0; i < nCardSelectCnt; ++i)
        {
            // Takes keys from the front in order and stops early when the source runs out, so
            // fewer than nCardSelectCnt cards can appear. Cards are built with CardCmd.eRelic even
            // for eRareRelic.
            if (listRelicKey.Count < 1)
                return;
            GetCardSelectItem().InitRelicCard(CardCmd.eRelic, listRelicKey[0]);
            listRelicKey.RemoveAt(0);
        }
    }

    public void SetRandomRoomCard()
    {
        // Same front-consuming pattern over GC.listRandomRoom; each card gets a PlayerAreaData
        // newly built from its key.
        List<RoomKey> copy = GC.listRandomRoom;

        for (int i = 0; i < nCardSelectCnt; ++i)
        {
            if (copy.Count < 1)
                return;
            GetCardSelectItem().InitRoomCard(CardCmd.eRoom, GC.GetNewPlayerRoom(copy[0]));
            copy.RemoveAt(0);
        }
    }

    public void SetRandomBattleReward()
    {
        // Weighted pool of 11 entries: 4 room, 3 egg, and one each of monster compose, MW compose,
        // equipment and book. The first card is a room with chance 4 in 11.
        List<CardCmd> nums = new List<CardCmd>();
        nums.Add(CardCmd.eRoom);
        nums.Add(CardCmd.eRoom);
        nums.Add(CardCmd.eRoom);
        nums.Add(CardCmd.eRoom);
        nums.Add(CardCmd.eEgg);
        nums.Add(CardCmd.eEgg);
        nums.Add(CardCmd.eEgg);
        nums.Add(CardCmd.eMonCompose);
        nums.Add(CardCmd.eMWCompose);
        nums.Add(CardCmd.eEquipment);
        nums.Add(CardCmd.eBook);

        List<RoomKey> copy = GC.listRandomRoom;
        List<BookKey> copyItem = GC.listRandomBook;
        // With no books available, eBook leaves the pool before any draw.
        if (copyItem.Count == 0)
        {
            nums.Remove(CardCmd.eBook);
        }

        for (int i = 0; i < nCardSelectCnt; ++i)
        {
            CardCmd cmd = nums[GC.GetRandom(0, nums.Count)];
            switch (cmd)
            {
                case CardCmd.eRoom:
                    // Rooms come from the front of GC.listRandomRoom, each key consumed as it is
                    // used.
                    GetCardSelectItem().InitRoomCard(cmd, GC.GetNewPlayerRoom(copy[0]));
                    copy.RemoveAt(0);
                    break;
                case CardCmd.eEgg:
                    List<EggData> listTemp = new List<EggData>(BData.dictEgg.Values);
                    GetCardSelectItem().InitEggCard(cmd, listTemp[GC.GetRandom(0, listTemp.Count)].sID);
                    // An egg draw removes every egg entry, so at most one egg card appears per
                    // reward.
                    while(nums.Contains(cmd))
                        nums.Remove(cmd);
                    break;
                case CardCmd.eMonCompose:
                    GetCardSelectItem().InitComposeCard(cmd);
                    break;
                case CardCmd.eMWCompose:
                    GetCardSelectItem().InitComposeCard(cmd);
                    break;
                case CardCmd.eEquipment:
                    GetCardSelectItem().InitEquipmentCard(cmd, GC.CreateNewPlayerEquipment(false));
                    break;
                case CardCmd.eBook:
                    BookKey bookkey = copyItem[GC.GetRandom(0, copyItem.Count)];
                    GetCardSelectItem().InitBookCard(cmd, bookkey);
                    // A drawn book leaves the book list so it can't repeat; once the list is
                    // empty, eBook leaves the pool.
                    if (copyItem.Contains(bookkey))
                        copyItem.Remove(bookkey);
                    if(copyItem.Count == 0)
                    {
                        nums.Remove(CardCmd.eBook);
                    }
                    break;
            }
            // Removes one entry of the drawn command. A room goes from 4 weights to 3, and a
            // single-entry command appears at most once. For eEgg, or an eBook already removed,
            // nothing is found and nothing changes.
            nums.Remove(cmd);
        }

        // Holding eUnknowRelic20 adds gold equal to its first value each time battle rewards are
        // dealt.
        if(GC.CheckRelic(RelicKey.eUnknowRelic20))
        {
            AddGold((long)GC.GetRelicValue01(RelicKey.eUnknowRelic20));
        }
    }

    public void SetCultureMonster()
    {
        for (int i = 0; i < nCardSelectCnt; ++i)
        {
            short key = GC.sRandomMonster;
            // With eGirlPanties held, draws repeat until the unit type is eMonGirl, then the relic
            // is passed to InActiveRelic. The loop ends only when a monster of that type is drawn.
            if(GC.CheckRelic(RelicKey.eGirlPanties))
            {
                while (BData.GetUnit(key).eUnitType != UnitType.eMonGirl)
                {
                    key = GC.sRandomMonster;
                }
                GC.InActiveRelic(RelicKey.eGirlPanties);
            }
            UnitData ud = BData.GetUnit(key);
            PlayerMonsterData pmd = GC.GetNewPlayerMonsterData(ud.sID, 0, -1, null, -1, true);
            // The card's monster comes already upgraded when eBiography is held.
            pmd.bUpgrade = GC.CheckRelic(RelicKey.eBiography);
            GetCardSelectItem().InitUnitCard(CardCmd.eCulture, pmd);
        }
    }

    private void RemoveSelectItemCards()
    {
        // Empties the tracking list before destroying the objects.
        listCardSelectItem.Clear();
        // Passing true includes inactive objects, and the result also holds the grid's own
        // transform.
        Transform[] aryTrSelectItem = glgCardSelect.GetComponentsInChildren<Transform>(true);
        if (aryTrSelectItem != null)
        {
            for (int i = 0; i < aryTrSelectItem.Length; ++i)
            {
                // The grid is skipped so only its descendants are destroyed. Destroy is deferred
                // to the end of the frame, so the objects still exist for the rest of this one.
                if (aryTrSelectItem[i] == glgCardSelect.transform) continue;
                Destroy(aryTrSelectItem[i].gameObject);
            }
        }
    }
}
