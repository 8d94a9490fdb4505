/*
 * Numbers every dungeon room upward from eNone at -1. No member after eNone has an explicit value,
 * so each room's integer is its position: eDarkRoad is 0, eRock is 25 and eFoundry, the last, is
 * 108. The headings are comments only and do not change the count.
 */
namespace CALMENO
{
    /// <summary>
    /// Inserting, removing or reordering a member shifts every later number, so a room held
    /// anywhere as an integer would then read as a different room. Earlier rooms keep their values
    /// only when new rooms are added after eFoundry.
    /// </summary>
    public enum RoomKey
    {
        /// <summary>
        /// eNone takes -1 so that 0 stays eDarkRoad; a RoomKey field left at its default is
        /// therefore eDarkRoad, not eNone.
        /// </summary>
        eNone = -1,
        eDarkRoad, // 어둠의 길
        eHeal, // 치유의 방
        ePurify, // 정화의 방
        eBless, // 축복의 방
        ePower, // 권능의 방
        eProtect, // 수호의 방
        eLuck, // 행운의 방
        eDoubleTrap, // 이중 함정의 방
        eLounge, // 휴식의 방
        eHatchery, // 부화소
        eMeditate, // 명상의 방
        eBattle, // 사투장
        eArena, // 검투 경기장
        eFury, // 격노의 방
        eBarrier, // 결계의 방
        eExcess, // 과함의 방
        eLazy, // 나태의 방
        eDarkness, // 어둠의 방
        eAmbush, // 매복의 방
        eSolitude, // 고독의 방
        eSwordShield, // 창과 방패의 방
        eFrenzy, // 광기의 방
        eAmplify, // 증폭의 방
        eGiant, // 거대화의 방
        eIronMaiden, // 철의 처녀
        eRock, // 구르는 바위

        /////////////////////
        // - Event room - 
        eHole, // 구덩이 함정
        eArrow, // 화살 함정
        eReturn, // 귀환의 방
        eCurse, // 구속의 방
        eGillotin, // 단두대
        eIce, // 얼음의 방
        eVenom, // 독약의 방
        eThunder, // 번개의 방
        eExplode, // 폭발의 방

        /////////////////////
        // - Additional Monster Room - 
        eTwisted, // 꼬인 길
        eHungry, // 허기의 방
        eIncinerate, // 삭히는 방
        eIgnite, // 점화 방
        eExtract, // 추출의 방
        eBetray, // 배신의 방
        eTempt, // 유혹의 방
        eBlitz, // 급습의 방
        eVamp, // 흡혈의 방
        eExploit, // 악용의 방
        eSacrifice, // 희생의 방

        /////////////////////
        // - Additional Trap Room - 
        eOpertaion, // 작전 개시

        /////////////////////
        // - Joker Room - 
        eDoubleGiant, // 이중 거대화
        eTripleGiant, // 삼중 거대화

        /////////////////////
        // - Additional Trap Room - 
        eBallista, // 투창기
        eResearch, // 연구
        eCombust, // 소모
        eGunpowder, // 화약
        eMeteor, // 운석
        eSkewer, // 꼬치
        ePhosgene, // 포스겐
        
        // - Additional Monster Room - 
        eMultishot, // 다중 사격
        eArrowrain, // 화살비

        /////////////////////
        // - Joker Room - 
        ePoisonArrow, // 독화살
        eIceBolt, // 얼음화살
        eLightning, // 전격
        eStaticField, // 정전기장
        eChainLightning, // 연쇄 전기
        eElectricLeakage, // 누전 (제너럴)

        /////////////////////
        // - Additional Monster Room - 
        eHaste, // 질주
        eTailwind, // 순풍

        // - Additional Trap Room - 
        eWarHorn, // 전쟁의 나팔
        eFear, // 공포 (히드라 트랩룸)
        eScream, // 비명
        eDarkVeil, // 어둠의 장막

        /////////////////////
        // - Additional Monster Room - 
        eChaosbolt, // 카오스 볼트
        eRainOfChaos, // 혼돈의 비

        // - Additional Trap Room - 
        eOverawe, // 위압

        // - Additional Monster Room - 
        eFrostwind, // 한파
        // - Additional Trap Room - 
        eIceHole, // 함정: 빙하
        eFrostStorm, // 혹한의 방

        // - Additional Monster Room - 
        eFireStrike, // 마법 화살
        eFireStorm, // 화염의 방
        
        // - Joker Room - 
        eDynamite, // 다이너마이트
        eHugeMeteor, // 혜성 낙하

        /////////////////////
        // - Additional Monster Room - 
        eBloodAltar, // 혈주의 방
        eBloodlust, // 혈광
        eBloodpool, // 혈
        eSprout, // 새싹
        eTreeofLife, // 생명의 나무
        eHealingWind, // 치유의 바람

        /////////////////////
        // - Additional Trap Room - 
        eHugeRoom, // 함정: 민둥산
        eSmashBattle, // 초토화

        // - Additional Monster Room - 
        eDisease, // 만연
        eInfect, // 감염
        
        // - Joker Room - 
        ePlague, // 역병

        /////////////////////
        // - Additional Monster Room - 
        eCemetery, // 공동묘지
        eGraveyard, // 무덤

        // - Additional Trap Room - 
        eMirror, // 빛의 방
        ePrism, // 광채의 방

        // - Additional Monster Room - 
        eSteelShield, // 강철 방패
        eIronWall, // 철벽
        eIronCurtain, // 광쇄
        eIronSpike, // 강철 가시
        eThornbush, // 가시의 방
        eRevenge, // 복수의 방
        eBloodShield, // 혈철 방패
        eAbsolute, // 절대의 방
        eFlameBlossom, // 불꽃 꽃밭
        ePoisonousWeed, // 독초
        eThunderBlossom, // 번개 꽃밭
        
        //- Joker Room - 
        eSpecialOperation, // 특별 작전
        eBlacksmith, // 대장간
        eFoundry, // 주조소
    }
}
