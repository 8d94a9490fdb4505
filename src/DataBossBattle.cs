/*
 * Unity asset holding named sheets of boss battle rows: a count, boss and hero numbers, and
 * goddess keys packed into one string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataBossBattle : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public int Cnt;
		public int Boss;
		public int Hero;
        public string GoddessKeys;
    }

	[Serializable]
	public class Sheet
	{
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
