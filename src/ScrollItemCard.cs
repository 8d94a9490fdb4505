/*
 * Renders one game card in a scroll list and reacts to clicks on it. A card can show a unit, room,
 * relic, egg, equipment, book, battle reward, or a store or menu action. Every Init method first
 * calls ResetCard to hide all optional art and texts, then stores the keys or data that later
 * clicks need, fills the texts and images, and activates the card. OnClick branches on the stored
 * CardCmd, mostly passing the selection to pageDefence.obj and toggling isClick, whose setter
 * swaps the frame sprite. The Show methods place the card in a centred row and start coroutines
 * that animate it in or out, and some of those coroutines re-initialise the card partway through.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScrollItemCard: FontMgr
{
    /// <summary>
    /// Base scale set by ResetCard from its fResize argument. ClickAni multiplies this value, so
    /// the click pop stays relative to the card's resized size and not to a scale of one.
    /// </summary>
    private Vector2 vDefSize;
    /// <summary>
    /// Backing field for isClick. Writing through the isClick property also refreshes the frame
    /// sprite; writing this field directly does not.
    /// </summary>
    private bool bClickFlag = false;

    public Button btnCard;
    public RectTransform rtTransform;
    public Image imgCardFrame;

    public RectTransform rtThumb;
    public Image imgMonBatchState;

    public Image imgDescBg;
    public Text txtName;
    public Text txtDesc;
    public Text textType;
    public Text textMonDescL;
    public Text textMonDescR;

    public RectTransform rtRoomBG;
    public Image imgRoom;

    public RectTransform rtEggBG;
    public Image imgEgg;

    /// <summary>
    /// Coroutine handle that ResetCard stops if it holds one, so a reused card does not keep
    /// running an animation from its earlier use.
    /// </summary>
    private Coroutine cr;

    public Image imgMon;
    public Image imgRelic;
    public Image imgEquipment;
    public Image imgMonEquipment;
    public Image imgCompose;
    public Image imgBuildDeck;
    public Image imgRoomModi;
    public Image imgMonModi;
    public Image imgBattleReward;
    public Image imgMonCompose;
    public Image imgRebirthStoreIcon;
    public Image imgMonSale;

    // refresh component variable
    [HideInInspector] public CardCmd eCardCmd;
    /// <summary>
    /// Price compared against GC.nGold when a store card is selected, which decides whether the buy
    /// button is interactable.
    /// </summary>
    [HideInInspector] public ObscuredInt nPrice = 0;
    private BookKey eBookKey;
    private UnitSkinKey eUnitSkin = UnitSkinKey.eNone;

    private SkillKey eSkillkeyCard;
    private ItemType eBattleRewardType;
    private object objBattleRewardVal;
    private int nSeedFac;

    private ValueKey eUnlockEquipment;
    private PlayerEquipmentData dataPlayerEquipment;
    private LevelUpKey eLevelUpKey;

    private ItemType eStoreItemType;
    private object objStoreItem;

    [HideInInspector] public PlayerAreaData dataPlayerArea;
    /// <summary>
    /// The unit fields from here down are cached by RefreshMonDesc from dataPlayerMonster. When
    /// dataPlayerMonster is null, RefreshMonDesc draws the unit from these cached values instead.
    /// </summary>
    private long uUnitID;
    private short sUnitID;
    private int nUnitLv;
    private bool bUnitUpgrade;
    private List<SkillKey> listUnitSkill;
    private List<PlayerEquipmentData> listUnitEquipment;
    [HideInInspector] public PlayerMonsterData dataPlayerMonster;
    /// <summary>
    /// Target monster for StartChange, which swaps the card's content to it partway through the
    /// spin. It is set from InitUnitCard's optional third argument.
    /// </summary>
    private PlayerMonsterData dataPlayerMonsterAfter;
    private byte byUnitGrade;
    [HideInInspector] public RelicKey eRelicKey;
    /// <summary>
    /// Egg ID kept so OnClick can pass it to SetSelectItem for eEgg cards, both on select and on
    /// deselect.
    /// </summary>
    private short sEggID;

    [HideInInspector] public int actionCardLoc = 1;
    private ActionData dataAction;
    private int nActionCardIdxX;
    private int nActionCardIdxY;

	// 52from
    public List<Image> listGradeStar;
    public Image sixGradeStar;
    /// <summary>
    /// Tooltip key or text shown when the card is clicked; empty means no tooltip is opened. Init
    /// methods build it as "SkillKey" plus key plus comma for each skill, "RelicKey" plus the enum
    /// name for relics, or a plain description for books and rooms.
    /// </summary>
    [HideInInspector] public string strTooltip = string.Empty;
    public Image mwLabel;
    /// <summary>
    /// Speed factor for ClickAni. At 10, the animation's progress runs from 0 to 1 in about 0.1
    /// seconds of unscaled time.
    /// </summary>
    private float fTimeClickAni = 10f;
	// 52to	
	
    // function variable

    public bool isClick
    {
        get
        {
            return bClickFlag;
        }

        // Every assignment refreshes the frame sprite at once. Callers that use the property
        // therefore keep the frame in step with the selection state.
        set
        {
            bClickFlag = value;
            RefreshCardFrame();
        }
    }

    /// <summary>
    /// Returns the card to a neutral state: unselected, empty tooltip, base texts visible, and all
    /// type-specific art, grade stars and the label hidden, at a fixed size and the given uniform
    /// scale. It does not clear text contents, so each Init method must overwrite every text it
    /// shows.
    /// </summary>
    public void ResetCard(float fResize = 1)
    {

        // object setting
        bClickFlag = false;
        // Assigning through the property, not just the field, makes RefreshCardFrame put back the
        // unselected frame sprite.
        isClick = bClickFlag;
        strTooltip = string.Empty;
        
        txtName.gameObject.SetActive(true);
        imgDescBg.gameObject.SetActive(true);
        txtDesc.gameObject.SetActive(true);
        textType.gameObject.SetActive(true);
        
        rtRoomBG.gameObject.SetActive(false);

        rtEggBG.gameObject.SetActive(false);

        imgMon.gameObject.SetActive(false);

        imgRelic.gameObject.SetActive(false);

        textMonDescR.gameObject.SetActive(false);
        textMonDescL.gameObject.SetActive(false);

        imgEquipment.gameObject.SetActive(false);
        imgMonEquipment.gameObject.SetActive(false);

        imgCompose.gameObject.SetActive(false);
        
        imgMonModi.gameObject.SetActive(false);
        imgRoomModi.gameObject.SetActive(false);

        imgMonBatchState.gameObject.SetActive(false);

        imgBattleReward.gameObject.SetActive(false);

        // These optional images are null-checked, so ResetCard also works on card instances where
        // they are unassigned. The other references are used without a check and must be assigned.
        if (imgBuildDeck != null)
        {
            imgBuildDeck.gameObject.SetActive(false);
        }

        if (imgMonCompose != null)
        {
            imgMonCompose.gameObject.SetActive(false);
        }

        if (imgRebirthStoreIcon != null)
        {
            imgRebirthStoreIcon.gameObject.SetActive(false);
            // Undoes the 1.8x enlargement InitAbilityCard can apply, so the next content drawn
            // with this icon starts at normal scale.
            imgRebirthStoreIcon.rectTransform.localScale = new Vector2(1, 1);
        }

        if (imgMonSale != null)
        {
            imgMonSale.gameObject.SetActive(false);
        }

        // RefreshMonDesc and InitMonComposeCard disable the description text component. It is
        // enabled again here so other card types can show a description.
        txtDesc.enabled = true;
        txtName.color = Color.white;

		// 52from
        sixGradeStar.gameObject.SetActive(false);
        for (int a = 0; a < listGradeStar.Count; a++)
        {
            listGradeStar[a].gameObject.SetActive(false);
        }

        if (mwLabel != null)
        {
            mwLabel.gameObject.SetActive(false);
        }

        // Fixed layout size of 294 by 420 units, restored on every reset.
        rtTransform.sizeDelta = new Vector2(294, 420);
        if (cr != null)
        {
            StopCoroutine(cr);
        }
        // An fResize of 1 gives normal scale. For example, 0.8 shrinks both the thumbnail and the
        // whole card to 80 percent, and ClickAni then animates between 0.8 and 0.88.
        vDefSize = new Vector2(fResize, fResize);

        rtThumb.localScale = vDefSize;
        rtTransform.localScale = vDefSize;
		// 52to
    }

    // 전시 타워 카드
    public void InitMonComposeCard(CardCmd _eCardCmd)
    {
        // Builds a placeholder compose card with fixed texts, the compose image, and three "???"
        // values in place of stats.
        ResetCard();
        eCardCmd = _eCardCmd;

        txtName.text = BData.GetStrings("UI0263");
        textType.text = BData.GetStrings("UI0012");
        // dataPlayerMonster is cleared so a later click or refresh on this card cannot act on a
        // monster from the card's earlier use.
        dataPlayerMonster = null;
        
        imgMonCompose.gameObject.SetActive(true);
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);
        rtRoomBG.gameObject.SetActive(false);

        if (txtDesc.enabled)
        {
            txtDesc.enabled = false;
        }

        // Three label lines. The right column below holds one matching "???" line for each label.
        textMonDescL.text = BData.GetStrings("UI0096") + "\n" +
            BData.GetStrings("UI0094") + "\n" +
            BData.GetStrings("UI0095");

        textMonDescR.text = "???" + "\n" +
            "???" + "\n" +
            "???";

        this.gameObject.SetActive(true);
    }

    // smith 재료 카드.
    public void InitEggCard(CardCmd _eCardCmd, short _sID)
    {
        // Stores the egg ID for OnClick, then fills the card from the egg's data through
        // RefreshEgg.
        ResetCard();
        eCardCmd = _eCardCmd;
        sEggID = _sID;

        RefreshEgg(_sID);

        this.gameObject.SetActive(true);
    }

    // smith 유물 카드.
    public void InitRelicCard(CardCmd _eCardCmd, RelicKey _eRelicKey)
    {
        ResetCard();
        eCardCmd = _eCardCmd;
        // The key is kept for OnClick. The tooltip is set to "RelicKey" followed by the enum name,
        // and RefreshRelic fills the visible content.
        eRelicKey = _eRelicKey;

        // from
        strTooltip = "RelicKey" + eRelicKey.ToString();
        // to

        RefreshRelic(_eRelicKey);

        this.gameObject.SetActive(true);
    }

    public void InitUnitCard(CardCmd _eCardCmd, PlayerMonsterData pData, PlayerMonsterData pAfterActionData = null,
        bool bCompare = false, int nGrowLv = 0, int nGrowHP = 0, int nGrowAtk = 0, int nGrowDef = 0, float fFixExp = -1f, float fResize = 1f)
    {
        // A null pData returns before ResetCard runs, so the card keeps its previous content,
        // command and visibility.
        if (pData == null)
        {
            return;
        }

        // Reset uses the caller's scale, which lets dictionary and compose views draw unit cards
        // smaller or larger.
        ResetCard(fResize);

        eCardCmd = _eCardCmd;
        dataPlayerMonster = pData;
        // The after-action monster is used only by StartChange. It stays null unless the caller
        // passes one.
        dataPlayerMonsterAfter = pAfterActionData;

        // Appends "SkillKey" + key + "," for each of the monster's skills, so two skills give two
        // entries and a trailing comma. ResetCard has just emptied strTooltip, so entries never
        // pile up across calls.
        for (int a = 0; a < pData.listSkill.Count; a++)
        {
            // from
            strTooltip += "SkillKey" + pData.listSkill[a] + ",";
            // to
        }

        List<PlayerEquipmentData> listTempEquipment = null;
        // Only for eMonEquipmentSet is a one-item list holding GC.dataTempEquipment passed on.
        // That makes RefreshMonDesc show the stat change this equipment would bring compared with
        // the first currently equipped item.
        if (_eCardCmd == CardCmd.eMonEquipmentSet)
        {
            listTempEquipment = new List<PlayerEquipmentData>();
            listTempEquipment.Add(GC.dataTempEquipment);
        }

        // The last argument hides the battle-area icon for the two rebirth store commands and
        // allows it for every other command.
        RefreshMonDesc(false, listTempEquipment, bCompare, nGrowLv, nGrowHP, nGrowAtk, nGrowDef, fFixExp, eCardCmd != CardCmd.eRebirthStoreUnlock && eCardCmd != CardCmd.eRebirthStoreDetail);

        this.gameObject.SetActive(true);
    }

    public void InitUnlockSkillCard(CardCmd _eCardCmd, SkillKey eKey)
    {
        // Builds a rebirth store card for unlocking a skill. The skill key is kept and the card
        // uses the skill's name and description.
        ResetCard();

        eCardCmd = _eCardCmd;
        eSkillkeyCard = eKey;

        SkillData dataSkill = BData.GetSkill(eKey);

        txtName.text = dataSkill.strName;
        txtDesc.text = GC.GetSkillDesc(eKey);

        textType.text = BData.GetStrings("UI0001") + " " + BData.GetStrings("UI0130");

        // Reuses the rebirth store icon image with a fixed skill sprite, since this card has no
        // dedicated art slot.
        imgRebirthStoreIcon.gameObject.SetActive(true);
        imgRebirthStoreIcon.sprite = ResourceMgr.GetEtcSprite("CardSkill");

        this.gameObject.SetActive(true);
    }

    public void InitRoomCard(CardCmd _eCardCmd, PlayerAreaData pData, bool bCompare = false, int nGrowLv = 0, float fFixExp = 0f, float fResize = 1)
    {
        // ResetCard runs before the room check, so a rejected room still leaves the card reset and
        // then hidden.
        ResetCard(fResize);

        // 2016.07.28 롤백
        if (pData.eRoomID.Equals(RoomKey.eNone) || pData.eRoomID.Equals(RoomKey.eDarkRoad))
        {
            // Cards for eNone and eDarkRoad are hidden. eCardCmd and dataPlayerArea keep whatever
            // values they held before.
            this.gameObject.SetActive(false);
            return;
        }

        eCardCmd = _eCardCmd;
        // dataPlayerArea must be assigned before RefreshRoomDesc runs, because that method reads
        // its exp, uID and room ID as well as its own arguments.
        dataPlayerArea = pData;
        
        RefreshRoomDesc(dataPlayerArea.eRoomID, dataPlayerArea.nLevel, dataPlayerArea.bRoomUpgrade, bCompare, nGrowLv, fFixExp);

        this.gameObject.SetActive(true);
    }

    public void InitLevelUpKey(CardCmd _eCardCmd, LevelUpKey eKey)
    {
        ResetCard();

        eCardCmd = _eCardCmd;
        // The level-up key is kept on the card; name, type and description come straight from the
        // level-up table.
        eLevelUpKey = eKey;

        txtName.text = BData.GetLevelUp(eKey).strName;
        txtName.color = Color.white;
        textType.text = BData.GetStrings("UI0132");
        txtDesc.text = BData.GetLevelUp(eKey).strDesc;

        this.gameObject.SetActive(true);
    }

    public void InitEquipmentCard(CardCmd _eCardCmd, PlayerEquipmentData _dataEquipment)
    {
        ResetCard();

        eCardCmd = _eCardCmd;
        // Kept so OnClick can pass the player's equipment entry to SetSelectItem for eEquipment
        // and eRareEquipment cards.
        dataPlayerEquipment = _dataEquipment;

        EquipmentData dataEquipment = BData.GetEquipment(_dataEquipment.sID);
        txtName.text = dataEquipment.strName;

        txtDesc.gameObject.SetActive(false);
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);

        textMonDescL.text = BData.GetStrings("UI0096") + "\n" +
            BData.GetStrings("UI0094") + "\n" +
            BData.GetStrings("UI0095");
        // Adds one label line per skill so each lines up with a skill name in the right column.
        // The first skill adds a break after the three stat labels, and breaks go only between
        // later skills, so no trailing newline appears. With two skills the column has five lines.
        for (int a = 0; a < dataPlayerEquipment.listSkill.Count; a++)
        {
            if (a == 0)
            {
                textMonDescL.text += "\n";
            }
            textMonDescL.text += BData.GetStrings("UI0001");
            if (a != dataPlayerEquipment.listSkill.Count - 1)
            {
                textMonDescL.text += "\n";
            }
            // from
            strTooltip += "SkillKey" + (dataPlayerEquipment.listSkill[a].ToString()) + ",";
            // to
        }

        // HP, attack and defence use N0 formatting, which groups digits and drops decimals; for
        // example, 12500 shows as 12,500 in cultures that use commas.
        textMonDescR.text = dataEquipment.nHP.ToString("N0") + "\n" +
            dataEquipment.nAttack.ToString("N0") + "\n" +
            dataEquipment.nDefence.ToString("N0");

        // Skill names follow the same newline pattern as the labels above, so row n on the right
        // matches row n on the left.
        for (int a = 0; a < dataPlayerEquipment.listSkill.Count; a++)
        {
            if (a == 0)
            {
                textMonDescR.text += "\n";
            }
            textMonDescR.text += BData.GetSkill(dataPlayerEquipment.listSkill[a]).strName;
            if (a != dataPlayerEquipment.listSkill.Count - 1)
            {
                textMonDescR.text += "\n";
            }
        }

        textType.text = BData.GetStrings("UI0156");

        imgEquipment.gameObject.SetActive(true);
        imgEquipment.sprite = dataEquipment.sprite;

        // 52 from
        RefreshGradeStar(dataEquipment.byGrade);
        // to

        this.gameObject.SetActive(true);
    }

    public void InitUnlockEquipment(CardCmd _eCardCmd, ValueKey eKey)
    {
        // Builds a rebirth store card that unlocks an equipment item, showing the item's stats and
        // skills just as InitEquipmentCard does.
        ResetCard();

        eCardCmd = _eCardCmd;
        eUnlockEquipment = eKey;

        RebirthStoreData dataRebirthStore = BData.GetRebirthStore(eKey);
        // The store entry's fValue is cast to short and used as the equipment ID, so a value of
        // 12.0 looks up equipment 12.
        EquipmentData dataEquipment = BData.GetEquipment((short)dataRebirthStore.fValue);

        txtName.text = GC.GetRebirthStoreName(eKey);

        txtDesc.gameObject.SetActive(false);

        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);

        textMonDescL.text = BData.GetStrings("UI0096") + "\n" +
            BData.GetStrings("UI0094") + "\n" +
            BData.GetStrings("UI0095");
        // Same label and newline pattern as in InitEquipmentCard, driven here by the equipment
        // table's own skill list.
        for (int a = 0; a < dataEquipment.listSkill.Count; a++)
        {
            if (a == 0)
            {
                textMonDescL.text += "\n";
            }
            textMonDescL.text += BData.GetStrings("UI0001");
            if (a != dataEquipment.listSkill.Count - 1)
            {
                textMonDescL.text += "\n";
            }
            // from
            strTooltip += "SkillKey" + (dataEquipment.listSkill[a].ToString()) + ",";
            // to
        }

        textMonDescR.text = dataEquipment.nHP.ToString("N0") + "\n" +
            dataEquipment.nAttack.ToString("N0") + "\n" +
            dataEquipment.nDefence.ToString("N0");

        for (int a = 0; a < dataEquipment.listSkill.Count; a++)
        {
            if (a == 0)
            {
                textMonDescR.text += "\n";
            }
            textMonDescR.text += BData.GetSkill(dataEquipment.listSkill[a]).strName;
            if (a != dataEquipment.listSkill.Count - 1)
            {
                textMonDescR.text += "\n";
            }
        }

        // 52 from
        RefreshGradeStar(dataEquipment.byGrade);
        // to

        textType.text = BData.GetStrings("UI0156") + " " + BData.GetStrings("UI0130");

        imgEquipment.gameObject.SetActive(true);
        imgEquipment.sprite = dataEquipment.sprite;

        this.gameObject.SetActive(true);
    }

    public void InitBuildPack(CardCmd _eCardCmd)
    {
        ResetCard();

        // Build pack, room modification, monster modification and monster sale cards share one
        // shape: fixed texts, the description background, and one dedicated image.
        eCardCmd = _eCardCmd;

        txtName.text = BData.GetStrings("UI0177");
        textType.text = BData.GetStrings("UI0179");
        txtDesc.text = BData.GetStrings("UI0178");

        imgDescBg.gameObject.SetActive(true);

        imgBuildDeck.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

    public void InitRoomModi(CardCmd _eCardCmd)
    {
        ResetCard();

        eCardCmd = _eCardCmd;

        txtName.text = BData.GetStrings("UI0185");
        textType.text = BData.GetStrings("UI0186");
        txtDesc.text = BData.GetStrings("UI0187");

        imgDescBg.gameObject.SetActive(true);

        imgRoomModi.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

    public void InitMonModi(CardCmd _eCardCmd)
    {
        ResetCard();

        eCardCmd = _eCardCmd;

        txtName.text = BData.GetStrings("UI0219");
        textType.text = BData.GetStrings("UI0220");
        txtDesc.text = BData.GetStrings("UI0221");

        imgDescBg.gameObject.SetActive(true);
        imgMonModi.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

    public void InitMonSale(CardCmd _eCardCmd)
    {
        ResetCard();

        eCardCmd = _eCardCmd;

        txtName.text = BData.GetStrings("UI0328");
        textType.text = BData.GetStrings("UI0329");
        txtDesc.text = BData.GetStrings("UI0330");

        imgDescBg.gameObject.SetActive(true);
        imgMonSale.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

    public void InitComposeCard(CardCmd _eCardCmd)
    {
        ResetCard();

        eCardCmd = _eCardCmd;

        // eMonCompose selects one set of texts and sprite; any other command gets the second set.
        txtName.text = (eCardCmd == CardCmd.eMonCompose) ? BData.GetStrings("UI0144") : BData.GetStrings("UI0152");
        textType.text = (eCardCmd == CardCmd.eMonCompose) ? BData.GetStrings("UI0145") : BData.GetStrings("UI0153");
        txtDesc.text = (eCardCmd == CardCmd.eMonCompose) ? BData.GetStrings("UI0146") : BData.GetStrings("UI0154");

        imgDescBg.gameObject.SetActive(true);
        imgCompose.sprite = (eCardCmd == CardCmd.eMonCompose) ? ResourceMgr.GetEtcSprite("MonLevelUpIcon") : ResourceMgr.GetEtcSprite("MWLevelUpIcon");
        imgCompose.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

    public void InitAbilityCard(CardCmd _eCardCmd, RebirthStoreData data)
    {
        ResetCard();

        eCardCmd = _eCardCmd;

        txtName.text = GC.GetRebirthStoreName(data.eKey);
        txtDesc.text = GC.GetRebirthStoreDesc(data.eKey);

        textType.text = BData.GetStrings("UI0213") + " " + BData.GetStrings("UI0130");

        imgRebirthStoreIcon.gameObject.SetActive(true);
        imgRebirthStoreIcon.sprite = data.icon;

        // Icons in the wake-MW and unlock-skin subcategories are enlarged 1.8x. ResetCard sets the
        // scale back to 1 for the next use.
        if (data.eSubCategory == RebirthStoreCategory.eWakeMW || data.eSubCategory == RebirthStoreCategory.eUnlockSkin)
        {
            imgRebirthStoreIcon.rectTransform.localScale = new Vector2(1.8f, 1.8f);
        }

        this.gameObject.SetActive(true);
    }

    public void InitFunctionCard(CardCmd _eCardCmd, RebirthStoreData data)
    {
        ResetCard();

        eCardCmd = _eCardCmd;

        txtName.text = GC.GetRebirthStoreName(data.eKey);
        txtDesc.text = GC.GetRebirthStoreDesc(data.eKey);

        // Function cards differ from ability cards only in their type label, and they never
        // enlarge the icon.
        textType.text = BData.GetStrings("UI0214") + " " + BData.GetStrings("UI0130");

        imgRebirthStoreIcon.gameObject.SetActive(true);
        imgRebirthStoreIcon.sprite = data.icon;

        this.gameObject.SetActive(true);
    }

    public void InitBookCard(CardCmd _eCardCmd, BookKey eKey)
    {
        // The tooltip here is the book's plain description, not a key string like other cards use.
        ResetCard();
        // from
        strTooltip = BData.GetBook(eKey).strDesc;
        // to

        eCardCmd = _eCardCmd;
        eBookKey = eKey;

        txtName.text = GC.GetBookName(eKey, false);
        textType.text = BData.GetStrings("ui_book");
        // The book icon reuses the battle reward image slot.
        imgBattleReward.sprite = BData.GetBook(eKey).icon;
        txtDesc.text = GC.GetBookDesc(eKey);

        imgBattleReward.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// objValue's meaning depends on eItemType. It is a boxed int amount for eGold and a boxed
    /// RelicKey for eRelicOne, and the other two types ignore it. Unboxing needs the exact boxed
    /// type, or the cast throws.
    /// </summary>
    public void InitBattleReward(CardCmd _eCardCmd, ItemType eItemType, object objValue, int _nSeedFac)
    {
        ResetCard();

        eCardCmd = _eCardCmd;
        eBattleRewardType = eItemType;
        objBattleRewardVal = objValue;
        // The seed factor is stored for SelectBattleReward, which uses it to seed the random
        // generator for rare relic and battle reward picks.
        nSeedFac = _nSeedFac;

        switch (eItemType)
        {
            case ItemType.eGold:
                // The amount is shown before the unit label, so 150 gold gives "150 " followed by
                // that label.
                txtName.text = (int)objValue + " " + BData.GetStrings("UI0092");
                textType.text = BData.GetStrings("UI0076");
                imgBattleReward.sprite = ResourceMgr.GetEtcSprite("reward1");
                txtDesc.text = BData.GetStrings("UI0026");
                break;
            case ItemType.eRelicOne:
                textType.text = BData.GetStrings("UI0076");
                imgBattleReward.sprite = BData.GetRelic((RelicKey)objValue).sprite;
                // The relic's name is wrapped in angle brackets after a fixed prefix string.
                txtName.text = BData.GetStrings("UI0033") + "<" + BData.GetRelic((RelicKey)objValue).strName + ">";
                txtDesc.text = GC.GetRelicDesc((RelicKey)objValue);
                break;
            case ItemType.eRareRelics:
                textType.text = BData.GetStrings("UI0076");
                imgBattleReward.sprite = ResourceMgr.GetEtcSprite("reward2");
                txtName.text = BData.GetStrings("UI0032");
                txtDesc.text = BData.GetStrings("UI0196");
                break;
            case ItemType.eBattleReward:
                txtName.text = BData.GetStrings("UI0093");
                textType.text = BData.GetStrings("UI0076");
                imgBattleReward.sprite = ResourceMgr.GetEtcSprite("reward3");
                txtDesc.text = BData.GetStrings("UI0195");
                break;
        }

        // Whatever the reward type, the card shows the reward image. An unhandled type keeps the
        // previous sprite and texts.
        imgBattleReward.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

    private void RefreshEgg(short sID)
    {
        // The egg's name is used for both the title and the type line. The egg sprite is looked up
        // by the sprite name stored in the egg data.
        EggData dataEgg = BData.GetEgg(sID);
        txtName.text = dataEgg.strName;
        txtDesc.text = dataEgg.strDesc;
        textType.text = dataEgg.strName;

        rtEggBG.gameObject.SetActive(true);

        imgEgg.sprite = ResourceMgr.GetEggSprite(dataEgg.strSprite);
    }

	// 52from
    private void RefreshRelic(RelicKey eID)
    {
        // Fills a relic card from the relic table: name, description in white, sprite, grade
        // stars, and a type line chosen by grade.
        RelicData dataRelic = BData.GetRelic(eID);
        txtName.text = dataRelic.strName;
        txtDesc.color = Color.white;
        txtDesc.text = GC.GetRelicDesc(dataRelic.eKey);

        imgRelic.gameObject.SetActive(true);
        imgRelic.sprite = dataRelic.sprite;

        // 52 from
        RefreshGradeStar(BData.GetRelic(eID).byGrade);

        // Grades 0 through 5 each pick a type label. Any other grade leaves textType with the text
        // it held before, because ResetCard does not clear texts.
        switch (dataRelic.byGrade)
        {
            case 0:
                textType.text = BData.GetStrings("UI0033");
                break;
            case 1:
                textType.text = BData.GetStrings("UI0104");
                break;
            case 2:
                textType.text = BData.GetStrings("UI0032");
                break;
            case 3:
                textType.text = BData.GetStrings("UI0031");
                break;
            case 4:
                textType.text = BData.GetStrings("UI0029");
                break;
            case 5:
                textType.text = BData.GetStrings("UI0030");
                break;
        }
    }
	
    /// <summary>
    /// Draws a unit card from dataPlayerMonster, or from the cached unit fields when it is null. It
    /// shows the sprite, equipment icon, stars, type line with level and exp, computed stats with
    /// optional change markers, and skills. bUpg previews the upgraded form, bCompare appends level
    /// and stat growth, and listTempEquipment appends equipment deltas.
    /// </summary>
    private void RefreshMonDesc(bool bUpg = false, List<PlayerEquipmentData> listTempEquipment = null,
        bool bCompare = false, int nGrowLv = 0, int nGrowHP = 0, int nGrowAtk = 0, int nGrowDef = 0, float fFixExp = -1f, bool bBatchIcon = true)
    {
        bool bMW = false;

        Dictionary<LevelUpKey, ObscuredInt> dictLevelUp = new Dictionary<LevelUpKey, ObscuredInt>();
        long uBattleArea = 0;

        // Copies the monster's values into the cached fields. OnClick and OnClickMonEquipment
        // later read those fields, and a refresh with a null monster reuses them.
        if (dataPlayerMonster != null)
        {
            uUnitID = dataPlayerMonster.uID;
            sUnitID = dataPlayerMonster.sID;
            nUnitLv = dataPlayerMonster.nLevel;
            bUnitUpgrade = dataPlayerMonster.bUpgrade;
            listUnitEquipment = dataPlayerMonster.listNewEquipment;
            listUnitSkill = dataPlayerMonster.listSkill;
            dictLevelUp = dataPlayerMonster.dictLevelUp;
            byUnitGrade = dataPlayerMonster.byGrade;
            eUnitSkin = dataPlayerMonster.eSkinKey;
            // bMW marks the unit as the demon king type, which decides the label, the skin sprite,
            // the batch icon and the type text below.
            bMW = BData.GetUnit(dataPlayerMonster.sID).eUnitType == UnitType.eMawang;

            if (mwLabel != null)
            {
                mwLabel.gameObject.SetActive(bMW && eCardCmd != CardCmd.eRebirthStoreDetail);
            }

            uBattleArea = dataPlayerMonster.uBattleArea;
            // The batch-state icon appears only when allowed by the caller, when the monster is
            // placed in a battle area (uBattleArea above 0), and when it is not the MW.
            imgMonBatchState.gameObject.SetActive(bBatchIcon && dataPlayerMonster.uBattleArea > 0 && !bMW);
        }

        UnitData dataUnit = BData.GetUnit(sUnitID);
        if (txtDesc.enabled)
        {
            // The free description is hidden because this layout uses the two stat columns
            // instead.
            txtDesc.enabled = false;
        }

        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);
        rtRoomBG.gameObject.SetActive(false);
        imgMon.gameObject.SetActive(true);
        // A skin sprite is used only for the MW, and only when a skin is set and GC.IsSkinMatch
        // accepts it for this unit ID. Otherwise the unit's default idle sprite is shown.
        if (bMW && eUnitSkin != UnitSkinKey.eNone && GC.IsSkinMatch(eUnitSkin, sUnitID))
        {
            imgMon.sprite = BData.GetUnitSkinData(eUnitSkin).imgIdle;
        }
        else
        {
            imgMon.sprite = dataUnit.imgIdle;
        }
        
        // Only the first equipped item's sprite is shown on the card.
        if (listUnitEquipment.Count > 0)
        {
            imgMonEquipment.sprite = BData.GetEquipment(listUnitEquipment[0].sID).sprite;
            imgMonEquipment.gameObject.SetActive(true);
        }
        
        // 52 from
        RefreshGradeStar(byUnitGrade);
        // to

        txtName.text = dataUnit.strName;
        if (bMW)
        {
            textType.text = BData.GetStrings("UI0014");
        }
        else if (dataUnit.isHero)
        {
            textType.text = BData.GetStrings("UI0103");
        }
        else
        {
            textType.text = BData.GetStrings("UI0012");
        }
        // Stored levels start at zero, so level 4 is shown as "Lv.5". With bCompare and nGrowLv 2
        // this gives " Lv.5" followed by a green "(▲2)". A negative value shows a red down arrow
        // with its absolute value, and zero shows a gray "(-)".
        textType.text += " Lv." + (nUnitLv + 1) + ((bCompare ? (nGrowLv > 0 ? "<color='#00ff00'> (▲" + nGrowLv : nGrowLv < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowLv) : "<color='gray'> (-") + ")</color>" : string.Empty));
        // Exp progress is shown as a P1 percentage. Without comparison it is nNewExp over the need
        // for the current level and grade, so 30 of 120 gives about 25.0%. With comparison it is
        // the caller's precomputed fFixExp in green.
        textType.text += "(" + (bCompare ? "<color='#00ff00'>" + fFixExp.ToString("P1") + "</color>" : (((float)dataPlayerMonster.nNewExp / (float)GC.CalcNeedExpMonster(nUnitLv, byUnitGrade)).ToString("P1"))) + ")";

        // Stats come from GC.CalcBaseStat. The upgrade flag is true if the monster is already
        // upgraded or if bUpg asks for an upgrade preview.
        BattleStat statUnit = GC.CalcBaseStat(dataUnit.sID, (bUnitUpgrade || bUpg), dataUnit.isHero, bMW, nUnitLv, byUnitGrade, listUnitSkill, dictLevelUp, listUnitEquipment, uBattleArea);

        textMonDescL.text = BData.GetStrings("UI0096") + "\n" +
            BData.GetStrings("UI0094") + "\n" +
            BData.GetStrings("UI0095");

        // Equipment delta equals the candidate item's stat minus the first equipped item's stat,
        // or minus 0 when nothing is equipped. A candidate with 50 HP replacing one with 20 gives
        // 30. Without a candidate the delta is 0.
        int nEtcHP = (listTempEquipment != null && listTempEquipment.Count > 0) ? BData.GetEquipment(listTempEquipment[0].sID).nHP - ((listUnitEquipment != null && listUnitEquipment.Count > 0) ? BData.GetEquipment(listUnitEquipment[0].sID).nHP : 0) : 0;
        int nEtcAtk = (listTempEquipment != null && listTempEquipment.Count > 0) ? BData.GetEquipment(listTempEquipment[0].sID).nAttack - ((listUnitEquipment != null && listUnitEquipment.Count > 0) ? BData.GetEquipment(listUnitEquipment[0].sID).nAttack : 0) : 0;
        int nEtcDef = (listTempEquipment != null && listTempEquipment.Count > 0) ? BData.GetEquipment(listTempEquipment[0].sID).nDefence - ((listUnitEquipment != null && listUnitEquipment.Count > 0) ? BData.GetEquipment(listUnitEquipment[0].sID).nDefence : 0) : 0;

        // Each stat line is the value, then an equipment marker whenever listTempEquipment is
        // non-null (even an empty list gives a gray "(-)"), then a growth marker when bCompare is
        // set. Green up, red down and gray dash follow the same rule as the level marker.
        textMonDescR.text = statUnit.fCalcHP.ToString("N0") + (listTempEquipment != null ? (nEtcHP > 0 ? "<color='#00ff00'> (▲" + nEtcHP : nEtcHP < 0 ? "<color='red'> (▼" + Mathf.Abs(nEtcHP) : "<color='gray'> (-") + ")</color>" : string.Empty) + (bCompare ? (nGrowHP > 0 ? "<color='#00ff00'> (▲" + nGrowHP : nGrowHP < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowHP) : "<color='gray'> (-") + ")</color>" : string.Empty) + "\n";
        textMonDescR.text += statUnit.fCalcAtk.ToString("N0") + (listTempEquipment != null ? (nEtcAtk > 0 ? "<color='#00ff00'> (▲" + nEtcAtk : nEtcAtk < 0 ? "<color='red'> (▼" + Mathf.Abs(nEtcAtk) : "<color='gray'> (-") + ")</color>" : string.Empty) + (bCompare ? (nGrowAtk > 0 ? "<color='#00ff00'> (▲" + nGrowAtk : nGrowAtk < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowAtk) : "<color='gray'> (-") + ")</color>" : string.Empty) + "\n";
        textMonDescR.text += statUnit.fCalcDef.ToString("N0") + (listTempEquipment != null ? (nEtcDef > 0 ? "<color='#00ff00'> (▲" + nEtcDef : nEtcDef < 0 ? "<color='red'> (▼" + Mathf.Abs(nEtcDef) : "<color='gray'> (-") + ")</color>" : string.Empty) +
            (bCompare ? (nGrowDef > 0 ? "<color='#00ff00'> (▲" + nGrowDef : nGrowDef < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowDef) : "<color='gray'> (-") + ")</color>" : string.Empty);

        // Upgraded or previewed units get a name built from a template with "[1]" replaced by the
        // unit name, a tinted name color, and the whole stat column wrapped in green.
        if (bUpg || bUnitUpgrade)
        {
            txtName.text = BData.GetStrings("UI0098").Replace("[1]", txtName.text);
            txtName.color = new Color(0.75555557f, 0.06666667f, 1.08f);
            textMonDescR.text = "<color='#00ff00'>" + textMonDescR.text + "</color>";
        }
        else
        {
            // The name color is set back to white explicitly because the same card can switch
            // between upgraded and normal display.
            txtName.color = Color.white;
        }

        // Each skill adds a label line on the left and "name(grade)" on the right, so both columns
        // stay row-aligned under the three stat lines.
        for (int a = 0; a < listUnitSkill.Count; a++)
        {
            textMonDescL.text += "\n" + BData.GetStrings("UI0001");
            // from
            textMonDescR.text += "\n" + BData.GetSkill(listUnitSkill[a]).strName + "(" + GC.GetSkillGrade(BData.GetSkill(listUnitSkill[a]).nGrade) + ")";
            // to
        }
    }
	// 52to

    private void RefreshRoomDesc(RoomKey eID, int nLv = 0, bool bUpgrade = false, bool bCompare = false, int nGrowLv = 0, float fFixExp = 0f)
    {
        // Draws a room card: room art and background, grade stars, name, type by room type, level
        // with an optional growth marker, exp percentage, and a level-adjusted description. It
        // reads dataPlayerArea for exp and battle-area lookup, so that field must already hold
        // this room.
        imgDescBg.gameObject.SetActive(true);
        txtDesc.gameObject.SetActive(true);

        textMonDescL.gameObject.SetActive(false);
        textMonDescR.gameObject.SetActive(false);
        rtRoomBG.gameObject.SetActive(true);

        imgMon.gameObject.SetActive(false);

        // 52 from
        RefreshGradeStar(BData.GetRoom(eID).byGrade);
        // to

        txtName.text = BData.GetRoom(eID).strName;
        txtName.color = Color.white;
        
        switch (BData.GetRoom(eID).eRoomType)
        {
            case RoomType.eFight:
                textType.text = BData.GetStrings("UI0002");
                break;
            case RoomType.eTrap:
                textType.text = BData.GetStrings("UI0004");
                break;
            case RoomType.eFunction:
                textType.text = BData.GetStrings("UI0006");
                break;
            case RoomType.eShrine:
                textType.text = BData.GetStrings("UI0008");
                break;
        }

        // Upgraded rooms use a name template with "[1]" replaced by the room name and turn the
        // name green, overriding the white set above.
        if (bUpgrade)
        {
            txtName.text = BData.GetStrings("UI0099").Replace("[1]", BData.GetRoom(eID).strName);
            txtName.color = Color.green;
        }

        // Levels are zero-based in data and shown plus one.
        textType.text += " Lv." + (nLv + 1);
        if (bCompare)
        {
            textType.text += (bCompare ? (nGrowLv > 0 ? "<color='#00ff00'> (▲" + nGrowLv : nGrowLv < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowLv) : "<color='gray'> (-") + ")</color>" : string.Empty);
        }

        // The need for the current level is checked first, so a room with no exp requirement shows
        // 0 percent. Otherwise, 45 of 150 exp shows about 30.0%. With comparison, the caller's
        // fFixExp is shown in green instead.
        textType.text += "(" + (bCompare ? "<color='#00ff00'>" + fFixExp.ToString("P1") + "</color>" : ((GC.CalcNeedExpRoom(dataPlayerArea.eRoomID, nLv)) > 0 ? ((float)dataPlayerArea.nNewExp / (float)GC.CalcNeedExpRoom(dataPlayerArea.eRoomID, nLv)).ToString("P1") : 0.ToString("P1"))) + ")";

        BattleAreaData tmpData = GC.GetBattleAreaData(dataPlayerArea.uID);
        // If the room is placed in a battle area that still holds this room, the description comes
        // from the upgraded battle area data, using the object from dataPlayerArea.copy with
        // nGrowLv added to its level.
        if (tmpData != null && tmpData.eRoomID == dataPlayerArea.eRoomID)
        {
            PlayerAreaData tmpPlayer = dataPlayerArea.copy;
            tmpPlayer.nLevel += nGrowLv;
            txtDesc.text = GC.GetRoomDesc(GC.UpgradeBattleArea(tmpData, tmpPlayer), bUpgrade);
        }
        else
        {
            // Otherwise the description is built from the room key at level nLv plus nGrowLv.
            txtDesc.text = GC.GetRoomDesc(eID, nLv + nGrowLv, bUpgrade);
        }

        // from
        strTooltip = BData.GetRoom(eID).strDesc;
        // to
        imgRoom.sprite = ResourceMgr.GetRoomSprite(Convert.ToString(eID));
    }

    /// <summary>
    /// Undoes a card's selection. Upgrade-item cards first redraw without the upgrade preview that
    /// OnClick drew, and then isClick is cleared, which restores the normal frame.
    /// </summary>
    public void OnUnClick()
    {
        switch (eCardCmd)
        {
            case CardCmd.eRoomUpgradeItem:
                // The trailing false turns off comparison, so no growth marker is drawn.
                RefreshRoomDesc(dataPlayerArea.eRoomID, dataPlayerArea.nLevel, dataPlayerArea.bRoomUpgrade, false);
                break;
            case CardCmd.eMonUpgradeItem:
                // Default arguments mean no upgrade preview, no comparison and a visible batch
                // icon.
                RefreshMonDesc();
                break;
        }
        isClick = false;
    }

    /// <summary>
    /// Handles a tap, with checks in this order: battle rewards are claimed at once; detail cards
    /// only show a tooltip; material and rebirth detail cards do their own work or nothing; compose
    /// slots can be emptied. After those checks, a selected card is deselected with per-command
    /// cleanup, and an unselected card becomes the only selected card with per-command selection
    /// work.
    /// </summary>
    public void OnClick()
    {
        // 툴팁 출력
        if (eCardCmd.Equals(CardCmd.eBattleReward))
        {
            // Claiming a reward hides the card and removes the reward, so no selection state is
            // involved.
            SelectBattleReward();
            return;
        }

        // Detail commands open the card's tooltip anchored to the top board and return without
        // ever changing selection.
        if (eCardCmd.Equals(CardCmd.eRoomDetail) || eCardCmd.Equals(CardCmd.eUnitDetail) || eCardCmd.Equals(CardCmd.eRelicDetail) || eCardCmd.Equals(CardCmd.ePlayerMonsterDetail) || eCardCmd.Equals(CardCmd.eEquipmentDetail))
        {
            // from
            if (pageDefence.obj.tooltip != null)
            {
                pageDefence.obj.tooltip.gameObject.SetActive(false);
            }
            if (strTooltip.Length > 0 && pageDefence.obj != null)
            {
                GC.SetTooltip(strTooltip, this.rtTransform, pageDefence.obj.rtTopBoard, false, null);
            }
            // to
            return;
        }

        // Records this monster's uID in the first material slot whose unit ID equals this
        // monster's unit ID, then redraws the materials. A monster with no matching slot changes
        // nothing, though the redraw still runs.
        if (eCardCmd == CardCmd.eMonModiMaterial)
        {
            short sUnitID = dataPlayerMonster.sID;
            for (int a = 0; a < pageDefence.obj.itemSpecialMonsterModi.listMaterialItem.Count; a++)
            {
                if (pageDefence.obj.itemSpecialMonsterModi.listMaterialItem[a].sUnitID == sUnitID)
                {
                    pageDefence.obj.itemSpecialMonsterModi.listMaterialItem[a].uSelectID = dataPlayerMonster.uID;
                    break;
                }
            }
            pageDefence.obj.RefreshSpecialMonsterModiMaterial();
            return;
        }

        // Rebirth store detail cards ignore taps entirely.
        if (eCardCmd == CardCmd.eRebirthStoreDetail)
        {
            return;
        }

        // The scroll position is saved so it can be restored after SortMonsterComposeList re-sorts
        // the list, keeping the view where it was.
        if (eCardCmd.Equals(CardCmd.eMonComposeItem))
        {
            float fX = pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition;
            // Tapping the monster shown in the first compose slot removes it from the compose
            // list.
            if (pageDefence.obj.monsterComposeFirst.gameObject.activeSelf && pageDefence.obj.monsterComposeFirst.dataPlayerMonster.uID == dataPlayerMonster.uID)
            {
                pageDefence.obj.listComposeMon.Remove(dataPlayerMonster.uID);

                // With no monsters left, the first slot is hidden. With one left, that monster
                // moves into the first slot and the second slot is hidden, so a remaining
                // selection always sits in the first slot.
                if(pageDefence.obj.listComposeMon.Count == 0)
                {
                    pageDefence.obj.monsterComposeFirst.gameObject.SetActive(false);
                }
                else
                {
                    pageDefence.obj.monsterComposeFirst.InitUnitCard(CardCmd.eMonComposeItem, GC.GetPlayerMonster(pageDefence.obj.listComposeMon[0]));
                    pageDefence.obj.monsterComposeSecond.gameObject.SetActive(false);
                }

                pageDefence.obj.goMonsterComposeSelect.SetActive(false);
                // The top text is a template with "[V1]" replaced by the current count and "[V2]"
                // by 2, the compose limit used below.
                pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0148").Replace("[V1]", pageDefence.obj.listComposeMon.Count.ToString()).Replace("[V2]", "2"));
                pageDefence.obj.SortMonsterComposeList(true);
                pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition = fX;
                return;
            }
            else if (pageDefence.obj.monsterComposeSecond.gameObject.activeSelf && pageDefence.obj.monsterComposeSecond.dataPlayerMonster.uID == dataPlayerMonster.uID)
            {
                // Tapping the monster shown in the second slot removes it and hides only that
                // slot; the first slot is kept.
                pageDefence.obj.listComposeMon.Remove(dataPlayerMonster.uID);

                pageDefence.obj.monsterComposeSecond.gameObject.SetActive(false);
                pageDefence.obj.goMonsterComposeSelect.SetActive(false);
                pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0148").Replace("[V1]", pageDefence.obj.listComposeMon.Count.ToString()).Replace("[V2]", "2"));
                pageDefence.obj.SortMonsterComposeList(true);
                pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition = fX;
                return;
            }
        }

        // Tapping an already selected card deselects it. The per-command calls below pass true to
        // SetSelectItem or SelectMonComposeChoice, while the select branch passes false.
        if (isClick)
        {
            // OnUnClick runs first, so isClick is already false when the switch below reads it.
            OnUnClick();

            // from
            switch (eCardCmd)
            {
                case CardCmd.eMonSaleItem:
                    pageDefence.obj.RemoveSaleMonster(dataPlayerMonster.uID);
                    break;
                case CardCmd.eMWComposeItem:
                    // Removing the only compose monster also hides the confirm button, and the MW
                    // comparison card is redrawn without growth markers.
                    pageDefence.obj.listComposeMon.Remove(dataPlayerMonster.uID);
                    pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0155"));
                    if(pageDefence.obj.listComposeMon.Count < 1)
                    {
                        pageDefence.obj.goMWComposeConfirm.SetActive(false);
                    }
                    pageDefence.obj.itemMWComposeCard.InitUnitCard(CardCmd.eUnitDetail, GC.current.dataMW);
                    break;
                case CardCmd.eMonEquipmentSet:
                    pageDefence.obj.goMWComposeConfirm.SetActive(false);
                    break;
                case CardCmd.eMonComposeChoice:
                    // isClick is false at this point, so the choice is reported as deselected with
                    // no monster.
                    pageDefence.obj.SelectMonComposeChoice(null, isClick);
                    break;
                case CardCmd.eSpAstrologerMon:
                    pageDefence.obj.goPlayerCardListSelect.SetActive(false);
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUnit, dataPlayerMonster, true);
                    break;
                case CardCmd.eRoomChangeItem:
                case CardCmd.eRoomDestroyItem:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerArea.uID, true);
                    break;
                case CardCmd.eMonChangeItem:
                case CardCmd.eMonDestroyItem:
                case CardCmd.eMonPromoteItem:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerMonster.uID, true);
                    break;

                case CardCmd.eRoom:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eRoom, dataPlayerArea, true);
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eCulture:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUnit, dataPlayerMonster, true);
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eEgg:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eEgg, sEggID, true);
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eMWCompose:
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eEquipment:
                case CardCmd.eRareEquipment:
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eEquipment, dataPlayerEquipment, true);
                    break;
                case CardCmd.eRoomUpgradeItem:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerArea.uID, true);
                    break;
                case CardCmd.eMonUpgradeItem:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerMonster.uID, true);
                    break;
                case CardCmd.eMonCompose:
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eRelicDestroyItem:
                case CardCmd.eRelic:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eRelic, eRelicKey, true);
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eBook:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eBook, eBookKey, true);
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
            }
            // to
        }
        else
        {
            // tooltip 사라짐
            if (GC.tooltip != null)
            {
                // Any open tooltip is closed before this card's tooltip is shown, so only one is
                // visible.
                GC.tooltip.gameObject.SetActive(false);
            }

            // tooltip
            if (strTooltip.Length > 0)
            {
                // The tooltip anchors to the top board when the page exists, and to the card
                // itself otherwise.
                GC.SetTooltip(strTooltip, this.rtTransform, pageDefence.obj != null ? pageDefence.obj.rtTopBoard : this.rtTransform, false, null);
            }

            // 각하. 합성 전시는 예외
            if (eCardCmd != CardCmd.eMonComposeItem && pageDefence.obj != null)
            {
                // 선택한 카드 제외 모든 카드 클릭 상태 해제
                pageDefence.obj.AllCardUnClick();
            }

            // 선택한 카드만 클릭 상태로
            isClick = true;

            // 최근 선택한 카드 키
            if (pageDefence.obj != null)
            {
                // The page records the command of the most recently selected card.
                pageDefence.obj.eCardSelectCmd = eCardCmd;
            }

            // Commands listed with only a break still play the selection sound. An unknown command
            // shows an error message with its name and returns without sound, though the card
            // stays selected.
            switch (eCardCmd)
            {
                case CardCmd.eMonSaleItem:
                    pageDefence.obj.AddSaleMonster(dataPlayerMonster.uID);
                    break;
                case CardCmd.eSpAstrologerMon:
                    pageDefence.obj.goPlayerCardListSelect.SetActive(true);
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUnit, dataPlayerMonster, false);
                    break;
                case CardCmd.eMonComposeChoice:
                    pageDefence.obj.SelectMonComposeChoice(dataPlayerMonster, isClick);
                    break;
                case CardCmd.eMonEquipmentSet:
                    pageDefence.obj.goMWComposeConfirm.SetActive(true);
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerMonster.uID, false);
                    break;
                case CardCmd.eEquipment:
                case CardCmd.eRareEquipment:
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eEquipment, dataPlayerEquipment, false);
                    break;
                case CardCmd.eMWComposeItem:
                    // The list is cleared before adding, so MW compose holds exactly one monster
                    // at a time.
                    pageDefence.obj.listComposeMon.Clear();
                    pageDefence.obj.listComposeMon.Add(dataPlayerMonster.uID);
                    pageDefence.obj.SetTopDesc(false, string.Empty);

                    if (!pageDefence.obj.goMWComposeConfirm.activeSelf && pageDefence.obj.listComposeMon.Count == 1)
                    {
                        pageDefence.obj.goMWComposeConfirm.SetActive(true);
                    }

                    // Simulates feeding the selected monster: it adds the monster's accumulated
                    // exp to the object from GC.current.dataMW.copy to predict the MW's new level
                    // and stats.
                    PlayerMonsterData dataPlayerMonSub2 = GC.current.dataMW.copy;
                    long nExp2 = GC.GetAccuMonExp(dataPlayerMonster);
                    dataPlayerMonSub2.nNewExp += nExp2;
                    // Levels the simulated MW up again and again while its exp still meets the
                    // requirement for its current level and grade, so one large gain can cross
                    // several levels.
                    while (dataPlayerMonSub2.nNewExp >= GC.CalcNeedExpMonster(dataPlayerMonSub2.nLevel, dataPlayerMonSub2.byGrade))
                    {
                        GC.LevelUpPlayerMonster(dataPlayerMonSub2, false);
                    }

                    // Growth values are simulated minus current, for level and for each stat. For
                    // example, a predicted attack of 540 against a current 500 gives nGrowAtk2 of
                    // 40.
                    int nGrowLv2 = (int)dataPlayerMonSub2.nLevel - (int)GC.current.dataMW.nLevel;
                    int nGrowAtk2 = (int)(GC.GetBaseStat(dataPlayerMonSub2, false, true).fCalcAtk - GC.GetBaseStat(GC.current.dataMW, false, false).fCalcAtk);
                    int nGrowDef2 = (int)(GC.GetBaseStat(dataPlayerMonSub2, false, true).fCalcDef - GC.GetBaseStat(GC.current.dataMW, false, false).fCalcDef);
                    int nGrowHP2 = (int)(GC.GetBaseStat(dataPlayerMonSub2, false, true).fCalcHP - GC.GetBaseStat(GC.current.dataMW, false, false).fCalcHP);
                    // Leftover exp as a fraction of the next requirement, or 0 when either value
                    // is not positive, so the division never uses a zero need.
                    float fFixExp2 = dataPlayerMonSub2.nNewExp > 0 && GC.CalcNeedExpMonster(dataPlayerMonSub2.nLevel, dataPlayerMonSub2.byGrade) > 0 ? (float)dataPlayerMonSub2.nNewExp / (float)GC.CalcNeedExpMonster(dataPlayerMonSub2.nLevel, dataPlayerMonSub2.byGrade) : 0f;

                    // Redraws the MW comparison card with growth markers and the predicted exp
                    // fraction.
                    pageDefence.obj.itemMWComposeCard.InitUnitCard(CardCmd.eUnitDetail, GC.current.dataMW, null, true, nGrowLv2, nGrowHP2, nGrowAtk2, nGrowDef2, fFixExp2);
                    break;
                case CardCmd.eMWCompose:
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eMonComposeItem:
                    // At most two monsters can be chosen for compose. A third tap clears the
                    // selection frame, shows a message and returns before the sound.
                    if (pageDefence.obj.listComposeMon.Count >= 2)
                    {
                        isClick = false;
                        UIMgr.SetMsg(BData.GetStrings("UI0147"), true);
                        return;
                    }

                    float fX = pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition;
                    
                    if (GC.tooltip != null)
                    {
                        GC.tooltip.gameObject.SetActive(false);
                    }

                    pageDefence.obj.listComposeMon.Add(dataPlayerMonster.uID);

                    // The first free slot takes the monster. The slot card is initialised, marked
                    // selected and given its own tooltip, and when the first slot fills, the
                    // player card select button is hidden.
                    if(!pageDefence.obj.monsterComposeFirst.gameObject.activeSelf)
                    {
                        pageDefence.obj.monsterComposeFirst.gameObject.SetActive(true);
                        pageDefence.obj.monsterComposeFirst.InitUnitCard(CardCmd.eMonComposeItem, dataPlayerMonster);
                        pageDefence.obj.monsterComposeFirst.isClick = true;
                        if (pageDefence.obj.monsterComposeFirst.strTooltip.Length > 0)
                        {
                            GC.SetTooltip(pageDefence.obj.monsterComposeFirst.strTooltip, pageDefence.obj.monsterComposeFirst.rtTransform, pageDefence.obj.rtTopBoard, false, null);
                        }
                        pageDefence.obj.goPlayerCardListSelect.SetActive(false);
                        pageDefence.obj.SortMonsterComposeList(true);
                    }
                    else
                    {
                        pageDefence.obj.monsterComposeSecond.gameObject.SetActive(true);
                        pageDefence.obj.monsterComposeSecond.InitUnitCard(CardCmd.eMonComposeItem, dataPlayerMonster);
                        pageDefence.obj.monsterComposeSecond.isClick = true;
                        if (pageDefence.obj.monsterComposeSecond.strTooltip.Length > 0)
                        {
                            GC.SetTooltip(pageDefence.obj.monsterComposeSecond.strTooltip, pageDefence.obj.monsterComposeSecond.rtTransform, pageDefence.obj.rtTopBoard, false, null);
                        }
                        pageDefence.obj.SortMonsterComposeList(true);
                    }
                    pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0148").Replace("[V1]", pageDefence.obj.listComposeMon.Count.ToString()).Replace("[V2]", "2"));

                    pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition = fX;
                
                    // The compose button appears once exactly two monsters are chosen.
                    if (!pageDefence.obj.goMonsterComposeSelect.activeSelf && pageDefence.obj.listComposeMon.Count == 2)
                    {
                        pageDefence.obj.goMonsterComposeSelect.SetActive(true);
                    }
                    break;
                case CardCmd.eMonCompose:
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eRoom:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eRoom, dataPlayerArea, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eAction:
                    if (!pageDefence.obj.bTopActionCardMenu)
                    {
                        // The card's screen x chooses the side for the action tree. Left of centre
                        // gives 2, exactly centre gives 1 and right gives 0; with a 1080-wide
                        // screen, x 300 gives 2 and x 800 gives 0. The card then hides itself.
                        Vector2 vSP = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
                        int nLoc = vSP.x < Screen.width * 0.5f ? 2 : vSP.x == Screen.width * 0.5f ? 1 : 0;
                        pageDefence.obj.selectActionTree(dataAction.eKey, nActionCardIdxX, nActionCardIdxY, nLoc);
                        this.gameObject.SetActive(false);
                    }
                    else
                    {
                        // While the top action card menu is open, the tap only deselects.
                        OnUnClick();
                    }
                    break;
                case CardCmd.eRelicDestroyItem:
                case CardCmd.eRelic:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eRelic, eRelicKey, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eEgg:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eEgg, sEggID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eCulture:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUnit, dataPlayerMonster, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eRest:
                    // The rest prompt fills "[1]" with 30 percent of the MW's calculated HP in
                    // green, so 1000 HP shows 300.
                    UIMgr.SetYesOrNo("Rest", BData.GetStrings("UI0075").Replace("[1]", "<color='#00ff00'>" + (GC.statMW.fCalcHP * 0.3f).ToString("N0") + "</color>"), false);
                    break;
                case CardCmd.eRoomUpgrade:
                    break;
                case CardCmd.eMonUpgrade:
                    pageDefence.obj.SettingUI(UIActionType.eViewCardList, true);
                    pageDefence.obj.InitPlayerCardList(CardCmd.eMonUpgrade);
                    break;
                case CardCmd.eRoomUpgradeItem:
                    // Upgrade-item cards redraw as their upgraded form while selected; OnUnClick
                    // redraws them normally.
                    RefreshRoomDesc(dataPlayerArea.eRoomID, dataPlayerArea.nLevel, true);
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerArea.uID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eMonUpgradeItem:
                    RefreshMonDesc(true);
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerMonster.uID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eStore:
                    // Rooms, units and relics are passed to SetSelectItem; other store item types
                    // skip it but still show the buy button and the left card.
                    if (eStoreItemType == CALMENO.ItemType.eRoom)
                    {
                        // 2016.07.28 롤백
                        pageDefence.obj.SetSelectItem(CALMENO.ItemType.eRoom, objStoreItem, false);
                    }
                    else if (eStoreItemType == CALMENO.ItemType.eUnit)
                    {
                        // 2016.07.28 롤백
                        pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUnit, objStoreItem, false);
                    }
                    else if (eStoreItemType == CALMENO.ItemType.eRelic)
                    {
                        pageDefence.obj.SetSelectItem(CALMENO.ItemType.eRelic, objStoreItem, false);
                    }

                    pageDefence.obj.btnStoreBuy.gameObject.SetActive(true);
                    // The buy button is enabled only if the price does not exceed current gold.
                    pageDefence.obj.btnStoreBuy.interactable = (nPrice <= GC.nGold);

                    pageDefence.obj.SettingLeftCard(pageDefence.obj.eSeleType, objStoreItem);
                    break;
                case CardCmd.eRoomChangeItem:
                case CardCmd.eRoomDestroyItem:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerArea.uID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eMonChangeItem:
                case CardCmd.eMonDestroyItem:
                case CardCmd.eMonPromoteItem:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUID, dataPlayerMonster.uID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eBook:
                    pageDefence.obj.SetSelectItem(CALMENO.ItemType.eBook, eBookKey, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.ePlayerMonView:
                case CardCmd.eRoomModi:
                case CardCmd.eBuildDeck:

                    break;
                default:
                    UIMgr.SetMsg(BData.GetStrings("UI0072") + "\n(Error : " + eCardCmd + ")", true);

                    return;
            }
            // Played for every select path that reaches the end of the switch.
            UIMgr.PlaySoundOneShot("DropBones01_selectCard");
        }
    }

    /// <summary>
    /// Coroutine that scales the card between its base scale and 1.1 times it: up when bClick is
    /// true, down otherwise. Progress advances by unscaled time times fTimeClickAni, so it finishes
    /// in about 0.1 seconds, and it ends by setting the exact end scale.
    /// </summary>
    public IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0;
        float fSize = 0;
        float fPlus = 0.1f;
        while (true)
        {
            // Clamping progress at 1 makes the last frame hit the end size exactly and ends the
            // loop.
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime * fTimeClickAni);

            if (bClick)
            {
                fSize = 1f + fTime * fPlus;
            }
            else
            {
                // The shrink starts from 1.1 and loses 0.1 times progress, reaching 1.0 at the
                // end.
                fSize = (1 + fPlus) - fTime * fPlus;
            }
            rtTransform.localScale = vDefSize * fSize;

            if (fTime >= 1)
            {
                break;
            }

            yield return null;
        }

        if (bClick)
        {
            rtTransform.localScale = vDefSize * (1 + fPlus);
        }
        else
        {
            rtTransform.localScale = vDefSize;
        }
    }

    public void StartActionCardSelectAni()
    {
        // Starts the action selection animation on this card; nothing stops it except
        // deactivation.
        this.StartCoroutine(ActionSelectAni());
    }

    /// <summary>
    /// Shows a particle at the card's current position, then moves the card to (0, -500) and eases
    /// it up to (0, 0) over one second with a back-out curve. It then grows the card to five times
    /// its size over one second, using unscaled time throughout. The card stays visible at the end.
    /// </summary>
    private IEnumerator ActionSelectAni()
    {
        float fTime = 0f;

        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);
        rtTransform.anchoredPosition = new Vector2(0f, -500f);

        while(fTime < 1f)
        {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime);
            rtTransform.anchoredPosition = new Vector2(0f, -500f + 500f * Easing.Back.Out(fTime));
            yield return null;
        }

        fTime = 0f;
        while (fTime < 1f)
        {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime);
            rtTransform.localScale = Vector2.one * (1f + 4f * Easing.Exponential.Out(fTime));
            yield return null;
        }
    }

    public void ShowDisappear()
    {
        // The card starts at the dungeon top-bar button's anchored position. Its anchors are set
        // to the top-right corner first, so that position is measured from the same corner.
        RectTransform rt = pageDefence.obj.btnTopBarDungeon.transform as RectTransform;
        rtTransform.anchorMax = rtTransform.anchorMin = new Vector2(1, 1);
        this.StartCoroutine(this.StartDisappear(rt.anchoredPosition));
    }

    /// <summary>
    /// Places the card in a centred row before its compose animation. With 300 units between cards,
    /// x = -150 × (nMax - 1) + 300 × nCnt, so three cards sit at -300, 0 and 300. One card sits at
    /// the centre, and an nMax of zero or less keeps the current position.
    /// </summary>
    public void ShowCompose(int nCnt, int nMax, PlayerMonsterData dataAfter)
    {
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            // nCnt is also passed on as the delay in frames, so cards further along start later.
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + (300 * nCnt), 0);
        }
        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        this.StartCoroutine(this.StartCompose(nCnt, dataAfter));
    }

    public void ShowRoomCompose(int nCnt, int nMax, PlayerAreaData dataAfter)
    {
        // Same row layout as ShowCompose, then the room variant of StartCompose.
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + (300 * nCnt), 0);
        }
        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        this.StartCoroutine(this.StartCompose(nCnt, dataAfter));
    }

    public void ShowUpgrade(int nCnt, int nMax)
    {
        // Same row layout; nCnt becomes the frame delay of StartUpgrade.
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + (300 * nCnt), 0);
        }
        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        this.StartCoroutine(this.StartUpgrade(nCnt));
    }

    public void ShowAcquire(int nCnt, int nMax)
    {
        // Same row layout. The acquire animation has no delay, so all cards start together.
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + (300 * nCnt), 0);
        }
        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        this.StartCoroutine(this.StartAcquire());
    }

    public void ShowChange(int nCnt, int nMax)
    {
        // Same row layout, then the spin-and-swap change animation.
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + (300 * nCnt), 0);
        }
        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        this.StartCoroutine(this.StartChange());
    }

    /// <summary>
    /// Fades out the card while it grows and drifts from the start position by a random offset. The
    /// offset goes left by 50 plus a random amount up to 350 and down by 250 plus up to 100.
    /// Progress rises at 0.6 per second, so the card disappears after about 1.7 seconds and is then
    /// deactivated.
    /// </summary>
    private IEnumerator StartDisappear(Vector2 vStartPos)
    {
        rtTransform.anchoredPosition = vStartPos;
        Vector2 vMovePos = new Vector2(-50 - GC.GetRandom(0,350), -250 - GC.GetRandom(0, 100));

        CanvasGroup cg = GetComponent<CanvasGroup>();
        // A CanvasGroup is added only if missing, and only a new one is made non-blocking and
        // non-interactive. An existing group keeps its own settings.
        if(cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1f;

        float fTime = 0f;
        float fRate = 0f;
        
        while (true)
        {
            fTime += Time.unscaledDeltaTime * 0.6f;
            fRate = Easing.Exponential.Out(fTime);
            cg.alpha = 1f - fTime;

            rtTransform.localScale = Vector3.one * fRate;
            // Position follows the eased rate, so most of the drift happens early.
            rtTransform.anchoredPosition = vStartPos + vMovePos * fRate;

            if (fTime >= 1)
            {
                this.gameObject.SetActive(false);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Waits nDelay frames, then slides the card horizontally to x = 0 over one second with an
    /// ease-in curve. Next it plays an upgrade particle and spins the card through 720 degrees.
    /// With a result it redraws as that monster's detail card and fades out over half a second;
    /// with no result it is invisible during the spin and deactivated after it.
    /// </summary>
    private IEnumerator StartCompose(int nDelay, PlayerMonsterData pData)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1f;

        float fTime = 0f;
        float fRate = 0f;

        // Scale is set to 1 so leftover scaling from clicks or earlier animations does not carry
        // into this one.
        rtTransform.localScale = Vector3.one;

        for(int a = 0; a < nDelay; a++)
        {
            yield return null;
        }

        // Only x moves. The starting x from the row layout is scaled by (1 − rate), so every card
        // converges on the centre.
        float fX = rtTransform.anchoredPosition.x;
        float fY = rtTransform.anchoredPosition.y;
        while (true)
        {
            fTime += Time.unscaledDeltaTime * 1f;
            fRate = Easing.Exponential.In(fTime);
            rtTransform.anchoredPosition = new Vector2((1f - fRate) * fX, fY);

            if (fTime >= 1)
            {
                break;
            }
            yield return null;
        }

        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);

        float fMaxRoY = 720f;
        fTime = 0;
        if (pData == null)
        {
            // A null result hides the card's content for the spin while the particle still plays.
            cg.alpha = 0f;
        }
        else
        {
            cg.alpha = 1f;
            InitUnitCard(CardCmd.ePlayerMonsterDetail, pData);
            ParticleMgr.Play("UICardSelect", this.transform.position);
        }

        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);
            fRate = Easing.Quartic.Out(fTime);

            // 720 degrees is two full turns around the vertical axis, so the card ends facing
            // forward.
            rtTransform.localRotation = Quaternion.Euler(0, fMaxRoY * fRate, 0);

            if (fRate == 1)
            {
                break;
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        if (pData == null)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            fTime = 0;
            while (true)
            {
                // Alpha falls by 2 per second, so the fade takes half a second before the card is
                // deactivated.
                fTime += Time.unscaledDeltaTime * 2f;
                cg.alpha = 1f - fTime;

                if (fTime >= 1f)
                {
                    this.gameObject.SetActive(false);
                    break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Room version of the compose animation, with the same timing and path; with a result it
    /// redraws as that room's detail card.
    /// </summary>
    private IEnumerator StartCompose(int nDelay, PlayerAreaData pData)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1f;

        float fTime = 0f;
        float fRate = 0f;

        rtTransform.localScale = Vector3.one;

        for (int a = 0; a < nDelay; a++)
        {
            yield return null;
        }

        float fX = rtTransform.anchoredPosition.x;
        float fY = rtTransform.anchoredPosition.y;
        while (true)
        {
            fTime += Time.unscaledDeltaTime * 1f;
            fRate = Easing.Exponential.In(fTime);
            rtTransform.anchoredPosition = new Vector2((1f - fRate) * fX, fY);

            if (fTime >= 1)
            {
                break;
            }
            yield return null;
        }

        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);

        float fMaxRoY = 720f;
        fTime = 0;
        if (pData == null)
        {
            cg.alpha = 0f;
        }
        else
        {
            cg.alpha = 1f;
            InitRoomCard(CardCmd.ePlayerRoomDetail, pData);
            ParticleMgr.Play("UICardSelect", this.transform.position);

        }

        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);
            fRate = Easing.Quartic.Out(fTime);

            rtTransform.localRotation = Quaternion.Euler(0, fMaxRoY * fRate, 0);

            if (fRate == 1)
            {
                break;
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        if (pData == null)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            fTime = 0;
            while (true)
            {
                fTime += Time.unscaledDeltaTime * 2f;
                cg.alpha = 1f - fTime;

                if (fTime >= 1f)
                {
                    this.gameObject.SetActive(false);
                    break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Starts the card at zero scale and waits nDelay frames, then plays an upgrade particle and
    /// grows the card to full size over half a second. It then holds for one second and fades out
    /// over one second before deactivating.
    /// </summary>
    private IEnumerator StartUpgrade(int nDelay)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1f;

        float fTime = 0f;
        float fRate = 0f;

        rtTransform.localScale = Vector3.zero;
        
        for (int a = 0; a < nDelay; a++)
        {
            yield return null;
        }

        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);

        while (true)
        {
            fTime += Time.unscaledDeltaTime * 2f;
            fRate = Easing.Exponential.Out(fTime);

            rtTransform.localScale = Vector3.one * fRate;

            if (fTime >= 1)
            {
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(1f);
        
        fTime = 0;
        cg.alpha = 1f;
        while (true)
        {
            fTime += Time.unscaledDeltaTime;
            cg.alpha = 1f - fTime;

            if (fTime >= 1f)
            {
                this.gameObject.SetActive(false);
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Resets pivot, rotation and scale, waits half a second, then spins the card twice with an
    /// ease-in-out curve. Once the eased rate passes 0.75, it redraws the card once as
    /// dataPlayerMonsterAfter and plays a particle. It then holds for half a second and fades over
    /// one second. If dataPlayerMonsterAfter is null, InitUnitCard returns early and the content
    /// stays unchanged.
    /// </summary>
    private IEnumerator StartChange()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1f;

        float fTime = 0f;
        float fRate = 0f;

        // 카드 회전하면서 나타나기.
        rtTransform.localScale = Vector3.one;

        rtTransform.pivot = new Vector2(0.5f, 0.5f);
        rtTransform.localRotation = Quaternion.Euler(0, 0, 0);

        yield return new WaitForSeconds(0.5f);

        // 카드 회전.
        float fMaxRoY = 720f;
        bool bChange = false;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);
            fRate = Easing.Cubic.InOut(fTime);

            rtTransform.localRotation = Quaternion.Euler(0, fMaxRoY * fRate, 0);

            // bChange makes sure the swap happens only once, even though the rate stays above 0.75
            // for the rest of the spin.
            if(fRate > 0.75f && bChange == false)
            {
                // 몬스터로 변경.
                InitUnitCard(CardCmd.eMonChange, dataPlayerMonsterAfter);
                ParticleMgr.Play("UICardSelect", this.transform.position);
                bChange = true;
            }

            if(fRate == 1)
            {
                break;
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        fTime = 0;
        cg.alpha = 1f;
        while (true)
        {
            fTime += Time.unscaledDeltaTime;
            cg.alpha = 1f - fTime;

            if (fTime >= 1f)
            {
                this.gameObject.SetActive(false);
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Plays a particle at once, grows the card from zero to full size over half a second, holds
    /// for half a second, fades over one second, and deactivates.
    /// </summary>
    private IEnumerator StartAcquire()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1f;

        float fTime = 0f;
        float fRate = 0f;

        rtTransform.localScale = Vector3.zero;

        ParticleMgr.Play("UICardSelect", this.transform.position);

        while (true)
        {
            fTime += Time.unscaledDeltaTime * 2f;
            fRate = Easing.Exponential.Out(fTime);

            rtTransform.localScale = Vector3.one * fRate;

            if (fTime >= 1)
            {
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        fTime = 0;
        cg.alpha = 1f;
        while (true)
        {
            fTime += Time.unscaledDeltaTime;
            cg.alpha = 1f - fTime;

            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens a tooltip for the monster's equipment, keyed "PlayerEquipment'" plus the monster's uID
    /// plus "'". It does nothing when no monster is set or when the cached equipment list is empty.
    /// </summary>
    public void OnClickMonEquipment()
    {
        if (dataPlayerMonster == null)
        {
            return;
        }

        // listUnitEquipment is the list cached by the last RefreshMonDesc, so it reflects the
        // monster as last drawn.
        if (listUnitEquipment != null && listUnitEquipment.Count > 0)
        {
            string strText = "PlayerEquipment'" + dataPlayerMonster.uID + "'";
            GC.SetTooltip(strText, rtTransform, pageDefence.obj.rtTopBoard, false, null);
        }
    }

    /// <summary>
    /// Draws an equipment entry straight from table data, with no player entry. eCardCmd is not
    /// set, so the card keeps the command it had before.
    /// </summary>
    public void InitEquipmentCardForDic(EquipmentData data, float fReSize = 1f)
    {
        ResetCard(fReSize);

        txtName.text = data.strName;

        txtDesc.gameObject.SetActive(false);
        imgDescBg.gameObject.SetActive(true);
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);

        textMonDescL.text = BData.GetStrings("UI0096") + "\n" +
            BData.GetStrings("UI0094") + "\n" +
            BData.GetStrings("UI0095");

        // Same label and newline pattern as InitEquipmentCard, but no tooltip is built.
        for (int a = 0; a < data.listSkill.Count; a++)
        {
            if (a == 0)
            {
                textMonDescL.text += "\n";
            }
            textMonDescL.text += BData.GetStrings("UI0001");
            if (a != data.listSkill.Count - 1)
            {
                textMonDescL.text += "\n";
            }
        }

        textMonDescR.text = data.nHP.ToString("N0") + "\n" +
            data.nAttack.ToString("N0") + "\n" +
            data.nDefence.ToString("N0");

        for (int a = 0; a < data.listSkill.Count; a++)
        {
            if (a == 0)
            {
                textMonDescR.text += "\n";
            }
            textMonDescR.text += BData.GetSkill(data.listSkill[a]).strName;
            if (a != data.listSkill.Count - 1)
            {
                textMonDescR.text += "\n";
            }
        }

        textType.text = BData.GetStrings("UI0156");

        imgEquipment.gameObject.SetActive(true);
        imgEquipment.sprite = data.sprite;

        RefreshGradeStar(data.byGrade);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Draws a room from table data at level zero without upgrades. It repeats RefreshRoomDesc's
    /// layout because that method needs dataPlayerArea, which is not available here.
    /// </summary>
    public void InitRoomCardForDic(RoomKey _eRoomKey, float fReSize = 1f)
    {
        ResetCard(fReSize);

        imgDescBg.gameObject.SetActive(true);
        txtDesc.gameObject.SetActive(true);

        textMonDescL.gameObject.SetActive(false);
        textMonDescR.gameObject.SetActive(false);
        rtRoomBG.gameObject.SetActive(true);

        imgMon.gameObject.SetActive(false);

        RefreshGradeStar(BData.GetRoom(_eRoomKey).byGrade);

        txtName.text = BData.GetRoom(_eRoomKey).strName;
        txtName.color = Color.white;

        switch (BData.GetRoom(_eRoomKey).eRoomType)
        {
            case RoomType.eFight:
                textType.text = BData.GetStrings("UI0002");
                break;
            case RoomType.eTrap:
                textType.text = BData.GetStrings("UI0004");
                break;
            case RoomType.eFunction:
                textType.text = BData.GetStrings("UI0006");
                break;
            case RoomType.eShrine:
                textType.text = BData.GetStrings("UI0008");
                break;
        }

        txtDesc.text = GC.GetRoomDesc(_eRoomKey, 0, false);
        imgRoom.sprite = ResourceMgr.GetRoomSprite(_eRoomKey.ToString());
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Draws a relic from table data. Unlike InitRelicCard, it sets neither the command, the stored
    /// key nor the tooltip.
    /// </summary>
    public void InitRelicCardForDic(RelicKey _eRelicKey)
    {
        ResetCard();

        RefreshRelic(_eRelicKey);

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Draws a unit from table data: idle sprite, hero or normal type, base stats and start skills
    /// with their grades.
    /// </summary>
    public void InitUintCardForDic(UnitData data, float fReSize = 1f)
    {
        ResetCard(fReSize);

        imgMon.gameObject.SetActive(true);
        imgMon.sprite = data.imgIdle;

        txtName.text = data.strName;

        if (data.isHero)
        {
            textType.text = BData.GetStrings("UI0103");
        }
        else
        {
            textType.text = BData.GetStrings("UI0012");
        }
        txtDesc.gameObject.SetActive(false);
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);

        textMonDescL.text = BData.GetStrings("UI0096") + "\n" +
            BData.GetStrings("UI0094") + "\n" +
            BData.GetStrings("UI0095");

        // Hero units show "?" for each stat, while other units show their base HP, attack and
        // defence.
        if (data.isHero)
        {
            textMonDescR.text = "?" + "\n" +
                "?" + "\n" +
                "?";
        }
        else
        {
            textMonDescR.text = data.fHPBase.ToString("N0") + "\n" +
                data.fATKBase.ToString("N0") + "\n" +
                data.fDEFBase.ToString("N0");
        }

        for (int a = 0; a < data.listStartSkill.Count; a++)
        {
            textMonDescL.text += "\n" + BData.GetStrings("UI0001");

            textMonDescR.text += "\n" + BData.GetSkill(data.listStartSkill[a]).strName + "(" + GC.GetSkillGrade(BData.GetSkill(data.listStartSkill[a]).nGrade) + ")";
        }

        RefreshGradeStar(data.byGrade);
        imgMon.gameObject.SetActive(true);   
            this.gameObject.SetActive(true);
    }

    // 52from
    private void RefreshGradeStar(byte byGrade)
    {
        // Grade 5 shows only the special star. Grades 0 to 4 show stars 0 through the grade, so
        // grade 2 lights three stars, capped at the list size. Other values change nothing. Stars
        // are only turned on, so callers depend on ResetCard to hide them first.
        switch (byGrade)
        {
            case 5:
                {
                    sixGradeStar.gameObject.SetActive(true);
                }
                break;
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                {
                    sixGradeStar.gameObject.SetActive(false);
                    // Uses <=, so even grade 0 shows one star.
                    for (int a = 0; a <= byGrade; a++)
                    {
                        if (a < listGradeStar.Count)
                        {
                            listGradeStar[a].gameObject.SetActive(true);
                        }
                    }
                }
                break;
        }
    }
    // to

    public void SelectBattleReward()
    {
        // Applies the reward this card was built with. Gold is added directly. A single relic is
        // granted, and the card selector opens if selections are queued. Rare relics and battle
        // rewards seed the random generator with the stored factor, queue a selection entry and
        // open the selector.
        switch (eBattleRewardType)
        {
            case ItemType.eGold:
                //임시사운드
                UIMgr.PlaySoundOneShot("se_108_gold");
                pageDefence.obj.AddGold((int)objBattleRewardVal);

                break;
            case ItemType.eRelicOne:
                pageDefence.obj.GetRelic((RelicKey)objBattleRewardVal);

                if(GC.listCardSelector.Count > 0)
                {
                    pageDefence.obj.SettingUI(UIActionType.eCardSelector);
                }
                break;
            case ItemType.eRareRelics:
                // from
                GC.SetRandomSeed(RandomKey.eBattleRewardBossRelic, nSeedFac);

                // The queued entry is the selector type, a comma, then how many choices to offer,
                // here 3.
                GC.listCardSelector.Add("eRareRelic,3");

                pageDefence.obj.SettingUI(UIActionType.eCardSelector);

                break;
                // to
            case ItemType.eBattleReward:
                // from
                GC.SetRandomSeed(RandomKey.eBattleReward, nSeedFac);
                string strSelectCount = "eBattleReward,";
                UIMgr.PlaySoundOneShot("DropScroll02");
                // With the eBookSale relic, the choice count is that relic's first value truncated
                // to an int; without it the count is 3.
                if (GC.CheckRelic(RelicKey.eBookSale))
                {
                    strSelectCount += (int)GC.GetRelicValue01(RelicKey.eBookSale);
                }
                else
                {
                    strSelectCount += 3;
                }
                GC.listCardSelector.Add(strSelectCount);
                pageDefence.obj.SettingUI(UIActionType.eCardSelector);
                break;
                // to
        }
        // The card hides itself, and one entry of this reward type is removed from
        // GC.listBattleReward.
        this.gameObject.SetActive(false);
        // from
        GC.listBattleReward.Remove(eBattleRewardType);
        // to
    }

    /// <summary>
    /// Picks the selected or normal frame sprite from isClick; the property setter calls this on
    /// every change.
    /// </summary>
    void RefreshCardFrame()
    {
        imgCardFrame.sprite = isClick ? ResourceMgr.GetEtcSprite("card1_sel") : ResourceMgr.GetEtcSprite("card1");
    }
}
