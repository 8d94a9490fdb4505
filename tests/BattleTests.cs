// Battles, powers, game over and rebirth, challenge clear: the defence scene's jobs.
using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the game through the static Play, GC and GameHost helpers, then checks GC
/// state, pageDefence.obj and the focused popup; "wait n" commands run the game forward before each
/// check.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// A challenge run: the GC calls of pageTitle.OnNewGame, then the defence scene.
    /// </summary>
    static void EnterChallenge(ChallengeBattleKey eChallenge, int nChallengeDiff)
    {
        BattleMode eMode = BattleMode.eChallenge;
        Play.ToTitle();
        // The mode, a test demon lord, the skin, the challenge and its difficulty all come from
        // the arguments or fixed keys, so every challenge test starts from the same setup.
        GC.SetStartData(eMode, MawangKey.eMWTest, 0, UnitSkinKey.eLilithDef, eChallenge, nChallengeDiff);
        GC.eBattleType = TaskKey.eNone;
        // Picks the start-option screen when GC.isBossKilled is set and the action-card tree
        // otherwise, the same choice a new game from the title makes.
        GC.eDungeonUIType = GC.isBossKilled ? UIActionType.eStartOption : UIActionType.eActionCardTree;
        GC.bNewGame = true;
        GC.eLastPower = PowerKey.eNone;
        GC.bLoadDefence = false;
        GC.RefreshAbsent();
        GC.RefreshRebirthStoreFactor();
        // Every GC field above is set before the scene loads, so the defence scene starts from
        // this state.
        EngineLoop.LoadScene("2_Defence");
        Play.Do("wait 2");
    }

    /// <summary>
    /// A run in the battle of a general battle card, heroes on their way.
    /// </summary>
    static void EnterBattle()
    {
        Play.NewGame();
        Play.DayCard(TaskKey.eGeneralBattle, 8f);
    }

    static void WaitBattleOver()
    {
        // At most 40 waits of 5 are taken, and the loop stops as soon as the screen leaves
        // eBattle. A battle that runs longer ends the loop, and the caller's next assertion fails
        // instead of the test hanging.
        for (int i = 0; i < 40 && GC.eDungeonUIType == UIActionType.eBattle; i++)
        {
            Play.Do("wait 5");
        }
    }

    static Unit[] Heroes()
    {
        // Dead heroes can still be in listAllUnit, so they are filtered out and only living heroes
        // are returned.
        return pageDefence.obj.listAllUnit.Where(u => u.isHero && !u.isDead).ToArray();
    }

    [Fact]
    public void BattleCardFightsToResultRewardAndNextDay()
    {
        Play.NewGame();
        // 함정 화상 책을 한 번 읽었다: 이웃이 몇이든 구역마다 책의 값 한 번
        GC.AddBook(BookKey.eTrapBurn);
        GC.GetPlayerBook(BookKey.eTrapBurn).nReadClearCnt = 1;
        Play.DayCard(TaskKey.eGeneralBattle, 8f);
        Assert.Equal(UIActionType.eBattle, GC.eDungeonUIType);
        Assert.Equal(TaskKey.eGeneralBattle, pageDefence.obj.eBattleKind);
        Assert.NotEmpty(Heroes());
        // The comparison is made to 3 decimal places for every battle area.
        Assert.All(GC.dictBattleArea.Values, a => Assert.Equal(GC.GetBookReadValue(BookKey.eTrapBurn), (float)a.fBurnBonus, 3));

        WaitBattleOver();
        Assert.Equal(UIActionType.eBattleResult, GC.eDungeonUIType);
        // A finished battle leaves eBattleReward in the reward list and at least one normal hero
        // kill counted.
        Assert.Contains(ItemType.eBattleReward, GC.listBattleReward);
        Assert.True(GC.GetLong(ValueKey.eNormalHeroKill) > 0);

        Play.Do("call pageDefence.ViewBattleResult");
        Assert.Equal(UIActionType.eBattleReward, GC.eDungeonUIType);
        // The first active reward card is taken as the gold reward. Selecting it must raise
        // GC.nGold and remove eGold from listBattleReward.
        ScrollItemCard gold = pageDefence.obj.listBattleRewardItem.First(c => c.gameObject.activeSelf);
        long nGold = GC.nGold;
        gold.SelectBattleReward();
        Assert.True(GC.nGold > nGold);
        Assert.DoesNotContain(ItemType.eGold, GC.listBattleReward);

        // NextDay asks for confirmation first. After yes, the tree comes back and the reward list
        // is emptied.
        Play.Do("call pageDefence.NextDay", "call PopupMsg.ClickYes", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.Empty(GC.listBattleReward);
    }

    [Fact]
    public void DamageKillsAHeroWhoLeavesTheFight()
    {
        EnterBattle();
        // 던전에 들어온 용사 (입구 밖의 용사는 아직 맞지 않는다); 용사 사이의 간격은 무작위다
        for (int i = 0; i < 20 && !Heroes().Any(u => u.nowArea != null); i++)
        {
            Play.Do("wait 1");
        }
        Unit hero = Heroes().First(u => u.nowArea != null);
        // listKill is a private field, so reflection reads it as an IList. Its count before the
        // kill is the baseline for the last assertion.
        int nKill = ((System.Collections.IList)typeof(pageDefence).GetField("listKill", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pageDefence.obj)).Count;

        float fHP = hero.fCurrentHP;
        hero.SetDamage(1f, true);
        Assert.True(hero.fCurrentHP < fHP);

        // Damage of the current HP plus 1 leaves no HP at all. After 3 waits the hero must be gone
        // from listAllUnit and listKill must have grown.
        hero.SetDamage(hero.fCurrentHP + 1f, true);
        Play.Do("wait 3");
        Assert.True(hero == null);
        Assert.DoesNotContain(hero, pageDefence.obj.listAllUnit);
        Assert.True(((System.Collections.IList)typeof(pageDefence).GetField("listKill", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pageDefence.obj)).Count > nKill);
    }

    [Fact]
    public void PowerSpendsManaAndIsRefusedWithout()
    {
        // 둘째 용사가 막 나온 때: 마왕에게 가장 가까운 용사는 먼저 들어와 싸우는 용사다
        Play.NewGame();
        Play.DayCard(TaskKey.eGeneralBattle, 1f);
        // Polls in steps of 0.05 for up to 200 tries (10 in all) until a second hero is on the
        // field.
        for (int i = 0; i < 200 && Heroes().Length < 2; i++)
        {
            Play.Do("wait 0.05");
        }
        PowerElt power = pageDefence.obj.listPower[0];
        int nCost = GC.GetPowerCost(power.eID);
        Assert.True(nCost > 0);

        // With mana one below the cost, the click is refused and the mana stays unchanged to 2
        // decimal places.
        GC.fMana = nCost - 1;
        power.OnClick();
        Assert.Equal(nCost - 1, GC.fMana, 2);

        float fHeroHP = Heroes().Sum(u => u.fCurrentHP);
        // With exactly the cost, the cast goes through: mana drops below 1 and the living heroes'
        // summed HP falls.
        GC.fMana = nCost;
        power.OnClick();
        Assert.True(GC.fMana < 1f); // spent; each hit of the demon lord gives back 0.1
        Assert.True(Heroes().Sum(u => u.fCurrentHP) < fHeroHP);

        // auto-cast and x3 speed stay off without their store items: the auto-cast switch is hidden
        Assert.Contains("refused: goAutoAtkElt is hidden", GameHost.Command("call pageDefence.toggledAutoAtk"));
        Assert.False(pageDefence.obj.bMWAutoAtk);
        // Presses the speed button five times and records Time.timeScale after each press. The
        // cycle must reach 2 but never 3.
        float[] arySpeed = Enumerable.Range(0, 5).Select(i => { Play.Do("call pageDefence.ChageAttach"); return Time.timeScale; }).ToArray();
        Assert.Contains(2f, arySpeed);
        Assert.DoesNotContain(3f, arySpeed);
    }

    [Fact]
    public void DeathOfTheDemonLordEndsTheRunAndRebirthReturnsToTitle()
    {
        Play.NewGame();
        int nRebirthExp = (int)GC.nUserRebirthExp;
        // Ten kills give the run a score, so the game over raises the rebirth experience.
        GC.AddLong(ValueKey.eNormalHeroKill, 10);

        // Healing by minus the current HP brings the demon lord to 0 and triggers the game over.
        GC.HealMawangByNumber(-GC.current.fMWHP);
        Play.Do("wait 1");
        Assert.IsType<PopupGameOver>(UIMgr.focused);
        Assert.False(GC.current.bActive);
        Assert.True(GC.nUserRebirthExp > nRebirthExp);
        // The run never reached day 100, so no difficulty is unlocked. Compare the capped-score
        // test, where day 100 raises nClearDiff.
        Assert.Equal(0, GC.nClearDiff);

        // GoToTitle is pressed twice with waits in between before the title scene is loaded.
        Play.Do("call PopupGameOver.GoToTitle", "wait 5", "call PopupGameOver.GoToTitle", "wait 5");
        Assert.Equal("1_Title", EngineLoop.strCurrentScene);
    }

    [Fact]
    public void GameOverThatRaisesTheDemonLordsLevelCongratulates()
    {
        Play.NewGame();
        // With 100000 kills, the game over screen shows no name or back text. The congratulation
        // popup with string UI0212 only appears after GoToTitle.
        GC.AddLong(ValueKey.eNormalHeroKill, 100000);
        GC.HealMawangByNumber(-GC.current.fMWHP);
        Play.Do("wait 1");
        Assert.DoesNotContain("txtName:", GameHost.Screen());
        Assert.DoesNotContain("textBack:", GameHost.Screen());

        Play.Do("call PopupGameOver.GoToTitle", "wait 3");

        Assert.Contains("[popupCongratulation]", GameHost.Screen());
        Assert.Contains("textMsg: " + BData.GetStrings("UI0212"), GameHost.Screen());
    }

    [Fact]
    public void GameOverScoreIsCappedAndDay100UnlocksNextDifficulty()
    {
        Play.NewGame();
        GC.nDay = 100;
        // The kill count alone far exceeds int.MaxValue. With the unlimited-score flag cleared,
        // the total shown is clipped to exactly int.MaxValue.
        GC.AddLong(ValueKey.eNormalHeroKill, long.MaxValue / 4);
        // 새 판은 상한이 없다 (GC.Rebirth가 표시를 켠다): 표시가 없는 판만 int 최대로 자른다
        GC.SetBool(ValueKey.eScoreUnlimitFromIntMaximum, false);

        GC.HealMawangByNumber(-GC.current.fMWHP);
        Play.Do("wait 1");
        Assert.Equal(int.MaxValue.ToString(), PopupGameOver.single.txtTotalPt.text);
        // Day 100 at game over unlocks the difficulty one above the current one.
        Assert.Equal(GC.nDifficult + 1, GC.nClearDiff);
    }

    [Fact]
    public void ChallengeClearsOnItsDayAndEarthquakeTakesRooms()
    {
        EnterChallenge(ChallengeBattleKey.eEarthquake, 0);
        // Sets the day to the clear day for difficulty 0 and marks one boss battle, so the tree
        // rebuild below finds the challenge finished.
        GC.nDay = GC.GetChallengeBattleClear(0);
        GC.nBossBattle = 1;
        int nRooms = GC.current.dictAreaBlueprint.Values.Count(a => a.eRoomID != RoomKey.eNone);

        // Rebuilding the tree runs the clear check. The earthquake challenge counts one clear and
        // removes exactly one built room.
        pageDefence.obj.actionTreeCanvas.InitActionTree();
        Play.Do("wait 1");
        Assert.Equal(1, GC.GetChallengeBattleClearCnt(ChallengeBattleKey.eEarthquake, 0));
        Assert.Equal(nRooms - 1, GC.current.dictAreaBlueprint.Values.Count(a => a.eRoomID != RoomKey.eNone));

        // The reward is taken through a confirmation, which leaves another PopupMsg open.
        // Confirming that and calling GameOver leads to PopupGameOver.
        Play.Do("call PopupMsg.ClickYes", "call PopupChallengeClear.GetReward", "wait 1");
        Assert.IsType<PopupMsg>(UIMgr.focused);
        Play.Do("call PopupMsg.ClickYes", "call PopupChallengeClear.GameOver", "wait 1");
        Assert.IsType<PopupGameOver>(UIMgr.focused);
    }
}
