/*
 * Unity asset holding named sheets of rebirth store rows: key, category and subcategory, max,
 * rate, a float Value and a StrValue string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataRebirthStore : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public string Category;
		public string SubCategory;
		public int Max;
		public int Rate;
		public float Value;
		public string StrValue;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
