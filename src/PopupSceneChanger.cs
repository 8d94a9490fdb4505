/*
 * Fades a full-screen image in, loads a scene asynchronously, fades the image back out and
 * destroys itself. SetScreenChange starts the sequence, and the page lives through the load
 * because Awake marks it DontDestroyOnLoad.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

using CodeStage.AntiCheat.ObscuredTypes;

using CALMENO;

public class PopupSceneChanger : UIPage
{
	public Image imgScreen;

	protected override void Awake()
	{
		base.Awake();

		DontDestroyOnLoad(this);
	}

	public void SetScreenChange(string strTargetScene, float fFadeOutTime, float fFadeInTime, Color colorFade)
	{
		imgScreen.color = colorFade;
		StartCoroutine(ChangeScene(strTargetScene, fFadeOutTime, fFadeInTime, colorFade));
	}

	/// <summary>
	/// Uses unscaled time, so the fade runs while the game is paused. Mathf.Min clamps the timer to
	/// the duration, so the last frame reaches the end alpha and ends the loop. Example: 0.5 s at
	/// 0.2 s per frame gives alpha 0.4, 0.8, then 1.0. A zero duration skips its fade.
	/// </summary>
	private IEnumerator ChangeScene(string strScene, float fFadeOutTime, float fFadeInTime, Color colorFade)
	{
		float fTimer = 0.0f;
		float fRate = 0.0f;
		colorFade.a = 0.0f;

		// Raises this page's canvas so the overlay draws above other pages.
		canvas.sortingOrder = 10001;

		while (fFadeOutTime > 0.0f)
		{
			fTimer = Mathf.Min(fTimer + Time.unscaledDeltaTime, fFadeOutTime);
			fRate = fTimer / fFadeOutTime;
			colorFade.a = fRate;
			imgScreen.color = colorFade;
			if (fTimer.Equals(fFadeOutTime))
			{
				break;
			}
			yield return null;
		}

		yield return SceneManager.LoadSceneAsync(strScene);

		fTimer = 0.0f;
		colorFade.a = 1.0f;

		while (fFadeInTime > 0.0f)
		{
			fTimer = Mathf.Min(fTimer + Time.unscaledDeltaTime, fFadeInTime);
			fRate = fTimer / fFadeInTime;
			colorFade.a = 1.0f - fRate;
			imgScreen.color = colorFade;
			if (fTimer.Equals(fFadeInTime))
			{
				break;
			}
			yield return null;
		}
		
		Destroy(gameObject);
	}
}
