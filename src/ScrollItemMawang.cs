/*
 * Stores the key, shows the icon of the given unit skin rather than one looked up from the key,
 * toggles the lock overlay and activates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemMawang : MonoBehaviour 
{
	public Image imgThumb;
	[HideInInspector]
	public CALMENO.MawangKey eKey;
	public Image imgBG;
	public Image imgLock;
	//=================================================
	public void InitItem(CALMENO.MawangKey _eKey, bool bLock, CALMENO.UnitSkinKey eSkinKey)
	{
		eKey = _eKey;
		imgThumb.sprite = BData.GetUnitSkinData(eSkinKey).imgIcon;
		imgLock.gameObject.SetActive(bLock);
		gameObject.SetActive(true);
	}
}
