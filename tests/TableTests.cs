// Rows of data/ that the code reads: the day's cards, events that place what they give, quest steps, the auto pack.
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

public class TableTests
{
    /// <summary>
    /// A new run whose event is eEvent (a day the player met it), an event card dealt and picked as the day's card;
    /// eRoom stands built in the first empty slot (a room built earlier). Returns the log from the run's start on.
    /// </summary>
    static string EventDay(EventKey eEvent, RoomKey eRoom = RoomKey.eNone)
    {
        string strLog = Play.Log(Play.NewGame);
        GC.current.eLastActionEventKey = eEvent;
        if (eRoom != RoomKey.eNone)
        {
            GC.CreateNewPlayerRoom(GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone).uID, GC.GetNewPlayerRoom(eRoom));
            pageDefence.obj.RefreshDungeon();
        }
        return strLog + Play.Log(() =>
        {
            Play.Do("call pageDefence.CloseTutorial");
            Play.DayCard(TaskKey.eEvent);
        });
    }

    [Fact]
    public void TreeDealsOnlyCardsOfTheDay()
    {
        Play.NewGame();
        // LoadActionCard 이 받는 카드뿐: 휴식, 강화, 독서, 교체는 던전 카드의 하위 선택지다
        TaskKey[] aryDay = { TaskKey.eGeneralBattle, TaskKey.eSpecialBattle, TaskKey.eBossBattle, TaskKey.eDungeon, TaskKey.eEvent,
            TaskKey.eTreasure, TaskKey.eDealer, TaskKey.eAstrologer, TaskKey.eHeroUpgrade, TaskKey.eUnDeploy, TaskKey.eNone };
        Assert.All(GC.current.eTaskTree.Cast<TaskKey>(), eKey => Assert.Contains(eKey, aryDay));
    }

    [Fact]
    public void EventRoomIsBuiltAndEventMonsterPlacedBeforeTheTreeReturns()
    {
        EventDay(EventKey.eNatureGift);
        Play.Do("call EventDistItem.OnClick", "wait 3");
        Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
        long uSlot = GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone).uID;
        Play.TapArea(uSlot);
        Play.Do("call pageDefence.OnDungeonRoomSet", "wait 3");
        if (GC.eDungeonUIType == UIActionType.eMonsterSet)
        {
            // 싸움 방이면 그 방의 괴물 배치가 이어진다
            Play.Do("call pageDefence.CloseTutorial", "call pageDefence.SaveMonsterBatch", "call PopupMsg.ClickYes", "wait 3");
        }
        Assert.Contains("txtEventDesc: EVENT_eNatureGiftGet", GameHost.Screen());
        Play.Do("call EventDistItem.OnClick", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.NotEqual(RoomKey.eNone, GC.GetPlayerAreaData(uSlot).eRoomID);

        EventDay(EventKey.eMonsterGate, RoomKey.eArena);
        List<long> listBefore = GC.current.dictMonster.Keys.ToList();
        Play.Do("call EventDistItem.OnClick", "wait 3");
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        long uMonster = GC.current.dictMonster.Keys.Single(u => !listBefore.Contains(u));
        // 목록에서 새 괴물을 고르고, 자리가 남은 (표시된) 싸움 방을 누른다
        Play.Do("call " + Play.Item<ScrollItemPlayerMonster>(c => c.data.uID == uMonster) + ".SetBattleDisposition");
        long uRoom = EngineLoop.AllObjects().Select(go => go.GetComponent<Area>())
            .First(a => a != null && a.gameObject.activeInHierarchy && a.scRoom != null && a.goBuildChk.activeSelf).uAreaUID;
        Play.TapArea(uRoom);
        Play.Do("call pageDefence.SaveMonsterBatch", "call PopupMsg.ClickYes", "wait 3");
        Assert.Contains("txtEventDesc: EVENT_eMonsterGateUse", GameHost.Screen());
        Play.Do("call EventDistItem.OnClick", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.Equal(uRoom, GC.GetPlayerMonster(uMonster).uBattleArea);
    }

    [Fact]
    public void GoldQuestPaysAtItsFirstStepReportedUnderItsAchievementId()
    {
        // 시작 금화 100 으로는 아무 단계도 아니다
        string strLog = EventDay(EventKey.eAmber);
        Assert.Equal(0, GC.GetPlayerQuestCompleteStep(QuestType.eMaxGold));
        Assert.DoesNotContain("GPGS no achievement", strLog);

        // 모아 둔 990 에 호박 40: 첫 단계 1000
        GC.nGold = 990;
        long uMaseog = GC.uMaseog;
        strLog = Play.Log("call EventDistItem.OnClick", "wait 3");
        Assert.Equal(1, GC.GetPlayerQuestCompleteStep(QuestType.eMaxGold));
        Assert.Equal(uMaseog + BData.GetQuest(QuestType.eMaxGold).listReward[0], GC.uMaseog);
        Assert.Contains("achievement " + GPGSIds.achievement_possess_1000_gold + " 100%", strLog);
    }

    [Fact]
    public void AutoPackShowsAutoCastAndSpeedThreeAndStaysUnpaid()
    {
        Play.ToTitle();
        Play.Do("call pageTitle.OnShowDavilShop", "call PopupRebirthStore.SelectCategoryForbidden Category1", "call PopupMsg.ClickYes");
        string strPack = Play.Item<ScrollItemMaseogStore>(c => c.eKey == ValueKey.eOriAutoPack);
        Play.Do("call PopupRebirthStore.ShowPackDetail " + strPack, "call PopupRebirthStore.SelectCategoryFunction DetailCategory2");
        string strScreen = GameHost.Screen();
        Assert.Contains("SHOP_eOriAutoPack", strScreen);
        Assert.Contains("txtName: REBSTORE_eAutoPower", strScreen);
        Assert.Contains("txtName: REBSTORE_eBattleSpeedx3", strScreen);

        // 진짜 돈 묶음: 상점은 값을 받지 않았다고 답한다
        string strLog = Play.Log("call PopupRebirthStore.OnDetailClose", "call " + strPack + ".OnClick", "call PopupRebirthStore.ItemBuy", "call PopupRebirthStore.RealBuy");
        Assert.Contains("Purchasing product asychronously: 'originalautopackage'", strLog);
        Assert.False(GC.CheckBuyRebirthStoreItem(ValueKey.eAutoPower));
        Assert.False(GC.CheckBuyRebirthStoreItem(ValueKey.eBattleSpeedx3));
    }
}
