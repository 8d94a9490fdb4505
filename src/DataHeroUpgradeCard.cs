/*
 * Unity asset holding named sheets of hero upgrade card rows: Key, Value and Bonus, plus Buff,
 * Icon, User, Invoke and String text fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataHeroUpgradeCard : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public float Value;
		public int Bonus;
		public string Buff;
		public string Icon;
		public string User;
		public string Invoke;
		public string String;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
