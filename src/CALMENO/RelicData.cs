/*
 * Relic record with two values and their per-level factors, a grade, a Mawang key and flags. Its
 * name, description and sprite each derive from eKey's enum name on read.
 */
using UnityEngine;

namespace CALMENO
{
    public class RelicData
    {
        public RelicKey eKey;
        public float fValue01;
        public float fV1Lv;
        public float fValue02;
        public float fV2Lv;
        public byte byGrade;
        public MawangKey eMawang;
        public bool bLock;
        public bool bShowDic;
        public bool bRepaet;
        public string strName { get { return BData.GetStrings("RELIC_" + eKey); } }
        public string strDesc { get { return BData.GetStrings("RLCDSC_" + eKey); } }

        public Sprite sprite { get { return ResourceMgr.GetRelicSprite(eKey.ToString()); } }
    }
}
