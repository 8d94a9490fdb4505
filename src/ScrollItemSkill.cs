/*
 * One skill row in a skill-change list. InitItem shows the name with grade and an optional lock.
 * OnClick toggles a check mark and reports the change to pageDefence.obj.SelectChnageSkill.
 * SetChange stores a replacement name, which Changing reveals halfway through a flip animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ScrollItemSkill : MonoBehaviour
{
    public Image imgChk;

    public Text textName;

    public RectTransform rt;

    public Image imgLock;

    private bool isClick, isLock;

    public CALMENO.SkillKey eKey;

    public int nIdx;

    private string strTooltip = string.Empty;

    private string strFixName = string.Empty;
    private Coroutine cr;

    public void InitItem(CALMENO.SkillKey _ekey, int _nIdx, bool isLock = false)
    {
        imgChk.gameObject.SetActive(false);
        imgLock.gameObject.SetActive(false);
        isClick     = false;
        this.isLock = isLock;
        eKey        = _ekey;
        nIdx        = _nIdx;

        strFixName = string.Empty;
        // The label is the skill name followed by its grade in parentheses.
        textName.text = BData.GetSkill(_ekey).strName + "(" + GC.GetSkillGrade(BData.GetSkill(_ekey).nGrade) + ")";

        // The tooltip key is "SkillKey" plus the enum name and a trailing comma.
        strTooltip = "SkillKey" + eKey + ","; 

        if (isLock)
            imgLock.gameObject.SetActive(true);


        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        // Locked rows ignore clicks entirely.
        if (isLock)
            return;

        isClick = !isClick;

        imgChk.gameObject.SetActive(isClick);

        // The second argument is true when this click deselects the row.
        pageDefence.obj.SelectChnageSkill(this , !isClick);
    }

    public void ShowTooltip()
    {
        if (strTooltip.Length > 0 && pageDefence.obj != null) 
            GC.SetTooltip(strTooltip, rt, pageDefence.obj.rtTopBoard);
    }

    /// <summary>
    /// Only stores the new label; it appears during Changing, so SetChange must be called first.
    /// </summary>
    public void SetChange(CALMENO.SkillKey _eKey)
    {
        strFixName = BData.GetSkill(_eKey).strName + "(" + GC.GetSkillGrade(BData.GetSkill(_eKey).nGrade) + ")";
    }

    /// <summary>
    /// Any running animation is stopped first so two coroutines do not fight over the rotation.
    /// </summary>
    public void Changing()
    {
        if (cr != null)
        {
            StopCoroutine(cr);
        }
        cr = StartCoroutine(ChangeSkillAni());
    }

    /// <summary>
    /// Rotates the row 720 degrees about x over one second of unscaled time with quartic ease-out,
    /// so it ends facing the same way it started.
    /// </summary>
    IEnumerator ChangeSkillAni()
    {
        float   fTime       = 0f;
        float   fMaxRoX     = 720f;
        float   fRate       = 0f;
        bool    bChange     = false;

        imgChk.gameObject.SetActive(false);
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1f);
            fRate = Easing.Quartic.Out(fTime);
            rt.localRotation = Quaternion.Euler(fMaxRoX * fRate, 0f, 0f);
            // With quartic ease-out, the rate passes 0.5 at about 0.16 s, so the label swaps early
            // while the row is still turning, and only once.
            if(fRate > 0.5 && !bChange)
            {
                textName.text   = strFixName;
                bChange         = true;
            }

            if (fRate == 1f)
                break;

            yield return null;
        }
    }
}
