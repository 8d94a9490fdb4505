/*
 * Unity asset holding named sheets of blueprint rows, each with an index, a name and a
 * description, all stored as strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataBlueprint : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string Idx;
        public string Name;
        public string Desc;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
