/*
 * Holds a power key and shows that power's sprite from BData.
 */
using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class PowerMenuElt : MonoBehaviour
{
	public PowerKey eID;
	public Image imgPower;

	public void SetPower(PowerKey _eID)
	{
		eID = _eID;
		imgPower.sprite = BData.GetPower(eID).sprite;		
	}

	public void OnClick()
	{
	}
}
