/*
 * Places a tooltip panel beside a UI element and fills it with pooled entries. InitSimpleTootip
 * shows one titled text. InitTooltip scans a description string for tag tokens and adds entries
 * for the units, relics, equipment, buffs, powers, skills and rooms it names. Both reset the
 * seen-key lists and open the panel on the side of the anchor facing screen centre. Both then move
 * the panel under a top transform and hide every entry, and GetTooltipItem then hands those hidden
 * entries out again. Update hides the panel on a left click or Escape.
 */
using System.Collections.Generic;

using UnityEngine;
using CALMENO;

using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    public List<TooltipItem> listItem;
    public RectTransform rtTooltip;
    public VerticalLayoutGroup vlLayout;

    /// <summary>
    /// Keys already shown during the current fill. Each pass checks these lists, so a buff, power,
    /// skill, room or relic, or an equipment owner, is listed only once.
    /// </summary>
    private List<BuffKey> listViewBuff = new List<BuffKey>();
    private List<PowerKey> listViewPower = new List<PowerKey>();
    private List<SkillKey> listViewSkill = new List<SkillKey>();
    private List<RoomKey> listViewRoom = new List<RoomKey>();
    private List<int> listMWRebirthChar = new List<int>();
    private List<long> listPlayerEquipment = new List<long>();
    private List<RelicKey> listViewRelic = new List<RelicKey>();

    /// <summary>
    /// Shows one titled entry. bRev flips the chosen side. When rtPopup is given, the side test
    /// uses the anchor's position inside that popup instead of its position on screen.
    /// </summary>
    public void InitSimpleTootip(string strTitle, string strDesc, RectTransform trParent, RectTransform rtTopTrans, bool bRev = false, RectTransform rtPopup = null)
    {
        listViewBuff.Clear();
        listViewPower.Clear();
        listViewSkill.Clear();
        listPlayerEquipment.Clear();
        listViewRelic.Clear();
        listViewRoom.Clear();

        Vector2 vecPoint;

        // The panel opens to the left when the anchor sits right of centre. On a 1920-wide screen,
        // an anchor at x 1200 gives bSwap true.
        bool bSwap = false;
        if (rtPopup == null)
        {
            vecPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, trParent.position);
            bSwap = vecPoint.x > Screen.width * 0.5f;
        }
        else
        {
            // The anchor's anchoredPosition is compared with half the popup width, so both values
            // must be in the popup's coordinates.
            bSwap = trParent.anchoredPosition.x > rtPopup.sizeDelta.x * 0.5f;
        }

        // The panel is parented to the anchor first, so the anchors and offset set below are
        // relative to the anchor's rect.
        rtTooltip.SetParent(trParent);
        rtTooltip.localScale = new Vector2(1f, 1f);
        rtTooltip.localRotation = Quaternion.Euler(Vector2.zero);

        if (bRev)
        {
            bSwap = !bSwap;
        }

        // When swapped, the pivot is on the right edge, the panel stretches along the anchor's
        // left side 10 units out, and entries are right-aligned. Otherwise the layout is the
        // mirror image on the right side.
        if (bSwap)
        {
            rtTooltip.pivot = new Vector2(1f, 0.5f);
            rtTooltip.anchorMin = new Vector2(0f, 0f);
            rtTooltip.anchorMax = new Vector2(0f, 1f);
            rtTooltip.anchoredPosition = new Vector2(-10f, 0);
            vlLayout.childAlignment = TextAnchor.MiddleRight;
        }
        else
        {
            rtTooltip.pivot = new Vector2(0f, 0.5f);
            rtTooltip.anchorMin = new Vector2(1f, 0f);
            rtTooltip.anchorMax = new Vector2(1f, 1f);
            rtTooltip.anchoredPosition = new Vector2(10f, 0);
            vlLayout.childAlignment = TextAnchor.MiddleLeft;
        }
        // Reparenting with worldPositionStays true keeps the position just computed while moving
        // the panel under rtTopTrans. Scale and z are then reset so the panel is unscaled and flat
        // there.
        rtTooltip.SetParent(rtTopTrans, true);
        rtTooltip.localScale = Vector3.one;
        rtTooltip.localPosition = new Vector3(rtTooltip.localPosition.x, rtTooltip.localPosition.y, 0);

        // Every pooled entry is hidden first, because GetTooltipItem treats hidden entries as
        // free.
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }

        GetTooltipItem().InitTooltipItem(strTitle, strDesc);
    }

    /// <summary>
    /// Builds entries from tokens in strDesc. The passes run in a fixed order, and later passes
    /// skip keys already shown, so a buff first found through a relic or skill is not listed again.
    /// </summary>
    public void InitTooltip(string strDesc, RectTransform trParent, RectTransform rtTopTrans, bool bRev = false, RectTransform rtPopup = null)
    {
        listViewBuff.Clear();
        listViewPower.Clear();
        listViewSkill.Clear();
        listPlayerEquipment.Clear();
        listViewRelic.Clear();
        listViewRoom.Clear();

        bool bSwap = false;
        // When rtPopup is given here, the test compares the anchor's world x with half the screen
        // width, unlike the simple variant.
        Vector2 vecPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, trParent.position);

        if (rtPopup == null)
        {
            bSwap = vecPoint.x > Screen.width * 0.5f;
        }
        else
        {
            bSwap = trParent.position.x > Screen.width * 0.5f;
        }
        rtTooltip.SetParent(trParent);
        rtTooltip.localScale = new Vector2(1f, 1f);
        rtTooltip.localRotation = Quaternion.Euler(Vector2.zero);

        if (bRev)
        {
            bSwap = !bSwap;
        }

        if (bSwap)
        {
            rtTooltip.pivot = new Vector2(1f, 0.5f);
            rtTooltip.anchorMin = new Vector2(0f, 0f);
            rtTooltip.anchorMax = new Vector2(0f, 1f);
            rtTooltip.anchoredPosition = new Vector2(-10f, 0);
            vlLayout.childAlignment = TextAnchor.MiddleRight;
        }
        else
        {
            rtTooltip.pivot = new Vector2(0f, 0.5f);
            rtTooltip.anchorMin = new Vector2(1f, 0f);
            rtTooltip.anchorMax = new Vector2(1f, 1f);
            rtTooltip.anchoredPosition = new Vector2(10f, 0);
            vlLayout.childAlignment = TextAnchor.MiddleLeft;
        }
        rtTooltip.SetParent(rtTopTrans, true);
        rtTooltip.localScale = Vector3.one;
        rtTooltip.localPosition = new Vector3(rtTooltip.localPosition.x, rtTooltip.localPosition.y, 0);

        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }

        // Copies the save's monsters and each data table into lists so the loops below can index
        // them.
        List<PlayerMonsterData> listMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);

        List<BuffData> listBuffData = new List<BuffData>(BData.dictBuff.Values);
        List<PowerData> listPowerData = new List<PowerData>(BData.dictPower.Values);
        List<SkillData> listSkillData = new List<SkillData>(BData.dictSkill.Values);
        List<RelicData> listRelicData = new List<RelicData>(BData.dictRelic.Values);
        List<RoomData> listRoomData = new List<RoomData>(BData.dictRoomKind.Values);
        List<UnitData> listUnitData = new List<UnitData>(BData.dictUnit.Values);

        for (int i = 0; i < listUnitData.Count; i++)
        {
            // Each unit whose "[Unit<sID>]" token appears adds an entry that has a title and no
            // body.
            if (strDesc.Contains("[Unit" + listUnitData[i].sID + "]"))
            {
                GetTooltipItem().InitTooltipItem($"{BData.GetStrings("UI0012")} : {listUnitData[i].strName}", string.Empty);
            }
        }

        // The first "[TopBarRelic<key>]" match adds the relic's entry. strDesc is then replaced by
        // "RelicKey<key>", so the relic pass below expands that relic and every later pass scans
        // only this short string.
        for (int i = 0; i < listRelicData.Count; i++)
        {
            if (strDesc.Contains("[TopBarRelic" + listRelicData[i].eKey + "]"))
            {
                GetTooltipItem().InitTooltipItem($"{BData.GetStrings("UI0010")} : {listRelicData[i].strName}", GC.GetRelicDesc(listRelicData[i].eKey));
                strDesc = "RelicKey" + listRelicData[i].eKey;
                break;
            }
        }

        // For each relic named by a RelicKey token, the relic's description is searched for buff
        // and power tokens, and each gets its own entry. The relic itself adds no entry in this
        // pass.
        for (int i = 0; i < listRelicData.Count; i++)
        {
            if (strDesc.Contains("RelicKey" + listRelicData[i].eKey.ToString()) && !listViewRelic.Contains(listRelicData[i].eKey))
            {
                string strRelicDesc = listRelicData[i].strDesc;
                for (int k = 0; k < listBuffData.Count; k++)
                {
                    if (strRelicDesc.Contains(listBuffData[k].strReplace) && !listViewBuff.Contains(listBuffData[k].eID))
                    {
                        GetTooltipItem().InitTooltipItem(listBuffData[k].strName, listBuffData[k].strDesc);
                        listViewBuff.Add(listBuffData[k].eID);
                    }
                }

                for (int k = 0; k < listPowerData.Count; k++)
                {
                    if (strRelicDesc.Contains(listPowerData[k].strReplace) && !listViewPower.Contains(listPowerData[k].eID))
                    {
                        // The power text uses the defence page unit's fixed attack when that page
                        // object exists, and otherwise GC.statMW's calculated attack.
                        GetTooltipItem().InitTooltipItem(listPowerData[k].strName, GC.GetPowerDesc(listPowerData[k].eID, pageDefence.obj != null ? pageDefence.obj.MWUnit.fFixAtk : GC.statMW.fCalcAtk));
                        listViewPower.Add(listPowerData[k].eID);
                    }
                }
                listViewRelic.Add(listRelicData[i].eKey);
            }
        }

        // The MW's own data joins the monster list so its equipment can be described too.
        if (GC.current.dataMW != null)
        {
            listMonster.Add(GC.current.dataMW);
        }

        for (int i = 0; i < listMonster.Count; i++)
        {
            // The token is "PlayerEquipment'<uID>'", so for uID 42 the text must contain
            // PlayerEquipment'42'. The first match ends the pass even if that monster has no
            // equipment.
            if (strDesc.Contains("PlayerEquipment'" + listMonster[i].uID + "'") && !listPlayerEquipment.Contains(listMonster[i].uID))
            {
                if (listMonster[i].listNewEquipment.Count > 0)
                {
                    // Only the first entry of listNewEquipment is described: its table HP, attack
                    // and defence, formatted with "N0" (12345 becomes 12,345 in an English
                    // culture).
                    EquipmentData dataEqu = BData.GetEquipment(listMonster[i].listNewEquipment[0].sID);

                    string strEquipmentDesc = string.Empty;

                    strEquipmentDesc = BData.GetStrings("UI0096") + ":" + dataEqu.nHP.ToString("N0") + "\n";
                    strEquipmentDesc += BData.GetStrings("UI0094") + ":" + dataEqu.nAttack.ToString("N0") + "\n";
                    strEquipmentDesc += BData.GetStrings("UI0095") + ":" + dataEqu.nDefence.ToString("N0");

                    List<SkillKey> skillkeyList = new List<SkillKey>();

                    if (listMonster[i].listNewEquipment[0].listSkill.Count > 0)
                    {
                        strEquipmentDesc += "\n";
                        // Skill lines are joined by newlines, with none after the last. Each skill
                        // is also queued for its own entry and marked seen, so the skill pass does
                        // not repeat it.
                        for (int j = 0; j < listMonster[i].listNewEquipment[0].listSkill.Count; j++)
                        {
                            strEquipmentDesc += BData.GetStrings("UI0001") + ":" + BData.GetSkill(listMonster[i].listNewEquipment[0].listSkill[j]).strName;
                            if (j != listMonster[i].listNewEquipment[0].listSkill.Count - 1)
                            {
                                strEquipmentDesc += "\n";
                            }
                            skillkeyList.Add(listMonster[i].listNewEquipment[0].listSkill[j]);
                        }
                    }

                    GetTooltipItem().InitTooltipItem(dataEqu.strName, strEquipmentDesc);
                    listPlayerEquipment.Add(listMonster[i].uID);

                    for (int j = 0; j < skillkeyList.Count; j++)
                    {
                        GetTooltipItem().InitTooltipItem(BData.GetSkill(skillkeyList[j]).strName, GC.GetSkillDesc(skillkeyList[j]));
                        listViewSkill.Add(skillkeyList[j]);
                    }
                }
                break;
            }
        }

        // A buff or power matches when the record's strReplace text appears anywhere in strDesc.
        for (int i = 0; i < listBuffData.Count; i++)
        {
            if (strDesc.Contains(listBuffData[i].strReplace) && !listViewBuff.Contains(listBuffData[i].eID))
            {
                GetTooltipItem().InitTooltipItem(listBuffData[i].strName, listBuffData[i].strDesc);
                listViewBuff.Add(listBuffData[i].eID);
            }
        }

        for (int i = 0; i < listPowerData.Count; i++)
        {
            if (strDesc.Contains(listPowerData[i].strReplace) && !listViewPower.Contains(listPowerData[i].eID))
            {
                GetTooltipItem().InitTooltipItem(listPowerData[i].strName, GC.GetPowerDesc(listPowerData[i].eID, pageDefence.obj != null && pageDefence.obj.MWUnit != null ? pageDefence.obj.MWUnit.fFixAtk : GC.statMW.fCalcAtk, false));
                listViewPower.Add(listPowerData[i].eID);
            }
        }

        for (int i = 0; i < listSkillData.Count; i++)
        {
            // Skill tokens need a trailing comma, as in "SkillKey<id>,". A matched skill also adds
            // entries for the buff tokens in its own description.
            if (strDesc.Contains("SkillKey" + listSkillData[i].eID.ToString() + ",") && !listViewSkill.Contains(listSkillData[i].eID))
            {
                GetTooltipItem().InitTooltipItem(BData.GetStrings("UI0001") + " : " + listSkillData[i].strName, GC.GetSkillDesc(listSkillData[i].eID));
                listViewSkill.Add(listSkillData[i].eID);

                for (int j = 0; j < listBuffData.Count; j++)
                {
                    if (listSkillData[i].strDesc.Contains(listBuffData[j].strReplace) && !listViewBuff.Contains(listBuffData[j].eID))
                    {
                        GetTooltipItem().InitTooltipItem(listBuffData[j].strName, listBuffData[j].strDesc);
                        listViewBuff.Add(listBuffData[j].eID);
                    }
                }
            }
        }

        for (int i = 0; i < listRoomData.Count; i++)
        {
            if (strDesc.Contains("[Room" + listRoomData[i].eRoomKey + "]") && !listViewRoom.Contains(listRoomData[i].eRoomKey))
            {
                // Every room entry is described with the fixed arguments 0 and false.
                GetTooltipItem().InitTooltipItem(listRoomData[i].strName, GC.GetRoomDesc(listRoomData[i].eRoomKey, 0, false));
                listViewRoom.Add(listRoomData[i].eRoomKey);
            }
        }

    }

    /// <summary>
    /// Returns the first hidden entry. When every entry is visible, it clones listItem[0] under the
    /// same parent, resets its transform and adds the clone to the pool. An entry counts as free
    /// only while hidden, so listItem must hold at least one item. Each entry handed out must also
    /// become active before the next call, or the same entry is returned again.
    /// </summary>
    TooltipItem GetTooltipItem()
    {
        for (int i = 0; i < listItem.Count; i++)
        {
            if (!listItem[i].gameObject.activeSelf)
            {
                return listItem[i];
            }
        }

        GameObject objTooltipItem = Instantiate(listItem[0].gameObject);
        RectTransform rtItem = objTooltipItem.transform as RectTransform;
        rtItem.SetParent(listItem[0].transform.parent);

        rtItem.localScale = Vector2.one;
        rtItem.localPosition = Vector2.zero;
        rtItem.localRotation = Quaternion.Euler(Vector2.zero);

        TooltipItem item = objTooltipItem.GetComponent<TooltipItem>();
        listItem.Add(item);
        return item;
    }

    private void Update()
    {
        // Any left mouse press or Escape hides the whole tooltip object, along with all its
        // entries.
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.SetActive(false);
        }
    }
}
