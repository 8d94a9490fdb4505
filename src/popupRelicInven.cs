/*
 * Relic inventory popup that lists every relic in GC.current.dictRelic as a pooled TopRelicElt.
 * Its localized title is resized and shifted like the other popups. Escape while the popup is
 * focused, or OnClose, pops it from UIMgr.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CALMENO;


public class popupRelicInven : UIPage
{
	// Static
	public static popupRelicInven single;

	public RectTransform rtTitle;
	public RectTransform rt;
	public Text txtTitle;
	
	public List<TopRelicElt> listRelicItem;
	public bool isFocusedMain { get { return UIMgr.focused == this; } }
	/// <summary>
	/// Returns the first item not active in the hierarchy, or clones listRelicItem[0] under the
	/// same parent, then activates it. The list needs at least one template.
	/// </summary>
	public TopRelicElt nextTopRelic
	{
		get
		{
			TopRelicElt scroll = null;
			for (int i = 0; i < listRelicItem.Count; i++)
			{
				if (!listRelicItem[i].gameObject.activeInHierarchy)
				{
					scroll = listRelicItem[i];
					break;
				}
			}

			if (scroll == null)
			{
				GameObject go = (GameObject)Instantiate(listRelicItem[0].gameObject);
				RectTransform rt = go.transform as RectTransform;
				rt.SetParent(listRelicItem[0].transform.parent, false);
				rt.localPosition = Vector3.zero;
				rt.localScale = Vector3.one;
				scroll = go.GetComponent<TopRelicElt>();
				listRelicItem.Add(scroll);
			}
			scroll.gameObject.SetActive(true);

			return scroll;
		}
	}

	/// <summary>
	/// Clears the click flag on every pooled item, including inactive ones.
	/// </summary>
	public void resetRelicList()
	{
		for(int i=0; i<listRelicItem.Count; i++)
		{
			listRelicItem[i].isClick = false;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		single = this;

		txtTitle.text = BData.GetStrings("UI0200");
	}

	protected override void Start()
	{
		base.Start();

		// Localize : Revise Title UI
		txtTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, txtTitle.preferredWidth);
		rtTitle.anchoredPosition = new Vector2(txtTitle.rectTransform.sizeDelta.x * 0.40f * -1.0f, rtTitle.anchoredPosition.y);

		// Init UI
		foreach(var pair in GC.current.dictRelic)
		{
			// Fills one item per dictionary entry, passing both its key and its value.
			nextTopRelic.SetRelic(pair.Key, pair.Value, false);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
		{
			OnClose();
		}
	}

	public void OnClose()
	{
		UIMgr.RemoveTop();
	}

}
