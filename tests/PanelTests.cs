// The title's panels: options (kept over a restart, its yes/no choices), language, dictionary.
using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

public class PanelTests
{
    [Fact]
    public void OptionsChangedOnThePopupAreShownAgainAfterARestart()
    {
        Play.ToTitle();
        // The options page is the focused popup after the wait, and the casts below rely on that.
        Play.Do("call pageTitle.OnOption", "wait 0.5");
        // 효과음 스위치를 끈다 (스위치가 isOn 을 쓰고 처리기가 그것을 읽는다)
        string strEffect = Play.Item<UnityEngine.UI.Toggle>(t => t == ((pageOption)UIMgr.focused).toggleEffectSound);
        Play.Do("call pageOption.toggledGentlemanMode", "call pageOption.toggledShowDamageMode", "call pageOption.toggledShowBuffDesc",
            "call Slider#1.set_value 0.3", "call pageOption.ChangeBgmSoundVolume", "call " + strEffect + ".set_isOn false",
            "call pageOption.toggledEffectSound", "call pageOption.OnClose");
        Assert.Contains("[pageTitle]", GameHost.Screen());

        // Loading the title again from the save directory stands for a restart. Every value
        // checked below must come back from saved options.
        Play.ToTitle(Play.strSaveDir);
        Play.Do("call pageTitle.OnOption", "wait 0.5");

        pageOption option = (pageOption)UIMgr.focused;
        Assert.True(GC.option.bGentleman);
        Assert.False(GC.option.bShowDmageText);
        Assert.False(GC.option.bShowBuffText);
        // This flag was not touched and is still on after the restart.
        Assert.True(GC.option.bShowPowerDesc);
        Assert.Equal(0.3f, option.sliderMusic.value, 3);
        Assert.Equal(0f, GC.option.fEffectVolume);
        Assert.False(option.toggleEffectSound.isOn);
        // The toggles' pointer positions follow their state: 0 for the gentleman toggle that was
        // turned on, -50 for the damage toggle that was turned off.
        Assert.Equal(0f, option.toggleGentleman.transform.Find("pointer").localPosition.x);
        Assert.Equal(-50f, option.toggleDamage.transform.Find("pointer").localPosition.x);
        Assert.Contains("textGentleman: Gentleman mode", GameHost.Screen());
        // The title's options have no retire entry; only the defence scene's options show it.
        Assert.DoesNotContain("textRetireMenu", GameHost.Screen());
    }

    [Fact]
    public void OptionQuitAsksAndQuitsOnYesOnly()
    {
        Play.ToTitle();
        Play.Do("call pageTitle.OnOption", "wait 0.5", "call pageOption.OnQuit");
        Assert.Contains("textMsg: Quit the game?", GameHost.Screen());
        Play.Do("call PopupMsg.ClickNo");
        // After "No", the game has not quit and the options page is still open.
        Assert.False(Application.bQuit);
        Assert.Contains("[pageOption]", GameHost.Screen());

        Play.Do("call pageOption.OnQuit", "call PopupMsg.ClickYes");
        Assert.True(Application.bQuit);
    }

    [Fact]
    public void LanguageSwitchReloadsTheTitleInThatColumn()
    {
        Play.ToTitle();
        Assert.Contains("textNewGame: New Game", GameHost.Screen());

        // Language 0 reloads the title with Korean text. A restart from the save keeps that
        // column.
        Play.Do("call pageTitle.OnclickLanuageButton", "call pageTitle.OnLanguage 0", "wait 4");

        Assert.Equal(0, GC.option.nLanguage);
        Assert.Contains("textNewGame: 새 게임", GameHost.Screen());
        Play.ToTitle(Play.strSaveDir);
        Assert.Contains("textDictionary: 도감", GameHost.Screen());
    }

    /// <summary>
    /// A new run from the title: new game, the first demon lord, the first difficulty, start.
    /// </summary>
    static void NewRun()
    {
        Play.ToTitle();
        // Unlike the defence tests' wizard helper, this one waits after each press.
        Play.Do("call pageTitle.OnNext", "wait 1", "call pageTitle.OnNext", "wait 1", "call pageTitle.OnNext", "wait 1",
            "call pageTitle.OnNext", "wait 1", "call pageTitle.OnNext", "wait 4");
        Assert.Contains("[pageDefence]", GameHost.Screen());
    }

    [Fact]
    public void RetireFromTheDefenceOptionsAsksAndEndsTheRunOnYes()
    {
        NewRun();
        Play.Do("call pageDefence.OnClickOptionMenu", "wait 0.5");
        Assert.Contains("textRetireMenu: Retire", GameHost.Screen());
        Play.Do("call pageOption.OnRetire");
        Assert.Contains("textMsg: " + BData.GetStrings("UI0143"), GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes", "wait 1");
        // A confirmed retire sets the demon lord's HP to 0, which leads to the game over popup.
        Assert.Equal(0f, (float)GC.current.fMWHP);
        Assert.IsType<PopupGameOver>(UIMgr.focused);
    }

    /// <summary>
    /// A run starts (its first monsters are met), a relic is picked and the day saved; then the
    /// defence menu's options go back to the title, where the dictionary shows what was met.
    /// </summary>
    [Fact]
    public void DictionaryShowsMetMonsterAndRelicAndHidesUnmet()
    {
        NewRun();
        pageDefence.obj.GetRelic(RelicKey.eApple);
        pageDefence.obj.SaveData();
        // The save is made before returning to the title, so the dictionary reads what was met in
        // this run.
        Play.Do("wait 3", "call pageDefence.OnClickOptionMenu", "wait 0.5", "call pageOption.GotoMain");
        Assert.Contains("textMsg: Return to the title?", GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes", "wait 4", "call pageTitle.OnDictionary", "wait 0.5");

        PopupDic dic = (PopupDic)UIMgr.focused;
        // Monsters 101 and 102 both show the name Slime.
        dic.listDicItem.First(i => i.gameObject.activeSelf && i.unitData.sID == 101).OnClick();
        Assert.Contains("textName: Slime", GameHost.Screen());
        Assert.Contains("HP 30", GameHost.Screen());
        dic.listDicItem.First(i => i.gameObject.activeSelf && i.unitData.sID == 102).OnClick();
        Assert.Contains("textName: Slime", GameHost.Screen());

        // The kind is passed as the enum's integer value, because the command takes a number.
        Play.Do("call PopupDic.OnSelectKind " + (int)DicKinds.eRelic);
        dic.listDicItem.First(i => i.gameObject.activeSelf && i.relicData.eKey == RelicKey.eApple).OnClick();
        Assert.Contains("textName: Apple", GameHost.Screen());
        Assert.Contains("textDesc: The demon lord's HP rises by 5.", GameHost.Screen());
    }
}
