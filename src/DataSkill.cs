/*
 * Unity asset holding named sheets of skill rows: index, grade, Learn and Lock flags, user, type
 * and target strings, damage, attack factor, heal, two values, repeat and charge counts, buff and
 * start-buff IDs with level factors, sound and effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataSkill : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Index;
		public int Grade;
		public bool Learn;
		public string User;
		public string Type;
		public string Target;
		public float Damage;
		public float AtkFac;
		public float Heal;
		public float Value01;
		public float V1LvFac;
		public float Value02;
		public int Repeat;
		public int Charge;
		public string BuffID;
		public float BLvFac;
		public string StartBuffID;
		public float SBLvFac;
		public string Sound;
		public string Effect;
		public bool Lock;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
