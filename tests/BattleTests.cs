using System;
using CALMENO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests
{
    readonly ITestOutputHelper output;
    public BattleTests(ITestOutputHelper output) { this.output = output; }

    /// <summary>
    /// The title's new game (pageTitle.OnNewGame's GC calls), then the defence scene.
    /// </summary>
    static void EnterRun(BattleMode eMode = BattleMode.eNormal, ChallengeBattleKey eChallenge = ChallengeBattleKey.eNone, int nChallengeDiff = -1)
    {
        Play.ToTitle();
        GC.SetStartData(eMode, MawangKey.eMWTest, 0, UnitSkinKey.eLilithDef, eChallenge, nChallengeDiff);
        GC.eBattleType = TaskKey.eNone;
        GC.eDungeonUIType = GC.isBossKilled ? UIActionType.eStartOption : UIActionType.eActionCardTree;
        GC.bNewGame = true;
        GC.eLastPower = PowerKey.eNone;
        GC.bLoadDefence = false;
        GC.RefreshAbsent();
        GC.RefreshRebirthStoreFactor();
        EngineLoop.LoadScene("2_Defence");
        Play.Do("wait 2");
    }

    static object F(object o, string s) { return o.GetType().GetField(s, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(o); }

    [Fact]
    public void Scratch()
    {
        EnterRun();
        GC.eBattleType = TaskKey.eGeneralBattle;
        GC.eDungeonUIType = UIActionType.eBattle;
        EngineLoop.LoadScene("2_Defence");
        Play.Do("wait 2");
        output.WriteLine(EngineLoop.strCurrentScene + " ui=" + GC.eDungeonUIType + " units=" + pageDefence.obj.listAllUnit.Count + " mana=" + GC.fMana + " heroes=" + ((System.Collections.Generic.List<short>)F(pageDefence.obj, "listTempCreateHero")).Count + " idx=" + F(pageDefence.obj, "nCreateHeroListIdx"));
        foreach (var a in GC.current.dictAreaBlueprint.Values) output.WriteLine(a.uID + " " + a.nGridX + "," + a.nGridY + " " + a.eRoomID + " " + string.Join(";", ((System.Collections.Generic.Dictionary<long, Area>)F(pageDefence.obj, "dictArea")).ContainsKey(a.uID) ? ((System.Collections.Generic.Dictionary<long, Area>)F(pageDefence.obj, "dictArea"))[a.uID].listWayPointPos : new System.Collections.Generic.List<Vector2>()));
        foreach (var kv in pageDefence.obj.dictStartPos) output.WriteLine("start " + kv.Key.position + " -> " + kv.Value);
        Play.Do("wait 20");
        foreach (var u in pageDefence.obj.listAllUnit) output.WriteLine((u.isHero ? "H " : "M ") + u.eState + " " + u.eMoving + " " + u.transform.position + " area=" + (u.nowArea == null ? "null" : u.nowArea.uAreaUID.ToString()) + " hp=" + u.fCurrentHP + " pts=" + string.Join(";", u.listMovePoint));
        output.WriteLine(EngineLoop.strCurrentScene + " ui=" + GC.eDungeonUIType + " units=" + pageDefence.obj.listAllUnit.Count + " mana=" + GC.fMana + " heroes=" + ((System.Collections.Generic.List<short>)F(pageDefence.obj, "listTempCreateHero")).Count + " idx=" + F(pageDefence.obj, "nCreateHeroListIdx"));
        output.WriteLine(GameHost.Screen());
    }
}
