/*
 * Runs a full-screen black fade between game phases through one shared instance: Fade darkens
 * imgBlack to opaque, runs an optional phase command while the screen is black, then clears it
 * again. While the fade runs the image blocks clicks. It also keeps a pool of card items, reusing
 * inactive ones before creating more.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class Shutter : MonoBehaviour
{
	/// <summary>
	/// Running fade; a new Fade stops it, so only one fade drives imgBlack at a time.
	/// </summary>
	Coroutine cr;

	public static Shutter single;

	public Image imgBlack;

	string strCmd;
	bool bFadeOut;
	public List<ScrollItemCard> listCard;

	/// <summary>
	/// Returns the first inactive card after activating it; when all are in use it creates a card
	/// under the first card's parent, centered, with its button disabled, and adds it to the pool,
	/// so listCard needs at least one entry.
	/// </summary>
	public ScrollItemCard NextShowCard
	{
		get
		{
			for (int i = 0; i < listCard.Count; i++)
			{
				if (!listCard[i].gameObject.activeInHierarchy)
				{
					listCard[i].gameObject.SetActive(true);
					return listCard[i];
				}
			}

			GameObject goNew = Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
			RectTransform rt = goNew.transform as RectTransform;
			rt.SetParent(listCard[0].rtTransform.parent, false);
			rt.anchorMax = Vector2.one * 0.5f;
			rt.anchorMin = Vector2.one * 0.5f;
			ScrollItemCard item = goNew.GetComponent<ScrollItemCard>();
			item.btnCard.enabled = false;
			listCard.Add(item);

			return item;
		}
	}

	public void Awake()
    {
        single = this;
		imgBlack.raycastTarget = false;
	}

	public void Fade(string _strCmd, float fDelay = 0f, float fFadeIn = 1f, float fFadeOut = 1f)
	{
		if (null != cr)
        {
			StopCoroutine(cr);
        }
		strCmd = _strCmd;
		// Argument order matches FadeInOut's parameters: fFadeOut is the time to go black and
		// fFadeIn the time to clear.
		cr = StartCoroutine(this.FadeInOut(fDelay, fFadeOut, fFadeIn));
	}

	IEnumerator FadeInOut(float fDelay, float fFadeOut, float fFadeIn)
	{
        #region 블랙으로 채우기
        if (fDelay > 0)
		{
			yield return new WaitForSeconds(fDelay);
		}

		Color co = imgBlack.color;
		float fTime = 0f;
		imgBlack.raycastTarget = true;

		while (true)
		{
			// Clamping with Mathf.Min lands fTime exactly on fFadeOut, which lets the exact Equals
			// check below end the loop; unscaled time keeps the fade moving regardless of
			// Time.timeScale.
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, fFadeOut);
			co.a = fTime / fFadeOut;
			imgBlack.color = co;

			yield return null;

			if (fTime.Equals(fFadeOut) == true)
			{
				break;
			}
		}
        #endregion

        #region 액션 페이즈 시작
		// Only InitActionTree acts while the screen is black; after day 20 it also asks for a
		// review once, recorded in the eReview flag.
		if(strCmd.Equals("InitActionTree") == true)
        {
			pageDefence.obj.actionTreeCanvas.InitActionTree();
			pageDefence.obj.SettingUI(UIActionType.eActionCardTree);
			if (GC.GetBool(ValueKey.eReview) == false
				&& GC.current.nDay > 20)
            {
				GC.SetBool(ValueKey.eReview, true);
				UIMgr.GetMsg().SetYesNo("Review", BData.GetStrings("UI0163"), false);
			}
		}
        #endregion

        #region 블랙  화면에서 사라짐
        fTime = 0f;
		while (true)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, fFadeIn);
			co.a = 1f - (fTime / fFadeIn);
			imgBlack.color = co;

			yield return null;

			if (fTime.Equals(fFadeIn) == true)
			{
				break;
			}
		}
        #endregion

        // Clicks pass through again only after the fade back has finished.
        imgBlack.raycastTarget = false;
	}
}
