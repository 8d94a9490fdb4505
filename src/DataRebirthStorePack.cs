/*
 * Unity asset holding named sheets of rebirth store pack rows: key, lock flag, category, Cost and
 * CostGrow, and a detail string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataRebirthStorePack : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public bool Lock;
		public string Category;
		public int Cost;
		public int CostGrow;
		public string Detail;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
