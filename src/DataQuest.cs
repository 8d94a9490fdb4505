/*
 * Unity asset holding named sheets of quest rows: type and category strings, a difficulty, and Max
 * and Reward each kept as a single string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataQuest : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string Type;
        public string Category;
        public int Difficult;
        public string Max;
        public string Reward;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
