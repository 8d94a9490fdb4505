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

        Play.Do("wait 3.5", "tap", "wait 3");

        Assert.Equal("1_Title", EngineLoop.strCurrentScene);
        Assert.Contains("[pageTitle]", GameHost.Screen());
    }
}
