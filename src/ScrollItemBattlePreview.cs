/*
 * Builds a collapsible preview panel with three grids, for monsters, rooms and relics, each
 * showing a fixed number of slots. Init first hides every section and pooled item. It then takes
 * items from the pools through the next getters and sizes each section to its row count. It also
 * writes the title and a summary line, then calls RefreshContent. RefreshContent and OpenContent
 * use bOpenContent and the three slot flags to show or hide sections and resize the whole panel.
 * The OnEdit handlers route the stored strCmd to a pageTitle edit state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScrollItemBattlePreview : MonoBehaviour 
{
	/// <summary>
	/// Whether the sections are expanded; Init resets it to false so each new preview starts
	/// collapsed, and OpenContent toggles it.
	/// </summary>
	private bool bOpenContent;	
	//=================================================
	public Text textTitle;
	public Text textInfo;
	public RectTransform rt;

	/// <summary>
	/// Item pools per section; each needs at least one element, because the next getters clone
	/// element 0 as the template when no inactive item is left.
	/// </summary>
	public List<ScrollItemPlayerMonster> listMonster;
	public List<ScrollItemPlayerRoom> listRoom;
	public List<ScrollItemRelic> listRelic;

	public RectTransform rtMonster;
	public RectTransform rtMonsterContent;
	public GridLayoutGroup glgMonster;
	public RectTransform rtRoom;
	public RectTransform rtRoomContent;
	public GridLayoutGroup glgRoom;
	public RectTransform rtRelic;
	public RectTransform rtRelicContent;
	public GridLayoutGroup glgRelic;
	public RectTransform rtTri;
	//=================================================
	private string strCmd;
	/// <summary>
	/// True when the matching slot count passed to Init is above zero; RefreshContent only shows a
	/// section whose flag is set.
	/// </summary>
	private bool bMonsterSlot;
	private bool bRoomSlot;
	private bool bRelicSlot;
	//=================================================
	private ScrollItemPlayerMonster nextMonster
	{
		get
		{
			// Returns the first inactive pooled item, so an item is only skipped once it is
			// active; otherwise clones element 0 under the same parent with unit scale and its
			// local position, and adds the clone so later calls reuse it.
			for(int i = 0; i < listMonster.Count; i++)
			{if(!listMonster[i].gameObject.activeSelf){return listMonster[i];}}
			
			GameObject go = Instantiate(listMonster[0].gameObject);
			RectTransform rt = go.transform as RectTransform;
			rt.SetParent(listMonster[0].transform.parent, false);
			rt.localScale = Vector2.one;
			rt.localPosition = listMonster[0].transform.localPosition;
			ScrollItemPlayerMonster item = go.GetComponent<ScrollItemPlayerMonster>();
			listMonster.Add(item);
			return item;
		}
	}
	private ScrollItemPlayerRoom nextRoom
	{
		get
		{
			for(int i = 0; i < listRoom.Count; i++)
			{if(!listRoom[i].gameObject.activeSelf){return listRoom[i];}}
			
			GameObject go = Instantiate(listRoom[0].gameObject);
			RectTransform rt = go.transform as RectTransform;
			rt.SetParent(listRoom[0].transform.parent, false);
			rt.localScale = Vector2.one;
			rt.localPosition = listRoom[0].transform.localPosition;
			ScrollItemPlayerRoom item = go.GetComponent<ScrollItemPlayerRoom>();
			listRoom.Add(item);
			return item;
		}
	}
	private ScrollItemRelic nextRelic
	{
		get
		{
			for(int i = 0; i < listRelic.Count; i++)
			{if(!listRelic[i].gameObject.activeSelf){return listRelic[i];}}
			
			GameObject go = Instantiate(listRelic[0].gameObject);
			RectTransform rt = go.transform as RectTransform;
			rt.SetParent(listRelic[0].transform.parent, false);
			rt.localScale = Vector2.one;
			rt.localPosition = listRelic[0].transform.localPosition;
			ScrollItemRelic item = go.GetComponent<ScrollItemRelic>();
			listRelic.Add(item);
			return item;
		}
	}

	public void Init(string strCmd, int nMonsterSlot, List<CALMENO.PlayerMonsterData> _listMonster, int nRoomSlot, List<CALMENO.PlayerAreaData> _listRoom, int nRelicSlot, List<CALMENO.RelicKey> _listRelic)
	{
		bOpenContent = false;
		bMonsterSlot = nMonsterSlot > 0;
		bRoomSlot = nRoomSlot > 0;
		bRelicSlot = nRelicSlot > 0;

		rtMonster.gameObject.SetActive(false);
		rtRoom.gameObject.SetActive(false);
		rtRelic.gameObject.SetActive(false);
		
		this.strCmd = strCmd;
		// Only Succ, Ban and Container set a title; any other command leaves the previous title
		// text in place.
		switch(strCmd)
		{
		case "Succ":
			textTitle.text = BData.GetStrings("UI0313");
			break;
		case "Ban":
			textTitle.text = BData.GetStrings("UI0321");
			break;
		case "Container":
			textTitle.text = BData.GetStrings("UI0309");
			break;
		}
		// Widens the title box to its text's preferred width plus 30 units of padding.
		textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTitle.preferredWidth + 30);

		// Deactivating every pooled item first lets the next getters hand them out again from the
		// start of each list.
		for(int i = 0; i < listMonster.Count; i++)
			listMonster[i].gameObject.SetActive(false);
		for(int i = 0; i < listRoom.Count; i++)
			listRoom[i].gameObject.SetActive(false);
		for(int i = 0; i < listRelic.Count; i++)
			listRelic[i].gameObject.SetActive(false);			

		// One item is activated per slot, but only the first _listMonster.Count slots get
		// InitItem; entries beyond the slot count are not shown.
		for(int i = 0; i < nMonsterSlot; i++)
		{
			ScrollItemPlayerMonster item = nextMonster;
			item.ItemActive();
			if(_listMonster.Count > i)
			{
				item.InitItem(_listMonster[i], 0);
			}
		}
		string strInfo = string.Empty;
		int nMonsters = 0;
		if(nMonsterSlot > 0)
		{
			// Rows are slots divided by cells per row, rounded up, where cells per row is content
			// width over cell width plus spacing, rounded down; width 500, cell 90 and spacing 10
			// give 5 per row, so 12 slots need 3 rows.
			nMonsters = Mathf.CeilToInt((float)nMonsterSlot / (float)Mathf.FloorToInt(rtMonsterContent.rect.width / (glgMonster.cellSize.x + glgMonster.spacing.x)));
			// Adds the label, the filled count formatted with N0, a slash and the slot count, for
			// example 3/12.
			strInfo += BData.GetStrings("UI0012") + " " + _listMonster.Count.ToString("N0") + "/" + nMonsterSlot;
		}
		// Height is rows times cell height plus spacing, plus 10; zero rows still reserve one row,
		// and 3 rows with cell 90 and spacing 10 give 310.
		rtMonster.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (nMonsters == 0 ? nMonsters + 1 : nMonsters) * (glgMonster.cellSize.y + glgMonster.spacing.y) + 10);
		
		// The two-space separator is appended even when a section has no slots.
		strInfo += "  ";

		for(int i = 0; i < nRoomSlot; i++)
		{
			ScrollItemPlayerRoom item = nextRoom;
			item.ItemActive();
			if(_listRoom.Count > i)
			{
				item.InitItem(_listRoom[i]);
			}
		}
		int nRooms = 0;
		if(nRoomSlot > 0)
		{
			nRooms = Mathf.CeilToInt((float)nRoomSlot / (float)Mathf.FloorToInt(rtRoomContent.rect.width / (glgRoom.cellSize.x + glgRoom.spacing.x)));
			strInfo += BData.GetStrings("UI0065") + " " + _listRoom.Count.ToString("N0") + "/" + nRoomSlot;
		}
		rtRoom.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (nRooms == 0 ? nRooms + 1 : nRooms) * (glgRoom.cellSize.y + glgRoom.spacing.y) + 10);
		
		strInfo += "  ";

		for(int i = 0; i < nRelicSlot; i++)
		{
			ScrollItemRelic item = nextRelic;
			item.ItemActive();
			if(_listRelic.Count > i)
			{
				item.InitItem(BData.GetRelic(_listRelic[i]));
			}
		}
		int nRelics = 0;
		if(nRelicSlot > 0)
		{
			nRelics = Mathf.CeilToInt((float)nRelicSlot / (float)Mathf.FloorToInt(rtRelicContent.rect.width / (glgRelic.cellSize.x + glgRelic.spacing.x)));
			strInfo += BData.GetStrings("UI0010") + " " + _listRelic.Count.ToString("N0") + "/" + nRelicSlot;
		}
		rtRelic.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (nRelics == 0 ? nRelics + 1 : nRelics) * (glgRelic.cellSize.y + glgRelic.spacing.y) + 10);

		textInfo.text = strInfo;
		textInfo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textInfo.preferredWidth);

		gameObject.SetActive(true);
		RefreshContent();
	}
	/// <summary>
	/// Converts the id and key lists into the data lists the main Init takes, one entry per input
	/// in the same order, then forwards every slot count unchanged.
	/// </summary>
	public void Init(string strCmd, int nMonsterSlot, List<short> _listMonster, int nRoomSlot, List<CALMENO.RoomKey> _listRoom, int nRelicSlot, List<CALMENO.RelicKey> _listRelic)
	{
		List<CALMENO.PlayerMonsterData> listMonster = new List<CALMENO.PlayerMonsterData>();
		for(int i = 0; i < _listMonster.Count; i++)
		{
			listMonster.Add(GC.GetNewPlayerMonsterData(_listMonster[i], 0));
		}
		List<CALMENO.PlayerAreaData> listRoom = new List<CALMENO.PlayerAreaData>();
		for(int i = 0; i < _listRoom.Count; i++)
		{
			listRoom.Add(GC.GetNewPlayerRoom(_listRoom[i]));
		}
		Init(strCmd, nMonsterSlot, listMonster, nRoomSlot, listRoom, nRelicSlot, _listRelic);
	}

	/// <summary>
	/// Opens the pageTitle edit state matching strCmd; nothing happens when pageTitle.obj is null
	/// or strCmd is none of the three commands.
	/// </summary>
	public void OnEditMosnter()
	{
		if(pageTitle.obj != null)
		{
			switch(strCmd)
			{
			case "Container":
				pageTitle.obj.OnEdit(pageTitle.State.eMonContainer);
				break;
			case "Succ":
				pageTitle.obj.OnEdit(pageTitle.State.eMonSucc);
				break;
			case "Ban":
				pageTitle.obj.OnEdit(pageTitle.State.eMonsterBan);
				break;
			}
		}
	}
	public void OnEditRoom()
	{
		if(pageTitle.obj != null)
		{
			switch(strCmd)
			{
			case "Container":
				pageTitle.obj.OnEdit(pageTitle.State.eRoomContainer);
				break;
			case "Succ":
				pageTitle.obj.OnEdit(pageTitle.State.eRoomSucc);
				break;
			case "Ban":
				pageTitle.obj.OnEdit(pageTitle.State.eRoomBan);
				break;
			}
		}
	}
	/// <summary>
	/// Only Ban maps to a relic edit state, so Succ and Container previews do nothing here.
	/// </summary>
	public void OnEditRelic()
	{
		if(pageTitle.obj != null)
		{
			switch(strCmd)
			{
			case "Ban":
				pageTitle.obj.OnEdit(pageTitle.State.eRelicBan);
				break;
			}
		}
	}
	
	
	public void OpenContent()
	{
		bOpenContent = !bOpenContent;
		RefreshContent();
	}
	public void RefreshContent()
	{
		if(bOpenContent)
		{
			rtMonster.gameObject.SetActive(bMonsterSlot);
			rtRoom.gameObject.SetActive(bRoomSlot);
			rtRelic.gameObject.SetActive(bRelicSlot);
			rtTri.localRotation = Quaternion.Euler(180, 0, 0);
		}
		else
		{
			rtMonster.gameObject.SetActive(false);
			rtRoom.gameObject.SetActive(false);
			rtRelic.gameObject.SetActive(false);
			rtTri.localRotation = Quaternion.Euler(0, 0, 0);
		}

		// Height is 55 plus each section still active; collapsed it is 55, and open with sections
		// of 310 and 110 it is 475.
		float fHeight = 55 + (rtMonster.gameObject.activeSelf ? rtMonster.sizeDelta.y : 0)
			+ (rtRoom.gameObject.activeSelf ? rtRoom.sizeDelta.y : 0)
			+ (rtRelic.gameObject.activeSelf ? rtRelic.sizeDelta.y : 0);
		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fHeight);
	}
}
