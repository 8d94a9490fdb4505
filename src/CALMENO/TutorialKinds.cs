/*
 * Numbers the tutorials 0 to 11 with no eNone member, so an unset value already means eActionCard.
 */
namespace CALMENO
{
    public enum TutorialKinds
    {
        eActionCard,                // 운명의 선택 카드를 뽑고 선택할 수 있는 튜토리얼.  // UI07_Action
        eTopBar,                    // 상단의 정보가 설명하는 튜토리얼.                 // UI01_Alarm
        eDungeon,                   // 던전 건물 짓는걸 설명하는 튜토리얼.              // UI05_Dungeon
        eBattleReward,
        eMonsterSet,                // 몬스터를 배치하는 방법 튜토리얼.
        eBattle,                    // 던전 전투 방법 설명.
        eDungeonSet,                // 던전 건물 배치하는 방법 선택하는 튜토리얼.
        /// <summary>
        /// eRoomSpecialModiList (7) comes before eRoomSpecialModi (8) here. UIActionType has them
        /// the other way round, as 3 and 2, so a cast between the two enums pairs the wrong
        /// members.
        /// </summary>
        eRoomSpecialModiList,
        eRoomSpecialModi,
        eMonsterSpeicalModi, // 몬스터 특성 튜토리얼.
        eMonsterSpeicalModiList, // 몬스터 특성 몬스터 리스트 튜토리얼.
        eBattleMode,
    }
}
