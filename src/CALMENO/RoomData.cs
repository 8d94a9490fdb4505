/*
 * Holds the fixed definition of one room type: its stats, buffs and recipe, plus a name,
 * description and image looked up by the room key.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    public class RoomData
    {
        public RoomKey eRoomKey;

        //언어
        public string strName { get { return BData.GetStrings("ROOM_" + eRoomKey.ToString()); } }
        /// <summary>
        /// Both texts come from the string table under keys built from the enum name, with the
        /// prefix ROOM_ for the name and RUMDSC_ for the description.
        /// </summary>
        public string strDesc { get { return BData.GetStrings("RUMDSC_" + eRoomKey.ToString()); } }

        public RoomType eRoomType;

        public MawangKey eMawang;

        public bool bLock;

        public bool bShowDic;

        /// <summary>
        /// The sprite is looked up by the enum name on every read and is not cached here.
        /// </summary>
        public Sprite imgRoom { get { return ResourceMgr.GetRoomSprite(eRoomKey.ToString()); } }

        public string strIconSprite;

        public int nExp;

        public byte byGrade;

        public int nPrice;

        public int nMaxLevel;

        public int nBatchHero;

        public int nBatchMonster;

        public float fDamage;

        public float fDamageGrow;

        public float fDamageBonus;

        public float fValue01;

        public float fGrow01;

        public float fValue02;

        public float fGrow02;

        public TargetFindType eBuffTarget;

        public BuffKey[] arrBuffKey;

        public int[] arrBuffValue;

        public int[] arrBuffGrow;

        public string strSound;

        public string strEffect;

        public List<RoomKey> listRecipe;

        public bool bSlowTrap = false;

        public bool bShockTrap = false;
    }
}
