/*
 * Keeps an ordered list of states with a cursor. nextState and backState move it, and SetState
 * jumps to a given state. backState and SetState save the previous point so the next nextState
 * call returns there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StateManager : MonoBehaviour 
{
	//=================================================
	// states
	public bool isInit = false;

	private List<object> listStates;
	private int nIdx = -1;
	private int nBackupPoint = -1;
	/// <summary>
	/// Clamps to 0..Count-1; on an empty list Count-1 is -1, so the cursor stays -1 and every state
	/// getter returns null.
	/// </summary>
	private int nPoint
	{
		get { return nIdx; }
		set
		{
			if(value >= listStates.Count)
			{
				nIdx = listStates.Count - 1;
			}
			else if(value < 0)
			{
				nIdx = 0;
			}
			else
				nIdx = value;
		}
	}
	//=================================================

	public object nextState
	{
		// Reading moves the cursor: one step forward, or back to the saved point, which is then
		// cleared.
		get
		{
			if(nPoint == -1)
				return null;
			else
			{
				if(nBackupPoint == -1)
					nPoint ++;
				else
					nPoint = nBackupPoint;

				nBackupPoint = -1;
				return listStates[nPoint];
			}
		}
	}
	
	public object backState
	{
		// Saves the point before stepping back, so back then next returns to the start; at 0 the
		// clamp keeps it at 0.
		get
		{
			if(nPoint == -1)
				return null;
			else
			{
				nBackupPoint = nPoint;
				nPoint --;
				return listStates[nPoint];
			}
		}
	}

	public object nowState
	{
		get
		{
			if(nPoint == -1)
				return null;
			else
			{
				return listStates[nPoint];
			}
		}
	}

	public void Init<T>(List<T> list)
	{
		listStates = new List<object>();
		for(int i = 0; i < list.Count; i++)
			listStates.Add(list[i]);
		nPoint = 0;
		nBackupPoint = -1;
		isInit = true;
	}

	public bool IsLast(object obj)
	{
		if(nowState == null)
			return false;

		if(listStates.Count == 0)
			return false;

		if(listStates[listStates.Count - 1] == obj)
			return true;

		return false;
	}

	public void SetState(object obj)
	{
		if(listStates != null && listStates.Count > 0)
		{
			nBackupPoint = nPoint;
			nPoint = listStates.IndexOf(obj);
		}
	}
	
	public void RemoveState(object obj)
	{
		if(listStates.Contains(obj))
			listStates.Remove(obj);
		if(nIdx >= listStates.Count)
			nPoint = nIdx;
	}
	
	public void AddState(object obj)
	{
		if(!listStates.Contains(obj))
			listStates.Add(obj);
	}
	
	/// <summary>
	/// No duplicate check; if objStan is absent IndexOf gives -1 and obj goes to the front.
	/// </summary>
	public void AddState(object obj, object objStan)
	{
		int n = listStates.IndexOf(objStan);
		listStates.Insert(n + 1, obj);
	}
}
