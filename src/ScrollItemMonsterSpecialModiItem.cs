/*
 * Displays one monster icon in a special-modification list, with lock, already-done and have
 * overlays and grade stars. InitItem sets all overlay state, and OnClick either clears a selection
 * or shows a tooltip and forwards the click to the parent item.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScrollItemMonsterSpecialModiItem : MonoBehaviour
{
	public Image imgMonster;
	public short sUnitID;
	public Image imgLock;
	public bool bLock;
	public Image imgHave;
	public Image imgAlready;
	public RectTransform rt;
	public Button btn;
	private bool bSetting;
	public bool bHave = false;
	private ScrollItemMonsterSpecialModi itemParent;
	private RectTransform rtToolTip;
	private RectTransform rtPopup;
	private long uUnitID;
	public List<GameObject> listGradeStar;
	public Image img6Star;

	//=================================================
	public long uSelectID
	{
		get
		{ return uUnitID; }
		// Setting the selection toggles imgHave, shown when the id is 0, so InitItem's reset to 0
		// shows it before the branches below adjust it.
		set
		{
			uUnitID = value;
			imgHave.gameObject.SetActive(uUnitID == 0);
		}
	}
	
	public void InitItem(ScrollItemMonsterSpecialModi _itemParent, short sID, RectTransform _rtToolTip, bool bChk = false, bool _bLock = false, bool _bSetting = false, RectTransform _rtPopup = null)
	{
		for(int i = 0; i < listGradeStar.Count; i++)
			listGradeStar[i].gameObject.SetActive(false);
		
		bSetting = _bSetting;
		uSelectID = 0;
		sUnitID = sID;
		bLock = _bLock;
		bHave = bChk;
		rtToolTip = _rtToolTip;
		rtPopup = _rtPopup;
		itemParent = _itemParent;
		
		imgMonster.sprite = BData.GetUnit(sUnitID).imgIcon;
		imgMonster.rectTransform.offsetMax = new Vector2(-10, -10);
		imgMonster.rectTransform.offsetMin = new Vector2(10, 10);
		imgAlready.gameObject.SetActive(false);
		imgLock.gameObject.SetActive(false);
		// Locked items show lock and have overlays; otherwise a unit with recipes that
		// GC.CheckSpecialModiMonster accepts shows the already overlay, and the rest show imgHave
		// only when bChk is false.
		if(_bLock)
		{
			imgLock.gameObject.SetActive(bLock);
			imgHave.gameObject.SetActive(true);
		}
		else
		{
			if(BData.GetUnit(sUnitID).listRecipe.Count>0 && GC.CheckSpecialModiMonster(sUnitID))
			{
				imgAlready.gameObject.SetActive(true);
				imgHave.gameObject.SetActive(true);
			}
			else
			{
				imgLock.gameObject.SetActive(false);
				imgHave.gameObject.SetActive(!bChk);
			}
		}

		img6Star.gameObject.SetActive(false);
		int nGrade = BData.GetUnit(sID).byGrade;
		// Grades below 5 light stars 0 through nGrade, so grade 2 lights three; grade 5 shows only
		// the six-star image, higher grades none.
		if(nGrade < 5)
		{
			for(int i = 0; i < listGradeStar.Count; i++)
			{
				if(i <= nGrade)
					listGradeStar[i].gameObject.SetActive(true);
			}
		}
		else if(nGrade == 5)
		{
			img6Star.gameObject.SetActive(true);
		}

		gameObject.SetActive(true);
	}

	public void OnClick()
	{
		Debug.Log(bSetting);
		// Setting mode clears a nonzero selection and refreshes pageDefence materials; otherwise
		// it shows the unit tooltip and passes the click to an enabled parent button.
		if(bSetting)
		{
			if(uSelectID == 0)
				return;
			
			uSelectID = 0;
			if(pageDefence.obj != null)
				pageDefence.obj.RefreshSpecialMonsterModiMaterial();
		}
		else
		{
			GC.SetTooltip("[Unit" + sUnitID + "]", rt, rtToolTip,false, rtPopup);
			if(itemParent.btn != null && itemParent.btn.enabled)
				itemParent.OnClick();
		}
	}
}
