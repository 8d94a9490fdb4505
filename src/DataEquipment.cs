/*
 * Unity asset holding named sheets of equipment rows: ID, grade, HP, attack and defence, skill and
 * icon strings, and Lock and ShowDic flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataEquipment : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public int Id;
		public int Grade;
		public int HP;
		public int Attack;
		public int Defence;
		public string Skill;
		public string Icon;
		public bool Lock;
		public bool ShowDic;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
