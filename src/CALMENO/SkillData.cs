/*
 * Skill record holding owner unit type, skill kind, targeting, grade, charge and repeat counts,
 * damage, heal and level factors, two buff key arrays with int values, and sound and effect names.
 */
using UnityEngine;

namespace CALMENO
{
    public class SkillData
    {
        public SkillKey eID;
        public UnitType eUnit;
        public SkillType eType;
        public TargetFindType eTarget;
        public bool bLearnable;
        public int nGrade;
        public int nCharge;
        public int nRepeat;
        public float fDamage;
        public float fHeal;
        public float fAtkFac;
        public float fValue01;
        public float fV1LvFac;
        public float fValue02;
        public BuffKey[] arrBuffKey;
        public int[] arrBuffValue;
        public float fBuffLvFac;
        public BuffKey[] arrStartBuffKey;
        public int[] arrStartBuffValue;
        public float fSBLvFac;
        public string strSound;
        public string strEffect;
        public bool bLock;

        /// <summary>
        /// The keys are "SKILL_" or "SKLDSC_" plus the enum member's name.
        /// </summary>
        public string strName { get { return BData.GetStrings("SKILL_" + eID); } }
        public string strDesc { get { return BData.GetStrings("SKLDSC_" + eID); } }
    }
}
