/*
 * Shows one battle-result entry, either a monster or a room, with its experience bar before and
 * after the gain. Each Init method records the old level and experience, applies the gain to the
 * passed data and repeats level-ups while the experience covers the next level. It then sets two
 * bars, the old fill and the new fill, each as a fraction of the bar width.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class ScrollItemBattleResultItem : MonoBehaviour
{
	public CanvasGroup cg;
	public Image imgThumb;
	public Image imgCrown;
	public Image imgFrame;
	public Image imgBG;
	public RectTransform rtCalcExp;
	public RectTransform rtDefExp;
	public Text textCalcLv;

	private int nDefLevel;
	private long nDefExp;

	private int nCalcLevel;
	private long nCalcExp;

	private double dCalcPer;
	private double dDefPer;

	private string strName;
	private float fParentSizeX;

	[HideInInspector]
	public bool bAniEnd;

	public void InitUnit(PlayerMonsterData data, long nExp)
	{
		imgFrame.sprite = ResourceMgr.GetEtcSprite("frame_gold");
		imgBG.gameObject.SetActive(false);

		// Kept before the experience is added, so the old bar can still be drawn.
		nDefLevel = data.nLevel;
		nDefExp = data.nNewExp;

		GC.AddExpPlayerMonster(data, nExp);
		// Loops so one large gain can raise several levels.
		while (GC.CalcNeedExpMonster(data.nLevel, data.byGrade) <= data.nNewExp)
		{
			GC.LevelUpPlayerMonster(data, true);
		}

		nCalcLevel = data.nLevel;
		nCalcExp = data.nNewExp;

		// Check
		if(data == GC.current.dataMW)
		{
			if(GC.GetLog(LogKey.eMWLvMax) < data.nLevel)
			{
				GC.SetLog(LogKey.eMWLvMax, data.nLevel);
			}
			GC.CompleteQuest(QuestType.eMWLv);			
		}

		// The old bar is empty after any level-up; otherwise it is old experience over the old
		// level's need. Example: need 100, 40 before and 30 gained with no level-up gives 0.4 old
		// and 0.7 new.
		dDefPer = (float)(nCalcLevel - nDefLevel > 0 ? 0 : (double)nDefExp / GC.CalcNeedExpMonster(nDefLevel, data.byGrade));
		dCalcPer = (double)nCalcExp / GC.CalcNeedExpMonster(nCalcLevel, data.byGrade);

		// Shows the stored level plus one.
		textCalcLv.text = (nCalcLevel + 1).ToString("N0");
		// The anchor x sets each bar's fill fraction, and zero offsets make each bar span exactly
		// its anchors.
		rtCalcExp.anchorMax = new Vector2((float)dCalcPer, 1f);
		rtDefExp.anchorMax = new Vector2((float)dDefPer, 1f);
		rtCalcExp.offsetMax = Vector2.zero;
		rtCalcExp.offsetMin = Vector2.zero;
		rtDefExp.offsetMax = Vector2.zero;
		rtDefExp.offsetMin = Vector2.zero;

		strName = BData.GetUnit(data.sID).strName;

		// The skin icon is used only for the main unit with a skin set that matches its sID.
		if(data == GC.current.dataMW && 
			GC.current.dataMW.eSkinKey != UnitSkinKey.eNone &&
			GC.IsSkinMatch(GC.current.dataMW.eSkinKey, GC.current.dataMW.sID))
		{
			imgThumb.sprite = BData.GetUnitSkinData(GC.current.dataMW.eSkinKey).imgIcon;
		}
		else
		{
			imgThumb.sprite = BData.GetUnit(data.sID).imgIcon;
		}

		imgThumb.rectTransform.offsetMax = new Vector2(-10, -10);
		imgThumb.rectTransform.offsetMin = new Vector2(10, 10);

		// The crown shows only for uID 0.
		imgCrown.gameObject.SetActive(data.uID == 0);

		this.cg.alpha = 1.0f;
	}

	public void InitRoom(PlayerAreaData data, long nExp)
	{
		this.gameObject.SetActive(true);
		imgFrame.sprite = ResourceMgr.GetEtcSprite("frame_purple");
		imgBG.gameObject.SetActive(true);
		imgBG.color = new Color(1.0f, 0.929f, 0.776f);

		nDefLevel = data.nLevel;
		nDefExp = data.nNewExp;

		GC.AddExpPlayerRoom(data, nExp);

		// Requires the room's base nExp above zero, so rooms without experience never level here.
		while (BData.GetRoom(data.eRoomID).nExp > 0 && GC.CalcNeedExpRoom(data.eRoomID, data.nLevel) <= data.nNewExp)
		{
			GC.LevelUpPlayerRoom(data);
		}

		nCalcExp = data.nNewExp;
		nCalcLevel = data.nLevel;

		dDefPer = nCalcLevel - nDefLevel > 0 ? 0 : (float)nDefExp / (float)GC.CalcNeedExpRoom(data.eRoomID, nDefLevel);
		dCalcPer = (float)nCalcExp / (float)GC.CalcNeedExpRoom(data.eRoomID, nCalcLevel);

		textCalcLv.text = (nCalcLevel + 1).ToString("N0");
		rtCalcExp.anchorMax = new Vector2((float)dCalcPer, 1f);
		rtDefExp.anchorMax = new Vector2((float)dDefPer, 1f);
		rtCalcExp.offsetMax = Vector2.zero;
		rtCalcExp.offsetMin = Vector2.zero;
		rtDefExp.offsetMax = Vector2.zero;
		rtDefExp.offsetMin = Vector2.zero;

		strName = BData.GetRoom(data.eRoomID).strName;

		imgThumb.sprite = BData.GetRoom(data.eRoomID).imgRoom;
		imgThumb.rectTransform.offsetMax = new Vector2(-20, -20);
		imgThumb.rectTransform.offsetMin = new Vector2(20, 20);

		this.cg.alpha = 1.0f;

		imgCrown.gameObject.SetActive(false);
	}
}
