/*
 * Unity asset holding named sheets of egg rows, each with an integer index and a sprite name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataEgg : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int Idx;
        public string Sprite;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
