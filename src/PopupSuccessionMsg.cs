/*
 * Shows a message listing the monsters and rooms in GC.current's succession lists, with a pooled
 * scroll item for each. Awake hides every pooled item and sets the localized texts. Start shows
 * each section only when its list is non-empty and fills one item per entry. A click or Escape
 * pops the page and then calls Succession on the defence page.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class PopupSuccessionMsg : UIPage
{
	public Text textMsg;
	public Text textMonTitle;
	public Text textRoomTitle;
	public GameObject goMon;
	public GameObject goRoom;
	public List<ScrollItemPlayerMonster> listSuccMonster;	
	public List<ScrollItemPlayerRoom> listSuccRoom;
	
	/// <summary>
	/// Returns the first inactive monster item, or clones listSuccMonster[0] at that item's
	/// position under the same parent, so the list needs at least one template. The returned item
	/// is not activated here.
	/// </summary>
	private ScrollItemPlayerMonster nextSucctMon
	{
		get
		{
			for (int i = 0; i < listSuccMonster.Count; i++)
			{
				if (!listSuccMonster[i].gameObject.activeSelf)
					return listSuccMonster[i];
			}
			
			// 추가생성 해야하면...
			GameObject go = (GameObject)Instantiate(listSuccMonster[0].gameObject);
			RectTransform rt = (RectTransform)go.transform;
			go.transform.SetParent(listSuccMonster[0].transform.parent, false);
			go.transform.localScale = new Vector2(1f, 1f);
			go.transform.localPosition = listSuccMonster[0].transform.localPosition;
			ScrollItemPlayerMonster item = go.GetComponent<ScrollItemPlayerMonster>();
			listSuccMonster.Add(item);
			return item;
		}
	}

	/// <summary>
	/// Room counterpart of nextSucctMon.
	/// </summary>
	private ScrollItemPlayerRoom nextSuccRoom
	{
		get
		{
			for (int i = 0; i < listSuccRoom.Count; i++)
			{
				if (!listSuccRoom[i].gameObject.activeSelf)
					return listSuccRoom[i];
			}
			
			// 추가생성 해야하면...
			GameObject go = (GameObject)Instantiate(listSuccRoom[0].gameObject);
			RectTransform rt = (RectTransform)go.transform;
			go.transform.SetParent(listSuccRoom[0].transform.parent, false);
			go.transform.localScale = new Vector2(1f, 1f);
			go.transform.localPosition = listSuccRoom[0].transform.localPosition;
			ScrollItemPlayerRoom item = go.GetComponent<ScrollItemPlayerRoom>();
			listSuccRoom.Add(item);
			return item;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Init
		for (int i = 0; i < listSuccRoom.Count; i++)
			listSuccRoom[i].gameObject.SetActive(false);
		
		for (int i = 0; i < listSuccMonster.Count; i++)
			listSuccMonster[i].gameObject.SetActive(false);

		textMsg.text = BData.GetStrings("UI0262");
		textMonTitle.text = BData.GetStrings("UI0022");
		textRoomTitle.text = BData.GetStrings("UI0261");
	}

	protected override void Start()
	{
		base.Start();

		// A section stays hidden when its list is empty.
		goMon.SetActive(GC.current.listSuccMonster.Count > 0);
		goRoom.SetActive(GC.current.listSuccRoom.Count > 0);

		for (int i = 0; i < GC.current.listSuccMonster.Count; i++)
			this.nextSucctMon.InitItem(GC.current.listSuccMonster[i], 0);

		for (int i = 0; i < GC.current.listSuccRoom.Count; i++)
			this.nextSuccRoom.InitItem(GC.current.listSuccRoom[i]);

	}

	protected override void Update()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
		{
			OnClick();
		}
	}

	public void OnClick()
	{
		// The page is removed before Succession runs.
		UIMgr.RemoveTop();
		pageDefence.obj.Succession();
	}
}
