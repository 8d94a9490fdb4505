/*
 * Unity asset holding named sheets of rebirth character rows: an index, a level, a Mawang string
 * and two float values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataMWRebirthChar : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Index;
		public int Lv;
		public string Mawang;
		public float Value;
		public float V2;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
