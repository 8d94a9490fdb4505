/*
 * Shows a message popup in one of two modes and, when the player answers, runs the action named by
 * a command string stored with the message. SetMsg gives a single confirm button and an optional
 * close button, SetYesNo gives yes and no buttons; both keep the command in strCmd and enlarge the
 * panel for long text. ClickYes, ClickNo and Close each switch on strCmd, and almost every branch
 * removes the top page, this popup, before acting on the title or defence page.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class PopupMsg : UIPage
{
	static Dictionary<string, int> anz;

	/// <summary>
	/// Command run by the buttons; empty or unrecognized values fall to the default branches, which
	/// only close the popup.
	/// </summary>
	string strCmd = string.Empty;
	public Text textMsg;

	public GameObject goConfirm;
	public GameObject goYes;
	public GameObject goNo;
	public GameObject goClose;

    public RectTransform rtPanel;

    /// <summary>
    /// 메세지 팝업
    /// </summary>
    /// <param name="strMsg">메세지</param>
    /// <param name="bConfirm">확인 버튼을 표시할 것인가?</param>
    /// <param name="bClose">닫기 버튼을 표시할 것인가?</param>
    /// <param name="cmd">실행할 커멘드 명령어</param>
    public void SetMsg(string strMsg, bool bConfirm = true, bool bClose = false, string cmd = "")
	{
		goConfirm.SetActive(bConfirm);
		goYes.SetActive(false);
		goNo.SetActive(false);
		goClose.SetActive(bClose);
		textMsg.text = strMsg;

		// The panel grows only when the text height plus 64 exceeds 350, and is then set to the
		// text height plus 80. For example, text 300 high gives 364, so the panel becomes 380.
		if (textMsg.preferredHeight + 64 > 350)
        {
			rtPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textMsg.preferredHeight + 80);
        }
		strCmd = cmd;
	}

	public void SetYesNo(string cmd, string strMsg, bool canClose = false)
	{
		strCmd = cmd;

		goYes.SetActive(true);
		goNo.SetActive(true);
		goClose.SetActive(canClose);
		goConfirm.SetActive(false);

		textMsg.text = strMsg;

		if (textMsg.preferredHeight + 64 > 350)
		{
			rtPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textMsg.preferredHeight + 80);
		}
	}

	protected override void Update()
	{
		base.Update();
		// Escape presses close if it is shown, otherwise no, otherwise yes, so with a confirm-only
		// message Escape runs strCmd just as the confirm button would.
		if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
		{
			if (goClose.activeInHierarchy)
			{
				Close();
			}
			else if (goNo.activeInHierarchy)
			{
				ClickNo();
			}
			else
			{
				ClickYes();
			}
		}
	}

	public void ClickYes()
	{
		UIMgr.PlaySoundOneShot("Sword confirm");
		Debug.Log(strCmd);
		switch (strCmd)
		{
			case "BookClear":
				UIMgr.RemoveTop();
				// Removes pages until the defence page's main view has focus, then advances the
				// scene.
				if (null != pageDefence.obj)
				{
					while (!pageDefence.obj.isFocusedMain)
					{
						UIMgr.RemoveTop();
					}
					pageDefence.obj.NextScene(true);
				}
				break;
			case "BuySkin":
				UIMgr.RemoveTop();
				if (null != pageTitle.obj)
				{
					pageTitle.obj.RealBuySkin();
				}
				break;
			case "CancelSaveRoom":
				UIMgr.RemoveTop();
				if (null != pageTitle.obj)
				{
					pageTitle.obj.SelectSuccRoom(pageTitle.obj.itemTempSuccRoom, true);
				}
				break;
			case "CancelSaveMon":
				UIMgr.RemoveTop();
				if (null != pageTitle.obj)
				{
					pageTitle.obj.SelectSuccMon(pageTitle.obj.itemTempSuccMon, true);
				}
				break;
			case "SkipBanMonster":
			case "SkipMonSave":
			case "SkipMonSucc":
			case "SkipRoomSave":
			case "SkipRoomSucc":
				UIMgr.RemoveTop();
				if (null != pageTitle.obj)
				{
					pageTitle.obj.OnNext(true);
				}
				break;
			case "RealPurchase":
				UIMgr.RemoveTop();
				// The purchase goes ahead only when the player is not VIP; either way the popup
				// closes.
				if (!GC.isVIP)
				{
					PopupRebirthStore.single.OnRealBuyProduct();
				}
				break;
			case "SkipUnitSkillChange":
				UIMgr.RemoveTop();
				pageDefence.obj.bUnitSkillChangeEnd = true;
				pageDefence.obj.NextScene(true);
				break;
			case "RebirthChk":
				UIMgr.RemoveTop();
				SaveManager.PlayerDataSave();
				UIMgr.ChangeScene("1_Title", 1f, 0.5f, Color.black);
				UIMgr.PlaySoundOneShot("se_111_rebirth");
				break;
			case "RoomSpecialModi":
				UIMgr.RemoveTop();
				pageDefence.obj.InitSpecialModiRoomMake();
				break;
			case "Review":
				UIMgr.RemoveTop();
				Application.OpenURL("market://details?id=com.VeldaFen.DungeonMaker");
				break;
			case "SkipBuild":
				UIMgr.RemoveTop();
				pageDefence.obj.RealSkipBuild();
				break;
			// Retire and Quit do not remove this popup themselves.
			case "Retire":
				GC.OnRetire();
				break;
			case "Quit":
				Application.Quit();
				break;
			case "GoToMain":
				UIMgr.RemoveTop();
				UIMgr.ChangeScene("1_Title", 1f, 0.5f, Color.black);
				break;
			case "Rest":
				// Heals by rate 0.3, then applies each owned relic's bonus; max mana grows by one
				// only while below 40, so this path never lifts it past 40.
				GC.HealMawangByRate(0.3f);
				if (GC.CheckRelic(RelicKey.eRestGetMana))
				{
					if (GC.nMaxMana < 40)
					{
						GC.nMaxMana++;
					}
				}
				if (GC.CheckRelic(RelicKey.eRestRegenMana))
				{
					GC.fMana = GC.nMaxMana;
				}
				if (GC.CheckRelic(RelicKey.eUnknowRelic1))
				{
					GC.AddFloat(ValueKey.eMonsterATK, GC.GetRelicValue01(RelicKey.eUnknowRelic1));
				}
				if (GC.CheckRelic(RelicKey.eUnknowRelic2))
				{
					GC.AddFloat(ValueKey.eTrapDamageRate, GC.GetRelicValue01(RelicKey.eUnknowRelic2));
				}
				if (GC.CheckRelic(RelicKey.eUnknowRelic18))
				{
					GC.AddMWStat(BuffKey.eHP, GC.GetRelicValue01ToInt(RelicKey.eUnknowRelic18));
				}
				// Marks the eSurvivalNoRest quest as failed before the scene advances.
				GC.SetQuestFail(CALMENO.QuestType.eSurvivalNoRest);
				pageDefence.obj.NextScene(true);
				UIMgr.RemoveTop();
				break;
			case "NextDay":
				UIMgr.RemoveTop();
				GC.listBattleReward.Clear();
				pageDefence.obj.NextDay();
				break;
			case "MonsterBatch":
				pageDefence.obj.SaveMonsterBatch(true);
				UIMgr.RemoveTop();
				break;
			case "SkipMonEquipSet":
				pageDefence.obj.bMonEquipSet = true;
				pageDefence.obj.NextScene(true);
				UIMgr.RemoveTop();
				break;
			case "SkipMWCompose":
				pageDefence.obj.bMWCompose = true;
				pageDefence.obj.NextScene(true);
				UIMgr.RemoveTop();
				break;
			case "SkipMonCompose":
				pageDefence.obj.bMonCompose = true;
				pageDefence.obj.NextScene(true);
				UIMgr.RemoveTop();
				break;
			case "SkipRewardSelect":
				// Stops the card-select coroutine if it is still running, so it stops before the
				// scene moves on.
				if (null != pageDefence.obj.crShowCardSelect)
				{
					pageDefence.obj.StopCoroutine(pageDefence.obj.crShowCardSelect);
				}
				pageDefence.obj.NextScene(true);
				UIMgr.RemoveTop();
				break;
			default:
				UIMgr.RemoveTop();
				break;
		}
	}

	/// <summary>
	/// Only Rest needs cleanup on no: its clicked cards are unclicked before the popup closes.
	/// </summary>
	public void ClickNo()
	{
		UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
		switch (strCmd)
		{
			case "Rest":
				pageDefence.obj.AllCardUnClick();
				UIMgr.RemoveTop();
				break;
			default:
				UIMgr.RemoveTop();
				break;
		}
	}

	/// <summary>
	/// BookClear behaves as in ClickYes, so closing that message still advances the scene; every
	/// other command just closes.
	/// </summary>
	public void Close()
	{
		switch (strCmd)
		{
			case "BookClear":
				UIMgr.RemoveTop();
				if (null != pageDefence.obj)
				{
					while (!pageDefence.obj.isFocusedMain)
					{
						UIMgr.RemoveTop();
					}
					pageDefence.obj.NextScene(true);
				}
				break;
			default:
				UIMgr.RemoveTop();
				break;
		}
	}
}
