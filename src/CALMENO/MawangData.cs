/*
 * Mawang record linking a monster unit, powers and skin lists. Its name is read from unit sMonID
 * through BData.GetUnit, so renaming that unit renames this entry too.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class MawangData
    {
        public MawangKey eID;
        public short sMonID;
        public List<PowerKey> listPower;
        public UnitSkinKey eDefSkinKey;
        public List<UnitSkinKey> listSkin;
        public List<UnitSkinKey> listPreviewSkin;
        public List<UnitSkinKey> listSaleSkin;

        public string strName { get { return BData.GetUnit(sMonID).strName; } }
        public string strDesc { get { return BData.GetStrings("MWDSC_" + eID);} }
    }
}
