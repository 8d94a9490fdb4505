/*
 * Unity asset holding named sheets of level-up rows, each with a string index, a rate, a float
 * value and a cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataLevelUp : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string Idx;
        public int Rate;
        public float Value;
        public int Cost;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
