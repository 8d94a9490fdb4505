/*
 * Stores the power key, shows the sprite looked up from it, toggles the lock overlay and activates
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemPower : MonoBehaviour 
{
	public Image imgThumb;
	public Image imgFrame;
	public Image imgLock;
	
	public CALMENO.PowerKey eKey;
	//=================================================
	public void InitItem(CALMENO.PowerKey _eKey, bool bLock)
	{
		eKey = _eKey;
		imgThumb.sprite = BData.GetPower(eKey).sprite;
		imgLock.gameObject.SetActive(bLock);
		gameObject.SetActive(true);
	}
}
