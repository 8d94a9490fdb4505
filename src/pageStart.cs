using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class pageStart : UIMgr 
{
	public Text textStart;
	public Image imgLogo;
	public Image imgWhite;
	bool bLoaded;
	bool bChange;
	//=================================================
	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		#if !UNITY_EDITOR
		CodeStage.AntiCheat.Detectors.SpeedHackDetector.Dispose();
		#endif

		textStart.text = BData.GetStrings("UI0036");

		StartCoroutine(Startblink());	
		GPGSMgr.single.InitializeGPGS();	
	}

	IEnumerator Startblink()
	{
		float fTime = 0.0f;
		Color cl = Color.white;
		cl.a = 0.0f;
		while(true)
		{			
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1.0f);
			cl.a = fTime;
			imgLogo.color = cl;
			if(fTime >= 1.0f)
				break;
			yield return null;
		}

		yield return new WaitForSeconds(1.0f);
		fTime = 0.0f;
		while(true)
		{			
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1.0f);
			cl.a = 1.0f - fTime;
			imgLogo.color = imgWhite.color = cl;
			if(fTime >= 1.0f)
				break;
			yield return null;
		}
		
		cl = Color.white;
		cl.a = 0.0f;
		textStart.color = cl;

		fTime = 0.0f;
		bLoaded = true;
		while(true)
		{			
			fTime += Time.unscaledDeltaTime * 0.5f;
			cl.a = Mathf.Abs(Mathf.Sin(fTime * Mathf.PI));
			textStart.color = cl;
			yield return null;
		}
	}

	protected override void Update()
	{
		base.Update();
		if(Input.GetMouseButtonUp(0) && bLoaded && !bChange)
		{
			bChange = true;
			PlaySoundOneShot("Menu3D_pageStart");
			ChangeScene("1_Title", 1.0f, 1.0f, Color.gray);
		}
	}
}
