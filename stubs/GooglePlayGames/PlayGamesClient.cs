// Stand-in for the Google Play Games service as GPGSMgr uses it: sign-in answers with a local player,
// a saved game is a file under Application.persistentDataPath/cloud, achievement and leaderboard
// reports are kept in memory and printed, and the views print what they would show.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GooglePlayGames
{
    public static class PlayGamesClient
    {
        public static bool bSignInAvailable = true;   // tests may set false to refuse the sign-in
        public static bool bSignedIn { get; private set; }

        public static Dictionary<string, double> dictProgress = new Dictionary<string, double>();
        public static Dictionary<string, long> dictScore = new Dictionary<string, long>();

        public static void Authenticate(Action<bool> callback)
        {
            // The callback runs at once, before Authenticate returns, while the Play Games service
            // answers a sign-in later, once its own sign-in flow ends.
            bSignedIn = bSignInAvailable;
            Debug.Log("PlayGamesClient: sign-in " + (bSignedIn ? "as the local player" : "failed"));
            callback(bSignedIn);
        }

        static string GetPath(string strName)
        {
            return Path.Combine(Application.persistentDataPath, "cloud", strName + ".sav");
        }

        public static void SaveGame(string strName, byte[] data, Action<bool> callback)
        {
            if (!bSignedIn)
            {
                callback(false);
                return;
            }

            string strPath = GetPath(strName);
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllBytes(strPath, data);
            Debug.Log("PlayGamesClient: saved game " + strName + " (" + data.Length + " bytes)");
            callback(true);
        }

        // A slot never saved opens empty (zero bytes).
        public static void LoadGame(string strName, Action<bool, byte[]> callback)
        {
            if (!bSignedIn)
            {
                callback(false, null);
                return;
            }

            string strPath = GetPath(strName);
            byte[] data = File.Exists(strPath) ? File.ReadAllBytes(strPath) : new byte[0];
            Debug.Log("PlayGamesClient: loaded game " + strName + " (" + data.Length + " bytes)");
            callback(true, data);
        }

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (!bSignedIn)
            {
                callback(false);
                return;
            }

            double fPrev;
            if (!dictProgress.TryGetValue(id, out fPrev) || fPrev < progress)
                dictProgress[id] = progress;
            Debug.Log("PlayGamesClient: achievement " + id + " " + progress + "%");
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!bSignedIn)
            {
                callback(false);
                return;
            }

            long uPrev;
            // Only a higher score replaces the one kept for a board, whatever that board's order,
            // while the Play Games service keeps the lowest score on a board set so that smaller
            // is better.
            if (!dictScore.TryGetValue(board, out uPrev) || uPrev < score)
                dictScore[board] = score;
            Debug.Log("PlayGamesClient: score " + score + " on " + board);
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesClient: achievements view (" + dictProgress.Count + ")");
            foreach (KeyValuePair<string, double> pair in dictProgress)
                Debug.Log("  " + pair.Key + " " + pair.Value + "%");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("PlayGamesClient: leaderboards view (" + dictScore.Count + ")");
            foreach (KeyValuePair<string, long> pair in dictScore)
                Debug.Log("  " + pair.Key + " " + pair.Value);
        }
    }
}
