/*
 * Walks pageTitle's new-game wizard by calling its handlers through GameHost in the order a player
 * would tap them: demon lord, power, battle mode, difficulty and then the start into the 2_Defence
 * scene. Other tests start again on a saved run to continue or retire it, and RetiredRunWith
 * builds a save that holds rebirth store items so that the carry-over and ban limits can be
 * checked. Expected refusals are read from GameHost.Command, because Play.Do fails the test on any
 * "refused" output.
 */
using CALMENO;
using UnityEngine;
using Xunit;

// The title's jobs: the new game wizard into the defence scene, continue, retire, challenges.
public class TitleTests
{
    static pageTitle Title { get { return pageTitle.obj; } }

    [Fact]
    public void NewGameWizardBuildsTheRunAndOpensDefence()
    {
        Play.ToTitle();
        // Setting the cleared difficulty to 2 keeps difficulty 1 unlocked for ChangeDiff below.
        GC.nClearDiff = 2;

        Play.Do("call pageTitle.OnNext");
        // Item gives the "TYPE#N" position of the matching active entry, so these picks do not
        // depend on list order.
        Play.Do("call pageTitle.SelectMW " + Play.Item<ScrollItemMawang>(m => m.eKey == MawangKey.eMWTest2));
        Play.Do("call pageTitle.SelectMWPower " + Play.Item<ScrollItemPower>(p => p.eKey == PowerKey.eBatswarm));
        Assert.Contains("textMWStory: MWDSC_eMWTest2", GameHost.Screen());
        Play.Do("call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext", "call pageTitle.ChangeDiff 1");
        Assert.Contains("textDiffNum: 1", GameHost.Screen());
        Play.Do("call pageTitle.OnNext");
        Assert.Contains("textBattlePreviewMWLv: " + BData.GetMawang(MawangKey.eMWTest2).strName, GameHost.Screen());
        Play.Do("call pageTitle.OnNext", "wait 4");

        Assert.Equal("2_Defence", EngineLoop.strCurrentScene);
        Assert.Equal(MawangKey.eMWTest2, GC.current.eMawang);
        Assert.Equal(1002, GC.current.dataMW.sID);
        Assert.Equal(1, GC.nDifficult);
        Assert.True(GC.current.bActive);
        // A new run is expected to begin with at least 100 gold and with monsters 101 and 104
        // among its own.
        Assert.True(GC.nGold >= 100);
        Assert.Contains(GC.current.dictMonster.Values, m => m.sID == 101);
        Assert.Contains(GC.current.dictMonster.Values, m => m.sID == 104);
    }

    [Fact]
    public void ContinueOpensDefenceOnTheSavedRun()
    {
        Play.NewGame();
        // The monster count is taken before starting again, so that continuing can be shown to
        // load the same run.
        int nMonster = GC.current.dictMonster.Count;

        Play.ToTitle(Play.strSaveDir);
        Assert.Contains("textContinue: Continue", GameHost.Screen());
        Assert.Contains("textRetire: Retire", GameHost.Screen());
        // With a run in progress, the title offers Continue and Retire in place of New Game.
        Assert.DoesNotContain("textNewGame", GameHost.Screen());
        Play.Do("call pageTitle.OnContinuingGame", "wait 4");

        Assert.Equal("2_Defence", EngineLoop.strCurrentScene);
        Assert.Equal(MawangKey.eMWTest, GC.current.eMawang);
        Assert.Equal(nMonster, GC.current.dictMonster.Count);
        // Continuing must not mark the run as a new game.
        Assert.False(GC.bNewGame);
    }

    [Fact]
    public void RetireAsksThenEndsTheRunInGameOver()
    {
        Play.NewGame();
        Play.ToTitle(Play.strSaveDir);

        Play.Do("call pageTitle.OnRetire");
        Assert.Contains("Retire this run?", GameHost.Screen());
        // Accepting the retire prompt ends the run at once: the game-over popup is shown, the
        // demon lord's HP is 0 and the run is inactive.
        Play.Do("call PopupMsg.ClickYes");

        Assert.Contains("[PopupGameOver]", GameHost.Screen());
        Assert.Equal(0f, (float)GC.current.fMWHP);
        Assert.False(GC.current.bActive);
    }

    [Fact]
    public void BattleModeTutorialCloses()
    {
        Play.ToTitle();
        // Two steps into the wizard reach the battle mode step, which opens with tutorial text
        // UI0357.
        Play.Do("call pageTitle.OnNext", "call pageTitle.OnNext");
        Assert.Contains("TextTutorial: " + BData.GetStrings("UI0357"), GameHost.Screen());

        Play.Do("call TutorialControl.CloseTutorial");

        Assert.DoesNotContain(BData.GetStrings("UI0357"), GameHost.Screen());
        // The second close is refused because goTutorial is already hidden.
        Assert.Contains("refused: goTutorial is hidden", GameHost.Command("call TutorialControl.CloseTutorial"));
    }

    [Fact]
    public void ChallengeIsPickedFromTheListThroughItsPopup()
    {
        Play.ToTitle();
        Play.Do("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectChallengeBattle");
        Assert.Contains(BData.GetStrings("UI0363"), GameHost.Screen());
        // While the cleared difficulty is low, picking a challenge shows UI0363, which the player
        // dismisses; raising nClearDiff to 10 then lets the same pick go through.
        Play.Do("call PopupMsg.ClickYes");

        GC.nClearDiff = 10;
        Play.Do("call pageTitle.SelectChallengeBattle", "call pageTitle.OnNext");
        Assert.Equal(BattleMode.eChallenge, Title.eSelectBattleMode);
        string strFirst = GameHost.Screen();
        Play.Do("call pageTitle.NextChallenge");
        Assert.NotEqual(strFirst, GameHost.Screen());
        Play.Do("call pageTitle.BackChallenge");
        // Stepping forward and back must restore exactly the same screen text.
        Assert.Equal(strFirst, GameHost.Screen());

        Play.Do("call pageTitle.ViewChallengeBattle");
        Assert.Contains("[PopupChallengeBattle]", GameHost.Screen());
        Play.Do("call PopupChallengeBattle.SelectNormal");
        // A Normal pick shows the UI0364 message; after it is dismissed, Easy is picked and the
        // challenge is confirmed.
        Assert.Contains(BData.GetStrings("UI0364"), GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes", "call PopupChallengeBattle.SelectEasy", "call PopupChallengeBattle.SelectChallenge");

        Assert.Contains("textSelectChallengeBattleName:", GameHost.Screen());
        Play.Do("call pageTitle.ViewChallengeDifficult");
        Assert.Contains("[PopupDifficult]", GameHost.Screen());
    }

    [Fact]
    public void LockedDemonLordIsRefusedWithItsMessage()
    {
        Play.ToTitle();
        Play.Do("call pageTitle.OnNext");
        Play.Do("call pageTitle.SelectMW " + Play.Item<ScrollItemMawang>(m => m.eKey == MawangKey.eMWTest3));
        Assert.Contains("txtMainMWLock: " + BData.GetStrings("UI0265"), GameHost.Screen());

        Play.Do("call pageTitle.OnNext");

        // Moving on with a locked demon lord is refused with UI0366, and after the popup the
        // wizard stays on the demon lord step.
        Assert.Contains(BData.GetStrings("UI0366"), GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes");
        Assert.Contains("txtMWName:", GameHost.Screen());
    }

    [Fact]
    public void DifficultyAboveTheClearedOneIsLocked()
    {
        Play.ToTitle();
        GC.nClearDiff = 1;
        Play.Do("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.ChangeDiff 1");
        // With difficulty 1 as the highest cleared, the next difficulty cannot be selected and its
        // lock is shown.
        Assert.True(Title.btnDiffSelectRight.interactable == false);
        Assert.True(Title.goDiffSelectLock.activeInHierarchy);

        Play.Do("call pageTitle.WarnDiffLock");

        Assert.Contains(BData.GetStrings("UI0194"), GameHost.Screen());
    }

    // 한 판을 마치고(포기) 환생 상점에서 산 것을 가진 저장으로 다시 시작한다
    static void RetiredRunWith(params ValueKey[] items)
    {
        Play.NewGame();
        Play.ToTitle(Play.strSaveDir);
        // Retiring ends the run, and the game-over steps return to the title. The rebirth store
        // purchase is then made directly through GC and saved, so the next start loads it.
        Play.Do("call pageTitle.OnRetire", "call PopupMsg.ClickYes", "call PopupGameOver.GoToTitle", "call PopupGameOver.GoToTitle", "wait 4");
        GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1);
        foreach (ValueKey eKey in items)
        {
            GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, eKey);
        }
        SaveManager.PlayerDataSave();
        Play.ToTitle(Play.strSaveDir);
    }

    [Fact]
    public void CarryOverIsCappedAndUnusedSlotsAreConfirmedBeforeStart()
    {
        RetiredRunWith(ValueKey.eSuccessionMon, ValueKey.eMonsterContainer);
        Play.Do("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectSuccMon ScrollItemSuccPlayerMon#1");
        // The carry-over limit is 1, so a second pick is refused with UI0218 instead of being
        // added.
        Assert.Contains("textSuccCnt: 1/1", GameHost.Screen());
        Play.Do("call pageTitle.SelectSuccMon ScrollItemSuccPlayerMon#2");
        Assert.Contains(BData.GetStrings("UI0218"), GameHost.Screen());

        Play.Do("call PopupMsg.ClickYes", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext");
        Assert.Contains("[PopupBattleConfirm]", GameHost.Screen());
        // After the popup the player goes on, and the confirmation shows an unused slot (0 of 1)
        // before the game is allowed to start.
        Assert.Contains("textCnt: 0/1", GameHost.Screen());
        Play.Do("call PopupBattleConfirm.StartGame", "wait 4");

        Assert.Equal("2_Defence", EngineLoop.strCurrentScene);
        Assert.Single(GC.current.listSuccMonster);
        // Exactly one monster is carried over and nothing fills the unused slot.
        Assert.Empty(GC.current.listSaveMonster);
    }

    [Fact]
    public void BansStopAtTheirCap()
    {
        RetiredRunWith(ValueKey.eMonsterBan);
        Play.Do("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext");
        Assert.Contains("textBanCnt: 0/1", GameHost.Screen());

        Play.Do("call pageTitle.OnSelectBanItem DicItem#1", "call pageTitle.AddBanMonster");
        // The ban limit is 1; after one ban the add button is disabled for the next pick, and the
        // count stays at 1/1.
        Assert.Contains("textBanCnt: 1/1", GameHost.Screen());
        Play.Do("call pageTitle.OnSelectBanItem DicItem#2");

        Assert.Contains("refused: btnAddBanDetail is not interactable", GameHost.Command("call pageTitle.AddBanMonster"));
        Assert.Contains("textBanCnt: 1/1", GameHost.Screen());
    }
}
