/*
 * Unity asset holding named sheets of challenge battle rows: key, difficulty, clear value,
 * experience bonus, and a reward string with a count for each of Easy, Normal and Hard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataChallengeBattle : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public string Difficult;
		public int Clear;
		public float ExpBonus;
		public string RewardEasy;
		public int RewardEasyCnt;
		public string RewardNormal;
		public int RewardNormalCnt;
		public string RewardHard;
		public int RewardHardCnt;
	}

	[Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	public List<Sheet> sheets = new List<Sheet>();
}
