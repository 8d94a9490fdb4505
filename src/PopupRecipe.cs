/*
 * Builds a recipe popup with two tabs. One tab lists special monster modifications and the other
 * lists special room modifications, and each list is built the first time its tab is selected.
 * Both lists check every recipe against a fresh copy of the player's holdings and sort the recipes
 * into buildable, short of materials and locked. They are shown in that order through pooled
 * scroll items. The chosen tab is stored in PlayerPrefs and restored in Start.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class PopupRecipe : UIPage
{
	// Static
	public static PopupRecipe single;

	public RectTransform rtTitle;
	public Text textTitle;
	public RectTransform rt;
	public RectTransform rtInven;	

	[Header("Category")]	
	public Image imgVerLine;
	public Text textCateMon;
	public Image imgCateMon;
	public Text textCateRoom;
	public Image imgCateRoom;

	[Header("Monster Recipe")]
	public GameObject goMonRecipePanel;
	public List<ScrollItemMonsterSpecialModi> listMonsterRecipeItem;

	[Header("Room Recipe")]
	public GameObject goRoomRecipePanel;
	public List<ScrollItemRoomSpecialModi> listRoomRecipeItem;

	/// <summary>
	/// Returns the first inactive monster recipe item, or clones listMonsterRecipeItem[0] under the
	/// same parent when every item is active, so the list must hold at least one template item. The
	/// returned item has its material slots hidden and is itself activated, ready for InitItem.
	/// </summary>
	public ScrollItemMonsterSpecialModi nextSpecialMonsterModiListItem
	{
		get
		{
			ScrollItemMonsterSpecialModi scroll = null;
			for (int i = 0; i < listMonsterRecipeItem.Count; i++)
			{
				if (!listMonsterRecipeItem[i].gameObject.activeSelf)
				{
					scroll = listMonsterRecipeItem[i];
					break;
				}
			}

			if (scroll == null)
			{
				GameObject go = (GameObject)Instantiate(listMonsterRecipeItem[0].gameObject);
				RectTransform rt = go.transform as RectTransform;
				rt.SetParent(listMonsterRecipeItem[0].transform.parent, false);
				rt.localPosition = Vector3.zero;
				rt.localScale = Vector3.one;
				scroll = go.GetComponent<ScrollItemMonsterSpecialModi>();
				listMonsterRecipeItem.Add(scroll);
			}
			for (int i = 0; i < scroll.listMaterialItem.Count; i++)
			{
				scroll.listMaterialItem[i].gameObject.SetActive(false);
			}
			scroll.gameObject.SetActive(true);

			return scroll;
		}
	}

	/// <summary>
	/// Room counterpart of nextSpecialMonsterModiListItem, with the same reuse, cloning and reset
	/// steps.
	/// </summary>
	public ScrollItemRoomSpecialModi nextSpecialModiListItem
	{
		get
		{
			ScrollItemRoomSpecialModi scroll = null;
			for (int i = 0; i < listRoomRecipeItem.Count; i++)
			{
				if (!listRoomRecipeItem[i].gameObject.activeSelf)
				{
					scroll = listRoomRecipeItem[i];
					break;
				}
			}

			if (scroll == null)
			{
				GameObject go = (GameObject)Instantiate(listRoomRecipeItem[0].gameObject);
				RectTransform rt = go.transform as RectTransform;
				rt.SetParent(listRoomRecipeItem[0].transform.parent, false);
				rt.localPosition = Vector3.zero;
				rt.localScale = Vector3.one;
				scroll = go.GetComponent<ScrollItemRoomSpecialModi>();
				listRoomRecipeItem.Add(scroll);
			}
			for (int i = 0; i < scroll.listMaterialItem.Count; i++)
			{
				scroll.listMaterialItem[i].gameObject.SetActive(false);
			}
			scroll.gameObject.SetActive(true);

			return scroll;
		}
	}

	/// <summary>
	/// Set once the matching list has been built, so switching tabs back and forth does not rebuild
	/// it.
	/// </summary>
	private bool bMonsterLoad;
	private bool bRoomLoad;

	protected override void Awake()
	{
		base.Awake();
		single = this;

		textTitle.text = BData.GetStrings("UI0294");
		textCateMon.text = BData.GetStrings("UI0012");
		textCateRoom.text = BData.GetStrings("UI0065");
	}

	protected override void Start()
	{
		base.Start();

		// Localize : Revise Title UI
		textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTitle.preferredWidth);
		// Shifts the title left by 40% of its resized width; a title 200 wide ends at x = -80.
		rtTitle.anchoredPosition = new Vector2(textTitle.rectTransform.sizeDelta.x * 0.40f * -1.0f, rtTitle.anchoredPosition.y);

		// Init UI
		string strPrev = PlayerPrefs.GetString("PopupRecipeCate", string.Empty);
		// An empty or "Monster" value opens the monster tab and "Room" opens the room tab; any
		// other stored value selects neither tab.
		if(strPrev == string.Empty || strPrev == "Monster")
		{
			SelectCategoryMonster();
		}
		else if(strPrev == "Room")
		{
			SelectCategoryRoom();
		}
	}

	/// <summary>
	/// Each special monster gets two copies of the player's monsters grouped by sID.
	/// CheckSpecialModiAble consumes one copy while testing the recipe, and the untouched copy is
	/// passed to the item. Example: a recipe listing sID 5 twice, with one owned sID 5 monster,
	/// passes the first check, which empties and removes the key. It then fails the second check,
	/// so the monster lands in listNotEnough.
	/// </summary>
	public void RefreshMonsterSpecialModiList()
	{
		// Process
		for(int i=0; i<listMonsterRecipeItem.Count; ++i)
		{
			// Hides every pooled item so the pool getter can hand them out again.
			listMonsterRecipeItem[i].gameObject.SetActive(false);
		}

		// Have Player Monster Data
		Dictionary<short, List<long>> dicHaveMonsterPlayerlist = GC.GetPlayerMonsterBySID();

		List<UnitData> listSpecialModiMoster = BData.listSpecialModiMonster;
		List<Dictionary<short, List<long>>> listCalcDicHaveMonsterPlayerlist = new List<Dictionary<short, List<long>>>();

		List<UnitData> listBuildAble = new List<UnitData>();
		List<UnitData> listNotEnough = new List<UnitData>();
		List<UnitData> listNotUnlock = new List<UnitData>();
		for(int i=0; i<listSpecialModiMoster.Count; ++i)
		{
			// Copied per recipe, so materials consumed while checking one recipe are still counted
			// for the next.
			Dictionary<short, List<long>> dicBefore = new Dictionary<short, List<long>>();
			Dictionary<short, List<long>> dicTemp = new Dictionary<short, List<long>>();

			foreach(var pair in dicHaveMonsterPlayerlist)
			{
				List<long> listBefore = new List<long>();
				List<long> listTemp = new List<long>();
				listBefore.AddRange(pair.Value);
				listTemp.AddRange(pair.Value);
				dicBefore.Add(pair.Key, listBefore);
				dicTemp.Add(pair.Key, listTemp);
			}
			listCalcDicHaveMonsterPlayerlist.Add(dicBefore);

			// Locked entries skip the material check entirely.
			bool bIsUnlock = BData.listUnlockModiMonster.Contains(listSpecialModiMoster[i]);
			if(!bIsUnlock)
			{
				listNotUnlock.Add(listSpecialModiMoster[i]);
			}
			else
			{
				bool bAble = true;
				for(int a=0; a<listSpecialModiMoster[i].listRecipe.Count; ++a)
				{
					if(!CheckSpecialModiAble(listSpecialModiMoster[i].listRecipe[a], dicTemp))
					{
						listNotEnough.Add(listSpecialModiMoster[i]);
						bAble = false;
						break;
					}
				}
				if(bAble)
				{
					listBuildAble.Add(listSpecialModiMoster[i]);
				}
			}
		}

		// Refresh - Sort
		List<UnitData> listResult = new List<UnitData>();
		// Buildable first, then short of materials, then locked; each entry lands in exactly one
		// of the three lists, so the result has the source's count.
		listResult.AddRange(listBuildAble);
		listResult.AddRange(listNotEnough);
		listResult.AddRange(listNotUnlock);

		Debug.Log(listResult.Count + "/" + listSpecialModiMoster.Count);
		
		for(int i=0; i<listResult.Count; ++i)
		{
			ScrollItemMonsterSpecialModi scroll = this.nextSpecialMonsterModiListItem;
			// Every stored copy holds the same untouched holdings, so each item gets its own
			// unchanged copy.
			scroll.InitItem(listResult[i], listCalcDicHaveMonsterPlayerlist[i], rt, rt, false);
			// The button is switched off, so items here only display the recipe.
			scroll.btn.enabled = false;
		}

		bMonsterLoad = true;
	}

	/// <summary>
	/// Same steps as RefreshMonsterSpecialModiList, using the player's rooms grouped by RoomKey and
	/// the room unlock list.
	/// </summary>
	public void RefreshRoomSpecialModiList()
	{
		// Process
		for(int i=0; i<listRoomRecipeItem.Count; ++i)
		{
			listRoomRecipeItem[i].gameObject.SetActive(false);
		}

		// Have Player Room Data
		Dictionary<RoomKey, List<long>> dicHaveMonsterPlayerlist = GC.GetAreaByRoomKey();

		List<RoomData> listSpecialModiRoom = BData.listSpeialModiRoom;
		List<Dictionary<RoomKey, List<long>>> listCalcDicHaveMonsterPlayerlist = new List<Dictionary<RoomKey, List<long>>>();

		List<RoomData> listBuildAble = new List<RoomData>();
		List<RoomData> listNotEnough = new List<RoomData>();
		List<RoomData> listNotUnlock = new List<RoomData>();
		for(int i=0; i<listSpecialModiRoom.Count; ++i)
		{
			Dictionary<RoomKey, List<long>> dicBefore = new Dictionary<RoomKey, List<long>>();
			Dictionary<RoomKey, List<long>> dicTemp = new Dictionary<RoomKey, List<long>>();

			foreach(var pair in dicHaveMonsterPlayerlist)
			{
				List<long> listBefore = new List<long>();
				List<long> listTemp = new List<long>();
				listBefore.AddRange(pair.Value);
				listTemp.AddRange(pair.Value);
				dicBefore.Add(pair.Key, listBefore);
				dicTemp.Add(pair.Key, listTemp);
			}
			listCalcDicHaveMonsterPlayerlist.Add(dicBefore);

			bool bIsUnlock = BData.listUnlockModiRoom.Contains(listSpecialModiRoom[i]);
			if(!bIsUnlock)
			{
				listNotUnlock.Add(listSpecialModiRoom[i]);
			}
			else
			{
				bool bAble = true;
				for(int a=0; a<listSpecialModiRoom[i].listRecipe.Count; ++a)
				{
					if(!CheckSpecialModiAble(listSpecialModiRoom[i].listRecipe[a], dicTemp))
					{
						listNotEnough.Add(listSpecialModiRoom[i]);
						bAble = false;
						break;
					}
				}
				if(bAble)
				{
					listBuildAble.Add(listSpecialModiRoom[i]);
				}
			}
		}

		// Refresh - Sort
		List<RoomData> listResult = new List<RoomData>();
		listResult.AddRange(listBuildAble);
		listResult.AddRange(listNotEnough);
		listResult.AddRange(listNotUnlock);

		Debug.Log(listResult.Count + "/" + listSpecialModiRoom.Count);
		
		for(int i=0; i<listResult.Count; ++i)
		{
			ScrollItemRoomSpecialModi scroll = this.nextSpecialModiListItem;
			scroll.InitItem(listResult[i], listCalcDicHaveMonsterPlayerlist[i], rt, rt, false);
			scroll.btn.enabled = false;
		}

		bRoomLoad = true;
	}

	protected override void Update()
	{
		base.Update();

		// Escape closes the popup only while it is UIMgr's focused page, so a page above it
		// handles the key instead.
		if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
		{
			OnClose();
		}
	}

	/// <summary>
	/// Builds the monster list on first use, shows its panel and highlight, tints the divider with
	/// the tab's color and stores the choice for the next opening.
	/// </summary>
	public void SelectCategoryMonster()
	{
		if(!bMonsterLoad)
		{
			RefreshMonsterSpecialModiList();
		}

		imgCateMon.enabled = true;
		imgCateRoom.enabled = false;
		goMonRecipePanel.SetActive(true);
		goRoomRecipePanel.SetActive(false);

		imgVerLine.color = imgCateMon.color;

		PlayerPrefs.SetString("PopupRecipeCate", "Monster");
	}

	/// <summary>
	/// Room counterpart of SelectCategoryMonster, storing "Room".
	/// </summary>
	public void SelectCategoryRoom()
	{
		if(!bRoomLoad)
		{
			RefreshRoomSpecialModiList();
		}

		imgCateMon.enabled = false;
		imgCateRoom.enabled = true;
		goMonRecipePanel.SetActive(false);
		goRoomRecipePanel.SetActive(true);

		imgVerLine.color = imgCateRoom.color;

		PlayerPrefs.SetString("PopupRecipeCate", "Room");
	}

	/// <summary>
	/// Consumes one held entry for eKey and reports whether the key was present. The dictionary is
	/// changed in place, so callers pass a copy. A key whose list becomes empty is removed, so a
	/// later check for it fails.
	/// </summary>
	public bool CheckSpecialModiAble(RoomKey eKey, Dictionary<RoomKey, List<long>> dicHaveRoom)
	{
		if(dicHaveRoom.ContainsKey(eKey))
		{
			List<long> listTemp = dicHaveRoom[eKey];
			if(listTemp.Count > 0)
			{
				listTemp.RemoveAt(0);
				dicHaveRoom[eKey] = listTemp;
			}

			if(listTemp.Count == 0)
			{
				dicHaveRoom.Remove(eKey);
			}
			return true;
		}


		return false;
	}

	/// <summary>
	/// Same consume-one check for monsters keyed by sID.
	/// </summary>
	public bool CheckSpecialModiAble(short sID, Dictionary<short, List<long>> dictHaveUnit)
	{
		if(dictHaveUnit.ContainsKey(sID))
		{
			List<long> listTemp = dictHaveUnit[sID];
			if(listTemp.Count > 0)
			{
				listTemp.RemoveAt(0);
				dictHaveUnit[sID] = listTemp;
			}

			if(listTemp.Count == 0)
			{
				dictHaveUnit.Remove(sID);
			}
			return true;
		}

		return false;
	}

	public void OnClose()
	{
		UIMgr.RemoveTop();
	}
}
