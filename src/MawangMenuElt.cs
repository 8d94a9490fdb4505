/*
 * Menu entry that shows the icon of the unit linked to a Mawang key, and plays a sound when it is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MawangMenuElt : MonoBehaviour
{
    public CALMENO.MawangKey eID;
    public Image imgMawang;

    public void SetMawang(CALMENO.MawangKey _eID)
    {
        eID = _eID;
        imgMawang.sprite = ResourceMgr.GetSprite(BData.GetUnit(BData.GetMawang(eID).sMonID).strIcon);
    }
    public void OnClick()
    {
        UIMgr.PlaySoundOneShot("DropScroll02");
    }
}
