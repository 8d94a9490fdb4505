/*
 * Numbers the game's screens and popups 0 to 25 after eNone. Several names match TutorialKinds
 * members with other values; eBattle, for example, is 7 here and 5 there.
 */
namespace CALMENO
{
    public enum UIActionType
    {
        eNone = -1,
        eMonsterSpeicalModi = 0, // 몬스터 특성.
        eMonsterSpeicalModiList, // 몬스터 특성 몬스터 리스트.
        eRoomSpecialModi, // 던전 특성 
        eRoomSpecialModiList, // 던전 전성 던전 리스트.
        eCompareAndList, // 비교 & 몬스터 리스트
        eStartOption, // 게임 시작 카드
        eQuest, // 게임 미션 / 퀘스트 
        eBattle, // 전투 창
        eBattleReward, // 전투 보상 창
        eBattleResult, // 전투 결과 창
        eActionCardTree, // 선택지 카드 트리 창
        eCardSelector, // 선택지 카드 창
        eViewCardList, // 선택지 카드 창
        eTopbarViewCard, // 선택지 카드 창
        eActionDealer, //상인 
        eActionEvent, // 이벤트
        eDungeonSet, // 던전 띄우기 & 넓히기
        eMonsterSet, // 출격 
        eEndBossBattle, // 보스 레이드 / 최종 보스
        eMonsterCompose, // 몬스터 합성
        eUnitSkillChange, // 영웅 & 몬스터 스킬 변경
        /// <summary>
        /// eRoomExchange (21), eHeroUpgrade (22) and eRoomUpgrade (23) share names with TaskKey
        /// members valued 12, 13 and 6, so a task cannot be turned into its screen by cast.
        /// </summary>
        eRoomExchange, // 던전 건물교체
        eHeroUpgrade, // 영웅강화
        eRoomUpgrade, // 던전건물강화
        eMonsterSale, // 몬스터 판매
        eFreeSelectItem,
    }
}
