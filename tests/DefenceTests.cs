// The defence scene ("2_Defence"): entering a run, start options, carry-overs, the day's card, rooms, monsters, card pickers.
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test enters "2_Defence" through the title wizard or the GC calls, sets a scene mode with
/// SettingUI or card clicks, and checks GC.current and the text from GameHost.Screen().
/// </summary>
public class DefenceTests
{
    /// <summary>
    /// A new run from the title's wizard (first picks) into "2_Defence"; bBossKill as after a boss kill (start options);
    /// eFirstDay puts that card on every slot of the tree's first row and shows the tree again.
    /// </summary>
    static void NewRun(bool bBossKill = false, TaskKey eFirstDay = TaskKey.eNone)
    {
        Play.ToTitle();
        // Set on GC.current before the wizard runs, so the new run starts on the start-option
        // screen instead of the tree.
        GC.current.bBossKill = bBossKill;
        // Five OnNext presses step through the wizard's first picks. The last one starts the run,
        // and 4 waits let the scene load.
        Play.Do("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 4");
        if (eFirstDay != TaskKey.eNone)
        {
            Play.TreeRow(eFirstDay);
        }
    }

    /// <summary>
    /// A run with carry-overs: the GC calls of pageTitle.OnNewGame with a carried room and monster (the wizard offers
    /// them only after rebirth-store buys), then the scene.
    /// </summary>
    static void SuccRun(RoomKey eSuccRoom, short sSuccMonster)
    {
        Play.ToTitle();
        // The carried room and monster are added to GC.current before SetStartData. On entry the
        // scene then shows PopupSuccessionMsg and the monster is still unplaced.
        GC.current.listSuccRoom.Add(GC.GetNewPlayerRoom(eSuccRoom));
        GC.current.listSuccMonster.Add(GC.GetNewPlayerMonsterData(sSuccMonster));
        GC.SetStartData(BattleMode.eNormal, BData.dictMawang.Keys.First(), 0, UnitSkinKey.eNone);
        GC.eBattleType = TaskKey.eNone;
        GC.eDungeonUIType = UIActionType.eActionCardTree;
        GC.bNewGame = true;
        GC.bLoadDefence = false;
        UIMgr.ChangeScene("2_Defence", 1f, 2f, Color.black);
        // Gives the fade and the scene load time to finish before the test inspects the screen.
        Play.Do("wait 4");
    }

    static long EmptySlot()
    {
        // First throws InvalidOperationException when no blueprint slot is empty, so callers need
        // a free slot.
        return GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone).uID;
    }

    static long RoomSlot(RoomKey eRoom)
    {
        // Also throws when no slot holds that room. Slot uIDs appear on screen as "Room" followed
        // by the uID.
        return GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == eRoom).uID;
    }

    static List<ActionCard> TreeRowOne()
    {
        // Hidden cards in the first row are not offered, so only active ones are returned.
        return pageDefence.obj.actionTreeCanvas.listActionCardD1.Where(c => c.gameObject.activeSelf).ToList();
    }

    [Fact]
    public void EnteringARunShowsTopBarDungeonAndTheReachableCards()
    {
        NewRun();

        string strScreen = GameHost.Screen();
        Assert.Contains("[pageDefence]", strScreen);
        Assert.Contains("textDay: D+0", strScreen);
        // Gold is shown with the "N0" format, which adds thousands separators and no decimals.
        Assert.Contains("textGoldText: " + GC.nGold.ToString("N0"), strScreen);
        Assert.Contains("Room" + RoomSlot(RoomKey.eBattle) + ": eBattle", strScreen);
        Assert.Contains("Room" + RoomSlot(RoomKey.eDarkRoad) + ": eDarkRoad", strScreen);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        // A fresh run offers three cards in the tree's first row.
        Assert.Equal(3, TreeRowOne().Count);
        Assert.Contains("ACTION_eGeneralBattle", strScreen);
    }

    [Fact]
    public void StartOptionAppliesItsCommandsThenTheEndOptionLeadsToTheTree()
    {
        NewRun(bBossKill: true);
        Assert.Equal(UIActionType.eStartOption, GC.eDungeonUIType);
        // After a boss kill, three start options are offered.
        Assert.Equal(3, pageDefence.obj.listEventItem.Count(i => i.gameObject.activeSelf));

        // Replaces the offers with eStartOption1 alone, so the next click applies that option: +50
        // gold, shown at once in the top bar.
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption1) });
        long nGold = GC.nGold;
        Play.Do("call EventDistItem.OnClick", "wait 1");

        Assert.Equal(nGold + 50, GC.nGold);
        Assert.Contains("textGoldText: " + GC.nGold.ToString("N0"), GameHost.Screen());
        // Once an option is applied, only the end option remains. Clicking it leads to the tree.
        Assert.Single(pageDefence.obj.listEventItem, i => i.gameObject.activeSelf);

        Play.Do("call EventDistItem.OnClick", "wait 4");

        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.Equal(3, TreeRowOne().Count);
    }

    [Fact]
    public void CarriedRoomIsBuiltThenCarriedMonsterPlaced()
    {
        SuccRun(RoomKey.eArena, 101);
        Assert.Contains("[PopupSuccessionMsg]", GameHost.Screen());
        // The carried monster is the unplaced one with sID 101. Its uID is kept to check where it
        // is placed later.
        long uCarried = GC.current.dictMonster.Values.First(m => m.uBattleArea == 0 && m.sID == 101).uID;

        // Closing the succession popup first enters room building for the carried room.
        Play.Do("call PopupSuccessionMsg.OnClick", "wait 1");
        Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
        long uSlot = EmptySlot();
        Play.TapArea(uSlot);
        Play.Do("call pageDefence.OnDungeonRoomSet", "wait 2");

        Assert.Equal(RoomKey.eArena, GC.GetPlayerAreaData(uSlot).eRoomID);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        // After the room is built, the scene is in monster-placement mode. Tapping the same slot
        // places the carried monster there.
        Play.TapArea(uSlot);
        Assert.Equal(uSlot, GC.GetPlayerMonster(uCarried).uBattleArea);
    }

    [Fact]
    public void PickingADayCardAddsADayAndNextSceneRebuildsTheTree()
    {
        NewRun(eFirstDay: TaskKey.eDungeon);
        // The X of the picked card becomes the tree's current point, and Y is 0 for the first row.
        int nX = TreeRowOne()[0].nActionCardIdxX;

        Play.Do("call ActionCard.OnClick", "wait 3");

        Assert.Equal(1, GC.nDay);
        Assert.Equal(nX, GC.nNowTaskTreeX);
        Assert.Equal(0, GC.nNowTaskTreeY);
        string strScreen = GameHost.Screen();
        Assert.Contains("textDay: D+1", strScreen);
        Assert.Contains("ACTION_eRest", strScreen);

        // 휴식 카드: 묻고, 예 -> 그날이 끝나고 트리가 다시 선다
        Play.Do("call ActionCard.OnClick");
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes", "wait 3");

        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        // Once the rest day ends, no last action point is kept, and the rebuilt first row holds
        // cards at Y 1.
        Assert.Null(GC.current.arrLastActionPoint);
        Assert.All(TreeRowOne(), c => Assert.Equal(1, c.nActionCardIdxY));
    }

    [Fact]
    public void TreeOffersOnlyTheCardsNextToThePoint()
    {
        NewRun(eFirstDay: TaskKey.eDungeon);
        Play.Do("call ActionCard.OnClick", "wait 3", "call ActionCard.OnClick", "call PopupMsg.ClickYes", "wait 3");

        int nX = GC.nNowTaskTreeX;
        // Counts the deployed cells in tree row Y 1 across all X. More are deployed than shown,
        // and each shown card lies within one column of the current X. For example, at X 2, only X
        // 1 to 3 may appear.
        int nDeployed = Enumerable.Range(0, GC.current.eTaskTree.GetLength(0)).Count(x => GC.current.eTaskTree[x, 1] != TaskKey.eUnDeploy);
        List<ActionCard> listShown = TreeRowOne();
        Assert.True(nDeployed > listShown.Count);
        Assert.All(listShown, c => Assert.InRange(c.nActionCardIdxX, nX - 1, nX + 1));
    }

    [Fact]
    public void BuildingARoomUpgradingAndSkipping()
    {
        NewRun();
        // Three rooms are queued, and the first build places the first one, eHole, on the tapped
        // empty slot.
        GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(RoomKey.eHole));
        GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(RoomKey.eBattle));
        GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(RoomKey.eArena));
        pageDefence.obj.SettingUI(UIActionType.eDungeonSet);

        long uSlot = EmptySlot();
        Play.TapArea(uSlot);
        Play.Do("call pageDefence.OnDungeonRoomSet", "wait 2");
        Assert.Equal(RoomKey.eHole, GC.GetPlayerAreaData(uSlot).eRoomID);
        Assert.Contains("Room" + uSlot + ": eHole", GameHost.Screen());

        // 이미 방이 있는 칸: 강화
        long uBattle = RoomSlot(RoomKey.eBattle);
        long nExp = GC.GetPlayerAreaData(uBattle).nNewExp;
        Play.TapArea(uBattle);
        Play.Do("call pageDefence.OnDungeonRoomUpg", "wait 2");
        // An upgrade may raise either the new experience or the level, so a rise in either one
        // passes.
        Assert.True(GC.GetPlayerAreaData(uBattle).nNewExp > nExp || GC.GetPlayerAreaData(uBattle).nLevel > 0);

        // 건너뛰기: 묻고, 예 -> 남은 방 없이 다음으로
        Play.Do("call pageDefence.SkipBuild");
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes", "wait 3");
        // Skipping discards the rest of the queue, so eArena is never built.
        Assert.Empty(GC.listDungeonSetData);
        Assert.DoesNotContain(GC.current.dictAreaBlueprint.Values, a => a.eRoomID == RoomKey.eArena);
    }

    [Fact]
    public void FullDungeonOffersNoSlotForANewRoom()
    {
        NewRun();
        // The empty slots are collected into a list before the loop, so the loop does not walk the
        // dictionary while rooms are created.
        foreach (PlayerAreaData area in GC.current.dictAreaBlueprint.Values.Where(a => a.eRoomID == RoomKey.eNone).ToList())
        {
            GC.CreateNewPlayerRoom(area.uID, GC.GetNewPlayerRoom(RoomKey.eHole));
        }
        pageDefence.obj.RefreshDungeon();
        GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(RoomKey.eArena));
        pageDefence.obj.SettingUI(UIActionType.eDungeonSet);

        // With no empty slot left, the build button stays hidden on every tapped area. A built
        // room's slot shows the change button instead.
        foreach (long uID in GC.current.dictAreaBlueprint.Keys.ToList())
        {
            Play.TapArea(uID);
            Assert.False(pageDefence.obj.btnDungeonSet.gameObject.activeSelf);
        }
        Play.TapArea(RoomSlot(RoomKey.eHole));
        Assert.True(pageDefence.obj.btnDungeonChn.gameObject.activeSelf);
    }

    [Fact]
    public void PlacingMonstersAsksWhileSlotsAreFree()
    {
        NewRun();
        GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(RoomKey.eArena));
        pageDefence.obj.SettingUI(UIActionType.eDungeonSet);
        long uSlot = EmptySlot();
        Play.TapArea(uSlot);
        Play.Do("call pageDefence.OnDungeonRoomSet", "wait 2");
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        // The monsters with uBattleArea 0 are the unplaced ones. Saving while any remain asks
        // first, and "No" keeps the placement screen open.
        int nFree = GC.current.dictMonster.Values.Count(m => m.uBattleArea == 0);
        Assert.True(nFree > 0);

        Play.Do("call pageDefence.SaveMonsterBatch");
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Play.Do("call PopupMsg.ClickNo");

        // Each tap on a room slot places one free monster.
        Play.TapArea(uSlot);
        Assert.Equal(nFree - 1, GC.current.dictMonster.Values.Count(m => m.uBattleArea == 0));
        // Re-batching clears every placement. Sorting and auto-placing then place all monsters,
        // with at least one in the new room.
        Play.Do("call pageDefence.PlayerMonsterReBatch");
        Assert.All(GC.current.dictMonster.Values, m => Assert.Equal(0, m.uBattleArea));
        Play.Do("call pageDefence.SortMonsterBatch", "call pageDefence.AutoMonsterBatch");
        Assert.All(GC.current.dictMonster.Values, m => Assert.NotEqual(0, m.uBattleArea));
        Assert.Contains(GC.current.dictMonster.Values, m => m.uBattleArea == uSlot);

        // With no free monster left, saving goes straight back to the tree without asking.
        Play.Do("call pageDefence.SaveMonsterBatch", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    [Fact]
    public void CardPickersApplyThePick()
    {
        NewRun();
        // 유물
        GC.listCardSelector.Add("eRelic,3");
        pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        // Clicks the first card, confirms it with OnSelectCard and waits. Each relic kind adds one
        // relic, so the count goes from 1 to 2.
        Play.Do("wait 1", "call ScrollItemCard.OnClick", "call pageDefence.OnSelectCard", "wait 3");
        Assert.Single(GC.current.dictRelic);
        // 희귀 유물
        GC.listCardSelector.Add("eRareRelic,3");
        pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        Play.Do("wait 1", "call ScrollItemCard.OnClick", "call pageDefence.OnSelectCard", "wait 3");
        Assert.Equal(2, GC.current.dictRelic.Count);
        // 배양: 괴물 하나, 그리고 배치로
        int nMonster = GC.current.dictMonster.Count;
        GC.listCardSelector.Add("eCulture,3");
        pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        // A culture pick adds one monster and switches to monster placement.
        Play.Do("wait 1", "call ScrollItemCard.OnClick", "call pageDefence.OnSelectCard", "wait 1");
        Assert.Equal(nMonster + 1, GC.current.dictMonster.Count);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        // 방: 건설 목록으로
        GC.listCardSelector.Add("eRoom,3");
        pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        // A room pick queues one room and opens building. The skip clears it before the next
        // picker.
        Play.Do("wait 1", "call ScrollItemCard.OnClick", "call pageDefence.OnSelectCard", "wait 1");
        Assert.Single(GC.listDungeonSetData);
        Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
        Play.Do("call pageDefence.SkipBuild", "call PopupMsg.ClickYes", "wait 3");
        // 장비: 비교 목록에서 마왕에게
        GC.listCardSelector.Add("eEquipment,3");
        pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        // An equipment pick opens a comparison list. The second card there is confirmed, giving
        // the demon lord one piece of equipment.
        Play.Do("wait 1", "call ScrollItemCard.OnClick", "call pageDefence.OnSelectCard", "wait 1",
            "call ScrollItemCard#2.OnClick", "call pageDefence.OnSelectCard", "wait 3");
        Assert.Single(GC.current.dataMW.listEquipment);
        // 알 -> 배양
        GC.listCardSelector.Add("eEgg,3");
        pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        Play.Do("wait 1", "call ScrollItemCard.OnClick", "call pageDefence.OnSelectCard", "wait 1");
        // An egg pick does not finish the selection. It leads on to a culture pick, and skipping
        // that asks before returning to the tree.
        Assert.Equal(CardCmd.eCulture, pageDefence.obj.eCardSelectCmd);
        // 건너뛰기는 묻는다
        Play.Do("call pageDefence.SkipCardSelect");
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    [Fact]
    public void RunGoesThroughDaysWithRoomsBuiltAndMonstersPlaced()
    {
        NewRun();
        long nGold = GC.nGold;

        // 1일: 추격전 -> 결과, 보상 -> 다음 날
        Play.Do("call ActionCard.OnClick", "wait 8");
        // Waits out the battle under the same bound as in the battle tests: up to 40 waits of 5.
        for (int i = 0; i < 40 && GC.eDungeonUIType == UIActionType.eBattle; i++)
        {
            Play.Do("wait 5");
        }
        // Opens the result, takes the first reward card, then confirms the next day.
        Play.Do("call pageDefence.ViewBattleResult", "call ScrollItemCard.OnClick", "call pageDefence.NextDay", "call PopupMsg.ClickYes", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);

        // 2일: 던전 카드 -> 방 하나를 받아 짓고 괴물을 배치
        Play.TreeRow(TaskKey.eDungeon);
        Play.Do("call ActionCard.OnClick", "wait 3");
        // The room is added directly rather than won from the card, so the test always has eArena
        // to build.
        GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(RoomKey.eArena));
        pageDefence.obj.SettingUI(UIActionType.eDungeonSet);
        long uSlot = EmptySlot();
        Play.TapArea(uSlot);
        Play.Do("call pageDefence.OnDungeonRoomSet", "wait 2", "call pageDefence.AutoMonsterBatch", "call pageDefence.SaveMonsterBatch", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);

        // 3일
        Play.TreeRow(TaskKey.eDungeon);
        Play.Do("call ActionCard.OnClick", "wait 3");

        string strScreen = GameHost.Screen();
        Assert.Contains("textDay: D+3", strScreen);
        // By day 3 the gold differs from the start, and the top bar shows the new value.
        Assert.NotEqual(nGold, GC.nGold);
        Assert.Contains("textGoldText: " + GC.nGold.ToString("N0"), strScreen);
        Assert.Contains("Room" + uSlot + ": eArena", strScreen);
        Assert.Contains(GC.current.dictMonster.Values, m => m.uBattleArea == uSlot);
    }
}
