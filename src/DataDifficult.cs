/*
 * Unity asset holding named sheets of difficulty rows, each tying a level and a DiffType string to
 * a value and an experience figure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataDifficult : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int Level;
        public string DiffType;
        public float Value;
        public float Exp;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
