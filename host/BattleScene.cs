// The wiring that the scene file and prefabs would hold in Unity, for the battles, powers and game over of the defence scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public static partial class GameHost
{
    static partial void SetupBattleScene(GameObject go)
    {
        pageDefence page = go.GetComponent<pageDefence>();
        // 용사가 다 나오기까지: (30 + 용사 수)초의 이 비율
        page.fHeroCreateEndTimePer = 0.5f;
        // 용사가 나오는 자리: 입구 칸(0,0)의 한 칸 바깥 (위/아래 줄의 것은 코드가 그 줄의 높이로 옮긴다)
        PlayerAreaData dataOutside = new PlayerAreaData { nGridX = -1 };
        foreach (Transform trStart in new[] { page.trYM, page.trYT, page.trYB })
        {
            trStart.position = page.trAreaGrp.position + new Vector3(dataOutside.fAreaPositionX, dataOutside.fAreaPositionY);
        }

        // 마왕의 권능 칸 넷 (마왕마다 권능 넷)
        page.listPower.AddRange(Children<PowerElt>(page.goUIBattle, "PowerElt", 4));

        // 풀의 틀 (꺼진 채로): 피해 숫자, 버프 숫자, 전투 알림, 마왕 버프, 전투 결과 줄, 전투 보상 카드
        BattleText battleText = Template<BattleText>(page.HeroGrp.gameObject, "BattleText");
        battleText.gameObject.AddComponent<MeshRenderer>();
        battleText.damageTxt = battleText.gameObject.AddComponent<TextMesh>();
        page.listBattleText.Add(battleText);
        BuffText buffText = Template<BuffText>(page.HeroGrp.gameObject, "BuffText");
        buffText.textBuffCnt.gameObject.AddComponent<MeshRenderer>();
        page.listBuffText.Add(buffText);
        page.listGameMsgBox.Add(Template<GameMsgBox>(page.goUIBattle, "GameMsgBox"));
        page.listMWBuff.Add(Template<ScrollItemPlayerBuff>(page.goUIBattle, "MWBuff"));
        ScrollItemBattleResult result = Template<ScrollItemBattleResult>(page.goUIBattleResult, "BattleResultItem");
        result.listIcons = new List<ScrollItemBattleResultItem> { Template<ScrollItemBattleResultItem>(result.rtIcons.gameObject, "Icon") };
        page.listBattleResultItem.Add(result);
        GameObject goReward = Object.Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
        goReward.transform.SetParent(page.goUIBattleReward.transform, false);
        goReward.SetActive(false);
        page.listBattleRewardItem.Add(goReward.GetComponent<ScrollItemCard>());
    }

    static partial void SetupBattlePrefab(string strName, GameObject go)
    {
        // PopupGameOver's pools: TitleScene.cs wires them (the title's retire opens it too)
        if (strName == "PopupCongratulation")
        {
            go.GetComponent<popupCongratulation>().listText = new List<Text> { Template<Text>(go, "UnlockText") };
        }
        if (strName == "PopupChallengeClear")
        {
            PopupChallengeClear clear = go.GetComponent<PopupChallengeClear>();
            OnClick(clear.btnReward, clear, "GetReward");
        }
    }

    /// <summary>
    /// A pool's template: a child of goParent carrying T, switched off.
    /// </summary>
    static T Template<T>(GameObject goParent, string strName) where T : Component
    {
        T item = Children<T>(goParent, strName, 1)[0];
        item.gameObject.SetActive(false);
        return item;
    }
}
