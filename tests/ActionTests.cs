/*
 * Runs the game's day actions end to end under xUnit. Every test begins a run with Play.NewGame
 * and often seeds state on GC (gold, HP, books, rooms, monsters). It then opens a day task with
 * Play.DayCard and either clicks the UI components it finds or drives them with Play.Do command
 * strings such as "call pageDefence.BuyStoreItem", "wait 2" and "key Escape". Results are read
 * back from GC fields, GC.eDungeonUIType, the pageDefence.obj widgets and the text of
 * GameHost.Screen. The helpers Under, Cards and StoreItem search EngineLoop.AllObjects, so a test
 * only finds what is active at that moment. Refusals are checked through the string
 * GameHost.Command returns, together with unchanged gold or monster lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

public class ActionTests
{
    /// <summary>
    /// The active T whose object lies under an object named strParent (the card rows of a panel).
    /// </summary>
    static List<T> Under<T>(string strParent) where T : Component
    {
        // Only direct children count: an object nested deeper under strParent, or one under an
        // inactive ancestor, is skipped, and objects without a T are dropped rather than passed on
        // as nulls.
        return EngineLoop.AllObjects().Where(go => go.activeInHierarchy && go.transform.parent != null && go.transform.parent.name == strParent)
            .Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();
    }

    /// <summary>
    /// First throws when the dealt cards hold no card of eCmd, so a caller fails at once if the
    /// dungeon deal does not offer that command; after the click, wait 1 is run before returning.
    /// </summary>
    static void DungeonCard(CardCmd eCmd)
    {
        Play.DayCard(TaskKey.eDungeon, 2f);
        Under<ActionCard>("glgCardSelect").First(c => c.eCardCmd == eCmd).OnClick();
        Play.Do("wait 1");
    }

    [Fact]
    public void RestHealsThirtyPercentFailsNoRestQuestAndReturnsToTree()
    {
        Play.NewGame();
        GC.current.fMWHP = 10f;
        // With fMWHP at 10 the expected value is 10 plus 30% of statMW.fCalcHP, capped at fCalcHP:
        // a max of 100 gives 40, a max of 12 gives min(13.6, 12) = 12.
        float fExpected = Mathf.Min(10f + GC.statMW.fCalcHP * 0.3f, GC.statMW.fCalcHP);

        DungeonCard(CardCmd.eRest);
        // Resting asks for confirmation first; the heal is checked only after PopupMsg.ClickYes
        // and the wait.
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes", "wait 3");

        // HP is compared to 3 decimal places.
        Assert.Equal(fExpected, (float)GC.current.fMWHP, 3);
        Assert.Contains(QuestType.eSurvivalNoRest, GC.current.listQuestFail);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    [Fact]
    public void DealerSellsBuildPackAtStorePriceAndRefusesWhenShortOfGold()
    {
        Play.NewGame();
        GC.nGold = 100;
        Play.DayCard(TaskKey.eDealer);
        // Store rows are searched among all active objects, not under one parent name.
        List<ScrollItemActionStore> listStore = EngineLoop.AllObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<ScrollItemActionStore>()).Where(c => c != null).ToList();
        ScrollItemActionStore egg = listStore.First(c => c.data.eKey == ActionStoreKey.eEgg);
        ScrollItemActionStore pack = listStore.First(c => c.data.eKey == ActionStoreKey.eBuildPack);
        long nPrice = GC.GetStorePrice(ActionStoreKey.eBuildPack);
        // The price is joined to "G" with no number formatting, so a price of 1200 must appear as
        // "1200G".
        Assert.Contains(nPrice + "G", GameHost.Screen());

        // 금화가 모자라면 사지 못한다
        GC.nGold = 10;
        // With 10 gold the egg row is chosen and the buy command answers that btnActionStoreSelect
        // is not interactable; gold and the dealer screen stay as they were.
        egg.OnClick();
        Assert.Contains("btnActionStoreSelect is not interactable", GameHost.Command("call pageDefence.BuyStoreItem"));
        Assert.Equal(10, GC.nGold);
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);

        GC.nGold = 100;
        // Buying the build pack from 100 gold takes exactly its price (a price of 40 leaves 60),
        // counts one purchase in eStoreBuyBuild and opens the card selector with three cards.
        pack.OnClick();
        Play.Do("call pageDefence.BuyStoreItem", "wait 2");
        Assert.Equal(100 - nPrice, GC.nGold);
        Assert.Equal(1, GC.GetInt(ValueKey.eStoreBuyBuild));
        Assert.Equal(UIActionType.eCardSelector, GC.eDungeonUIType);
        Assert.Equal(3, Under<ScrollItemCard>("glgCardSelect").Count);
    }

    [Fact]
    public void EventChoiceLeadsToItsSubEventThenPays()
    {
        Play.NewGame();
        // Gold starts at 0, so the final payout can be checked as exactly 80; eLastActionEventKey
        // is set to eAmber before the event day, and the screen must then name EVENT_eAmber.
        GC.nGold = 0;
        GC.current.eLastActionEventKey = EventKey.eAmber;
        Play.DayCard(TaskKey.eEvent);
        Assert.Contains("EVENT_eAmber", GameHost.Screen());
        Assert.Contains(EventKey.eAmber, GC.current.listEvent);

        // 두 번째 선택지는 하위 이벤트로 간다
        Under<EventDistItem>("goUIActionEvent").Where(c => c.gameObject.activeSelf).ElementAt(1).OnClick();
        // ElementAt(1) counts only choices whose own object is active, so hidden choice slots are
        // skipped; the second active choice must lead to the eAmberMining sub event.
        Play.Do("wait 3");
        Assert.Contains("EVENT_eAmberMining", GameHost.Screen());
        Assert.Contains(EventKey.eAmberMining, GC.current.listEvent);

        // In the sub event the first active choice is taken, and the test expects gold to go from
        // 0 to 80.
        Under<EventDistItem>("goUIActionEvent").First(c => c.gameObject.activeSelf).OnClick();
        Play.Do("wait 3");
        Assert.Equal(80, GC.nGold);
    }

    [Fact]
    public void TreasureGivesThePickedRelicShownInRelicView()
    {
        Play.NewGame();
        Play.DayCard(TaskKey.eTreasure, 2f);
        // The treasure deal puts three relic cards under glgCardSelect; the first card's relic is
        // remembered before it is picked.
        List<ScrollItemCard> listCard = Under<ScrollItemCard>("glgCardSelect");
        Assert.Equal(3, listCard.Count);
        RelicKey eRelic = listCard[0].eRelicKey;

        listCard[0].OnClick();
        Play.Do("call pageDefence.OnSelectCard", "wait 4");

        Assert.True(GC.CheckRelic(eRelic));
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Play.Do("call pageDefence.OnClickRelicInvenMenu", "wait 1");
        Assert.Contains("[popupRelicInven]", GameHost.Screen());
        // The relic view must list exactly that one relic: only active relic items are compared,
        // by sprite name, which must equal the RelicKey's name.
        Assert.Equal(new[] { eRelic.ToString() }, popupRelicInven.single.listRelicItem.Where(r => r.gameObject.activeSelf).Select(r => r.imgRelic.sprite.name));
    }

    [Fact]
    public void QuestMenuListsTheQuests()
    {
        Play.NewGame();
        Play.Do("call pageDefence.OnClickQuestInvenMenu", "wait 1");
        string strScreen = GameHost.Screen();
        Assert.Contains("[PopupQuest]", strScreen);
        // A fresh run's quest popup must contain the QUEST_ text key of eSurvivalDaysDiff1.
        Assert.Contains("QUEST_eSurvivalDaysDiff1", strScreen);
    }

    [Fact]
    public void ReadingABookAddsProgress()
    {
        Play.NewGame();
        DungeonCard(CardCmd.eReadBook);
        Assert.Contains("[PopupBook]", GameHost.Screen());
        ScrollItemBook book = EngineLoop.AllObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<ScrollItemBook>()).First(c => c != null);
        // Progress is the sum of nTotalReadCnt over every book the run holds, so one read of
        // whichever book is listed first raises it by exactly 1.
        int nBefore = GC.current.dictBook.Values.Sum(b => b.nTotalReadCnt);
        book.OnClick();
        Play.Do("call PopupBook.OnRead", "wait 2");
        Assert.Equal(nBefore + 1, GC.current.dictBook.Values.Sum(b => b.nTotalReadCnt));
    }

    [Fact]
    public void TopBarOpensDifficultyOptionAndDungeonInfo()
    {
        Play.NewGame();
        Play.Do("call pageDefence.OnClickDifficultMenu", "wait 1");
        Assert.Contains("[PopupDifficult]", GameHost.Screen());
        // Each popup is closed with Escape before the next top-bar call, so each screen check
        // comes after the previous popup was dismissed.
        Play.Do("key Escape", "wait 1", "call pageDefence.CallDungeonInfo", "wait 1");
        Assert.Contains("[PopupDungeonInfo]", GameHost.Screen());
        Play.Do("key Escape", "wait 1", "call pageDefence.OnClickOptionMenu", "wait 1");
        Assert.Contains("[pageOption]", GameHost.Screen());
    }
    [Fact]
    public void CompletingAQuestRaisesItsStepAndPaysMaseog()
    {
        Play.NewGame();
        Play.Do("call pageDefence.OnClickQuestInvenMenu", "wait 1");
        // The quest row is looked up only after the quest popup opens, because only active objects
        // are searched.
        ScrollItemQuest quest = EngineLoop.AllObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<ScrollItemQuest>()).First(c => c != null && c.data.eType == QuestType.eSurvivalDaysDiff1);
        long nMaseog = GC.uMaseog;

        // 아직 다 못 채우면 완료되지 않는다
        quest.CompleteQuest();
        Assert.Equal(0, GC.GetPlayerQuestCompleteStep(QuestType.eSurvivalDaysDiff1));

        // Setting the eDaysMaxDiff1 log to the first goal, listMax[0], meets step one; the second
        // CompleteQuest then raises the step to 1 and adds listReward[0] to uMaseog, e.g. 500 + 20
        // = 520.
        GC.SetLog(LogKey.eDaysMaxDiff1, quest.data.listMax[0]);
        quest.CompleteQuest();
        Play.Do("wait 1");
        Assert.Equal(1, GC.GetPlayerQuestCompleteStep(QuestType.eSurvivalDaysDiff1));
        Assert.Equal(nMaseog + quest.data.listReward[0], GC.uMaseog);
        // The new total must be on screen in N0 form with group separators, e.g. 1520 as "1,520"
        // under an English culture.
        Assert.Contains(GC.uMaseog.ToString("N0"), GameHost.Screen());
    }
    /// <summary>
    /// Any active card with that command counts, wherever it sits in the hierarchy, unlike Under.
    /// </summary>
    static List<ScrollItemCard> Cards(CardCmd eCmd)
    {
        return EngineLoop.AllObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<ScrollItemCard>()).Where(c => c != null && c.eCardCmd == eCmd).ToList();
    }

    [Fact]
    public void MonsterUpgradeUpgradesThePickedMonster()
    {
        Play.NewGame();
        DungeonCard(CardCmd.eMonUpgrade);
        ScrollItemCard card = Cards(CardCmd.eMonUpgradeItem).First();
        // The first candidate's uID is kept so that the same monster can be looked up through GC
        // after the pick; it must not be upgraded yet.
        long uID = card.dataPlayerMonster.uID;
        Assert.False(GC.GetPlayerMonster(uID).bUpgrade);

        card.OnClick();
        Play.Do("call pageDefence.OnSelectCard", "wait 4");
        Assert.True(GC.GetPlayerMonster(uID).bUpgrade);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    [Fact]
    public void RoomUpgradeUpgradesThePickedRoom()
    {
        Play.NewGame();
        DungeonCard(CardCmd.eRoomUpgrade);
        Assert.Equal(UIActionType.eRoomUpgrade, GC.eDungeonUIType);
        // The target is the first blueprint area holding a room that is neither eDarkRoad nor of
        // shrine type.
        PlayerAreaData area = GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID != RoomKey.eNone && a.eRoomID != RoomKey.eDarkRoad
            && BData.GetRoom(a.eRoomID).eRoomType != RoomType.eShrine);

        Play.TapArea(area.uID);
        // Tapping the area shows the confirm panel; StartRoomUpgrade must then set that area's
        // bRoomUpgrade.
        Assert.True(pageDefence.obj.goRoomUpgradeConfirm.activeSelf);
        Play.Do("call pageDefence.StartRoomUpgrade", "wait 4");
        Assert.True(GC.GetPlayerAreaData(area.uID).bRoomUpgrade);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }
    [Fact]
    public void AstrologerChangesThePickedSkillForGoldAndRefusesWhenShortOfGold()
    {
        Play.NewGame();
        PlayerMonsterData mon = GC.current.dictMonster.Values.First();
        mon.listSkill.Add(BData.listLearableSkill[0]);
        // A learnable skill is appended to the first monster so that its slot index nIdx is known;
        // that row is clicked later on the skill-change screen.
        int nIdx = mon.listSkill.Count - 1;
        GC.nGold = 10;
        Play.DayCard(TaskKey.eAstrologer, 2f);
        // The monster card is matched by uID, because the astrologer's list may show several
        // monsters.
        Cards(CardCmd.eSpAstrologerMon).First(c => c.dataPlayerMonster.uID == mon.uID).OnClick();
        Play.Do("call pageDefence.OnSelectCard", "wait 1");
        Assert.Equal(UIActionType.eUnitSkillChange, GC.eDungeonUIType);
        ScrollItemSkill skill = EngineLoop.AllObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<ScrollItemSkill>()).First(c => c != null && c.nIdx == nIdx);
        skill.OnClick();
        // The price is 10 + 5 × (changes so far + 1): with no earlier change that is 10 + 5 × 1 =
        // 15, more than the 10 gold held, so the next command is refused; the price text must show
        // it.
        int nPrice = 10 + 5 * (GC.GetInt(ValueKey.eChangeUnitSkill) + 1);
        Assert.Equal(nPrice.ToString(), pageDefence.obj.textChangeUnitSkillPrice.text);

        // 금화가 모자라면 바꾸지 못한다
        Assert.Contains("refused: goSkillCng is hidden", GameHost.Command("call pageDefence.OnChangeSkill"));
        Assert.Equal(10, GC.nGold);

        GC.nGold = 100;
        skill.OnClick();
        skill.OnClick();
        // With 100 gold the row is clicked twice before OnChangeSkill; for a first change gold
        // then ends at 100 − 15 = 85 and eChangeUnitSkill counts 1.
        Play.Do("call pageDefence.OnChangeSkill", "wait 2");
        Assert.Equal(100 - nPrice, GC.nGold);
        Assert.Equal(1, GC.GetInt(ValueKey.eChangeUnitSkill));
        // The slot must now hold a skill from the learnable list or the run's unlocked skills.
        Assert.Contains(mon.listSkill[nIdx], BData.listLearableSkill.Concat(GC.current.listUnlockSkill));
    }
    [Fact]
    public void RoomExchangeIsOfferedOnlyOnceBoughtAndSwapsTwoRooms()
    {
        Play.NewGame();
        Play.DayCard(TaskKey.eDungeon, 2f);
        // Without the rebirth-store unlock the dungeon deal must not offer eRoomExchange.
        Assert.DoesNotContain(Under<ActionCard>("glgCardSelect"), c => c.eCardCmd == CardCmd.eRoomExchange);

        // A second NewGame starts a fresh run for the unlocked case.
        Play.NewGame();
        // 마석 상점에서 산 것처럼
        GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1);
        GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eRoomExchange);
        // 두 번째 방 (빌드 팩으로 지은 것처럼)
        RoomKey eFirst = GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID != RoomKey.eNone && a.eRoomID != RoomKey.eDarkRoad
            && BData.GetRoom(a.eRoomID).eRoomType != RoomType.eShrine).eRoomID;
        GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone).eRoomID
            = BData.listUnlockRoom.First(r => r.eRoomType != RoomType.eShrine && r.eRoomKey != eFirst).eRoomKey;
        pageDefence.obj.RefreshDungeon();
        DungeonCard(CardCmd.eRoomExchange);
        Assert.Equal(UIActionType.eRoomExchange, GC.eDungeonUIType);
        // The rooms to swap are the first two areas that pass the same filter, and there must be
        // exactly 2 of them.
        List<PlayerAreaData> listRoom = GC.current.dictAreaBlueprint.Values.Where(a => a.eRoomID != RoomKey.eNone && a.eRoomID != RoomKey.eDarkRoad
            && BData.GetRoom(a.eRoomID).eRoomType != RoomType.eShrine).Take(2).ToList();
        Assert.Equal(2, listRoom.Count);
        // Each room is tapped and then saved with SaveExchangeRoom in turn; after both, the
        // exchange panel must be shown.
        foreach (PlayerAreaData area in listRoom)
        {
            Play.TapArea(area.uID);
            Play.Do("call pageDefence.SaveExchangeRoom");
        }
        Assert.True(pageDefence.obj.goExchangeRoom.activeSelf);
        Play.Do("call pageDefence.StartExchangeRoom", "wait 4");
        // After StartExchangeRoom, each area read back through GC.GetPlayerAreaData holds the room
        // the other one held.
        Assert.Equal(listRoom[1].eRoomID, GC.GetPlayerAreaData(listRoom[0].uID).eRoomID);
        Assert.Equal(listRoom[0].eRoomID, GC.GetPlayerAreaData(listRoom[1].uID).eRoomID);
    }
    /// <summary>
    /// A click on a monster list's sort label: the order after HP is attack, which the label names and the list follows
    /// (the upgraded monster, the strongest, first).
    /// </summary>
    static void SortByAttack(string strCall, UnityEngine.UI.Text text, Func<List<ScrollItemCard>> shown)
    {
        // The last shown monster other than GC.current.dataMW is marked upgraded, so it must come
        // first under the attack sort.
        PlayerMonsterData mon = shown().Last(c => c.dataPlayerMonster != GC.current.dataMW).dataPlayerMonster;
        mon.bUpgrade = true;
        Play.Do(strCall);
        // After a single sort call the label must read the UI0150 string.
        Assert.Equal(BData.GetStrings("UI0150"), text.text);
        List<PlayerMonsterData> listShown = shown().Select(c => c.dataPlayerMonster).Where(m => m != GC.current.dataMW).ToList();
        Assert.Equal(mon, listShown[0]);
        // Attack is taken from GC.GetBaseStat with each monster's own bUpgrade flag; the list must
        // equal itself sorted descending, so ties may sit in any order: 30, 30, 12 passes while
        // 12, 30 fails.
        List<float> listAtk = listShown.Select(m => GC.GetBaseStat(m, m.bUpgrade).fCalcAtk).ToList();
        Assert.Equal(listAtk.OrderByDescending(f => f), listAtk);
    }

    [Fact]
    public void TopBarListsMonstersAndRecipes()
    {
        Play.NewGame();
        Play.Do("call pageDefence.OnClickMonsterListMenu", "wait 1");
        List<long> listShown = Under<ScrollItemCard>("goUIMonsterList").Select(c => c.dataPlayerMonster.uID).ToList();
        // Every shown monster uID must belong to dictMonster, but the list does not have to show
        // them all.
        Assert.Subset(listShown.ToHashSet(), GC.current.dictMonster.Keys.ToHashSet());
        // The sort is checked on the monster list, reading its rows under goUIMonsterList again
        // after the sort call.
        SortByAttack("call pageDefence.SortMonsterList", pageDefence.obj.BtTextMonsterList, () => Under<ScrollItemCard>("goUIMonsterList"));

        Play.Do("key Escape", "wait 1", "call pageDefence.OnClickRecipeMenu", "wait 1");
        Assert.Contains("[PopupRecipe]", GameHost.Screen());
        // The recipe popup first shows monster recipe rows; after SelectCategoryRoom it must show
        // room recipe rows.
        Assert.Contains(EngineLoop.AllObjects().Where(go => go.activeInHierarchy), go => go.GetComponent<ScrollItemMonsterSpecialModi>() != null);
        Play.Do("call PopupRecipe.SelectCategoryRoom", "wait 1");
        Assert.Contains(EngineLoop.AllObjects().Where(go => go.activeInHierarchy), go => go.GetComponent<ScrollItemRoomSpecialModi>() != null);
    }

    /// <summary>
    /// Returns the first active store row with the key and throws if the dealer does not show one.
    /// </summary>
    static ScrollItemActionStore StoreItem(ActionStoreKey eKey)
    {
        return EngineLoop.AllObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<ScrollItemActionStore>()).First(c => c != null && c.data.eKey == eKey);
    }

    [Fact]
    public void DealerEggHatchesThePickedMonster()
    {
        Play.NewGame();
        GC.nGold = 1000;
        Play.DayCard(TaskKey.eDealer);
        StoreItem(ActionStoreKey.eEgg).OnClick();
        Play.Do("call pageDefence.BuyStoreItem", "wait 2");
        // An egg bought with 1000 gold counts one eStoreBuyEgg purchase and deals three eCulture
        // cards.
        Assert.Equal(1, GC.GetInt(ValueKey.eStoreBuyEgg));
        List<ScrollItemCard> listEgg = Cards(CardCmd.eCulture);
        Assert.Equal(3, listEgg.Count);
        int nBefore = GC.current.dictMonster.Count;

        // Picking the first egg adds exactly one monster with that card's sID and moves the UI to
        // eMonsterSet.
        listEgg[0].OnClick();
        Play.Do("call pageDefence.OnSelectCard", "wait 4");
        Assert.Equal(nBefore + 1, GC.current.dictMonster.Count);
        Assert.Contains(GC.current.dictMonster.Values, m => m.sID == listEgg[0].dataPlayerMonster.sID);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
    }

    /// <summary>
    /// Gold is reset to 1000 right before the dealer day; the sale and room-recipe tests expect
    /// gold still at 1000 after this purchase.
    /// </summary>
    static void BuyAtDealer(ActionStoreKey eKey)
    {
        GC.nGold = 1000;
        Play.DayCard(TaskKey.eDealer);
        StoreItem(eKey).OnClick();
        Play.Do("call pageDefence.BuyStoreItem", "wait 2");
    }

    [Fact]
    public void MonsterFusionMakesOneFromTwoAndRefusesWithoutBothMaterials()
    {
        Play.NewGame();
        // One more monster with the first monster's sID is created before the dealer day.
        GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.current.dictMonster.Values.First().sID, 0, -1, null, -1, true), false);
        BuyAtDealer(ActionStoreKey.eMonCompose);
        Assert.Equal(UIActionType.eMonsterCompose, GC.eDungeonUIType);
        SortByAttack("call pageDefence.SortMonsterComposeList", pageDefence.obj.txtMonsterComposeList, () => Cards(CardCmd.eMonComposeItem));
        List<long> listBefore = GC.current.dictMonster.Keys.ToList();
        // next picks the first fusion card that is in neither slot (monsterComposeFirst,
        // monsterComposeSecond) nor in listComposeMon, so each call gives a different material.
        Func<ScrollItemCard> next = () => Cards(CardCmd.eMonComposeItem).First(c => c != pageDefence.obj.monsterComposeFirst
            && c != pageDefence.obj.monsterComposeSecond && !pageDefence.obj.listComposeMon.Contains(c.dataPlayerMonster.uID));

        // 재료가 하나뿐이면 합성되지 않는다
        next().OnClick();
        // With only one material chosen, OnSelectCard answers with a refusal and the monster keys
        // stay the same, in the same order.
        Assert.Contains("refused", GameHost.Command("call pageDefence.OnSelectCard"));
        Assert.Equal(listBefore, GC.current.dictMonster.Keys.ToList());

        next().OnClick();
        List<long> listMaterial = pageDefence.obj.listComposeMon.ToList();
        Assert.Equal(2, listMaterial.Count);
        Play.Do("call pageDefence.OnSelectCard", "wait 4");
        // Two materials are used up and one monster is made, so the count falls by one (e.g. 5 to
        // 4) and neither material uID remains; bFinishMonsterCompose is then set.
        Assert.Equal(listBefore.Count - 1, GC.current.dictMonster.Count);
        Assert.DoesNotContain(GC.current.dictMonster.Keys, uID => listMaterial.Contains(uID));
        Assert.True(GC.current.bFinishMonsterCompose);
    }

    [Fact]
    public void DemonLordFusionFeedsTheMonsterToTheDemonLord()
    {
        Play.NewGame();
        BuyAtDealer(ActionStoreKey.eMWCompose);
        // SortCompareMonster is called with the argument false, and its label is
        // BtCompareSortText.
        SortByAttack("call pageDefence.SortCompareMonster false", pageDefence.obj.BtCompareSortText, () => Cards(CardCmd.eMWComposeItem));
        ScrollItemCard card = Cards(CardCmd.eMWComposeItem).First();
        long uID = card.dataPlayerMonster.uID;

        card.OnClick();
        Play.Do("call pageDefence.OnSelectCard", "wait 4");
        // The fed monster leaves dictMonster and the eMWRein counter, read as a long, becomes 1.
        Assert.DoesNotContain(uID, GC.current.dictMonster.Keys);
        Assert.Equal(1, GC.GetLong(ValueKey.eMWRein));
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
    }

    [Fact]
    public void MonsterSaleSellsThePickedMonstersForGoldThenStoreEndLeaves()
    {
        Play.NewGame();
        BuyAtDealer(ActionStoreKey.eMonSale);
        Assert.Equal(UIActionType.eMonsterSale, GC.eDungeonUIType);
        // Buying eMonSale leaves gold at 1000, so the payout can be checked against that figure.
        Assert.Equal(1000, GC.nGold);
        ScrollItemCard card = Cards(CardCmd.eMonSaleItem).First();
        PlayerMonsterData mon = card.dataPlayerMonster;
        int nPrice = GC.GetMonsterSalePrice(mon);

        card.OnClick();
        // Choosing the card puts the sale price on the button in N0 form followed by G, e.g. 1200
        // as "1,200G" in an English culture.
        Assert.Equal(nPrice.ToString("N0") + "G", pageDefence.obj.textMonsterSaleBtn.text);
        Play.Do("call pageDefence.MonsterSale", "wait 1");
        // Gold rises by the price (e.g. 1000 + 150 = 1150), and the sold monster leaves both
        // dictMonster and the card list.
        Assert.Equal(1000 + nPrice, GC.nGold);
        Assert.DoesNotContain(mon.uID, GC.current.dictMonster.Keys);
        Assert.DoesNotContain(Cards(CardCmd.eMonSaleItem), c => c.dataPlayerMonster.uID == mon.uID);

        Play.Do("call pageDefence.StoreBuyEnd", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    /// <summary>
    /// A new run with the two material rooms of eSpecialOperation, at the dealer's room-recipe list.
    /// </summary>
    static List<PlayerAreaData> RoomRecipeAtDealer()
    {
        Play.NewGame();
        // 재료 방 둘 (빌드 팩으로 지은 것처럼)
        List<PlayerAreaData> listMaterial = GC.current.dictAreaBlueprint.Values.Where(a => a.eRoomID == RoomKey.eNone).Take(2).ToList();
        // eExplode and eRock go into the first two empty areas, and RefreshDungeon is called after
        // the edit and before the dealer day.
        listMaterial[0].eRoomID = RoomKey.eExplode;
        listMaterial[1].eRoomID = RoomKey.eRock;
        pageDefence.obj.RefreshDungeon();
        BuyAtDealer(ActionStoreKey.eRoomModi);
        return listMaterial;
    }

    [Fact]
    public void RoomRecipeMakesTheSpecialRoomFromItsMaterialsForGold()
    {
        List<PlayerAreaData> listMaterial = RoomRecipeAtDealer();
        Assert.Equal(UIActionType.eRoomSpecialModiList, GC.eDungeonUIType);
        EngineLoop.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<ScrollItemRoomSpecialModi>())
            .First(c => c != null && c.itemMain.eRoomKey == RoomKey.eSpecialOperation).OnClick();
        // Picking the eSpecialOperation recipe enables btnSpecialModiSelect;
        // InitSpecialModiRoomMake then moves to the make screen, eRoomSpecialModi.
        Assert.True(pageDefence.obj.btnSpecialModiSelect.interactable);
        Play.Do("call pageDefence.InitSpecialModiRoomMake", "wait 1");
        Assert.Equal(UIActionType.eRoomSpecialModi, GC.eDungeonUIType);

        // 재료를 다 고르지 않으면 만들지 않는다
        Play.TapArea(listMaterial[0].uID);
        // With one material tapped, StartSpecialModi charges nothing and raises a PopupMsg, which
        // is dismissed with ClickYes before the second tap.
        Play.Do("call pageDefence.StartSpecialModi", "wait 1");
        Assert.Equal(1000, GC.nGold);
        Play.Do("call PopupMsg.ClickYes");

        // The eRoomModi store price is charged only once both materials are tapped: gold goes from
        // 1000 to 1000 − price, e.g. 1000 − 300 = 700.
        long nPrice = GC.GetStorePrice(ActionStoreKey.eRoomModi);
        Play.TapArea(listMaterial[1].uID);
        Play.Do("call pageDefence.StartSpecialModi", "wait 4");
        Assert.Equal(1000 - nPrice, GC.nGold);
        // Both material areas are emptied, the special room appears in GC.listDungeonSetData and
        // the UI moves to eDungeonSet.
        Assert.All(listMaterial, a => Assert.Equal(RoomKey.eNone, GC.GetPlayerAreaData(a.uID).eRoomID));
        Assert.Contains(GC.listDungeonSetData, a => a.eRoomID == RoomKey.eSpecialOperation);
        Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
    }

    [Fact]
    public void BackLeavesTheRoomUpgradeAndTheDealersRecipes()
    {
        // 방 강화의 뒤로: 던전 카드 고르기로
        Play.NewGame();
        DungeonCard(CardCmd.eRoomUpgrade);
        Play.Do("call pageDefence.ReturnToDungeonCardSelector", "wait 1");
        Assert.Equal(UIActionType.eCardSelector, GC.eDungeonUIType);
        Assert.Contains(Under<ActionCard>("glgCardSelect"), c => c.eCardCmd == CardCmd.eRoomUpgrade);

        // 각인 목록과 만들기 화면의 뒤로: 상인에게, 그리고 상인을 떠난다
        RoomRecipeAtDealer();
        Play.Do("call pageDefence.NextScene", "wait 1");
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);
        // Play.Item's result is used as the object part of a call command, so these calls click
        // the room-recipe store row, buy it again, pick the eSpecialOperation recipe and open its
        // make screen.
        Play.Do("call " + Play.Item<ScrollItemActionStore>(c => c.data.eKey == ActionStoreKey.eRoomModi) + ".OnClick", "call pageDefence.BuyStoreItem",
            "call " + Play.Item<ScrollItemRoomSpecialModi>(c => c.itemMain.eRoomKey == RoomKey.eSpecialOperation) + ".OnClick",
            "call pageDefence.InitSpecialModiRoomMake", "wait 1");
        Assert.Equal(UIActionType.eRoomSpecialModi, GC.eDungeonUIType);
        Play.Do("call pageDefence.NextScene", "wait 1");
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);
        // Going back from both screens charges nothing: gold is still 1000.
        Assert.Equal(1000, GC.nGold);
        Play.Do("call pageDefence.StoreBuyEnd", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    [Fact]
    public void MonsterRecipeAwakensThePairIntoTheSpecialMonster()
    {
        Play.NewGame();
        // 재료 괴물 둘 (알에서 깬 것처럼)
        foreach (short sID in BData.GetUnit(131).listRecipe)
        {
            GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(sID, 0, -1, null, -1, true), false);
        }
        // The materials are all monsters whose sID is 105 or 108, including any the run already
        // had; every one of them must be gone after the recipe.
        List<long> listMaterial = GC.current.dictMonster.Values.Where(m => m.sID == 105 || m.sID == 108).Select(m => m.uID).ToList();
        BuyAtDealer(ActionStoreKey.eMonModi);
        Assert.Equal(UIActionType.eMonsterSpeicalModiList, GC.eDungeonUIType);
        EngineLoop.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<ScrollItemMonsterSpecialModi>())
            .First(c => c != null && c.itemMain.sUnitID == 131).OnClick();
        Assert.True(pageDefence.obj.btnSpecialMonsterModiSelect.interactable);
        Play.Do("call pageDefence.InitSpecialModiMonsterMake", "wait 1");
        long nPrice = GC.GetStorePrice(ActionStoreKey.eMonModi);

        // Each offered material card is clicked before StartSpecialMonsterModi.
        foreach (ScrollItemCard card in Cards(CardCmd.eMonModiMaterial))
        {
            card.OnClick();
        }
        Play.Do("call pageDefence.StartSpecialMonsterModi", "wait 4");
        // Gold falls by the eMonModi store price from the 1000 that BuyAtDealer set, and a monster
        // with sID 131 must now exist.
        Assert.Equal(1000 - nPrice, GC.nGold);
        Assert.DoesNotContain(GC.current.dictMonster.Keys, uID => listMaterial.Contains(uID));
        Assert.Contains(GC.current.dictMonster.Values, m => m.sID == 131);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
    }

    [Fact]
    public void ReadingABookToItsClearGivesItsEffectAndClearLeadsOn()
    {
        Play.NewGame();
        GC.AddBook(BookKey.eMWImperial1);
        // eMWImperial1 is set one read short of GetMaxBookReadCnt(…, 0), so the single read below
        // reaches the maximum: a maximum of 5 starts the count at 4.
        GC.GetPlayerBook(BookKey.eMWImperial1).nTotalReadCnt = BData.GetMaxBookReadCnt(BookKey.eMWImperial1, 0) - 1;
        // 이미 읽은 생화학 무기 책 1권과 3권: 둘 다 용사의 체력을 줄인다
        GC.AddBook(BookKey.eChemiBioWeapon1);
        GC.AddBook(BookKey.eChemiBioWeapon3);
        GC.GetPlayerBook(BookKey.eChemiBioWeapon1).nReadClearCnt = 1;
        GC.GetPlayerBook(BookKey.eChemiBioWeapon3).nReadClearCnt = 1;
        // eLVATK2 is absent before the read, so its presence afterwards follows from this read.
        Assert.DoesNotContain(LevelUpKey.eLVATK2, GC.current.listLevelUp);
        DungeonCard(CardCmd.eReadBook);
        // The book row is found by its displayed name, GC.GetBookName(eMWImperial1, true).
        Play.Do("call " + Play.Item<ScrollItemBook>(b => b.textName.text == GC.GetBookName(BookKey.eMWImperial1, true)) + ".OnClick", "call PopupBook.OnRead", "wait 3");

        Assert.Equal(1, GC.GetBookReadCount(BookKey.eMWImperial1));
        Assert.Contains(LevelUpKey.eLVATK2, GC.current.listLevelUp);
        // fHeroReduceHP must equal 1 minus the read values of both cleared weapon books, to 3
        // places: values of 0.1 and 0.05 give 0.85.
        Assert.Equal(1f - GC.GetBookReadValue(BookKey.eChemiBioWeapon1) - GC.GetBookReadValue(BookKey.eChemiBioWeapon3), (float)GC.fHeroReduceHP, 3);
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    [Fact]
    public void HeroUpgradeCardIsKeptAndShownInItsPopup()
    {
        Play.NewGame();
        Play.DayCard(TaskKey.eHeroUpgrade, 2f);
        List<ScrollItemHeroUpgrade> listCard = EngineLoop.AllObjects().Where(go => go.activeInHierarchy)
            .Select(go => go.GetComponent<ScrollItemHeroUpgrade>()).Where(c => c != null).ToList();
        // Three hero-upgrade cards are dealt; the second card's key is kept and the card is
        // clicked, which must show the confirm panel.
        Assert.Equal(3, listCard.Count);
        HeroUpgradeKey eKey = listCard[1].eKey;

        listCard[1].OnClick();
        Assert.True(pageDefence.obj.goHeroUpgradeConfirm.activeSelf);
        Play.Do("call pageDefence.OnSaveHeroUpgrade", "wait 4");
        Assert.Contains(GC.current.dictHeroUpgrade.Values, h => h.eKey == eKey);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);

        // The difficulty popup's hero-upgrade button opens PopupHeroUpgarde, whose card list must
        // hold an active card with the saved key.
        Play.Do("call pageDefence.OnClickDifficultMenu", "wait 1", "call PopupDifficult.OnClickHeroUpgrade", "wait 1");
        Assert.Contains("[PopupHeroUpgarde]", GameHost.Screen());
        PopupHeroUpgarde popup = EngineLoop.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<PopupHeroUpgarde>()).First(c => c != null);
        Assert.Contains(popup.listCard, c => c.gameObject.activeSelf && c.eKey == eKey);
    }

    [Fact]
    public void ActionCardTutorialStepsNextAndBackAndIsShownOnce()
    {
        Play.NewGame();
        pageDefence page = pageDefence.obj;
        // A fresh run shows the action-card tutorial at once, stores TutorialActionCard as 1 in
        // PlayerPrefs and starts on UI0226 with the back button hidden.
        Assert.True(page.goTutorial.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialActionCard", 0));
        Assert.Equal(BData.GetStrings("UI0226"), page.TextTutorial.text);
        Assert.False(page.goTutoBackButton.activeSelf);

        // Two Next presses reach UI0228, where Next is hidden; Back returns to UI0227 and shows
        // Next again.
        Play.Do("call pageDefence.OnClickTutorialNextButton", "call pageDefence.OnClickTutorialNextButton");
        Assert.Equal(BData.GetStrings("UI0228"), page.TextTutorial.text);
        Assert.False(page.goTutoNextButton.activeSelf);
        Play.Do("call pageDefence.OnClickTutorialBackButton");
        Assert.Equal(BData.GetStrings("UI0227"), page.TextTutorial.text);
        Assert.True(page.goTutoNextButton.activeSelf);
        Play.Do("call pageDefence.CloseTutorial");
        Assert.False(page.goTutorial.activeSelf);

        // 던전 카드의 설명은 처음 한 번만 나온다
        DungeonCard(CardCmd.eRest);
        // The first dungeon card shows the UI0231 title and stores TutorialDungeon as 1; the rest
        // confirmation and the tutorial are then both closed.
        Assert.Equal(BData.GetStrings("UI0231"), page.textTitle.text);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialDungeon", 0));
        Play.Do("call PopupMsg.ClickYes", "call pageDefence.CloseTutorial", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.False(page.goTutorial.activeSelf);
        // On the run's second dungeon deal the tutorial panel stays hidden.
        Play.DayCard(TaskKey.eDungeon, 2f);
        Assert.False(page.goTutorial.activeSelf);
    }

    [Fact]
    public void DungeonAndActionCardMenusShowTheirViewAndRollBackToTheCard()
    {
        Play.NewGame();
        GC.current.eLastActionEventKey = EventKey.eAmber;
        // The tutorial is closed before the event day opens.
        Play.Do("call pageDefence.CloseTutorial");
        Play.DayCard(TaskKey.eEvent);
        pageDefence page = pageDefence.obj;

        // The dungeon menu sets the UI type to eNone, shows the UI0089 string, hides the event
        // panel and shows the rollback button; RollbackUI restores eActionEvent and the panel and
        // hides the button.
        Play.Do("call pageDefence.OnClickDungeonMenu", "wait 1");
        Assert.Equal(UIActionType.eNone, GC.eDungeonUIType);
        Assert.Contains(BData.GetStrings("UI0089"), GameHost.Screen());
        Assert.False(page.goUIActionEvent.activeInHierarchy);
        Assert.True(page.topMenuRollbackButton.activeSelf);
        Play.Do("call pageDefence.RollbackUI", "wait 1");
        Assert.Equal(UIActionType.eActionEvent, GC.eDungeonUIType);
        Assert.True(page.goUIActionEvent.activeInHierarchy);
        Assert.False(page.topMenuRollbackButton.activeSelf);

        // The action-card menu switches to the card tree canvas and hides the event panel.
        Play.Do("call pageDefence.OnClickActionCardMenu", "wait 1");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.True(page.actionTreeCanvas.gameObject.activeInHierarchy);
        Assert.False(page.goUIActionEvent.activeInHierarchy);
        // 같은 단추를 다시 누르면 돌아간다
        Play.Do("call pageDefence.OnClickActionCardMenu", "wait 1");
        Assert.Equal(UIActionType.eActionEvent, GC.eDungeonUIType);
        Assert.True(page.goUIActionEvent.activeInHierarchy);
    }
}
