/*
 * Quest record with type, category, difficulty, step, and integer max and reward lists. Its
 * description is keyed "QUEST_" plus the type.
 */
using System.Collections.Generic;

namespace CALMENO
{
    public class QuestData
    {
        public QuestType eType;
        public QuestCategory eCategory;
        public int nDifficult;
        public int nStep;
        public List<int> listMax;
        public List<int> listReward;

        public string strDesc { get { return BData.GetStrings("QUEST_" + eType); } }
    }
}
