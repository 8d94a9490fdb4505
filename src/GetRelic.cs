/*
 * Shows a temporary banner for an acquired relic or book. The public Show methods look up the
 * sprite, name and description and pass them to ShowAnimation, which resets the icon, text and
 * background and restarts a single coroutine. That coroutine fades the text and icon in, holds for
 * two real-time seconds, fades the text out, then slides the background while fading the icon, and
 * finally deactivates the object. Awake must run first because it caches the positions every run
 * restores.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CALMENO;

public class GetRelic : MonoBehaviour
{
	public static GetRelic single;
	[SerializeField]
	public Text			txtDesc;
	[SerializeField]
	public Image imgBG;
	[SerializeField]
	public Image imgIcon;

	RectTransform rtBg;
	RectTransform rt;
	float fStartX;
	float fLastX;
	float fStartY;
	float fLastY;
	Vector2 vDefIconPos;
	Coroutine cr;

	void Awake()
	{
		imgIcon.color = new Color(0,0,0,0);
		rtBg = imgBG.transform as RectTransform;
		txtDesc.gameObject.SetActive(false);

		// Every run resets the icon to this position, and the background start values feed the
		// slide at the end of the coroutine.
		vDefIconPos = imgIcon.rectTransform.anchoredPosition;
		fStartX = rtBg.anchoredPosition.x;
		fLastX = 0f;
		fStartY = fLastY = rtBg.anchoredPosition.y;
	}

	public void ShowRelicAcquired(RelicKey _eKey)
	{
		ShowAnimation(BData.GetRelic(_eKey).sprite, BData.GetRelic(_eKey).strName, GC.GetRelicDesc(_eKey));
	}

	public void ShowBookAcquired(BookKey eKey)
	{
		ShowAnimation(BData.GetBook(eKey).icon, GC.GetBookName(eKey, true), GC.GetBookDesc(eKey) + "\n<color='red'>" + BData.GetStrings("ui_book_warning_read") + "</color>");
	}

	void ShowAnimation(Sprite sprite, string strName, string strDesc)
	{
		gameObject.SetActive(true);
		// A new acquisition cancels the running animation and restarts from the first fade, so two
		// coroutines never write the same colors at once.
		if(cr != null)
		{
			StopCoroutine(cr);
		}
		imgIcon.sprite = sprite;

		rtBg.gameObject.SetActive(true);
		txtDesc.gameObject.SetActive(true);
		txtDesc.text = "<" + strName + ">\n" + strDesc;

		// The background grows to fit the wrapped text plus 60 of padding, e.g. a preferred height
		// of 120 gives 180.
		rtBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, txtDesc.preferredHeight + 60f);
		imgIcon.rectTransform.anchoredPosition = vDefIconPos;
		imgIcon.transform.localScale = new Vector2(1f, 1f);
		imgIcon.color = new Color(0,0,0,0);
		cr = StartCoroutine(ShowAcquireAnimation());
	}

	private void OnDisable()
	{
		if (cr != null)
		{
			StopCoroutine(cr);
		}
	}

	IEnumerator ShowAcquireAnimation()
	{
		float		fTime = 0f;
		float		fRate = 0f;
		float		fMoveX = fLastX - fStartX;
		float		fMoveY = fLastY - fStartY;

		// 텍스트 Fade In
		fTime = 0f;
		Color		color = txtDesc.color;
		Color		whiteColor = Color.white;
		color.a = 0f;
		whiteColor.a = 0f;
		txtDesc.gameObject.SetActive(true);
		txtDesc.color = color;

		while (true)
		{
			// Unscaled time keeps the fade running when the time scale is zero. The factor 3
			// finishes it in about a third of a second, and Min pins fTime at exactly 1 so the
			// equality test ends the loop.
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 3f, 1f);

			color.a = fTime;
			whiteColor.a = fTime;
			imgIcon.color = whiteColor;
			txtDesc.color = color;

			if (fTime == 1f)
			{
				break;
			}

			yield return null;
		}

		yield return new WaitForSecondsRealtime(2f);

		// 텍스트 Fade Out
		fTime = 0f;

		while (true)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 3f, 1f);

			color.a = 1f - fTime;
			whiteColor.a = 1f - fTime;
			txtDesc.color = color;

			if (fTime == 1f)
			{
				break;
			}

			yield return null;
		}

		// 상위바 이동
		fMoveX = fStartX - fLastX;
		fMoveY = fStartY - fLastY;
		fTime = 0f;
		rtBg.gameObject.SetActive(false);

		while (true)
		{
			fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime * 1.5f, 0f, 1f);
			fRate = Easing.Exponential.Out(fTime);
			color.a = 1f - fRate;
			whiteColor.a = 1f - fRate;
			imgIcon.color = whiteColor;

			// x eases from fLastX (0) to fStartX. Awake sets fLastY equal to fStartY, so y stays
			// at fStartY.
			rtBg.anchoredPosition = new Vector2(fLastX + fMoveX * fRate, fStartY + fMoveY * fRate);

			if (fRate == 1f)
			{
				break;
			}

			yield return null;
		}

		gameObject.SetActive(false);
	}
}
