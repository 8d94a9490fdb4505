/*
 * Builds and drives the end-of-run result screen. Init scores the run from the counters GetPt
 * reads, scales and caps the total, and adds it as experience to both the MW rebirth track and the
 * user rebirth track. It then completes quests, saves, and calls GoToTitle once to show the score
 * panel. Each later tap goes through GoToTitle, whose nTouchCnt counter moves from the score panel
 * to the experience panel, which starts two fill coroutines. The next tap either skips the player
 * animation to its end state or starts Rebirth, which finishes the run and loads the title scene.
 */
using CALMENO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupGameOver : UIPage
{
	public static PopupGameOver single;

	public RectTransform rt;
	public RectTransform rtPopup;

	public GameObject goBattleInfo;
	public GameObject goMWInfo;

	/// <summary>
	/// -1 before the score panel, 0 while it shows, 1 on the experience panel; OnBack subtracts 2
	/// to step back.
	/// </summary>
	private int nTouchCnt = -1;

	public Text txtBtn;
	public Text textBack;
	/// <summary>
	/// Score categories in display order. Each key is the string id of a row label, the selector in
	/// GetPt and the case in Init's weighting switch.
	/// </summary>
	string[] aryPtDesc = new string[]{ "UI0107", "UI0108", "UI0109", "UI0110", "UI0111", "UI0112", "UI0113", "UI0164", "UI0165", "UI0166", "UI0167", "UI0307", "UI0168" };

	[Header("Game Result")]
	public List<ScrollItemGameOver> listItem;

	public Text txtTotalDesc;
	public Text txtTotalPt;
	ObscuredLong		uTotalPt;

	[Header("Player Rebirth")]
	bool				bPlayerLevelUpAniEnd;

	public Text txtUserRebirthTitle;
	float fUserRebirthExpCalc;
	int nUserRebirthLvUp;
	bool bUserRebirthLvUp
	{
		get { return nUserRebirthLvUp > 0; }
	}

	public Text textPlayerRebirthExp;
	public Image imgPlayerRebirthExp;

	public ScrollRect srMaseog;
	public ScrollItemMaseog itemTotalMaseog;
	public List<ScrollItemMaseog> listMaseog;
	List<ScrollItemMaseog> listOpenMaseog = new List<ScrollItemMaseog>();
	/// <summary>
	/// The amount GC.uMaseog rose during the user rebirth level-ups in Init; it is revealed in
	/// chunks of at most 10.
	/// </summary>
	int uDifMaseog;
	ScrollItemMaseog nextMaseog
	{
		// Reuses the first inactive pooled item; otherwise it clones listMaseog[0] under the same
		// parent and adds the clone to the pool, so the list needs at least one entry.
		get
		{
			for (int i = 0; i < listMaseog.Count; i++)
			{
				if (!listMaseog[i].gameObject.activeSelf)
				{
					return listMaseog[i];
				}
			}

			GameObject go = Instantiate(listMaseog[0].gameObject);
			go.transform.SetParent(listMaseog[0].transform.parent);
			go.transform.localScale = Vector2.one;
			go.transform.localPosition = Vector2.zero;
			ScrollItemMaseog item = go.GetComponent<ScrollItemMaseog>();
			listMaseog.Add(item);
			return item;
		}
	}

	[Header("Mawang Rebirth")]
	public Image imgMW;
	public Animator aniMW;
	public Text textMWExp;
	public Image imgMWExp;
	public Button btnReirth;
	public GameObject goBack;
	public Text textMWRebirthDesc;
	public Text txtName;
	int nMWDefLv;
	int nMWCalcLv;
	long nMWCalcExp;
	float fCalcPer;
	bool bCongra
	{
		get { return nMWCalcLv - nMWDefLv > 0; }
	}
	Vector2 vMaseogAni = new Vector2(0.1f, 0.1f);
	Vector2 vMaseogAni2 = new Vector2(0.3f, 0.3f);
	float fMaseogTime;
	List<string> listUnlockStr = new List<string>();

	/// <summary>
	/// These handles are kept so that case -1 and the skip path in case 1 can stop the animations.
	/// </summary>
	Coroutine crPlayerRebirthLevelUp;
	Coroutine crMWRebirthLevelUp;

	protected override void Awake()
	{
		base.Awake();

		single = this;

		txtBtn.text = BData.GetStrings("UI0161");
		textBack.text = BData.GetStrings("UI0203");
		goBack.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();
	}

	public void Init(bool bChallengeClear = false)
	{
		// Resets the time scale so the scaled-time fill animations run at normal speed.
		Time.timeScale = 1f;
		bPlayerLevelUpAniEnd = false;

		UIMgr.PlaySoundOneShot("mawangDead");

		UIMgr.StopMusic();

		GC.current.bActive = false;

		// Falls back to the base unit's sprite and controller when there is no skin or the skin
		// doesn't match this unit.
		if(GC.current.dataMW.eSkinKey == UnitSkinKey.eNone || !GC.IsSkinMatch(GC.current.dataMW.eSkinKey, GC.current.dataMW.sID))
		{
			imgMW.sprite = BData.GetUnit(GC.current.dataMW.sID).imgIdle;
			aniMW.runtimeAnimatorController = ResourceMgr.GetUnitController(BData.GetUnit(GC.current.dataMW.sID).strController + "_UI");
		}
		else
		{
			imgMW.sprite = BData.GetUnitSkinData(GC.current.dataMW.eSkinKey).imgIdle;
			UnitSkinData data = BData.GetUnitSkinData(GC.current.dataMW.eSkinKey);
			aniMW.runtimeAnimatorController = ResourceMgr.GetUnitController(data.strController + "_UI");
		}

		for (int i = 0; i < aryPtDesc.Length; i++)
		{
			long nCalcPt = GetPt(aryPtDesc[i]);
			// A category that scores zero or less gets no row and adds nothing.
			if (nCalcPt <= 0)
			{
				continue;
			}

			GetItem().InitItem(BData.GetStrings(aryPtDesc[i]), nCalcPt);

			// UI0109 (days) and UI0110 (relic count) weigh ×25, UI0113 ×10, the grouped keys ×5
			// and UI0108 ×2. Each continue skips the unweighted add below, so only UI0107 and
			// UI0307 count ×1. For example, day 40 adds 1000.
			switch (aryPtDesc[i])
			{
				case "UI0109":
					uTotalPt += nCalcPt * 25;
					continue;

				case "UI0164":
				case "UI0165":
				case "UI0166":
				case "UI0167":
				case "UI0168":
				case "UI0111":
				case "UI0112":
					uTotalPt += nCalcPt * 5;
					continue;

				case "UI0110":
					uTotalPt += nCalcPt * 25;
					continue;

				case "UI0113":
					uTotalPt += nCalcPt * 10;
					continue;

				case "UI0108":
					uTotalPt += nCalcPt * 2;
					continue;
			}

			uTotalPt += nCalcPt;
		}

		nTouchCnt = -1;

		// Scales the total by the difficulty factor, and by the challenge's fExpBonus only when
		// this is a challenge clear that CheckChallengeBattleClear confirms; e.g. 2000 × 1.5 × 1.2
		// = 3600, truncated to long.
		uTotalPt = (long)((double)(long)uTotalPt * GC.GetDifficultExp(GC.nDifficult) * (bChallengeClear && GC.CheckChallengeBattleClear(GC.current.eChallengeBatteKey, GC.current.nChallengeBattleDiff) ? BData.GetChallengeBattle(GC.current.eChallengeBatteKey).fExpBonus : 1d));


		// Unless the unlimited flag is set, the score is capped at int.MaxValue before it is
		// displayed, reported and added as experience.
		if(GC.GetBool(ValueKey.eScoreUnlimitFromIntMaximum) == false)
		{
			if((long)uTotalPt > int.MaxValue)
			{
				uTotalPt = int.MaxValue;
			}
		}

		txtTotalDesc.text = BData.GetStrings("UI0114");
		txtTotalPt.text = uTotalPt.ToString();

		GPGSMgr.single.ReportLeaderBoard(GC.current.eMawang, GC.current.eChallengeBatteKey, GC.nDifficult, uTotalPt);

		// Surviving to day 100 on the highest cleared difficulty or above unlocks the next
		// difficulty.
		if (GC.nDifficult >= GC.nClearDiff && GC.current.nDay >= 100)
		{
			GC.nClearDiff = GC.nDifficult + 1;
		}

		nMWDefLv = GC.dataRebirth.nRebirthLv;

		// Enum.Parse throws if there is no ValueKey named eMWBonusExp followed by this sID.
		ValueKey eKey = (ValueKey)System.Enum.Parse(typeof(ValueKey), "eMWBonusExp" + GC.current.dataMW.sID);

		// From level 14 the gain is a flat ×1.1; below that the store factor applies, e.g. 1000
		// points with a factor of 0.2 adds 1200.
		GC.dataRebirth.nExp += GC.dataRebirth.nRebirthLv >= 14 ? (long)((long)uTotalPt * 1.1) : (long)((long)uTotalPt * (1f + GC.GetRebirthStoreFactor(eKey)));

		// Levels up while the experience covers the current requirement. At the maximum level the
		// experience is pinned to that requirement, so the loop ends with a full bar.
		while(GC.dataRebirth.nExp >= GC.CalcNeedExpMawangRebirth(GC.dataRebirth.nRebirthLv))
		{
			if(GC.dataRebirth.nRebirthLv >= GC.GetMawangMaxLevel(GC.current.eMawang))
			{
				GC.dataRebirth.nExp = GC.CalcNeedExpMawangRebirth(GC.dataRebirth.nRebirthLv);
				break;
			}

			GC.LevelUpMawangRebirth(GC.dataRebirth);
		}

		nMWCalcLv = GC.dataRebirth.nRebirthLv;
		nMWCalcExp = GC.dataRebirth.nExp;
		// The fill fraction that MWRebirthLevelUp animates.
		fCalcPer = (float)nMWCalcExp / GC.CalcNeedExpMawangRebirth(nMWCalcLv);
		txtName.text = BData.GetUnitSkinData(GC.current.dataMW.eSkinKey).strName + " Lv." + (nMWCalcLv + 1).ToString("N0") + " <color=orange>(+" + (nMWCalcLv - nMWDefLv).ToString("N0") + ")</color>";
		textMWExp.text = "(" + nMWCalcExp.ToString("N0") + "/" + GC.CalcNeedExpMawangRebirth(nMWCalcLv).ToString("N0") + ")";

		List<MWRebirthKey> listRebirthList = new List<MWRebirthKey>();
		listRebirthList.AddRange(BData.GetMWRebirthChar(GC.current.eMawang));
		// listRebirthList is indexed by level, so it must have an entry for each level up to
		// nMWCalcLv.
		textMWRebirthDesc.text = "<color='orange'>" + BData.GetMWRebirthChar(listRebirthList[nMWCalcLv]).strName + "</color>\n" + GC.GetMWRebirthDesc(listRebirthList[nMWCalcLv]);
		if(bCongra)
		{
			// 해금 메세지를 저장한다.
			for (int i = nMWDefLv + 1; i <= nMWCalcLv; i++)
			{
				// Stores one unlock message per gained level, from nMWDefLv + 1 through nMWCalcLv,
				// for the congratulation popup.
				string strUnlock = "<color='orange'>" + BData.GetMWRebirthChar(listRebirthList[i]).strName + "</color>\n" + GC.GetMWRebirthDesc(listRebirthList[i]);
				listUnlockStr.Add(strUnlock);
			}
		}

		GC.CompleteQuest(QuestType.eLilithRebirthLv);
		GC.CompleteQuest(QuestType.eElizabethRebirthLv);
		GC.CompleteQuest(QuestType.eRebeccaRebirthLv);
		GC.CompleteQuest(QuestType.eEmmaRebirthLv);
		GC.CompleteQuest(QuestType.eTaniaRebirthLv);
		GC.CompleteQuest(QuestType.eFloriaRebirthLv);
		GC.CompleteQuest(QuestType.eMaryElleRebirthLv);

		// 유저 레벨 보정
		int nUserRebirthLv = GC.nUserRebirthLv;
		// Captured before the level-up loop so that the currency gained from level-ups can be
		// measured afterwards.
		ObscuredLong nCalcMaseog = GC.uMaseog;
		GC.nUserRebirthExp += uTotalPt;

		while (GC.nUserRebirthExp >= GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv))
		{
			// Once every locked relic, room and monster list is empty, no more levels are taken,
			// but the added experience stays.
			if (BData.listLockRelic.Count == 0 && BData.listLockRoom.Count == 0 && BData.listLockMonster.Count == 0)
				break;

			if (GC.nUserRebirthLv >= GC.nMaxRebirthLv)
			{
				GC.nUserRebirthExp = GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv);
				break;
			}

			GC.LevelUpUserRebirth();
		}

		for (int i = 0; i < listMaseog.Count; i++)
		{
			listMaseog[i].gameObject.SetActive(false);
		}
		uDifMaseog = (int)(GC.uMaseog - nCalcMaseog);
		itemTotalMaseog.Init(0, true);
		// The title starts at +0 because PlayerRebirthLevelUp counts the levels up visibly.
		nUserRebirthLvUp = GC.nUserRebirthLv - nUserRebirthLv;

		txtUserRebirthTitle.text = BData.GetStrings("UI0019") + " Lv." + (GC.nUserRebirthLv + 1).ToString("N0") + " <color=orange>(+0)</color>";
		fUserRebirthExpCalc = (float)GC.nUserRebirthExp / GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv);
		textPlayerRebirthExp.text = "+" + uTotalPt.ToString("N0") + " (" + GC.nUserRebirthExp.ToString("N0") + "/" + GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv).ToString("N0") + ")";

		List<QuestData> listQuest = new List<QuestData>(BData.dictQuest.Values);
		for(int i = 0; i < listQuest.Count; i++)
		{
			// Skips quests whose step is already past the last entry of listMax.
			int nCompIndex = GC.GetPlayerQuestCompleteStep(listQuest[i].eType);
			if(nCompIndex >= listQuest[i].listMax.Count)
			{
				continue;
			}

			if(GC.CheckQuest(listQuest[i], -1) >= 1)
			{
				GC.CompleteQuest(listQuest[i]);
			}
		}

		SaveManager.PlayerDataSave();

		// The first call runs with nTouchCnt at -1, so it shows the score panel and moves the
		// counter to 0.
		GoToTitle();
	}

	protected override void Update()
	{
		base.Update();

		// Escape counts as a tap only while this page has focus.
		if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
		{
			GoToTitle();
		}
	}

	/// <summary>
	/// Pools result rows the same way nextMaseog pools currency items.
	/// </summary>
	ScrollItemGameOver GetItem()
	{
		for (int i = 0; i < listItem.Count; i++)
		{
			if (!listItem[i].gameObject.activeSelf)
			{
				return listItem[i];
			}
		}

		GameObject go = Instantiate(listItem[0].gameObject);
		go.transform.SetParent(listItem[0].transform.parent);
		go.transform.localScale = Vector2.one;
		go.transform.localPosition = Vector2.zero;
		ScrollItemGameOver item = go.GetComponent<ScrollItemGameOver>();
		listItem.Add(item);
		return item;
	}

	/// <summary>
	/// Returns the raw counter for a category key; an unknown key returns 0.
	/// </summary>
	public long GetPt(string strCmd)
	{
		long nCalcPt = 0;

		switch(strCmd)
		{
			case "UI0107":
				nCalcPt = GC.GetLong(ValueKey.eNormalHeroKill);
				break;

			case "UI0108":
				nCalcPt = GC.GetLong(ValueKey.eEliteHeroKill);
				break;

			case "UI0109":
				nCalcPt = GC.nDay;
				break;

			case "UI0110":
				nCalcPt = GC.current.dictRelic.Count;
				break;

			case "UI0111":
                List<PlayerAreaData> listArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                for(int i = 0; i < listArea.Count; i++)
                {
					if (!listArea[i].eRoomID.Equals(RoomKey.eNone) && !listArea[i].eRoomID.Equals(RoomKey.eDarkRoad))
                    {
                        nCalcPt++;
                    }
                }
                // Counts rooms other than eNone and eDarkRoad, minus the starting rooms, with a
                // floor of 0.
                nCalcPt = (long)Mathf.Max(0, nCalcPt - GC.GetInt(ValueKey.eBeginRoom));
				break;

			case "UI0112":
				nCalcPt = Mathf.Max(0, GC.current.dictMonster.Count - GC.GetInt(ValueKey.eBeginMonster));
				break;

			case "UI0113":
				nCalcPt = GC.GetLong(ValueKey.eEventPass);
				break;

			case "UI0164":
				nCalcPt = GC.GetLong(ValueKey.eMWRein);
				break;

			case "UI0165":
				nCalcPt = GC.GetLong(ValueKey.eMonsterCompose);
				break;

			case "UI0166":
				nCalcPt = GC.GetLong(ValueKey.eRoomChange);
				break;

			case "UI0167":
				nCalcPt = GC.GetLong(ValueKey.eRoomRein);
				break;

			case "UI0168":
				nCalcPt = GC.GetLong(ValueKey.eGetMonEquipment);
				break;

			case "UI0307":
                List<PlayerHeroUpgradeData> list = new List<PlayerHeroUpgradeData>(GC.current.dictHeroUpgrade.Values);
                for(int i = 0; i < list.Count; i++)
                {
                    // Each hero upgrade adds its bonus times the days since it started; e.g. a
                    // bonus of 3 started on day 10, now day 25, adds 45.
                    nCalcPt += BData.GetHeroUpgradeData(list[i].eKey).nBonus * (GC.nDay - list[i].nStartDay);
                }
				break;
		}

		return nCalcPt;
	}

	public void OnBack()
	{
		// With GoToTitle's own increment this nets one step back. From 1, the call reruns case -1,
		// which shows the score panel again and stops the animations.
		nTouchCnt -= 2;
		GoToTitle();
	}

	public void GoToTitle()
	{
		// Below 1, both panels are hidden and the case below decides which one reappears.
		if(nTouchCnt < 1)
		{
			goMWInfo.SetActive(false);
			goBattleInfo.SetActive(false);
		}

		goBack.SetActive(nTouchCnt >= 0);

		switch (nTouchCnt)
		{
			case -1:
				txtBtn.text = BData.GetStrings("UI0161");
				goBattleInfo.SetActive(true);

				if(crPlayerRebirthLevelUp != null)
				{
					StopCoroutine(crPlayerRebirthLevelUp);
				}
				if (crMWRebirthLevelUp != null)
				{
					StopCoroutine(crMWRebirthLevelUp);
				}

				break;

			case 0:
				UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
				goMWInfo.SetActive(true);
				crPlayerRebirthLevelUp = StartCoroutine(PlayerRebirthLevelUp());
				crMWRebirthLevelUp = StartCoroutine(MWRebirthLevelUp());
				txtBtn.text = BData.GetStrings("UI0019");
				break;

			case 1:
				// A tap during the player fill jumps straight to its end state and returns without
				// advancing nTouchCnt. The next tap therefore reaches this case again and starts
				// Rebirth.
				if(!bPlayerLevelUpAniEnd)
				{
					if(crPlayerRebirthLevelUp != null)
					{
						StopCoroutine(crPlayerRebirthLevelUp);
					}

					srMaseog.horizontalNormalizedPosition = 1;
					txtUserRebirthTitle.text = BData.GetStrings("UI0019") + " Lv." + (GC.nUserRebirthLv + 1).ToString("N0") + " <color=orange>(+" + nUserRebirthLvUp.ToString("N0") + ")</color>";
					imgPlayerRebirthExp.fillAmount = fUserRebirthExpCalc;
					for (int i = 0; i < listMaseog.Count; i++)
					{
						listMaseog[i].gameObject.SetActive(false);
					}
					listOpenMaseog.Clear();
					long uCalcDif = uDifMaseog;
					for (long i = uCalcDif; i > 0; )
					{
						ScrollItemMaseog item = nextMaseog;
						// Splits the gain into chunks of at most 10, e.g. 25 becomes 10, 10 and 5.
						int nVal = i < 10 ? (int)i : 10;
						item.Init(nVal, true);
						i -= nVal;
						listOpenMaseog.Add(item);
					}

					itemTotalMaseog.Init((int)uCalcDif, true);
					UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
					bPlayerLevelUpAniEnd = true;
					return;
				}
				else
				{
					StartCoroutine(Rebirth());
				}

				break;
		}

		nTouchCnt++;
	}

	IEnumerator Rebirth()
	{
		srMaseog.horizontalNormalizedPosition = 1;
		btnReirth.gameObject.SetActive(false);

		// Plays each revealed item's animation from last to first, 0.15 s apart, passing the
		// level-up count with a minimum of 1.
		for (int i = listOpenMaseog.Count - 1; i >= 0; i--)
		{
			if(i < 0 || listOpenMaseog.Count == 0)
			{
				break;
			}

			listOpenMaseog[i].GetAnimation(Mathf.Max(nUserRebirthLvUp, 1));
			yield return new WaitForSeconds(0.15f);
		}

		if (listOpenMaseog.Count > 0)
		{
			yield return new WaitForSeconds(1f);
		}

		txtBtn.text = BData.GetStrings("UI0019");

		// Resets the survival-day log of each survival quest that has not been completed yet.
		if (GC.CheckQuest(BData.GetQuest(QuestType.eNoCultureSurvival), -1) < 1)
		{
			GC.SetLog(LogKey.eNoCultureDays, 0);
		}
		if (GC.CheckQuest(BData.GetQuest(QuestType.eNoDearlerSurvival), -1) < 1)
		{
			GC.SetLog(LogKey.eNoDealerDays, 0);
		}
		if (GC.CheckQuest(BData.GetQuest(QuestType.eNoSpecialModiRoomSurvival), -1) < 1)
		{
			GC.SetLog(LogKey.eNoSpecialModiRoomDays, 0);
		}
		if (GC.CheckQuest(BData.GetQuest(QuestType.eNoMWUpgradeSurvival), -1) < 1)
		{
			GC.SetLog(LogKey.eNoMWComposeDays, 0);
		}
		if (GC.CheckQuest(BData.GetQuest(QuestType.eNoBuildFunctionSurvival), -1) < 1)
		{
			GC.SetLog(LogKey.eNoBuildFunctionDays, 0);
		}

		// 조합 레시피 몬스터 중복
		List<PlayerMonsterData> listMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
		// Groups owned monsters that have a recipe by sID; the loop below removes every monster in
		// a group except the first.
		Dictionary<short, List<PlayerMonsterData>> dictMonster = new Dictionary<short, List<PlayerMonsterData>>();
        for (int i = 0; i < listMonster.Count; i++)
        {
            if (BData.GetUnit(listMonster[i].sID).listRecipe.Count > 0)
            {
				List<PlayerMonsterData> list;
				if (dictMonster.ContainsKey(listMonster[i].sID))
				{
					list = dictMonster[listMonster[i].sID];
				}
				else
				{
					list = new List<PlayerMonsterData>();
					dictMonster.Add(listMonster[i].sID, list);
				}
				list.Add(listMonster[i]);

				dictMonster[listMonster[i].sID] = list;
            }
        }

		foreach(var item in dictMonster)
        {
			if(item.Value.Count > 1)
            {
				for(int i = 1; i < item.Value.Count; i++)
                {
					GC.RemovePlayerMonster(item.Value[i].uID, false);
				}
            }
        }

		// Clears the challenge state so the next run does not inherit it.
		GC.current.eChallengeBatteKey = ChallengeBattleKey.eNone;
		GC.current.nChallengeBattleDiff = -1;

		// The save happens before the scene change, which discards this page.
		SaveManager.PlayerDataSave();
		GPGSMgr.single.CloudSave();
        UIMgr.ChangeScene("1_Title", 1f, 0.5f, Color.black);
		UIMgr.PlaySoundOneShot("se_111_rebirth");
	}

	IEnumerator PlayerRebirthLevelUp()
	{
		float					fTime = 0f;
		float					fRate = 0f;
		imgPlayerRebirthExp.fillAmount = 0f;
		// fPer counts bar fills: e.g. 2 levels gained plus 0.4 of the next level gives fills of 1,
		// 1 and 0.4.
		float					fPer = nUserRebirthLvUp + fUserRebirthExpCalc;
		float					fAccVal = 0f;
		int						nAccMaseog = 0;
		listOpenMaseog.Clear();
		for (int i = 0; i < listMaseog.Count; i++)
		{
			listMaseog[i].gameObject.SetActive(false);
		}
		long uDifMaseog = this.uDifMaseog;
		// Fill speed grows with the levels gained, e.g. 6 levels gives 3, so each fill takes about
		// a third of a second.
		int nSpd = Mathf.Max((int)(nUserRebirthLvUp * 0.5f), 1);
        while (fPer > 0)
        {
			float		fVal = fPer >= 1 ? 1 : fPer;

			while (true)
			{
				fTime = Mathf.Min(Time.deltaTime * nSpd + fTime, 1f);
				fRate = Easing.Quartic.Out(fTime);

				imgPlayerRebirthExp.fillAmount = fVal * fRate;

				if (fTime == 1f)
				{
					break;
				}

				yield return null;
			}

			fTime = 0f;
			fPer -= fVal;
			fAccVal += fVal;
			// Each full fill is one level: the title count rises and the next chunk of up to 10
			// currency is revealed.
			if(fVal == 1)
            {
				txtUserRebirthTitle.text = BData.GetStrings("UI0019") + " Lv." + (GC.nUserRebirthLv + 1).ToString("N0") + " <color=orange>(+" + Mathf.FloorToInt(fAccVal) + ")</color>";
				UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
				ScrollItemMaseog item = nextMaseog;
				int nVal = uDifMaseog >= 10 ? 10 : (int)uDifMaseog;
				item.Init(nVal, true);
				uDifMaseog -= nVal;
				nAccMaseog += nVal;
				itemTotalMaseog.Init(nAccMaseog, true);
				listOpenMaseog.Add(item);
				srMaseog.horizontalNormalizedPosition = 1;
			}
        }

		bPlayerLevelUpAniEnd = true;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Fills the MW bar to fCalcPer over about one second. If a level was gained, it then opens the
	/// congratulation popup with the stored unlock messages.
	/// </summary>
	IEnumerator MWRebirthLevelUp()
	{
		// 경험치 표시
		imgMWExp.fillAmount = 0;
		float fTime = 0f;
		float fRate = 0f;

		while (true)
		{
			fTime = Mathf.Min(Time.deltaTime + fTime, 1f);
			fRate = Easing.Quartic.Out(fTime);

			imgMWExp.fillAmount = fCalcPer * fRate;

			if (fTime == 1f)
			{
				break;
			}

			yield return null;
		}

		if (bCongra)
		{
			popupCongratulation popup = UIMgr.AddPage("PopupCongratulation") as popupCongratulation;
			popup.InitPopup(BData.GetStrings("UI0211").Replace("[V1]", BData.GetMawang(GC.current.eMawang).strName), BData.GetStrings("UI0212"), listUnlockStr);
		}
	}
}
