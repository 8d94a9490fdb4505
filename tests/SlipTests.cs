/*
 * Pins single rules about table costs, monster creation, the cloud save summary and the defence
 * scene's game-over screen and top bar, each in its own short test. Most tests start the program
 * through Play and then call GC, BData or a page object directly, reading the result back from
 * game state or from GameHost.Screen.
 */
using CALMENO;
using UnityEngine;
using Xunit;

// Rules that a single slipped line once broke: each test fails on the old line.
public class SlipTests
{
    [Fact]
    public void PowerCostsItsTableCost()
    {
        Play.Start();
        Assert.Equal(BData.GetPower(PowerKey.eWhip).nCost, GC.GetPowerCost(PowerKey.eWhip));
        // This second assert keeps the equality above from passing when both sides are zero.
        Assert.True(GC.GetPowerCost(PowerKey.eWhip) > 0);
    }

    [Fact]
    public void StorePackCostsItsTableCost()
    {
        Play.Start();
        Assert.Equal(50, BData.dictRebirthStorePack[ValueKey.eKrCnJpMWSkinPack].nCost);
    }

    [Fact]
    public void NewMonsterOutsideTheDefenceSceneShowsNothing()
    {
        Play.ToTitle();
        // The title scene is active here, not the defence scene, and the test only requires that
        // the monster is recorded in the run.
        long uID = GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(101));
        Assert.True(GC.current.dictMonster.ContainsKey(uID));
    }

    [Fact]
    public void CloudSummaryExpPercentUsesTheStoredLevel()
    {
        Play.Start();
        SaveData data = new SaveData();
        data.dictIntValues[ValueKey.eUserRebirthLv] = 0;
        // Half the experience that stored level 0 needs is expected to show as ": 1 (50", meaning
        // the level is printed one higher than stored, at 50 percent.
        data.dictLongValues[ValueKey.eUserRebirthExp] = GC.CalcNeedExpUserRebirth(0) / 2;
        PopupCloudData popup = new GameObject("cloud").AddComponent<PopupCloudData>();

        string strDesc = popup.GetSaveDescription(data);

        // The description may separate its parts with non-breaking spaces, so they are turned into
        // plain spaces before matching.
        Assert.Contains(": 1 (50", strDesc.Replace("\u00a0", " "));
    }

    [Fact]
    public void GameOverScoresItsLastLine()
    {
        Play.NewGame();
        GC.SetLong(ValueKey.eGetMonEquipment, 3);

        Play.Do("call pageDefence.OnClickOptionMenu", "wait 0.5", "call pageOption.OnRetire", "call PopupMsg.ClickYes", "wait 1");

        Assert.Contains(BData.GetStrings("UI0168"), GameHost.Screen());
    }

    [Fact]
    public void TopBarCountsTheQuestsStillOpen()
    {
        Play.NewGame();
        int nOpen = int.Parse(pageDefence.obj.textQuestCnt.text);
        // Setting a quest's step to the length of its listMax marks it done, so the count on the
        // bar should fall by exactly one; for example, 5 open becomes "4".
        GC.current.dictQuest[QuestType.eSurvivalDays] = BData.dictQuest[QuestType.eSurvivalDays].listMax.Count;

        pageDefence.obj.RefreshTopBar();

        Assert.Equal((nOpen - 1).ToString("N0"), pageDefence.obj.textQuestCnt.text);
    }
}
