// Starts the game through the host's own setup, as a new start of the program, and types commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static string strSaveDir;

    /// <summary>
    /// A new start of the program; strSave keeps the save folder of an earlier start.
    /// </summary>
    public static void Start(string strSave = null)
    {
        // 새 프로세스처럼: 지난 시작의 상태를 버린다 (ResourceMgr and ParticleMgr keep assets in static tables).
        GC.current = new SaveData();
        GC.option = new SaveOption();
        foreach (var field in typeof(ResourceMgr).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
            .Concat(typeof(ParticleMgr).GetFields(BindingFlags.NonPublic | BindingFlags.Static)))
        {
            ((IDictionary)field.GetValue(null)).Clear();
        }
        strSaveDir = strSave ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        GameHost.Start(strSaveDir);
        GameHost.Wait(0.1f);
    }

    public static string Do(params string[] commands)
    {
        string strOut = string.Join("\n", commands.Select(GameHost.Command).Where(s => s.Length > 0));
        Assert.DoesNotContain("refused", strOut);
        return strOut;
    }

    /// <summary>
    /// Starts the program and taps through the splash to the title.
    /// </summary>
    public static void ToTitle(string strSave = null)
    {
        Start(strSave);
        Do("wait 3.5", "tap", "wait 3");
    }

    /// <summary>
    /// A new run from the title's wizard with its first picks, into the defence scene.
    /// </summary>
    public static void NewGame()
    {
        ToTitle();
        Do("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 4");
    }

    /// <summary>
    /// "TYPE#N" of the first active T that fits: the item a click passes or lands on.
    /// </summary>
    public static string Item<T>(Func<T, bool> fits) where T : Component
    {
        List<T> list = EngineLoop.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();
        return typeof(T).Name + "#" + (list.FindIndex(c => fits(c)) + 1);
    }

    /// <summary>
    /// A tap on the area of that slot (its OnMouseUpAsButton).
    /// </summary>
    public static string TapArea(long uID)
    {
        return Do("call " + Item<Area>(a => a.uAreaUID == uID) + ".OnMouseUpAsButton");
    }

    /// <summary>
    /// Puts eKey on every deployed square of the tree's next row and deals the tree again (the day's cards).
    /// </summary>
    public static void TreeRow(TaskKey eKey)
    {
        for (int x = 0; x < GC.current.eTaskTree.GetLength(0); x++)
        {
            if (GC.current.eTaskTree[x, GC.nNowTaskTreeY + 1] != TaskKey.eUnDeploy)
            {
                GC.current.eTaskTree[x, GC.nNowTaskTreeY + 1] = eKey;
            }
        }
        pageDefence.obj.actionTreeCanvas.InitActionTree();
    }

    /// <summary>
    /// The day's card eKey: dealt on the next row and clicked.
    /// </summary>
    public static void DayCard(TaskKey eKey, float fWait = 3f)
    {
        TreeRow(eKey);
        Do("call ActionCard.OnClick", "wait " + fWait);
    }

    /// <summary>
    /// Runs the commands and returns the log lines they printed.
    /// </summary>
    public static string Log(params string[] commands)
    {
        return Log(() => Do(commands));
    }

    /// <summary>
    /// Runs the action and returns the log lines it printed.
    /// </summary>
    public static string Log(Action action)
    {
        StringWriter sw = new StringWriter();
        TextWriter old = Console.Error;
        Console.SetError(sw);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(old);
        }
        return sw.ToString();
    }
}
