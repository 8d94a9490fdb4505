/*
 * Unity asset holding named sheets of room kind rows: key, type, special, Lock and ShowDic flags,
 * max level, experience, grade, batch numbers, damage with its increase, bonus factor, two values
 * with growth, buff strings, sound, effect and recipe.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataRoomKind : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public string Type;
		public string Special;
		public bool Lock;
		public bool ShowDic;
		public int MaxLevel;
		public int Exp;
		public int Grade;
		public int BatchH;
		public int BatchM;
		public float Damage;
		public float DmgUp;
		public float BonusFac;
		public float Value1;
		public float Grow1;
		public float Value2;
		public float Grow2;
		public string BuffTarget;
		public string BuffBase;
		public string BuffUpg;
		public string Sound;
		public string Effect;
		public string Recipe;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
