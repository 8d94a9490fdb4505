// What a click can reach, as the scene files and prefabs arrange it: the handlers their buttons call,
// the button that calls a handler where the code hides it or makes it non-interactable, and the panels
// that cover the rest of their page while open. `call` goes through here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One onClick entry of a button: the handler it calls on target (strArg: the argument it passes, if any).
/// </summary>
public class ClickEntry : MonoBehaviour
{
    public Component target;
    public string strMethod;
    public string strArg;
}

/// <summary>
/// A panel that covers the rest of its parent (the page) while it is open.
/// </summary>
public class PanelCover : MonoBehaviour { }

public static partial class GameHost
{
    // 단추(onClick), 토글과 슬라이더(onValueChanged), 세상 물체의 탭(OnMouseUpAsButton)이 부르는 것: 형식마다
    static readonly Dictionary<string, string> dictOnClick = new Dictionary<string, string>
    {
        { "pageTitle", "OnContinuingGame OnRetire OnQuit OnDictionary OnOption OnShowDavilShop OnShowCloudData OnShowLeaderboard OnShowAchievement "
            + "OnRestorePurchase OnclickLanuageButton OnLanguage OnNext OnBack SelectMW SelectMWPower SelectSkin OnBuySkin ChangeDiff WarnDiffLock "
            + "SelectSuccMon SelectSuccRoom OnSelectBanItem OnUnSelectBanItem AddBanMonster SelectNormalBattle SelectChallengeBattle SelectUnknownBattle "
            + "NextChallenge BackChallenge ViewChallengeBattle ViewChallengeDifficult OnEditMW OnEditDifficult OnEditChallenge" },
        { "pageDefence", "OnClickDungeonMenu OnClickMonsterListMenu OnClickActionCardMenu OnClickQuestInvenMenu OnClickDifficultMenu OnClickRelicInvenMenu "
            + "OnClickRecipeMenu OnClickOptionMenu OnClickNightMenu CallDungeonInfo RollbackUI OnDungeonRoomSet OnDungeonRoomUpg OnDungeonRoomChn SkipBuild "
            + "NextScene SkipCardSelect OnSelectCard ReturnToDungeonCardSelector AutoMonsterBatch PlayerMonsterReBatch SortMonsterBatch SaveMonsterBatch ChageAttach "
            + "SortMonsterList SortCompareMonster SortMonsterComposeList "
            + "toggledAutoAtk ViewBattleResult BackBattleReward NextDay BuyStoreItem StoreBuyEnd MonsterSale SortMonsterSale SaveExchangeRoom RemoveExchangeRoom "
            + "StartExchangeRoom StartRoomUpgrade InitSpecialModiRoomMake StartSpecialModi InitSpecialModiMonsterMake StartSpecialMonsterModi OnClickMonCompose "
            + "OnChoiceMonCompose CancleMonComposeChoice InitTopbarPlayerCardList OnChangeSkill CancelChangeUnitSkill OnSaveHeroUpgrade SelectMWBuff "
            + "GetFreeSelectItem SortFreeSelectItem OnFreeSelectItemDetail OnFreeSelectItemDetailClose UIDataCancel "
            + "ClickTutorialButton CloseTutorial OnClickTutorialNextButton OnClickTutorialBackButton" },
        { "TutorialControl", "ClickTutorialButton CloseTutorial OnClickTutorialNextButton OnClickTutorialBackButton" },
        { "pageOption", "toggledShowEffectDesc toggledShowBuffDesc toggledShowPowerDesc toggledShowDamageMode toggledMusicSound toggledEffectSound "
            + "toggledGentlemanMode ChangeBgmSoundVolume ChangeEffectSoundVolume GotoMain OnQuit OnRetire OnClose CloseTutorial ShowTutorial" },
        { "PopupMsg", "ClickYes ClickNo Close" },
        { "PopupBattleConfirm", "StartGame Close" },
        { "PopupBook", "OnRead OnDetailClose OnClose" },
        { "PopupChallengeBattle", "SelectEasy SelectNormal SelectHard SelectChallenge ViewDifficult OnClickHeroUpgrade OnClose" },
        { "PopupChallengeClear", "GetReward GameOver" },
        { "PopupCloudData", "CloudSave CloudLoad OnClose" },
        { "PopupDic", "OnSelectKind OnClose" },
        { "PopupDifficult", "OnClick OnClickHeroUpgrade" },
        { "PopupGameOver", "GoToTitle OnBack" },
        { "PopupRebirthStore", "SelectCategoryMaseog SelectCategoryForbidden SelectCategoryAbility SelectCategoryFunction SelectCategoryPack "
            + "SelectCategoryUnlock ShowPackDetail OnDetailClose ItemBuy RealBuy CloseBuyConfirm SaveUnlockCard OnClose" },
        { "PopupRecipe", "SelectCategoryMonster SelectCategoryRoom OnClose" },
        { "PopupDungeonInfo", "OnClose" }, { "PopupHeroUpgarde", "OnClose" }, { "PopupQuest", "OnClose" },
        { "popupCongratulation", "OnClose" }, { "popupRelicInven", "OnClose" }, { "PopupSuccessionMsg", "OnClick" },
        { "ScrollItemBattlePreview", "OnEditMosnter OnEditRoom OnEditRelic OpenContent" }, { "ScrollItemBattlePreviewConfirm", "OnEdit" },
        { "ScrollItemCard", "OnClick OnClickMonEquipment" }, { "ScrollItemSkill", "OnClick ShowTooltip" },
        { "ScrollItemPlayerMonster", "SetBattleDisposition" },
        { "ActionCard", "OnClick" }, { "DicItem", "OnClick" }, { "EventDistItem", "OnClick" }, { "MawangMenuElt", "OnClick" },
        { "PowerElt", "OnClick" }, { "PowerMenuElt", "OnClick" }, { "TopRelicElt", "OnClick" }, { "ScrollItemActionStore", "OnClick" },
        { "ScrollItemBook", "OnClick" }, { "ScrollItemHeroUpgrade", "OnClick" }, { "ScrollItemMaseogStore", "OnClick" },
        { "ScrollItemRebirthStore", "OnClick" }, { "ScrollItemMonsterSpecialModi", "OnClick" }, { "ScrollItemMonsterSpecialModiItem", "OnClick" },
        { "ScrollItemRoomSpecialModi", "OnClick" }, { "ScrollItemRoomSpecialModiItem", "OnClick" },
        { "Area", "OnMouseUpAsButton" }, { "Unit", "OnMouseUpAsButton" }, { "Hero", "OnMouseUpAsButton" }, { "Monster", "OnMouseUpAsButton" },
        { "BattleBackground", "OnMouseUpAsButton" },
        { "Slider", "set_value" }, { "Toggle", "set_isOn" },
    };

    /// <summary>
    /// Records beside a button the handler it calls on target (and the argument it passes).
    /// </summary>
    static void OnClick(UnityEngine.Object button, Component target, string strMethod, string strArg = null)
    {
        GameObject go = button is GameObject goButton ? goButton : ((Component)button).gameObject;
        ClickEntry entry = go.AddComponent<ClickEntry>();
        entry.target = target;
        entry.strMethod = strMethod;
        entry.strArg = strArg;
    }

    /// <summary>
    /// The buttons of a panel: each put under it and recorded with its handler on target.
    /// </summary>
    static void Buttons(GameObject goPanel, Component target, params (UnityEngine.Object button, string strMethod)[] buttons)
    {
        foreach ((UnityEngine.Object button, string strMethod) in buttons)
        {
            Under(goPanel, button);
            OnClick(button, target, strMethod);
        }
    }

    static void Covers(params GameObject[] panels)
    {
        foreach (GameObject goPanel in panels)
        {
            goPanel.AddComponent<PanelCover>();
        }
    }

    // 단추가 넘길 수 있는 인자: 없음, bool, int, float, string, 엔진 오브젝트
    static bool IsHandler(MethodInfo method)
    {
        return !method.IsStatic && dictOnClick.TryGetValue(method.ReflectedType.Name, out string strNames) && strNames.Split(' ').Contains(method.Name)
            && method.GetParameters().Length <= 1 && method.GetParameters().All(p => p.ParameterType == typeof(bool) || p.ParameterType == typeof(int)
            || p.ParameterType == typeof(float) || p.ParameterType == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(p.ParameterType));
    }

    /// <summary>
    /// Why a click can't reach the method now, or null: a button of the scene calls it (with these arguments), and that button
    /// (the one recorded for it, else the item passed, else the target itself) can be clicked.
    /// </summary>
    static string Refusal(Component target, MethodInfo method, string[] args, object[] values)
    {
        if (!IsHandler(method))
        {
            return "refused: no button calls " + method.ReflectedType.Name + "." + method.Name;
        }
        List<ClickEntry> listEntry = EngineLoop.AllObjects().Select(go => go.GetComponent<ClickEntry>())
            .Where(e => e != null && e.target == target && e.strMethod == method.Name).ToList();
        List<GameObject> listButton = listEntry.Where(e => e.strArg == null || (args.Length > 0 && e.strArg == args[0])).Select(e => e.gameObject).ToList();
        if (listEntry.Count > 0 && listButton.Count == 0)
        {
            return "refused: no button calls " + method.ReflectedType.Name + "." + method.Name + "(" + string.Join(" ", args) + ")";
        }
        if (listButton.Count == 0)
        {
            listButton.Add(values.Length > 0 && values[0] is Component item ? item.gameObject : target.gameObject);
        }
        List<string> listWhy = listButton.Select(Blocked).ToList();
        return listWhy.Contains(null) ? null : "refused: " + listWhy[0];
    }

    /// <summary>
    /// Why the button takes no click, or null: hidden, disabled, not interactable, under a CanvasGroup or raycaster that takes no
    /// clicks (a page behind the focused one), or behind an open panel that covers it.
    /// </summary>
    static string Blocked(GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            return go.name + " is hidden";
        }
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null && !selectable.enabled)
        {
            return go.name + " is disabled";
        }
        if (selectable != null && !selectable.interactable)
        {
            return go.name + " is not interactable";
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            GraphicRaycaster raycaster = t.GetComponent<GraphicRaycaster>();
            if ((group != null && (!group.interactable || !group.blocksRaycasts)) || (raycaster != null && !raycaster.enabled))
            {
                return go.name + " is under " + t.name + ", which takes no clicks now";
            }
            if (t.parent != null)
            {
                foreach (Transform tSibling in t.parent)
                {
                    if (tSibling != t && tSibling.gameObject.activeSelf && tSibling.GetComponent<PanelCover>() != null)
                    {
                        return go.name + " is behind the open " + tSibling.name;
                    }
                }
            }
        }
        return null;
    }
}
