/*
 * Relic slot shown either empty through ItemActive, with icon, frame and background hidden, or
 * filled through InitItem with the relic's icon. In both cases the optional imgBG is tinted black.
 */
using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class ScrollItemRelic : MonoBehaviour
{
	public Image imgRelicIcon;
	public Image imgFrame;
	public Image imgBG;
	public CALMENO.RelicData data;

	public void ItemActive()
	{
		if(imgBG != null)
		{
			imgBG.color = Color.black;
			imgBG.gameObject.SetActive (false);
		}
		gameObject.SetActive(true);

		imgRelicIcon.gameObject.SetActive (false);
		imgFrame.gameObject.SetActive (false);
	}

	public void InitItem(CALMENO.RelicData _data)
	{
		data = _data;
		imgRelicIcon.gameObject.SetActive (true);
		imgFrame.gameObject.SetActive (true);

		imgRelicIcon.sprite = _data.sprite;
		
		if(imgBG != null)
		{
			imgBG.color = Color.black;
			imgBG.gameObject.SetActive (true);
		}
		gameObject.SetActive(true);
	}
}
