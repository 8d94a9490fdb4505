/*
 * Drives one entry cell whose clicks go to a PopupDic. Each Init method stores the entry, clears
 * the cell with ResetItem, and then picks one of three looks. A lock image means the entry is not
 * unlocked, a question mark means it is unlocked but missing from the matching log list in
 * GC.current, and otherwise the entry's icon is shown. Passing bBlind as false skips both checks.
 * The frame sprite and grade stars are set last, and OnClick reads the isUnock and isShown flags
 * that Init leaves behind.
 */
using CALMENO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DicItem : MonoBehaviour
{
    public Image Frame;
    public Image ImgItem;
    public Image ImgLock;
    public Image ImgQM;

    public UnitData unitData = null;
    public RelicData relicData;
    public RoomData roomData;
    public EquipmentData equipmentData;
    public List<Sprite> frames;
    public DicKinds DicKind;
    public PopupDic main;

    public List<Image> listGradeStar;
    public Image sixGradeStar;
    public Image ImgBg;

    public bool isUnock = true;
    public bool isShown = true;
    public string strTooltip;
    public Image imgBan;

    /// <summary>
    /// Returns the cell to a neutral state, so a reused cell keeps no lock, question mark, icon or
    /// stars from its last entry. It also makes the cell active again.
    /// </summary>
    void ResetItem()
    {
        this.isUnock = true;
        this.isShown = true;

        ImgBg.color = Color.black;
        ImgItem.gameObject.SetActive(false);
        ImgLock.gameObject.SetActive(false);
        ImgQM.gameObject.SetActive(false);
        this.sixGradeStar.gameObject.SetActive(false);
        for (int idx = 0; idx < this.listGradeStar.Count; ++idx)
        {
            this.listGradeStar[idx].gameObject.SetActive(false);
        }

        // imgBan is optional; cells without one skip the ban overlay here and in IsBan.
        if (imgBan != null)
            imgBan.gameObject.SetActive(false);

        this.gameObject.SetActive(true);
    }

    public void InitMonster(DicKinds kind, UnitData _unitData, bool bBlind = true)
    {
        this.DicKind = kind;
        this.unitData = _unitData;

        this.ResetItem();

        // Monsters with a non-empty listRecipe are checked against listUnlockModiMonster, and all
        // others against listUnlockMonster.
        var unLock = _unitData.listRecipe.Count > 0 ? BData.listUnlockModiMonster.Contains(_unitData) : BData.listUnlockMonster.Contains(_unitData);
        // The lock check comes first, so a locked monster shows the lock, never the question mark.
        if (bBlind && !unLock)
        {
            this.isUnock = false;
            ImgLock.gameObject.SetActive(true);

        }
        else if (bBlind && ((GC.current.listLogUnit == null) || !GC.current.listLogUnit.Contains(_unitData.sID)))
        {
            // This branch runs when the unit is unlocked but its sID is not logged; a null log
            // list also counts as not logged.
            this.isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else
        {
            // If the icon is null, the cell stays blank because ResetItem already hid ImgItem.
            if (this.unitData.imgIcon != null)
            {
                ImgItem.sprite = this.unitData.imgIcon;
                ImgItem.gameObject.SetActive(true);
            }
        }

        // The frames list is indexed by kind (0 relic, 1 monster, 2 equipment, 3 room, 4 hero), so
        // it needs at least five entries.
        this.Frame.sprite = this.frames[1];
        // Grades above 4 show only the single sixGradeStar image. Grades 0 to 4 light byGrade + 1
        // stars, so grade 2 lights stars 0, 1 and 2; the Count check skips stars the list does not
        // have.
        if (unitData.byGrade > 4)
            this.sixGradeStar.gameObject.SetActive(true);
        else
        {
            this.sixGradeStar.gameObject.SetActive(false);
            for (int idx = 0; idx <= unitData.byGrade; ++idx)
            {
                if (idx < this.listGradeStar.Count)
                    this.listGradeStar[idx].gameObject.SetActive(true);
            }
        }
    }

    public void InitHero(DicKinds kind, UnitData _unitData, bool bBlind = true)
    {
        this.DicKind = kind;
        this.unitData = _unitData;

        this.ResetItem();

        // Heroes have no unlock check, only the listLogHero test, so isUnock stays true.
        if (bBlind && ((GC.current.listLogHero == null) || !GC.current.listLogHero.Contains(_unitData.sID)))
        {
            this.isShown = false;
            ImgQM.gameObject.SetActive(true);

        }
        else
        {
            if (this.unitData.imgIcon != null)
            {
                ImgItem.sprite = this.unitData.imgIcon;
                ImgItem.gameObject.SetActive(true);
            }
        }

        this.Frame.sprite = this.frames[4];
        if (unitData.byGrade > 4)
            this.sixGradeStar.gameObject.SetActive(true);
        else
        {
            this.sixGradeStar.gameObject.SetActive(false);
            for (int idx = 0; idx <= unitData.byGrade; ++idx)
            {
                if (idx < this.listGradeStar.Count)
                    this.listGradeStar[idx].gameObject.SetActive(true);
            }
        }
    }

    public void InitRelic(DicKinds kind, RelicData _relicData, bool bBlind = true)
    {
        this.DicKind = kind;
        this.relicData = _relicData;

        this.ResetItem();

        if (bBlind && !BData.listUnlockRelic.Contains(_relicData))
        {
            this.isUnock = false;
            ImgLock.gameObject.SetActive(true);

        }
        else if (bBlind && ((GC.current.listLogRelic == null) || !GC.current.listLogRelic.Contains(_relicData.eKey)))
        {
            this.isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else
        {
            if (this.relicData.sprite != null)
            {
                ImgItem.sprite = this.relicData.sprite;
                ImgItem.gameObject.SetActive(true);
            }
        }

        this.Frame.sprite = this.frames[0];
        // Relics light byGrade + 1 stars with no sixGradeStar branch and no Count check, so
        // listGradeStar needs at least byGrade + 1 entries.
        for (int idx = 0; idx <= relicData.byGrade; ++idx)
        {
            this.listGradeStar[idx].gameObject.SetActive(true);
        }
    }

    public void InitRoom(DicKinds kind, RoomData _roomData, bool bBlind = true)
    {
        this.DicKind = kind;
        this.roomData = _roomData;

        this.ResetItem();

        // Uses the same recipe split as monsters: rooms with a recipe are checked against
        // listUnlockModiRoom.
        var unLock = _roomData.listRecipe.Count > 0 ? BData.listUnlockModiRoom.Contains(_roomData) : BData.listUnlockRoom.Contains(_roomData);
        if (bBlind && !unLock)
        {
            this.isUnock = false;
            ImgLock.gameObject.SetActive(true);

        }
        else if (bBlind && ((GC.current.listLogRoom == null) || !GC.current.listLogRoom.Contains(roomData.eRoomKey)))
        {
            this.isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else
        {
            if (this.roomData.imgRoom != null)
            {
                ImgItem.sprite = this.roomData.imgRoom;
                // A room with an image gets a light background of RGB 255, 237, 198 in place of
                // ResetItem's black.
                ImgBg.color = new Color(255f / 255f, 237f / 255f, 198f / 255f);
                ImgItem.gameObject.SetActive(true);
            }
        }

        this.Frame.sprite = this.frames[3];
        if (roomData.byGrade > 4)
            this.sixGradeStar.gameObject.SetActive(true);
        else
        {
            this.sixGradeStar.gameObject.SetActive(false);
            for (int idx = 0; idx <= roomData.byGrade; ++idx)
            {
                if (idx < this.listGradeStar.Count)
                    this.listGradeStar[idx].gameObject.SetActive(true);
            }
        }
    }

    public void InitEquipment(DicKinds kind, EquipmentData _equipmentData, bool bBlind = true)
    {
        this.DicKind = kind;
        this.equipmentData = _equipmentData;

        this.ResetItem();

        // Equipment of grade 3 and above is checked against listUnlockRareEquip, and lower grades
        // against listUnlockEquipment.
        var unLock = _equipmentData.byGrade >= 3 ? BData.listUnlockRareEquip.Contains(_equipmentData) : BData.listUnlockEquipment.Contains(_equipmentData);
        if (bBlind && !unLock)
        {
            this.isUnock = false;
            ImgLock.gameObject.SetActive(true);

        }
        else if (bBlind && ((GC.current.listLogEquipment == null) || !GC.current.listLogEquipment.Contains(_equipmentData.sID)))
        {
            this.isShown = false;
            ImgQM.gameObject.SetActive(true);
        }
        else
        {
            if (this.equipmentData.sprite != null)
            {
                ImgItem.sprite = this.equipmentData.sprite;
                ImgItem.gameObject.SetActive(true);
            }
        }

        // After the normal checks, a grade 0 or 1 item is forced to unlocked and shown when the
        // rebirth store factor for its grade is at least 1. This overrides the lock and the
        // question mark even when bBlind is true.
        if (equipmentData.byGrade == 0)
        {
            if (GC.GetRebirthStoreFactor(ValueKey.eReduceEquipGrade0Rate) >= 1f)
            {
                this.isShown = true;
                ImgQM.gameObject.SetActive(false);
                this.isUnock = true;
                ImgLock.gameObject.SetActive(false);

                if (this.equipmentData.sprite != null)
                {
                    ImgItem.sprite = this.equipmentData.sprite;
                    ImgItem.gameObject.SetActive(true);
                }
            }
        }
        else if (equipmentData.byGrade == 1)
        {
            if (GC.GetRebirthStoreFactor(ValueKey.eReduceEquipGrade1Rate) >= 1f)
            {
                this.isShown = true;
                ImgQM.gameObject.SetActive(false);
                this.isUnock = true;
                ImgLock.gameObject.SetActive(false);

                if (this.equipmentData.sprite != null)
                {
                    ImgItem.sprite = this.equipmentData.sprite;
                    ImgItem.gameObject.SetActive(true);
                }
            }
        }

        this.Frame.sprite = this.frames[2];
        if (equipmentData.byGrade > 4)
            this.sixGradeStar.gameObject.SetActive(true);
        else
        {
            this.sixGradeStar.gameObject.SetActive(false);
            for (int idx = 0; idx <= equipmentData.byGrade; ++idx)
            {
                if (idx < this.listGradeStar.Count)
                    this.listGradeStar[idx].gameObject.SetActive(true);
            }
        }
    }

    public void OnClick()
    {
        // Locked or unseen cells ignore clicks, and no sound plays.
        if (!isUnock || !isShown)
            return;

        switch (DicKind)
        {
            // Monsters and heroes share one unit detail view.
            case DicKinds.eMonster:
            case DicKinds.eHero:
                {
                    main.ShowUnitDetail(unitData);
                }
                break;

            case DicKinds.eRelic:
                {
                    main.ShowRelicDetail(relicData);
                }
                break;

            case DicKinds.eRoom:
                {
                    main.ShowRoomDetail(roomData);
                }
                break;

            case DicKinds.eEquipment:
                {
                    main.ShowEquipmentDetail(equipmentData);
                }
                break;
        }

        // The sound plays for every click that passes the check, including one with a DicKind that
        // no case matches.
        UIMgr.PlaySoundOneShot("DropBones01_selectCard");
    }

    /// <summary>
    /// Only turns the ban overlay on; it stays visible until the next ResetItem hides it.
    /// </summary>
    public void IsBan()
    {
        if (imgBan != null)
            imgBan.gameObject.SetActive(true);
    }
}
