/*
 * Unity asset holding named sheets of Mawang rows: an index, a monster ID stored as a double, and
 * Power, DefSkin, AvbSkin, PreviewSkin and SaleSkin strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataMawang : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Idx;
		public double MonID;
        public string Power;
        public string DefSkin;
        public string AvbSkin;
        public string PreviewSkin;
        public string SaleSkin;
	}

	[Serializable]
	public class Sheet
	{
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
