/*
 * Gives one integer to every skill, counted from eSlime at 0 with no later explicit value, so a
 * member's number is its position. Monster skills come first (eSlime 0 to eMimic 33), then
 * monster-girl skills (34 to 55), then the demon lord's skills from eAttack at 56. After those
 * come grouped skills, named characters, bosses, other units and equipment effects, ending at
 * eEqSunScepter 220.
 */
namespace CALMENO
{
    /// <summary>
    /// Inserting anything before the end renumbers every later skill, so a skill held as an integer
    /// elsewhere would change meaning without any error. A SkillKey left at its default is 0, which
    /// is eSlime, not eNone.
    /// </summary>
    public enum SkillKey
    {
        // 몬스터
        eNone = -1,
        /// <summary>
        /// eSlime would follow -1 as 0 anyway; the explicit value only makes the start visible.
        /// </summary>
        eSlime = 0, // 슬라임
        eDarkSlime, // 다크 슬라임
        eKingSlime, // 킹 슬라임
        eImp, // 임프
        eGoblin, // 고블린
        eSkeleton, // 스켈레톤
        eSkeletonKnight, // 스켈레톤 나이트
        eZombie, // 좀비
        eMummy, // 미라
        eSalamander, // 살라맨더
        eLizardman, // 리자드맨
        eHarpy, // 하피
        eOrc, // 오크
        eHighOrc, // 하이오크
        eHellHound, // 헬하운드
        eCerberos, // 케르베로스
        eGargoyle, // 가고일
        eDireWolf, // 다이어울프
        eWerewolf, // 늑대인간
        eGolem, // 골렘
        eIceGolem, // 아이스 골렘
        eBat, // 박쥐
        eSahagin, // 사하긴
        eNightmare, // 나이트메어
        eMinotaur, // 미노타우로스
        eMinotaurKing, // 미노타우로스 킹
        eOgre, // 오우거
        eCyclops,  // 사이클롭스
        eLich, // 리치
        eReaper, // 리퍼
        eEnt, // 엔트
        ePheonix, // 불사조
        eDullahan, // 듈라한
        eMimic, // 미믹

        // 몬스터 걸
        eMinotaurGirl, // 미노타우로스 걸
        eOrcGirl, // 오크 걸
        eGoblinGirl, // 고블린 걸
        eEntGirl, // 엔트 걸
        eNymphGirl, // 님프 걸
        eImpGirl, // 임프 걸
        eHellhoundGirl, // 헬하운드 걸
        eSalamanderGirl, // 살라만 걸
        eNightmareGirl, // 나이트메어 걸
        eSlimeGirl, // 슬라임 걸
        eLizardmanGirl, // 리자드맨 걸
        eSuccubusGirl, // 서큐버스 걸
        eDeathknightGirl,   // 데스나이트 걸
        ePheonixGirl,       // 불사조 걸
        eMedusaGirl, // 메두사 걸
        eIfritGirl, // 이프리트 걸
        eNagaGirl, // 나가 걸
        eReaperGirl, // 리퍼 걸
        eGhoulGirl, // 구울 걸
        eGargoyleGirl, // 가고일 걸
        eLichGirl, // 리치 걸
        eVampireGirl, // 뱀파이어 걸
        

        // 마왕
        eAttack, // 급습
        eHide, // 그림자 숨기
        eTeleport, // 장소 이동
        eTownPortal, // 귀환
        eInvisibility, // 투명화
        eSurvivalInstinct, // 생존 본능
        eNarrowEscape, // 위기 모면
        eIntuition, // 직감

        // 물리 피해
        eVanguard,              // 선구자
        eJuggernaut,            // 저거넛
        eMagicWeapon,           // 마법 무기

        // 마법 피해
        eAntiMagicRune,         // 마법 방어 룬
        eSilverWeapon,          // 은빛 무기
        eLegendWeapon,          // 전설의 무기

        // 회복
        eHolyWeapon,            // 신성한 장비
        eSilverArmor,           // 은빛 갑옷
        eLegendArmor,           // 전설의 갑옷
        eGraceofGoddness,       // 여신의 은총
        eBlindingLight,         // 눈부신 빛
        eJudgementLight,        // 심판의 빛
        eMassDispel,            // 정화술
        eHolySplendor,          // 신성한 광휘
        eGodBless,              // 신의 축복
        eHolySacrifice,         // 신성한 희생
        eHolyResponse,          // 성령의 응답
        eDivinity,              // 신성

        // 보조
        eSafeGuard,             // 고결
        eMysticOne,             // 신비한 체인 가드
        eCommander,             // 통수

        // 탱커
        eParry,                 // 정신 무장
        eStonSkin,              // 돌 피부
        eStealSkin,             // 강철 피부
        eDiamondSkin,           // 다이아몬드 피부
        eRunewardSkin,          // 룬의 가호 피부
        eBreakArmor,            // 일격 방어구
        eExposeArmor,           // 갑옷 해체
        eBreakWeapon,           // 일격 무기
        eDisarm,                // 무장 해체
        eDemoralShout,          // 사기 저하 고함
        eCorrosion,             // 부식
        
        // 딜러
        eSwift,                 // 신속 
        eReflexes,              // 신경반사
        ePrescience,            // 예지

        // 스킬투사
        eFightPower,            // 전투력 강화
        eTaunt,                 // 도발 스킬
        eChallengingShout,      // 도발의 외침

        // 전사
        eSmash,                 // 강타
        eEarthQuake,            // 지진
        eTenacity,              // 강인함

        // 도적
        eCleave,                // 쪼개기
        eShank,                 // 난도질
        eBladeStorm,            // 칼날 폭풍

        // 검투사
        eMultistrike,           // 연속 베기 / 다중 타격
        eGarrote,               // 모가지 조르기

        // 마법사    
        eMagicMissile,          //마력탄
        eFirebolt,              // 화염 토르 / 불화살
        eFrostNova,             // 서리 토르
        eFrostBolt,             // 서리 화살 / 얼음 토르
        eRunePrison,            // 룬 감옥
        eMagicBlade,            // 마력의 칼날 / 미스릴웨폰
        eAmplifyMagic,          // 마법 증폭
        eMagicExplosion,        // 마력 폭발

        // 보호막
        eForceShield,           // 포스 실드
        eForceWall,             // 포스 방벽

        // 버프류
        eHaste,                 // 신속한 발걸음
        eMassHaste,             // 전농 신속

        // 공격적 흡혈
        eVamp,                  // 뱀파이어
        eBloodyFang,            // 피의 송곳니
        eBloodlust,             // 피보라
        eRedMoon,               // 붉은 달

        // 집행
        eExecutioner,           // 집행자의 갈퀴
        eExcute,                // 처형

        // 회복
        eBodyofUndeath,         // 언데드의 육체
        eUnnaturalRegen,        // 부자연스러운 재생능력
        eDemonCunning,          // 악마의 교활간

        // 치유
        eHeal,                  // 회복 마법
        eCircleofHealing,       // 치유의 원

        // 마법방어 버프
        eFeint,                 // 속임 / 가짜 동작

        // 방패가 있을때
        eShieldBlock,           // 실드 막기
        eShieldWall,            // 방패벽

        // 보호막
        eAbsoluteBarrier,       // 절대 방벽

        // 디버프
        eSmokeBomb,             // 연기 폭탄
        eSandSpray,             // 모래 난사
        eSandStorm,             // 모래폭풍
        eBlind,                 // 눈멀게


        ////////////////////////////////////////////////////////
        //        - MW -        //

        eMindEye,               // 심안
        eThetis,                // 테티스
        eArachne,               // 아라크네
        eCleopatra,             // 클레오파트라
        eSuparna,               // 수파르나
        eFairy,                 // 요정
        eWhiteFang,             // 흰옷 송곳니 : 골든 마우스
        eShiva,                 // 시바
        eSephiroth,             // 세피로스
        eBaphomet,              // 바포메트

        //        - BOSS -        //

        eDeathknight,           // 데스나이트
        eRedWyvern,             // 적룡
        eDryad,                 // 드라이어드
        eBoneDragon,            // 본드래곤
        eFireImp,               // 화염 임프/파이어 임프
        eFlameHound,            // 불꽃 악령 사냥개
        eFireGolem,             // 용암 골렘
        eSkullHound,            // 역대 사냥개
        eShadowmare,            // 악몽 꿩
        eAcientMummy,           // 고대 대제사장

        ////////////////////////////////////////////////////////
        //        - ETC -       //
        eFetish,                // 부적술사
        eDruid,                 // 드루이드
        eHoneyBee,              // 꿀벌
        eMermaid,               // 인어 전사
        eWaterGolem,            // 물의 골렘
        eSeaDrake,              // 해룡
        eNun,                   // 비구니
        eBiologist,             // 생물학자
        eGunner,                // 건맨
        eEngineer,              // 정비사
        eSamurai,               // 사무라이
        eMaid,                  // 메이드
        eBerseker,              // 버서커
        eLancer,                // 기사
        eAssasin,               // 어쌔신
        eEskimo,                // 에스키모
        eTamer,                 // 테이머
        eDancer,                // 댄서
        eBlackknight,           // 흑기사
        eSaint,                 // 사제
        eSeraphim,              // 세라핌

        ////////////////////////////////////////////////////////
        //        - Equip -       //
        // - hammer - // mace, sledgehammer
        eEqConfuseStaff,        // 현혹의 지팡이
        eEqCurseStaff,          // 저주의 지팡이
        eEqRulerStaff,          // 제국의 지팡이

        // - glove - //
        eEqSpikeGlove,          // 가시 장갑
        eEqDarkGlove,           // 어둠 장갑
        eEqRulerGlove,          // 제국의 장갑

        // - seeker - // FIRST
        eEqSunSeeker,            // 햇빛 탐색자
        eEqDarkSeeker,           // 암흑 탐색자
        eEqEarthGuardian,        // 대지의 수호자

        // - axe - //  DPS
        eEqBlackAxe,              // 흑광의 도끼
        eEqFrostAxe,              // 서리의 도끼
        eEqFallenAxe,             // 퇴락의 도끼
        eEqAbyssHammer,         // 심연의 해머 / 깊은 해머
        eEqCharmHammer,         // 매혹의 해머
        eEqBoneHammer,          // 뼈다귀 해머
        eEqCrystalHammer,       // 수정 해머

        // - ETC - //
        eOverspeed,             // 신속성
        eProtectRune,           // 보호 마법 룬
        eBattleRage,            // 회심의 분노
        eElectricWeapon,        // 전광 무기
        ePoisonedWeapon,        // 맹독 무기
        eElectricArmor,         // 전광 갑옷
        eInitiative,                // 선제공격


        // - Armor - // DEF
        ePlateArmor,            // 판금 갑옷
        eChainMailArmor,        // 사슬 갑옷
        eLeatherArmor,          // 가죽 갑옷

        // - ETC - //
        eBigbang,               // 빅뱅 DPS
        eHolyFlame,             // 신성의 불꽃 GDPS

        ////////////////////////////////////////////////////////
        //        - Equip Dummy -       //
        eValor,

        eEqVolcano,             // 화산 도끼
        eEqVenom,               // 독사 도끼
        eEqDeathGrip,           // 사신 도끼
        eEqAvalanche,           // 눈사태 도끼

        eShieldBash,            // 방패 치기
        eRegenSteel,           // 재생 강철

        eEqRuneAxe,             // 룬 도끼
        eEqBowofLight,          // 광채의 활
        eEqLightGrip,           // 광채의 완장
        eEqSunScepter,          // 햇빛의 권장

    }
}
