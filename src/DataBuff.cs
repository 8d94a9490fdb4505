/*
 * Unity asset holding named sheets of buff rows, each with an ID, a Replace string and a Turnbase
 * flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataBuff : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string ID;
        public string Replace;
        public bool Turnbase;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
