/*
 * Unity asset holding named sheets of start option rows, each with a key, a command string and a
 * SubDist string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataStartOption : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public string Cmd;
		public string SubDist;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
