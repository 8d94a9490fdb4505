/*
 * Unity asset holding named sheets of unit skin rows: a key, a type, a UnitIdx, and controller and
 * sprite names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataUnitSkin : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public string Type;
		public int UnitIdx;
		public string Controller;
		public string Sprite;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
