/*
 * Unity asset holding named sheets of goddess rows, each with a type string and two float values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataGoddess : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Type;
		public float Value01;
		public float Value02;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
