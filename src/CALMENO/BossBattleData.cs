/*
 * Plain record for one boss battle: a count, boss and hero IDs, minion IDs, goddess types and two
 * float lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class BossBattleData
    {
        public int nBBCount;
        public short sBossID;
        public short sHeroID;
        public List<short> listMinionSID;
        public List<GoddessType> listGoddess;
        public List<float> listValue01;
        public List<float> listValue02;
    }
}
