/*
 * Static skin entry for one unit. Sprites are strSprite plus a suffix, so "abc" loads "abc_icon"
 * and "abc_idle01"; the name is keyed by eKey.
 */
namespace CALMENO
{
    using System;
    using UnityEngine;

    public class UnitSkinData
    {
        [NonSerialized]
        public UnitSkinKey eKey;
        [NonSerialized]
        public UnitSkinType eType;
        [NonSerialized]
        public short sUnitIdx;
        [NonSerialized]
        public string strSprite;
        [NonSerialized]
        public string strController;

        public Sprite imgIcon => ResourceMgr.GetSprite(this.strSprite + "_icon");

        public Sprite imgIdle => ResourceMgr.GetSprite(this.strSprite + "_idle01");

        public string strName => BData.GetStrings("UNITSKIN_" + this.eKey.ToString());
    }
}
