// The defence scene ("2_Defence"): entering a run, start options, carry-overs, the day's card, rooms, monsters, card pickers.
using System;
using System.IO;
using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

public class DefenceTests
{
    /// <summary>
    /// A new run as pageTitle.OnNewGame starts it (the first demon lord, normal mode), then the scene "2_Defence".
    /// </summary>
    static void NewRun(bool bBossKill = false, TaskKey eFirstDay = TaskKey.eNone)
    {
        Play.ToTitle();
        GC.current.bBossKill = bBossKill;
        GC.SetStartData(BattleMode.eNormal, BData.dictMawang.Keys.First(), 0, UnitSkinKey.eNone);
        for (int x = 0; eFirstDay != TaskKey.eNone && x < GC.current.eTaskTree.GetLength(0); x++)
        {
            if (GC.current.eTaskTree[x, 0] != TaskKey.eUnDeploy)
            {
                GC.current.eTaskTree[x, 0] = eFirstDay;
            }
        }
        GC.eBattleType = TaskKey.eNone;
        GC.eDungeonUIType = GC.isBossKilled ? UIActionType.eStartOption : UIActionType.eActionCardTree;
        GC.bNewGame = true;
        GC.eLastPower = PowerKey.eNone;
        GC.bLoadDefence = false;
        GC.RefreshAbsent();
        GC.RefreshRebirthStoreFactor();
        UIMgr.ChangeScene("2_Defence", 1f, 2f, Color.black);
        Play.Do("wait 4");
    }

    [Fact]
    public void Scratch()
    {
        TextWriter err = Console.Error;
        using (StreamWriter sw = new StreamWriter("/tmp/defence/log.txt"))
        {
            Console.SetError(sw);
            NewRun(Environment.GetEnvironmentVariable("DEFBOSS") == "1", Enum.Parse<TaskKey>(Environment.GetEnvironmentVariable("DEFFIRST") ?? "eNone"));
            sw.WriteLine("=== SCREEN\n" + GameHost.Screen());
            sw.WriteLine("row0 " + string.Join(",", Enumerable.Range(0, 11).Select(x => GC.current.eTaskTree[x, 0])) + " point " + GC.nNowTaskTreeX + "," + GC.nNowTaskTreeY);
            sw.WriteLine("D1 " + string.Join(",", pageDefence.obj.actionTreeCanvas.listActionCardD1.Select(c => c.dataAction.eKey + "@" + c.nActionCardIdxX + "," + c.nActionCardIdxY + " " + c.gameObject.activeSelf)));
            foreach (string s in (Environment.GetEnvironmentVariable("DEFCMDS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                if (s.StartsWith("sel "))
                {
                    GC.listCardSelector.Add(s.Substring(4));
                    continue;
                }
                if (s == "cards")
                {
                    sw.WriteLine("cards " + string.Join(",", EngineLoop.AllObjects().Where(go => go.activeInHierarchy && go.GetComponent<ScrollItemCard>() != null).Select(go => go.name + "<" + go.transform.parent.name)));
                    continue;
                }
                if (s == "state")
                {
                    sw.WriteLine("rooms " + string.Join(",", GC.current.dictAreaBlueprint.Values.Select(a => a.uID + ":" + a.eRoomID)) + " mons " + string.Join(",", GC.current.dictMonster.Values.Select(m => m.uID + ":" + m.sID + "@" + m.uBattleArea)) + " ui " + GC.eDungeonUIType + " day " + GC.nDay + " gold " + GC.nGold + " set " + GC.listDungeonSetData.Count);
                    continue;
                }
                sw.WriteLine("=== " + s + "\n" + Play.Do(s));
            }
            sw.WriteLine("=== SCREEN\n" + GameHost.Screen());
            pageDefence p = pageDefence.obj;
            sw.WriteLine("textDay " + p.textDay.text + " " + p.textDay.gameObject.activeInHierarchy + " parent " + p.textDay.transform.parent.name + " gold " + p.textGoldText.text + " " + p.textGoldText.gameObject.activeInHierarchy);
            sw.WriteLine("day " + GC.current.nDay + " gold " + GC.nGold + " ui " + GC.eDungeonUIType);
            Console.SetError(err);
        }
    }
}
