/*
 * Drives the first screens through GameHost commands: the splash page, the change to the 1_Title
 * scene after a tap, the title's first buttons and music, and the Escape key's quit prompt. Each
 * test starts fresh through Play and reads its results from GameHost.Screen, EngineLoop, UIMgr and
 * Application.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashShowsStartLineThenTapChangesToTitle()
    {
        Play.Start();
        Assert.Contains("[pageStart]", GameHost.Screen());
        Assert.Contains("textStart:", GameHost.Screen());

        Play.Do("wait 3.5", "tap");
        // The page's effect is registered by the tap itself, before the following wait finishes
        // the change of scene.
        Assert.True(UIMgr.dictPlayEffectList.ContainsKey("Menu3D_pageStart"));
        Play.Do("wait 3");

        Assert.Equal("1_Title", EngineLoop.strCurrentScene);
        Assert.Contains("[pageTitle]", GameHost.Screen());
    }

    [Fact]
    public void TitleOpensOnNewGameWithIntroMusic()
    {
        Play.ToTitle();

        string strScreen = GameHost.Screen();
        Assert.Contains("textNewGame: New Game", strScreen);
        Assert.DoesNotContain("textContinue", strScreen);
        Assert.DoesNotContain("textNext", strScreen);
        Assert.Equal("intro", UIMgr.musicAudioSource.clip.name);
    }

    [Fact]
    public void EscapeOnMainMenuAsksQuitAndYesQuits()
    {
        Play.ToTitle();

        Play.Do("key Escape");
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Assert.Contains("Quit the game?", GameHost.Screen());
        // Opening the prompt alone must not quit; only ClickYes sets the flag.
        Assert.False(Application.bQuit);

        Play.Do("call PopupMsg.ClickYes");
        Assert.True(Application.bQuit);
    }
}
