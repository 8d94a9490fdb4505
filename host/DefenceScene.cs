// The wiring that the scene file and prefabs would hold in Unity, for the defence scene ("2_Defence") and the prefabs its jobs open.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    // 맵 프리팹마다 통로 방향: 위(T), 아래(B) 줄은 바깥으로, 오른쪽(R) 열은 입구 쪽으로, 왼쪽(L) 열은 마왕방 쪽으로 막혀 있다
    static readonly Dictionary<string, Vector2[]> dictMapWay = new Dictionary<string, Vector2[]>
    {
        { "C01", new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, -1) } },
        { "C02", new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) } },
        { "C03", new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1) } },
        { "R01", new[] { new Vector2(-1, 0), new Vector2(0, -1) } },
        { "R02", new[] { new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) } },
        { "R03", new[] { new Vector2(-1, 0), new Vector2(0, 1) } },
        { "L01", new[] { new Vector2(1, 0), new Vector2(0, -1) } },
        { "L02", new[] { new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) } },
        { "L03", new[] { new Vector2(1, 0), new Vector2(0, 1) } },
    };

    static partial void SetupDefenceScene(GameObject go)
    {
        pageDefence page = go.GetComponent<pageDefence>();
        // 몬스터 풀의 틀 (꺼진 채로)
        GameObject goMonster = new GameObject("Monster");
        goMonster.SetActive(false);
        goMonster.transform.SetParent(page.trAreaGrp);
        page.listMonsterPool.Add(goMonster.AddComponent<Monster>());
        // 행동 트리: 캔버스 위에 네 줄, 줄마다 카드 풀의 첫 카드
        ActionTreeCanvas tree = page.actionTreeCanvas;
        tree.gameObject.AddComponent<Canvas>();
        SetupActionCard(page.selectActionCard);
        page.psUpgrade.ps = new ParticleSystem[0];
        tree.listActionCardD1.Add(SetupActionCard(Children<ActionCard>(tree.cvTree1.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD2.Add(SetupActionCard(Children<ActionCard>(tree.cvTree2.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD3.Add(SetupActionCard(Children<ActionCard>(tree.cvTree3.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD4.Add(SetupActionCard(Children<ActionCard>(tree.cvTree4.gameObject, "ActionCard", 1)[0]));
        // 시작 선택지 풀의 첫 항목
        page.listEventItem.AddRange(Children<EventDistItem>(page.goUIActionEvent, "EventDistItem", 1));
        // 화면 가림막 (Shutter.single)과 그 카드 풀
        GameObject goShutter = new GameObject("Shutter");
        goShutter.transform.SetParent(go.transform);
        Shutter shutter = goShutter.AddComponent<Shutter>();
        GameObject goCard = Object.Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
        goCard.transform.SetParent(goShutter.transform);
        goCard.SetActive(false);
        shutter.listCard = new List<ScrollItemCard> { goCard.GetComponent<ScrollItemCard>() };
    }

    static partial void SetupDefencePrefab(string strName, GameObject go)
    {
        if (dictMapWay.ContainsKey(strName))
        {
            go.GetComponent<Area>().listWayPointDir = new List<Vector2>(dictMapWay[strName]);
        }
        if (strName == "ActionCardItem")
        {
            SetupActionCard(go.GetComponent<ActionCard>());
        }
        if (strName == "CardItem")
        {
            go.GetComponent<ScrollItemCard>().listGradeStar = new List<Image>(Children<Image>(go, "GradeStar", 5));
        }
    }

    // 행동 카드의 [HideInInspector] 참조: 자기 RectTransform, 배경 그림, 이름 글
    static ActionCard SetupActionCard(ActionCard card)
    {
        card.rtTransform = card.transform as RectTransform;
        card.imgActionBg = Children<Image>(card.gameObject, "imgActionBg", 1)[0];
        card.txtActionName = Children<Text>(card.gameObject, "txtActionName", 1)[0];
        return card;
    }
}
