/*
 * Unity asset holding named sheets of event rows: key, start event, repeat flag, and three
 * branches, each with Dist, Cmd and SubDist strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataEvent : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public string StartEvent;
		public bool Repeat;
		public string Dist01;
		public string Cmd01;
		public string SubDIst01;
		public string Dist02;
		public string Cmd02;
		public string SubDist02;
		public string Dist03;
		public string Cmd03;
		public string SubDist03;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
