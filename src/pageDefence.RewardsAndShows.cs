/*
 * Part of the partial class pageDefence: it fills the battle-reward, store, event and
 * card-selection panels, and plays the card animations for gaining, upgrading, changing, composing
 * or destroying rooms and monsters. Most Init methods first hide their pooled UI items and then
 * take fresh ones from Get* helpers, so the same widgets are reused between screens. The shared
 * game state lives in GC, and completion flags such as bBattleRewardEnd, bEventEnd and
 * bStartOptionEnd are reset here. In battle, OnReadyPower and isUnitTouchable decide which
 * colliders take touches, and RefreshMana can arm auto attack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
	#region Event

	#region Init

	/// <summary>
	/// Records the chosen item and its type. When bNull is true, both are cleared whatever eType
	/// says. Each case casts objItem to the type that matches eType, so a mismatched object throws
	/// InvalidCastException.
	/// </summary>
	public void SetSelectItem(CALMENO.ItemType eType, System.Object objItem, bool bNull = false)
	{
		if (bNull)
		{
			eSeleType = CALMENO.ItemType.eNone;
			objSeleItem = null;
			return;
		}

		eSeleType = eType;

		switch (eType)
		{
			case CALMENO.ItemType.eMW:
				objSeleItem = (CALMENO.PlayerMonsterData)objItem;
				break;
			case CALMENO.ItemType.eRoom:
                objSeleItem = (CALMENO.PlayerAreaData)objItem;
				break;
			case CALMENO.ItemType.eUnit:
                objSeleItem = (CALMENO.PlayerMonsterData)objItem;
				break;
			case CALMENO.ItemType.eEgg:
				// Unboxing needs a boxed short exactly; a boxed int passed with eEgg throws.
				objSeleItem = (short)objItem;
				break;
			case CALMENO.ItemType.eRelic:
				objSeleItem = (CALMENO.RelicKey)objItem;
				break;
			case CALMENO.ItemType.eUID:
				objSeleItem = (long)objItem;
				break;
			case CALMENO.ItemType.eEquipment:
                objSeleItem = (CALMENO.PlayerEquipmentData)objItem;
				break;
			case CALMENO.ItemType.eStoreItem:
                objSeleItem = (ScrollItemActionStore)objItem;
                break;
			case CALMENO.ItemType.eBook:
				objSeleItem = (CALMENO.BookKey)objItem;
				break;
		}
	}

	/// <summary>
	/// Clears isClick on every other list entry that was clicked, so at most the given item stays
	/// selected. It then stores its key and opens the confirm panel. The given item's own isClick
	/// is left untouched.
	/// </summary>
	public void SetSelectHeroUpgrade(ScrollItemHeroUpgrade item)
	{
		for (int i = 0; i < listHeroUpgradeItem.Count; i++)
		{
			if (item == listHeroUpgradeItem[i])
				continue;

			if (!listHeroUpgradeItem[i].isClick)
				continue;

			listHeroUpgradeItem[i].isClick = false;
		}

		eHeroUpgradeKey = item.eKey;
		goHeroUpgradeConfirm.SetActive(true);
	}

	/// <summary>
	/// Relies on eHeroUpgradeKey set earlier by SetSelectHeroUpgrade. It applies the upgrade
	/// through GC, hides the confirm panel and starts WaitAndAction with no delay to go to
	/// "NextScene".
	/// </summary>
	public void OnSaveHeroUpgrade()
	{
		GC.AddHeroUpgrade(eHeroUpgradeKey);
		goHeroUpgradeConfirm.SetActive(false);
		StartCoroutine(WaitAndAction(0f, "NextScene"));
	}

	/// <summary>
	/// 전투보상 보이기 설정
	/// </summary>
	public void InitBattleRewardUI()
	{
		for (int i = 0; i < listBattleRewardItem.Count; i++)
		{
			listBattleRewardItem[i].gameObject.SetActive(false);
		}

		bBattleRewardEnd = false;
		// i only advances once a card has been added. The removal branches use continue without
		// i++, so whatever entry slides into slot i is handled next. Example: [eGold, eRelicOne,
		// eCard] with a relic roll of eNone becomes [eGold, eCard], i stays 1, and eCard is
		// handled next.
		for (int i = 0; i < GC.listBattleReward.Count;)
		{
            System.Object objItem = null;
			if(GC.listBattleReward[i].Equals(CALMENO.ItemType.eGold))
			{
				// The gold amount goes through long to int and is boxed as an int.
				objItem = (int)(long)nBattleGold;
			}
			else if(GC.listBattleReward[i].Equals(CALMENO.ItemType.eRelicOne))
			{
                // Seeds the random source with this key and the slot index i, then reads the relic
                // from GC.eRandomRelic.
                GC.SetRandomSeed(CALMENO.RandomKey.eBattleRewardRelicOne, i);
				objItem = GC.eRandomRelic;
				if((CALMENO.RelicKey)objItem == CALMENO.RelicKey.eNone)
				{
					// When no relic is available, the entry is dropped so it never shows as a
					// card.
					GC.listBattleReward.Remove(CALMENO.ItemType.eRelicOne);
					continue;
				}
			}
            else if(GC.listBattleReward[i].Equals(CALMENO.ItemType.eRareRelics))
            {
                // With no boss relics left, the rare-relic entry is swapped for an eBattleReward
                // entry. That entry is appended at the end, so this same loop still reaches it.
                if(GC.listRandomBossRelic.Count <= 0)
                {
                    GC.listBattleReward.Add(CALMENO.ItemType.eBattleReward);
                    GC.listBattleReward.Remove(CALMENO.ItemType.eRareRelics);
                    continue;
                }
            }

            // objItem stays null for types other than gold and relics. The slot index i goes with
            // the card.
            GetBattleRewardUIItem().InitBattleReward(CALMENO.CardCmd.eBattleReward, GC.listBattleReward[i], objItem, i);
            i++;
		}
	}

	/// <summary>
	/// 스토어 리스트 초기화
	/// </summary>
	public void InitStoreList()
	{
		// Resets the scroll to the start and clears the room-modifier reference before rebuilding.
		// Every existing card is shrunk back to scale 1, made non-clickable and hidden.
		srStoreScroll.horizontalNormalizedPosition = 0f;
		itemSpecialModiStore = null;
		for (int i = 0; i < listStoreCard.Count; i++)
		{
			listStoreCard[i].itemCard.rtTransform.localScale = new Vector2(1, 1);
			listStoreCard[i].itemCard.btnCard.interactable = false;
			listStoreCard[i].gameObject.SetActive(false);
		}

		// Builds one store item per key of BData.dictActionStore, in the dictionary's enumeration
		// order. The eRoomModi and eMonModi items are kept in fields for later use.
		List<CALMENO.ActionStoreKey> listBuy = new List<CALMENO.ActionStoreKey>(BData.dictActionStore.Keys);

		for (int i = 0; i < listBuy.Count; i++)
		{
			ScrollItemActionStore item = GetStoreItem();
			item.InitStoreItem(listBuy[i]);

			if (listBuy[i] == CALMENO.ActionStoreKey.eRoomModi)
			{
				itemSpecialModiStore = item;
			}
			else if (listBuy[i] == CALMENO.ActionStoreKey.eMonModi)
            {
                itemSpecialMonModiStore = item;
            }
        }
        
    }

	/// <summary>
	/// 시작 이벤트 설정
	/// </summary>
	public void InitStartOptionEvnet(List<CALMENO.StartOptionData> _data)
	{
		for (int i = 0; i < listEventItem.Count; i++)
		{
			listEventItem[i].gameObject.SetActive(false);
		}

		imgEventImage.sprite = ResourceMgr.GetEventSprite("eMonsterGate");

		bStartOptionEnd = false;

		// txtEventDesc is overwritten on every pass, so the last entry decides the text. Example:
		// if the second of two entries is eStartOptionEnd, UI0129 is shown.
		for (int i = 0; i < _data.Count; i++)
		{
            if (_data[i].eKey.Equals(CALMENO.EventKey.eStartOptionEnd))
            {
				txtEventDesc.text = BData.GetStrings("UI0129");
            }
            else
            {
				txtEventDesc.text = BData.GetStrings("UI0128");
            }

            // Start options have no description text and pass true as the last argument;
            // InitActionEvent passes false.
            GetActionEventItem().InitDist(string.Empty, _data[i].arrCmd, _data[i].arrSubDist, true);

		}
	}

	/// <summary>
	/// 이벤트 초기화
	/// </summary>
	public void InitActionEvent(CALMENO.EventData _data = null)
	{
		for (int i = 0; i < listEventItem.Count; i++)
		{
			listEventItem[i].gameObject.SetActive(false);
		}

		bEventEnd = false;

		// A null argument picks a random event from BData.
		if(_data != null)
		{
			dataActionEvent = _data;
		}
		else
			dataActionEvent = BData.GetRandomEvent();
        
		// Adds the event to the history and stores it as the last event before RefreshAbsentEvent
		// runs.
		GC.current.listEvent.Add(dataActionEvent.eKey);
		GC.current.eLastActionEventKey = dataActionEvent.eKey;
		GC.RefreshAbsentEvent();

		txtEventDesc.text = dataActionEvent.strMsg;
		imgEventImage.sprite = dataActionEvent.sprite;

		// "-" marks an unused choice, so an event shows up to three choices.
		if (!dataActionEvent.strDist01.Equals("-"))
			GetActionEventItem().InitDist(dataActionEvent.strDist01, dataActionEvent.arrCmd01, dataActionEvent.arrSubDist01, false);
		if (!dataActionEvent.strDist02.Equals("-"))
			GetActionEventItem().InitDist(dataActionEvent.strDist02, dataActionEvent.arrCmd02, dataActionEvent.arrSubDist02, false);
		if (!dataActionEvent.strDist03.Equals("-"))
			GetActionEventItem().InitDist(dataActionEvent.strDist03, dataActionEvent.arrCmd03, dataActionEvent.arrSubDist03, false);

		// Opens the card selector when GC.listCardSelector still holds entries.
		if(GC.listCardSelector.Count != 0)
		{
			obj.SettingUI(CALMENO.UIActionType.eCardSelector, true);
		}

		// Saves after the event has been recorded in GC.current.
		SaveData();
	}

	/// <summary>
	/// Stores the command and count, hides the save button, shows the skip button, and clears the
	/// previous cards before filling them again for the command. Each tutorial is shown only once,
	/// tracked by a PlayerPrefs flag that changes from 0 to 1.
	/// </summary>
	public void InitSelector(CALMENO.CardCmd _eCmd, int _nCardCnt)
	{
		eCardSelectCmd = _eCmd;
        nCardSelectCnt = _nCardCnt;
        goCardSelectSave.SetActive(false);
		goCardSkip.SetActive(true);


		RemoveSelectItemCards();

		switch (eCardSelectCmd)
		{
			case CALMENO.CardCmd.eRoom:
				SetRandomRoomCard();
				SetTopDesc(true, BData.GetStrings("UI0258"));
				break;
			case CALMENO.CardCmd.eRelic:
            case CALMENO.CardCmd.eRareRelic:
                SetRandomRelic(_eCmd);
                break;
			case CALMENO.CardCmd.eBattleReward:
                SetRandomBattleReward();
				goTutorialButton.SetActive(true);
				nowTutorialKind = CALMENO.TutorialKinds.eBattleReward;
				if(PlayerPrefs.GetInt("TutorialBattleReward", 0) == 0)
				{
					ShowTutorial(CALMENO.TutorialKinds.eBattleReward);
					PlayerPrefs.SetInt("TutorialBattleReward", 1);
				}
                break;
			case CALMENO.CardCmd.eCulture:
				SetCultureMonster();
				SetTopDesc(true, BData.GetStrings("UI0257"));
				break;
			case CALMENO.CardCmd.eDungeon:
				// The dungeon choice can be neither skipped nor saved.
				goCardSkip.SetActive(false);
				goCardSelectSave.SetActive(false);
				goTutorialButton.SetActive(true);
				nowTutorialKind = CALMENO.TutorialKinds.eDungeon;
				if (PlayerPrefs.GetInt("TutorialDungeon", 0) == 0)
				{
					ShowTutorial(CALMENO.TutorialKinds.eDungeon);
					PlayerPrefs.SetInt("TutorialDungeon", 1);
				}


                SetDungeonAction();
				if(GC.CheckRelic(CALMENO.RelicKey.eMassageParlor))
				{
                    // Heal amount is (monster count / 5, integer division) times the relic value
                    // rounded. Example: 12 monsters and a value of 3.4 give 2 * 3 = 6.
                    GC.HealMawangByNumber(Mathf.FloorToInt(GC.current.dictMonster.Count / 5) * Mathf.RoundToInt(GC.GetRelicValue01(CALMENO.RelicKey.eMassageParlor)));
				}
				break;
			case CALMENO.CardCmd.eEgg:
				SetRandomEgg();
				break;
			case CALMENO.CardCmd.eEquipment:
				
				// Offers three equipment cards; false makes normal equipment and true (below)
				// makes rare equipment.
				for (int i = 0; i < 3; i++)
					GetCardSelectItem().InitEquipmentCard(eCardSelectCmd, GC.CreateNewPlayerEquipment(false));
				break;
            case CALMENO.CardCmd.eRareEquipment:

                for (int i = 0; i < 3; i++)
                    GetCardSelectItem().InitEquipmentCard(eCardSelectCmd, GC.CreateNewPlayerEquipment(true));
                break;
            default:
				// Any other command only shows the UI0072 message.
				UIMgr.SetMsg(BData.GetStrings("UI0072"));
				break;
		}
	}
    
    /// <summary>
    /// Pool getter: it activates and returns the first inactive result row. If none is free, it
    /// clones listBattleResultItem[0], so the list must hold at least one template. The clone goes
    /// under the same parent with its local layout kept, is reset to scale 1 and is added to the
    /// pool.
    /// </summary>
    ScrollItemBattleResult GetBattleResultItem()
    {
        for (int i = 0; i < listBattleResultItem.Count; i++)
        {
            if(!listBattleResultItem[i].gameObject.activeSelf)
            {
				listBattleResultItem[i].gameObject.SetActive(true);
                return listBattleResultItem[i];
            }
        }

        GameObject goNew = Instantiate(listBattleResultItem[0].gameObject);

		RectTransform rtTmp = goNew.transform as RectTransform;
		rtTmp.SetParent(listBattleResultItem[0].transform.parent, false);
		rtTmp.localScale = new Vector2(1, 1);
		ScrollItemBattleResult tmpItem = goNew.GetComponent<ScrollItemBattleResult>();

		listBattleResultItem.Add(tmpItem);
		goNew.SetActive(true);

        return tmpItem;
    }

	/// <summary>
	/// 전투 결과 보여줌
	/// </summary>
	public void InitBattleResult()
	{
		// Resets the touch counter and end flag, hides all result rows and stops a running result
		// coroutine before building new rows.
		nResultTouch = 0;
		bBattleResultEnd = false;
        for (int i = 0; i < listBattleResultItem.Count; i++)
        {
			listBattleResultItem[i].gameObject.SetActive(false);
        }

        if (crBattleResult != null)
			StopCoroutine(crBattleResult);

		BattleResultOn(0.05f);
	}

    void BattleResultOn(float fNewTime)
	{
		// The unit list is every monster with dataMW appended, then reversed, so dataMW comes
		// first. The unit row is requested before the room row, so it takes the earlier pooled
		// item.
		List<long> list = new List<long>(dictRoom.Keys);
		List<CALMENO.PlayerMonsterData> list02 = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
		list02.Add(GC.current.dataMW);
		list02.Reverse();
		GetBattleResultItem().InitItem(CALMENO.ItemType.eUnit, list02, nBattleUnitExp);
		GetBattleResultItem().InitItem(CALMENO.ItemType.eRoom, list, nBattleExp);
    }

	/// <summary>
	/// If the reward is not finished, it only plays a sound and reopens the reward panel. Otherwise
	/// it stops the result coroutine, rebuilds the rewards, shows them and marks the result as
	/// ended.
	/// </summary>
	public void ViewBattleResult()
	{
        if (!bBattleRewardEnd)
        {
            PlaySoundOneShot("Sword confirm");
            SettingUI(CALMENO.UIActionType.eBattleReward, true);
            return;
        }
         if(crBattleResult != null) StopCoroutine(crBattleResult);
         InitBattleRewardUI();
          SettingUI(CALMENO.UIActionType.eBattleReward, true);
          	bBattleResultEnd = true;
	}

	/// <summary>
	/// 방 파괴
	/// </summary>
	public void ShowDisappearRoom(CALMENO.PlayerAreaData data)
	{
		// One card is taken from NextShowCard, set up as a destroyed room and played out.
		ScrollItemCard item = NextShowCard;
		
		item.InitRoomCard(CALMENO.CardCmd.eRoomDestroy, data);
		item.ShowDisappear();
	}

    public void ShowDisappearMonster(CALMENO.PlayerMonsterData data)
    {
        ScrollItemCard item = NextShowCard;

        item.InitUnitCard(CALMENO.CardCmd.eMonDestroy, data);
        item.ShowDisappear();
    }

    public void ShowAcquireRoom(CALMENO.PlayerAreaData data)
	{
		List<CALMENO.PlayerAreaData> list = new List<CALMENO.PlayerAreaData>();
		list.Add(data);
		ShowAcquireRoom(list);
	}

	/// <summary>
	/// Each card is given its index and the total count for ShowAcquire.
	/// </summary>
	public void ShowAcquireRoom(List<CALMENO.PlayerAreaData> list)
	{
		ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			arrItem[i] = NextShowCard;
            arrItem[i].InitRoomCard(CALMENO.CardCmd.eRoomDetail, list[i]);
			arrItem[i].ShowAcquire(i, list.Count);
		}
    }

	public void ShowAcquireMonster(CALMENO.PlayerMonsterData data)
	{
		List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>();
		list.Add(data);
		ShowAcquireMonster(list);
	}

	public void ShowAcquireMonster(List<CALMENO.PlayerMonsterData> list)
	{
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            arrItem[i] = NextShowCard;
            arrItem[i].InitUnitCard(CALMENO.CardCmd.ePlayerMonsterDetail, list[i]);
            arrItem[i].ShowAcquire(i, list.Count);
        }
    }

	public void ShowChangeMonster(CALMENO.PlayerMonsterData dataBefore, CALMENO.PlayerMonsterData dataAfter)
	{
		List<CALMENO.PlayerMonsterData> listBefore = new List<CALMENO.PlayerMonsterData>();
		List<CALMENO.PlayerMonsterData> listAfter = new List<CALMENO.PlayerMonsterData>();
		listBefore.Add(dataBefore);
		listAfter.Add(dataAfter);

		ShowChangeMonster(listBefore, listAfter);
	}

	/// <summary>
	/// Cards are paired by index, so listAfter needs at least as many entries as listBefore.
	/// </summary>
	public void ShowChangeMonster(List<CALMENO.PlayerMonsterData> listBefore, List<CALMENO.PlayerMonsterData> listAfter)
	{
		ScrollItemCard[] arrItem = new ScrollItemCard[listBefore.Count];
		for (int i = 0; i < listBefore.Count; i++)
		{
			arrItem[i] = NextShowCard;
            arrItem[i].InitUnitCard(CALMENO.CardCmd.ePlayerMonsterDetail, listBefore[i], listAfter[i]);
			arrItem[i].ShowChange(i, listBefore.Count);
		}
	}

	public void ShowUpgradeRoom(CALMENO.PlayerAreaData data)
	{
		List<CALMENO.PlayerAreaData> list = new List<CALMENO.PlayerAreaData>();
		list.Add(data);
		ShowUpgradeRoom(list);
	}

	public void ShowUpgradeRoom(List<CALMENO.PlayerAreaData> list)
	{
		ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			arrItem[i] = NextShowCard;
            arrItem[i].InitRoomCard(CALMENO.CardCmd.eRoomDetail, list[i]);
			arrItem[i].ShowUpgrade(i, list.Count);
		}
    }

	public void ShowUpgradeMonster(CALMENO.PlayerMonsterData data)
	{
		List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>();
		list.Add(data);
		ShowUpgradeMonster(list);
	}

	public void ShowUpgradeMonster(List<CALMENO.PlayerMonsterData> list)
	{
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            arrItem[i] = NextShowCard;
            arrItem[i].InitUnitCard(CALMENO.CardCmd.ePlayerMonsterDetail, list[i]);
            arrItem[i].ShowUpgrade(i, list.Count);
        }
    }

	public void ShowComposeMonster(CALMENO.PlayerMonsterData[] arrData, CALMENO.PlayerMonsterData pBeforeData)
	{
		List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>();
		for (int i = 0; i < arrData.Length; i++)
			list.Add(arrData[i]);
		ShowComposeMonster(list, pBeforeData);
	}

	/// <summary>
	/// The sound plays once. Only the last card receives pData; the others get null. Example: with
	/// three cards, index 2 gets pData.
	/// </summary>
	public void ShowComposeMonster(List<CALMENO.PlayerMonsterData> list, CALMENO.PlayerMonsterData pData)
	{
		ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];

		PlaySoundOneShot("se_051_monCom");

		for (int i = 0; i < list.Count; i++)
		{
			arrItem[i] = NextShowCard;
            arrItem[i].InitUnitCard(CALMENO.CardCmd.ePlayerMonsterDetail, list[i]);
			if (i == list.Count - 1)
				arrItem[i].ShowCompose(i, list.Count, pData);
			else
				arrItem[i].ShowCompose(i, list.Count, null);
		}
	}

	public void ShowSpecialModiRoom(CALMENO.PlayerAreaData[] arrData, CALMENO.PlayerAreaData pBeforeData)
    {
        List<CALMENO.PlayerAreaData> list = new List<CALMENO.PlayerAreaData>();
        for (int i = 0; i < arrData.Length; i++)
            list.Add(arrData[i]);
        ShowSpecialModiRoom(list, pBeforeData);
    }

    /// <summary>
    /// Same pattern as ShowComposeMonster, but for room cards through ShowRoomCompose.
    /// </summary>
    public void ShowSpecialModiRoom(List<CALMENO.PlayerAreaData> list, CALMENO.PlayerAreaData pData)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];

        PlaySoundOneShot("se_051_monCom");

        for (int i = 0; i < list.Count; i++)
        {
            arrItem[i] = NextShowCard;
            arrItem[i].InitRoomCard(CALMENO.CardCmd.ePlayerRoomDetail, list[i]);
            if (i == list.Count - 1)
                arrItem[i].ShowRoomCompose(i, list.Count, pData);
            else
                arrItem[i].ShowRoomCompose(i, list.Count, null);
        }
    }

	public void ShowSpecialModiMon(CALMENO.PlayerMonsterData[] arrData, CALMENO.PlayerMonsterData pBeforeData)
    {
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>();
        for (int i = 0; i < arrData.Length; i++)
            list.Add(arrData[i]);
        ShowSpecialModiMon(list, pBeforeData);
    }

    /// <summary>
    /// Same as ShowComposeMonster: one sound, and only the last card receives pData.
    /// </summary>
    public void ShowSpecialModiMon(List<CALMENO.PlayerMonsterData> list, CALMENO.PlayerMonsterData pData)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];

        PlaySoundOneShot("se_051_monCom");

        for (int i = 0; i < list.Count; i++)
        {
            arrItem[i] = NextShowCard;
            arrItem[i].InitUnitCard(CALMENO.CardCmd.ePlayerMonsterDetail, list[i]);
            if (i == list.Count - 1)
                arrItem[i].ShowCompose(i, list.Count, pData);
            else
                arrItem[i].ShowCompose(i, list.Count, null);
        }
    }

	public void ShowUpgradeParticle(Vector2 vPos)
    {
        psUpgrade.Play(vPos);
    }

    /// <summary>
    /// Coroutine: backs up and hides the UI, then plays a spawn particle and sound per queued area,
    /// one per frame. After 1.5 seconds it restores the UI, or only clears bUIActiveSave when
    /// bRollBack is false, then empties the queue. Every queued key must exist in dictArea.
    /// </summary>
    public IEnumerator ViewBatchRoomMonster(bool bRollBack = true)
	{
        BackupUI(false);
        AllUIViewOff();
        for (int i = 0; i < listBatchParticleArea.Count; i++)
		{
			PlaySoundOneShot("CraftingWood01_build");
			ParticleMgr.Play("Spawn", dictArea[listBatchParticleArea[i]].transform.position);
			yield return null;
		}
		yield return new WaitForSeconds(1.5f);

		if (bRollBack)
			RollbackUI();
		else
			bUIActiveSave = false;

		listBatchParticleArea.Clear();
	}
    
	/// <summary>
	/// 마나 상태 갱신
	/// </summary>
	public void RefreshMana()
	{
		// "N0" adds group separators; the mana count is floored before display, while the fill
		// uses the unrounded ratio.
		textManaTotalCnt.text = "/" + GC.nMaxMana.ToString("N0");
		textManaCnt.text = Mathf.FloorToInt(GC.fMana).ToString("N0");
        imgMana.fillAmount = GC.fMana / GC.nMaxMana;

        for (int i = 0; i < listPower.Count; i++)
        {
			listPower[i].RefreshManaCost();
        }

        // Arms auto attack only when it is enabled, a power was last clicked, there is enough mana
        // for it, and at least one hero exists. This method never clears bAutoAtk.
        if(bMWAutoAtk && eLastClickPower != CALMENO.PowerKey.eNone && GC.fMana >= GC.GetPowerCost(eLastClickPower) && listAllHero.Count > 0)
        {
			bAutoAtk = true;
        }
    }

	public void OnReadyPower(CALMENO.PowerKey eID)
	{
		eSelectedPower = eID;

        // GC.eLastPower takes priority over the newly selected power for auto attack.
        if (GC.eLastPower != CALMENO.PowerKey.eNone)
            eLastClickPower = GC.eLastPower;
        else
		    eLastClickPower = eSelectedPower;
		
		
		List<Area> listArea = new List<Area>(dictArea.Values);
		
		// Unit colliders follow isUnitTouchable, area colliders are on only with no power
		// selected, and the background collider is always on.
		bool bUnitActive = isUnitTouchable;
        bool bAreaActive = eSelectedPower == CALMENO.PowerKey.eNone ? true : false;
		bool bBackActive = true;

		for (int i = 0; i < listAllUnit.Count; i++)
        {
            listAllUnit[i].SetCollider(bUnitActive);
        }

		for (int i = 0; i < listArea.Count; i++)
        {
            listArea[i].SetCollider(bAreaActive);
        }

		if (MWUnit != null)
		{
            MWUnit.SetCollider(bUnitActive);
        }
		
		bgBattle.boxCollider.enabled = bBackActive;
    }
    /// <summary>
    /// Outside battle UI, units are always touchable. In battle, they are touchable with no power
    /// selected or when the power targets eAlly or eEnemy.
    /// </summary>
    public bool isUnitTouchable
    {
        get
        {
			if(!GC.eDungeonUIType.Equals(CALMENO.UIActionType.eBattle))
			{
				return true;
			}

			CALMENO.TargetFindType eTarget = CALMENO.TargetFindType.eNone;
			
            if(eSelectedPower != CALMENO.PowerKey.eNone)
				eTarget = BData.GetPower(eSelectedPower).eTarget;

			return (eSelectedPower == CALMENO.PowerKey.eNone || eTarget.Equals(CALMENO.TargetFindType.eAlly) || eTarget.Equals(CALMENO.TargetFindType.eEnemy));
        }
		
	}

	/// <summary>
	/// Acts only in battle: it fires the selected power at unitCloseMW, then hides the buff
	/// description and clears the buff highlight.
	/// </summary>
	public void OnClickBackground()
	{
		if (GC.eDungeonUIType != CALMENO.UIActionType.eBattle)
			return;

		Unit unit = unitCloseMW;
		OnActivePower(eSelectedPower, unit);

		if(itemBuffDesc.gameObject.activeSelf)
		{
            itemBuffDesc.gameObject.SetActive(false);
		}

        if (itemSelectBuff != null)
        {
			itemSelectBuff.imgPick.gameObject.SetActive(false);
			itemSelectBuff = null;
        }
	}
    #endregion

	#endregion
}
