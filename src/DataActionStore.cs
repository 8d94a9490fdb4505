/*
 * Unity asset holding named sheets of action store rows, each with a key, a price and an
 * increment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataActionStore : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string key;
		public int price;
		public int inc;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
