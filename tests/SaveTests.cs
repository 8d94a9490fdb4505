// Saves across starts of the program, the cloud save, achievements and leaderboards.
using System;
using System.IO;
using CALMENO;
using GooglePlayGames;
using Xunit;

/// <summary>
/// Each test starts the program through Play, which swaps in a new GC.current and GC.option before
/// the host starts. A later start that is given Play.strSaveDir can therefore only see a value if
/// that value was read back from the first start's save folder.
/// </summary>
public class SaveTests
{
    [Fact]
    public void RunAndOptionsSavedInOneStartAreLoadedByTheNext()
    {
        Play.ToTitle();
        GC.current.listLogRoom.Add(RoomKey.eBattle);
        // Writes the run with eBattle added. The language is then changed only through the title's
        // language buttons, with no second save call, so the test expects that flow to store the
        // option on its own.
        SaveManager.PlayerDataSave();
        Play.Do("call pageTitle.OnclickLanuageButton", "call pageTitle.OnLanguage 1", "wait 3");

        // Reusing the folder makes this a second start over the same files. Start has just
        // replaced the in-memory state, so the three asserts below check what was loaded from
        // disk.
        Play.ToTitle(Play.strSaveDir);

        Assert.Contains(RoomKey.eBattle, GC.current.listLogRoom);
        Assert.Equal(1, GC.option.nLanguage);
        // An untouched save must leave the VIP flag down; the next test raises it on purpose.
        Assert.False(GC.isVIP);
    }

    [Fact]
    public void TamperedSaveSetsTheVipFlagWhichBlocksSaving()
    {
        // 마석이 50000을 넘는 저장: 다음 시작의 CheckVIP가 표시를 세운다
        Play.ToTitle();
        // At 10 maseog per rebirth level, 6000 levels come to 60000 maseog, which is above the
        // 50000 limit named in the comment above.
        GC.nUserRebirthLv = 6000;
        SaveManager.PlayerDataSave();

        Play.ToTitle(Play.strSaveDir);
        Assert.True(GC.isVIP);
        GC.current.listLogRoom.Add(RoomKey.eBattle);
        // With the flag up, this save is expected to write nothing, so the eBattle added here must
        // be missing after the next start.
        SaveManager.PlayerDataSave();

        Play.ToTitle(Play.strSaveDir);
        Assert.DoesNotContain(RoomKey.eBattle, GC.current.listLogRoom);
    }

    [Fact]
    public void CloudSaveIsLoadedBackInTheNextStartAndReplacesTheRun()
    {
        Play.ToTitle();
        Play.Do("call pageTitle.OnShowCloudData");
        // Before any upload, the summary line shows the empty-cloud text UI0275.
        Assert.Contains("textCloudData: " + BData.GetStrings("UI0275"), GameHost.Screen());   // 빈 클라우드

        GC.current.listLogRoom.Add(RoomKey.eBattle);
        Play.Do("call PopupCloudData.CloudSave");
        Assert.Contains("textCloudData: " + BData.GetStrings("UI0123") + " : 1", GameHost.Screen());
        // Clearing the run and saving it locally makes the local file and the cloud copy differ.
        // This lets the empty list after the next start, followed by eBattle after CloudLoad,
        // prove that the load came from the cloud.
        GC.current.listLogRoom.Clear();
        SaveManager.PlayerDataSave();

        Play.ToTitle(Play.strSaveDir);
        Assert.Empty(GC.current.listLogRoom);
        Play.Do("call pageTitle.OnShowCloudData", "call PopupCloudData.CloudLoad", "wait 3");
        Assert.Contains(RoomKey.eBattle, GC.current.listLogRoom);
        // After CloudLoad and its wait, the screen is expected to be back on the title page.
        Assert.Contains("[pageTitle]", GameHost.Screen());

        // One more start shows that the run pulled from the cloud was also written to the local
        // save.
        Play.ToTitle(Play.strSaveDir);
        Assert.Contains(RoomKey.eBattle, GC.current.listLogRoom);
    }

    [Fact]
    public void CloudRefusesWithoutSignInAndWhenTheDeviceHasMorePurchases()
    {
        // This flag is static and tests run one at a time, so the finally block must put it back
        // or later tests would run without sign-in.
        PlayGamesClient.bSignInAvailable = false;
        try
        {
            Play.ToTitle();
            Play.Do("call pageTitle.OnShowCloudData");
            Assert.Contains("textCloudData: " + BData.GetStrings("UI0282"), GameHost.Screen());
            Play.Do("call PopupCloudData.CloudSave");
            Assert.Contains("[PopupMsg]", GameHost.Screen());
            // A refused upload must not create the cloud file in the save folder.
            Assert.False(File.Exists(Path.Combine(Play.strSaveDir, "cloud", "GameData.sav")));
        }
        finally
        {
            PlayGamesClient.bSignInAvailable = true;
        }

        // 클라우드에 올린 뒤 금단의 묶음을 산 기기: 구매가 적은 클라우드는 불러오지 않는다
        Play.ToTitle();
        Play.Do("call pageTitle.OnShowCloudData", "call PopupCloudData.CloudSave");
        // The device now records a shop purchase that the cloud copy lacks, so CloudLoad refuses
        // with UI0288 and keeps the local purchase.
        GC.current.dictShop[ShopID.eOriMawangPack] = 1;
        Play.Do("call PopupCloudData.CloudLoad");
        Assert.Contains("textMsg: " + BData.GetStrings("UI0288"), GameHost.Screen());
        Assert.True(GC.current.dictShop.ContainsKey(ShopID.eOriMawangPack));
    }

    [Fact]
    public void QuestStepsNewGameAndGameOverReportToPlayGamesAndTheViewsShowThem()
    {
        Play.ToTitle();
        // Play.Start resets only the static tables of ResourceMgr and ParticleMgr, so these static
        // records could still hold entries from an earlier test and are cleared here.
        PlayGamesClient.dictProgress.Clear();
        PlayGamesClient.dictScore.Clear();
        GC.SetLog(LogKey.eDaysMaxDiff0, 20);
        GC.CompleteQuest(QuestType.eSurvivalDays);
        GC.CompleteQuest(QuestType.eSurvivalDays);
        Assert.True(PlayGamesClient.dictProgress.ContainsKey(GPGSIds.achievement_survive_20_days_in_any_difficulty));

        // A score for eMWTest is expected to be filed under the lilith leaderboard id.
        GPGSMgr.single.ReportLeaderBoard(MawangKey.eMWTest, ChallengeBattleKey.eNone, 0, 1234);
        Assert.Equal(1234, PlayGamesClient.dictScore[GPGSIds.leaderboard_lilith]);

        // Play.Log captures what the call writes to Console.Error; the leaderboard view prints
        // each id followed by its score.
        Assert.Contains(GPGSIds.leaderboard_lilith + " 1234", Play.Log("call pageTitle.OnShowLeaderboard"));
        Assert.Contains(GPGSIds.achievement_survive_20_days_in_any_difficulty, Play.Log("call pageTitle.OnShowAchievement"));

        // 새 게임: 그 마왕의 업적
        Play.Do("call pageTitle.OnNext");
        // Item turns the eMWTest entry into its "TYPE#N" position, so SelectMW picks it before the
        // rest of the wizard runs.
        Play.Do("call pageTitle.SelectMW " + Play.Item<ScrollItemMawang>(m => m.eKey == MawangKey.eMWTest), "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle",
            "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 4");
        Assert.True(PlayGamesClient.dictProgress.ContainsKey(GPGSIds.achievement_lilith));
    }
}
