// Starts the game through the host's own setup, as a new start of the program, and types commands.
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Linq;
using CALMENO;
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
        return string.Join("\n", commands.Select(GameHost.Command).Where(s => s.Length > 0));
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
    /// Runs the commands and returns the log lines they printed.
    /// </summary>
    public static string Log(params string[] commands)
    {
        StringWriter sw = new StringWriter();
        TextWriter old = Console.Error;
        Console.SetError(sw);
        try
        {
            Do(commands);
        }
        finally
        {
            Console.SetError(old);
        }
        return sw.ToString();
    }
}
