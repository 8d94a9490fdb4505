// The wiring that the scene file and prefabs would hold in Unity, for the option, language and dictionary pages.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    /// <summary>
    /// Prefab calls this for every prefab name, but only PopupOption, PopupMsg and PopupDic are
    /// wired here; any other name passes through untouched. It runs while the prefab sits under the
    /// inactive holder, so the scripts see this wiring before they wake in a clone.
    /// </summary>
    static partial void SetupPanelPrefab(string strName, GameObject go)
    {
        switch (strName)
        {
            case "PopupOption":
                pageOption option = go.GetComponent<pageOption>();
                // 스위치마다 pageOption이 transform.Find로 찾는 "On" 이미지와 "pointer"
                foreach (Toggle toggle in new[] { option.toggleDamage, option.toggleMusicSound, option.toggleEffectSound,
                    option.toggleGentleman, option.toggleShowPowerDesc, option.toggleShowBuff, option.toggleShowEffect })
                {
                    new GameObject("On").transform.SetParent(toggle.transform);
                    toggle.transform.Find("On").gameObject.AddComponent<Image>();
                    new GameObject("pointer").transform.SetParent(toggle.transform);
                }
                // 타이틀로, 포기 버튼의 글자는 그 버튼 아래에
                option.textTitleMenu.transform.SetParent(option.goTitle.transform);
                // Screen lists only active Text, so once they are under their buttons these labels
                // drop out of its output whenever goTitle or goRetire is off.
                option.textRetireMenu.transform.SetParent(option.goRetire.transform);
                // Handlers are named by string, so renaming a method in pageOption needs the same
                // change here.
                OnClick(option.goTitle, option, "GotoMain");
                OnClick(option.goRetire, option, "OnRetire");
                OnClick(option.goQuit, option, "OnQuit");
                OnClick(option.goTutorial, option, "CloseTutorial");
                break;
            case "PopupMsg":
                PopupMsg msg = go.GetComponent<PopupMsg>();
                // The single confirm button and the yes button both lead to ClickYes.
                OnClick(msg.goConfirm, msg, "ClickYes");
                OnClick(msg.goYes, msg, "ClickYes");
                OnClick(msg.goNo, msg, "ClickNo");
                OnClick(msg.goClose, msg, "Close");
                break;
            case "PopupDic":
                // 도감 목록 풀의 첫 항목: 종류별 테두리 5개, 등급 별 5개
                GameObject goItem = new GameObject("DicItem");
                goItem.transform.SetParent(go.transform);
                DicItem item = goItem.AddComponent<DicItem>();
                // These are five frames in this order, with the same names and order that the ban
                // item of the title scene uses.
                item.frames = new List<Sprite> { Asset<Sprite>("frame_relic"), Asset<Sprite>("frame_monster"), Asset<Sprite>("frame_equip"), Asset<Sprite>("frame_room"), Asset<Sprite>("frame_hero") };
                item.listGradeStar = new List<Image>(Children<Image>(goItem, "star", 5));
                // The template is left off, and the list holds only this one hidden item.
                goItem.SetActive(false);
                go.GetComponent<PopupDic>().listDicItem = new List<DicItem> { item };
                break;
        }
    }
}
