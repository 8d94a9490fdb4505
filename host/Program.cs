/*
 * Starts the game and reads the player's commands, one a line, until the input ends or the game
 * quits: tap, key NAME, wait SECONDS, call TYPE[#N].METHOD [ARGS], screen.
 * The first argument, if any, is the save folder (default: ./save).
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Start(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        GameHost.Wait(0.1f);

        string strLine;
        while (!Application.bQuit && (strLine = Console.ReadLine()) != null)
        {
            try
            {
                string strOut = GameHost.Command(strLine);
                if (strOut.Length > 0)
                {
                    Console.WriteLine(strOut);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                Console.Error.WriteLine(e);
            }
        }
        if (Application.bQuit)
        {
            Console.WriteLine("quit");
        }
        return 0;
    }
}
