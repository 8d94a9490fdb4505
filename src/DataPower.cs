/*
 * Unity asset holding named sheets of power rows: ID, Replace, minimum level, type, cost, damage
 * and attack factors, three values, buff, sound and effect strings, and a user number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataPower : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string ID;
        public string Replace;
        public int MinLv;
        public string Type;
        public int Cost;
        public float Dmg;
        public float ATK;
        public float V1;
        public float V2;
        public float V3;
        public string Buff;
        public string Sound;
        public string Effect;
        public int User;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
