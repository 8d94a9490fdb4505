/*
 * Unit record with sprites, element, race, grades, base and growth stats, start skills and recipe
 * IDs. Derived properties resolve text and sprites and classify the unit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class UnitData
    {
        public short sID;
        public bool bLock;
        public bool bShowDic;
        public string strController;
        public UnitType eUnitType;
        public Element eElement;
        public Race eRace;
        public string strSprite;
        public string strSpriteDead;
        public string strIcon;
        public byte byGrade;
        public byte byShowGrade;
        public float fHPBase;
        public float fHPGrow;
        public float fATKBase;
        public float fATKGrow;
        public float fDEFBase;
        public float fDEFGrow;
        public List<SkillKey> listStartSkill;
        public List<short> listRecipe;

        /// <summary>
        /// IDs above 10000 are heroes: 10001 counts as a hero, 10000 does not.
        /// </summary>
        public bool isHero { get { return sID > 10000; } }
        public string strName { get { return BData.GetStrings("UNIT_" + sID); } }
        public Sprite imgIcon { get { return ResourceMgr.GetSprite(strIcon); } }
        public Sprite imgIdle { get { return ResourceMgr.GetSprite(strSprite); } }
        /// <summary>
        /// The sprite name is "mi" plus the ID, so sID 5 loads "mi5".
        /// </summary>
        public Sprite imgSymbol { get { return ResourceMgr.GetEtcSprite("mi" + sID); } }

        /// <summary>
        /// ePlayer and eNone are not monsters.
        /// </summary>
        public bool isMonster { get { return eUnitType == UnitType.eMonGeneral || eUnitType == UnitType.eMonGirl || eUnitType == UnitType.eMonster; } }
    }
}
