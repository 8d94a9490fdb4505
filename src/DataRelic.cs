/*
 * Unity asset holding named sheets of relic rows: key, grade, two values each with a per-level
 * figure, a special string, and Lock, ShowDic and Repeat flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataRelic : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public int Grade;
		public float Value01;
		public float V1LV;
		public float Value02;
		public float V2LV;
		public string Special;
		public bool Lock;
		public bool ShowDic;
		public bool Repeat;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
