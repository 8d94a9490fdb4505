/*
 * Unity asset holding named sheets of text rows, each an ID followed by five text columns: Kor,
 * Eng, zhCN, zhTW and Jpn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataStrings : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string ID;
        public string Kor;
        public string Eng;
        public string zhCN;
        public string zhTW;
        public string Jpn;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>();
}
