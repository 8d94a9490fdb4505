/*
 * Serializable clear counts per difficulty for one challenge battle key.
 */
namespace CALMENO
{
    using System;

    [Serializable]
    public class PlayerChallengeBattle
    {
        public ChallengeBattleKey eKey;
        public int nEasyClear;
        public int nNormalClear;
        public int nHardClear;
    }
}
