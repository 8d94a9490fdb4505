/*
 * Equipment record with stats, grade and flags. Its name, sprite and skill are computed on each
 * read through BData, ResourceMgr and GC.GetRandom.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class EquipmentData
    {
        public short sID;
        public string strIcon;
        public int nHP;
        public int nAttack;
        public int nDefence;
        public bool bRandomSkill;
        public List<SkillKey> listSkill = new List<SkillKey>();
        public byte byGrade;
        public bool bLock;
        public bool bShowDic;

        public string strName { get { return BData.GetStrings("EQUIP_" + sID); } }
        /// <summary>
        /// Each read draws again through GC.GetRandom, so two reads can differ. With bRandomSkill
        /// set it picks from what BData.GetSkillByUnitType returns for an empty list; otherwise it
        /// picks from listSkill, and an empty listSkill gives SkillKey.eNone.
        /// </summary>
        public SkillKey skill
        {
            get
            {
                if(bRandomSkill)
                {
                    var listSkillTemp = BData.GetSkillByUnitType(new List<SkillKey>());
                    return listSkillTemp[GC.GetRandom(0, listSkillTemp.Count)];
                }
                else
                {
                    if (listSkill.Count > 0)
                        return listSkill[GC.GetRandom(0, listSkill.Count)];
                    else
                        return SkillKey.eNone;
                }
            }
        }

        public Sprite sprite { get { return ResourceMgr.GetEquipment(strIcon); } }
    }
}
