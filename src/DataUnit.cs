/*
 * Unity asset holding named sheets of unit rows: index, controller and sprite names, UnitType,
 * Type and Race strings, Lock and ShowDic flags, grade and shown grade, base and growth figures
 * for HP, attack and defence, AvgBase, and start skill and recipe strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataUnit : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int Idx;
        public string Controller;
        public string Sprite;
        public string UnitType;
        public string Type;
        public string Race;
        public bool Lock;
        public bool ShowDic;
        public int Grade;
        public int ShowGrade;
        public float HPBase;
        public float HPGrow;
        public float AtkBase;
        public float AtkGrow;
        public float DefBase;
        public float DefGrow;
        public float AvgBase;
        public string StartSkill;
        public string Recipe;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
