// The wiring that the scene file and prefabs would hold in Unity, for the title scene ("1_Title") and the prefabs its jobs open.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    /// <summary>
    /// AddPage runs this for the "1_Title" scene while the page object is still inactive. Every
    /// array, list and parent set below is therefore in place before pageTitle's scripts wake.
    /// </summary>
    static partial void SetupTitleScene(GameObject go)
    {
        pageTitle page = go.GetComponent<pageTitle>();
        // 언어 단추: Kor, Jpn, Eng, zhCN, zhTW
        page.ImagelanguageList = Children<Image>(page.goLanguageList, "Language", 5);
        // These five buttons are Language0 to Language4, with gray for unselected and white for
        // selected. The loop further down passes each one's index to OnLanguage, so a button's
        // position in the array decides the language it picks.
        page.LanguageListDefaultColor = Color.gray;
        page.LanguageListSelectColor = Color.white;

        // 난이도 설명 줄: 한 종류(보통/어려움/시련)의 단계마다 한 줄
        page.textDiffDescLeft = Children<Text>(page.goDiffSelect, "DiffDescLeft", 10);
        // Ten lines on each side are created under goDiffSelect, so they hide with it;
        // PopupDifficult builds the same ten and ten for its own copy.
        page.textDiffDescRight = Children<Text>(page.goDiffSelect, "DiffDescRight", 10);

        // 풀(pool)의 첫 항목
        page.listMWIcon = Children<ScrollItemMawang>(page.goCharSelect, "MWIcon", 1).ToList();
        // Each pool starts with one template child, placed under the panel or scroll that shows
        // it.
        page.listMWPowerItem = Children<ScrollItemPower>(page.srPowerDesc.gameObject, "MWPower", 1).ToList();
        // The list keeps the GameObjects of these Image children. LvBar and RebirthText are then
        // added under the first one.
        page.listMWRebirthCharItem = Children<Image>(page.srMWRebirthScroll.gameObject, "MWRebirthChar", 1).Select(img => img.gameObject).ToList();
        Under(page.listMWRebirthCharItem[0], new GameObject("LvBar"), new GameObject("RebirthText").AddComponent<Text>());
        page.listMonsterSucc = Children<ScrollItemSuccPlayerMon>(page.goMonsterSuccScrollPick, "SuccMon", 1).ToList();
        page.listRoomSucc = Children<ScrollItemSuccPlayerRoom>(page.goRoomSuccScrollPick, "SuccRoom", 1).ToList();
        page.listBanItemList = Children<DicItem>(page.goMonsterBan, "BanItem", 1).ToList();
        // 금지 목록의 항목: 도감 항목과 같은 틀 (도감 페이지 없이)
        DicItem itemBan = page.listBanItemList[0];
        // The item's main object is destroyed and the field set to null, so the ban item carries
        // no main part of its own.
        Object.Destroy(itemBan.main.gameObject);
        itemBan.main = null;
        // These are the same five frame names, in the same order, as the dictionary item in
        // PopupDic. A new Sprite with a name is also what Asset<Sprite> builds.
        itemBan.frames = new List<Sprite> { new Sprite { name = "frame_relic" }, new Sprite { name = "frame_monster" }, new Sprite { name = "frame_equip" }, new Sprite { name = "frame_room" }, new Sprite { name = "frame_hero" } };
        itemBan.listGradeStar = Children<Image>(itemBan.gameObject, "star", 5).ToList();
        // 카드 자리: "CardItem" 프리팹의 복제
        page.itemBanDetailCard = CardItem(page.goBanDetail);
        page.listMonsterSucc[0].itemCard = CardItem(page.listMonsterSucc[0].gameObject);
        page.listRoomSucc[0].itemCard = CardItem(page.listRoomSucc[0].gameObject);
        page.listBattlePreview = Children<ScrollItemBattlePreview>(page.goBattlePreview, "BattlePreview", 1).ToList();
        // The preview template gets its own three one-item pools, for monsters, rooms and relics,
        // each under its content transform.
        ScrollItemBattlePreview preview = page.listBattlePreview[0];
        preview.listMonster = Children<ScrollItemPlayerMonster>(preview.rtMonsterContent.gameObject, "Monster", 1).ToList();
        preview.listRoom = Children<ScrollItemPlayerRoom>(preview.rtRoomContent.gameObject, "Room", 1).ToList();
        preview.listRelic = Children<ScrollItemRelic>(preview.rtRelicContent.gameObject, "Relic", 1).ToList();

        // 패널마다 그 안의 글과 그림 (꺼진 패널의 글은 보이지 않는다)
        Under(page.goMainMenu, page.textNewGame, page.textContinue, page.textRetire, page.textDictionary, page.textOption, page.textQuit, page.textRebirthStore);
        Under(page.goLanguage, page.LanguageButton, page.goLanguageList);
        Under(page.goGPGS, page.textCloud, page.textLeader, page.textAhieve);
        Under(page.goRestorePurchase, page.textRestorePurchase);
        Under(page.goSucc, page.textSuccTitle, page.textSuccCnt);
        Under(page.goSave, page.textSaveTitle, page.textSaveCnt);
        Under(page.goNext, page.textNext);
        Under(page.goBack, page.textBack);
        Under(page.goDiffSelect, page.goDiffSelectLeft, page.goDiffSelectRight, page.btnDiffSelectRight, page.goDiffSelectLock, page.textDiffTitle, page.textDiffNum, page.imgDiffThumb, page.textDiffBonusEXP);
        // The parents nest. The lock text goes under goMainMWLock here, then the lock, srPowerDesc
        // and btnSkinSale move under goCharSelect below, taking their own children with them.
        Under(page.goMainMWLock, page.txtMainMWLock);
        Under(page.btnSkinSale, page.textSkinSalePrice);
        Under(page.srPowerDesc, page.textMWPowerDesc);
        Under(page.goCharSelect, page.goMWSkinChangeRight, page.goMWSkinChangeLeft, page.txtMWName, page.txtMWRebirthLv, page.aniMW, page.imgMainMW, page.goMainMWLock,
            page.vMawangInfo, page.srMWRebirthScroll, page.srPowerDesc, page.textMWStat, page.textMWStory, page.btnSkinSale);
        Under(page.goRoomSucc, page.goRoomSuccScrollPick, page.textSuccRoomTitle);
        Under(page.goMonSucc, page.goMonsterSuccScrollPick, page.textSuccMonTitle);
        Under(page.goBanDetail, page.textCloseBanDetail, page.textAddBanDetail, page.btnAddBanDetail);
        Under(page.goBanCnt, page.textBanCntTitle, page.textBanCnt);
        // goBanDetail and goBanCnt, already filled above, sit inside goMonsterBan, so hiding the
        // ban panel hides both.
        Under(page.goMonsterBan, page.textMonsterBanTitle, page.goBanDetail, page.goBanCnt);
        Under(page.goGameStart, page.textGameStart);
        Under(page.goBattlePreview, page.textBattlePreviewUserRebirth, page.textBattlePreviewMWLv, page.textBattlePreviewDifficult, page.textBattlePreviewTitle,
            page.imgBattlePreviewMWIcon, page.imgBattlePreviewDiffIcon);
        Under(page.goSelectBattleMode, page.textNormalBattleName, page.textNormalBattleDesc, page.textChallengeBattleName, page.textChallengeBattleDesc,
            page.imgChallengeBattleFrame, page.imgNormalBattleFrame);
        Under(page.goBattleModeList, page.goChallengeDiffInnerEasy, page.goChallengeDiffInnerNormal, page.goChallengeDiffInnerHard, page.goChallengeDiffChkEasy,
            page.goChallengeDiffChkNormal, page.goChallengeDiffChkHard, page.textNowChallengeName, page.textNowChallengeDesc, page.imgShowChallengeThumb,
            page.textShowChallengeBtn, page.goNextChallenge, page.goBackChallenge);
        Under(page.goChallengeBattlePreview, page.textChallengeBattlePreviewTitle, page.textSelectChallengeBattleName, page.imgSelectChallengeBattleDiff,
            page.imgSelectChallengeBattleThumb, page.textChallengeBattlePreviewMWLv, page.imgChallengeBattlePreviewMWIcon, page.textChallengeBattlePreviewStatDiff,
            page.textChallengeBattlePreviewStatDesc);
        // 튜토리얼 창: 그 글과 뒤/다음 단추는 창 안에, 창은 꺼진 채로
        TutorialControl tutorial = page.Tutorial;
        // The tutorial window holds its texts and its back and next buttons. A tap on the window
        // itself calls CloseTutorial, and the window starts off.
        Under(tutorial.goTutorial, tutorial.textTitle, tutorial.TextTutorial);
        Buttons(tutorial.goTutorial, tutorial, (tutorial.goTutoBackButton, "OnClickTutorialBackButton"), (tutorial.goTutoNextButton, "OnClickTutorialNextButton"));
        OnClick(tutorial.goTutorial, tutorial, "CloseTutorial");
        tutorial.goTutorial.SetActive(false);

        // 단추마다 그것이 부르는 처리기 (코드가 끄거나 못 누르게 하는 단추, 꺼지는 패널 안의 단추)
        OnClick(page.textNewGame, page, "OnNext");
        OnClick(page.goGameStart, page, "OnNext");
        OnClick(page.textContinue, page, "OnContinuingGame");
        OnClick(page.textRetire, page, "OnRetire");
        OnClick(page.textQuit, page, "OnQuit");
        OnClick(page.textDictionary, page, "OnDictionary");
        OnClick(page.textOption, page, "OnOption");
        OnClick(page.textRebirthStore, page, "OnShowDavilShop");
        OnClick(page.textCloud, page, "OnShowCloudData");
        OnClick(page.textLeader, page, "OnShowLeaderboard");
        OnClick(page.textAhieve, page, "OnShowAchievement");
        OnClick(page.textRestorePurchase, page, "OnRestorePurchase");
        OnClick(page.LanguageButton, page, "OnclickLanuageButton");
        for (int i = 0; i < page.ImagelanguageList.Length; i++)
        {
            // Index i is passed as a string argument, so button 0 passes "0" and button 4 passes
            // "4".
            OnClick(page.ImagelanguageList[i], page, "OnLanguage", i.ToString());
        }
        OnClick(page.goNext, page, "OnNext");
        OnClick(page.goBack, page, "OnBack");
        // One handler serves both directions, and the string argument is the step: -1 for left, 1
        // for right. SelectSkin below follows the same pattern.
        OnClick(page.goDiffSelectLeft, page, "ChangeDiff", "-1");
        OnClick(page.btnDiffSelectRight, page, "ChangeDiff", "1");
        OnClick(page.goDiffSelectLock, page, "WarnDiffLock");
        OnClick(page.goMWSkinChangeLeft, page, "SelectSkin", "-1");
        OnClick(page.goMWSkinChangeRight, page, "SelectSkin", "1");
        OnClick(page.btnSkinSale, page, "OnBuySkin");
        OnClick(page.btnAddBanDetail, page, "AddBanMonster");
        OnClick(page.textCloseBanDetail, page, "OnUnSelectBanItem");
        OnClick(page.imgNormalBattleFrame, page, "SelectNormalBattle");
        OnClick(page.imgChallengeBattleFrame, page, "SelectChallengeBattle");
        OnClick(page.goSelectBattleMode, page, "SelectUnknownBattle");
        OnClick(page.goNextChallenge, page, "NextChallenge");
        OnClick(page.goBackChallenge, page, "BackChallenge");
        OnClick(page.textShowChallengeBtn, page, "ViewChallengeBattle");
        OnClick(page.imgBattlePreviewMWIcon, page, "OnEditMW");
        // Both preview icons, normal and challenge, open the same OnEditMW.
        OnClick(page.imgChallengeBattlePreviewMWIcon, page, "OnEditMW");
        OnClick(page.imgBattlePreviewDiffIcon, page, "OnEditDifficult");
        OnClick(page.imgSelectChallengeBattleThumb, page, "OnEditChallenge");
        OnClick(page.imgSelectChallengeBattleDiff, page, "ViewChallengeDifficult");

        // 씬에서 꺼진 채 놓인 패널
        foreach (GameObject goPanel in new[] { page.goCharSelect, page.goDiffSelect, page.goMonSucc, page.goRoomSucc, page.goSucc, page.goSave, page.goMonsterBan,
            page.goBanDetail, page.goBanCnt, page.goNext, page.goBack, page.goBattlePreview, page.goGameStart, page.goSelectBattleMode, page.goBattleModeList,
            page.goChallengeBattlePreview, page.goLanguageList, page.textMiddle.gameObject })
        {
            // These panels start off, as the scene holds them. They are turned off last, after all
            // parenting, so every label and pool template under them is inactive in the hierarchy
            // along with them.
            goPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Prefab calls this for every prefab, but only the four names below are wired, each while the
    /// prefab is still under the inactive holder.
    /// </summary>
    static partial void SetupTitlePrefab(string strName, GameObject go)
    {
        switch (strName)
        {
            case "PopupBattleConfirm":
                PopupBattleConfirm confirm = go.GetComponent<PopupBattleConfirm>();
                // One template info item sits directly under the prefab.
                confirm.listInfo = Children<ScrollItemBattlePreviewConfirm>(go, "Info", 1).ToList();
                break;
            case "PopupDifficult":
                PopupDifficult diff = go.GetComponent<PopupDifficult>();
                // There are ten description lines per side, the same count the title page's
                // difficulty panel gets.
                diff.textDiffDescLeft = Children<Text>(go, "DiffDescLeft", 10);
                diff.textDiffDescRight = Children<Text>(go, "DiffDescRight", 10);
                OnClick(diff.goHeroUpgrade, diff, "OnClickHeroUpgrade");
                break;
            case "PopupChallengeBattle":
                PopupChallengeBattle challenge = go.GetComponent<PopupChallengeBattle>();
                OnClick(challenge.btnEasy, challenge, "SelectEasy");
                OnClick(challenge.btnNormal, challenge, "SelectNormal");
                OnClick(challenge.btnHard, challenge, "SelectHard");
                OnClick(challenge.goSelect, challenge, "SelectChallenge");
                OnClick(challenge.goHeroUpgrade, challenge, "OnClickHeroUpgrade");
                break;
            case "PopupGameOver":
                PopupGameOver over = go.GetComponent<PopupGameOver>();
                // There are two pools: game-over items under goBattleInfo and maseog items under
                // the srMaseog scroll.
                over.listItem = Children<ScrollItemGameOver>(over.goBattleInfo, "Item", 1).ToList();
                over.listMaseog = Children<ScrollItemMaseog>(over.srMaseog.gameObject, "Maseog", 1).ToList();
                // 마왕과 환생 패널의 글과 그림, 뒤로 단추의 글 (첫 화면에는 꺼져 있다)
                Under(over.goMWInfo, over.txtName, over.imgMW, over.aniMW, over.textMWExp, over.imgMWExp, over.textMWRebirthDesc,
                    over.txtUserRebirthTitle, over.textPlayerRebirthExp, over.imgPlayerRebirthExp, over.srMaseog, over.itemTotalMaseog);
                // goMWInfo gathers its labels, images, srMaseog and itemTotalMaseog so they show
                // and hide with it, and txtBtn sits under btnReirth, which calls GoToTitle.
                Under(over.btnReirth, over.txtBtn);
                Under(over.goBack, over.textBack);
                OnClick(over.btnReirth, over, "GoToTitle");
                OnClick(over.goBack, over, "OnBack");
                break;
        }
    }
}
