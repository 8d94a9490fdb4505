/*
 * Numbers task kinds from eUnDeploy 0 to eReadBook 14. The trailing numbers in the comments record
 * these values and go stale if a member moves.
 */
namespace CALMENO
{
    public enum TaskKey
    {
        /// <summary>
        /// eNone at -1 keeps eUnDeploy at 0; eRoomUpgrade (6), eRoomExchange (12) and eHeroUpgrade
        /// (13) differ from the UIActionType members of the same names.
        /// </summary>
        eNone = -1,
        eUnDeploy,          // 출격 : 0
        eGeneralBattle,     // 일반 전투 : 1
        eSpecialBattle,     // 특수 전투 : 2
        eBossBattle,        // 보스 전투 : 3
        eRest,              // 휴식 : 4
        eDungeon,           // 던전 건설 : 5
        eRoomUpgrade,       // 방 업그레이드 : 6
        eMonUpgrade,        // 몬스터 업그레이드 : 7
        eDealer,            // 악덕상인 : 8
        eEvent,             // 이벤트 : 9
        eTreasure,          // 보물방 : 10
        eAstrologer,        // 점성술사 : 11
        eRoomExchange,      // 던전 건물교체 : 12
        eHeroUpgrade,       // 영웅강화 : 13
        eReadBook,          // 금지된 서적 확인 : 14
    }
}
