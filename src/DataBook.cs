/*
 * Unity asset holding named sheets of book rows: Key, Lock, Garde, Volume, PreRead, clear values,
 * MaxRead, name and description keys, V1 and Buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataBook : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public bool Lock;
		public int Garde;
		public int Volume;
		public string PreRead;
		public int Clear;
		public int ClearInc;
		public int MaxRead;
		public string NameKey;
		public string DescKey;
        public float V1;
        public string Buff;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
