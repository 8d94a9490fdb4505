/*
 * Describes one challenge battle: its difficulty list, clear count, reward lists and experience
 * bonus. The thumbnail, name and description are all found through eKey.ToString(), so the enum
 * member name is the lookup key, with CHALLENGEBATTLE_ or CHALLENGEBATTLEDSC_ added in front for
 * the text.
 */
namespace CALMENO
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ChallengeBattleData
    {
        [NonSerialized]
        public ChallengeBattleKey eKey;
        [NonSerialized]
        public List<int> listDifficult;
        [NonSerialized]
        public int nClear;
        [NonSerialized]
        public List<ItemType> listRewardType;
        [NonSerialized]
        public List<string> listReward;
        [NonSerialized]
        public List<int> listRewardCnt;
        [NonSerialized]
        public float fExpBonus;

        public Sprite thumb => ResourceMgr.GetChallengeBattle(this.eKey.ToString());

        public string strName => BData.GetStrings("CHALLENGEBATTLE_" + this.eKey.ToString());

        public string strDesc => BData.GetStrings("CHALLENGEBATTLEDSC_" + this.eKey.ToString());
    }
}
