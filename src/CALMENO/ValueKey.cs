/*
 * Keys for saved values, grouped by explicit number ranges: run settings below 1000, UID keys at
 * 1001 to 1003, cumulative counters at 2001 to 2017, unlock and relic flags from 10001, packages
 * from 10097 and 30001, and later additions from 11001. Members without a value count up from the
 * one before, so growing such a run can push it into the next explicit number. C# accepts two
 * members with the same value without any warning, and they then become indistinguishable.
 */
namespace CALMENO
{
    /// <summary>
    /// Each key is known by its integer, so changing a number means a value kept under the old
    /// number is no longer reached through that name.
    /// </summary>
    public enum ValueKey
    {
        /// <summary>
        /// An unset ValueKey is 0, which is eBeginMonster, not eNone.
        /// </summary>
        eNone = -1,
        eBeginMonster = 0, // 시작 몬스터
        eBeginRoom = 1, // 시작 룸

        eRebirth = 10,
        eDifficult = 11, // 인게임 난이도
        eBossBattle = 12,
        eUserRebirthExp = 13,
        eUserRebirthLv = 14,
        eClearDifficult = 15,

        eGold = 101,
        eRebirthPt = 102,
        eMaseog = 103,

        eMonsterHP = 121,
        eMonsterHPRate = 122,
        eMonsterATK = 123,
        eMonsterATKRate = 124,
        eMonsterDEF = 125,
        eMonsterDEFRate = 126,
        eTrapDamage = 127,
        eTrapDamageRate = 128,

        eReview = 201,                  // 리뷰 밤짐.
        eImsorryForbidden = 202,        // 이 진실을 마주하는 이는 마왕님 뿐입니다... 메시지를 보여주는지.
        /// <summary>
        /// Records whether a score has reached int.MaxValue, the largest value an int can hold; a
        /// score kept as an int cannot pass it.
        /// </summary>
        eScoreUnlimitFromIntMaximum = 203, // 2147483647 달성 여부.
        
        // 저장하기 용으로만 쓰는 것, 
        eMonsterUID             = 1001,
        eBluePrintUID           = 1002,
        eHeroUpgradeUID         = 1003,

        //  업적 및 이벤트 관련된 대기 수치들.
        //#######################
        // 1. 누적 카운팅.
        eNormalHeroKill =   2001,           // 1.일반 용사 처치
        eEliteHeroKill  =   2002,           // 2.정예 용사 처치
        eBossKill       =   2003,           // 3.보스 처치(우두머리)
        ePassDay        =   2004,           // 4.경과한 날
        eEventPass      =   2005,           // 5.이벤트 통과
        eMWRein        =   2006,           // 6.마왕합성하기 -> 유닛 성장 수치 누적 -> 리롤 판으로

        eMonsterCompose     =   2007,       // 69.몬스터 합성 카운트.
        eRoomChange         =   2008,       // 69.마왕합성하기
        eRoomRein           =   2009,       // 69.마왕 재설정 
        eGetMonEquipment    =   2010,       // 69.몬스터 유물 획득

        // 상점 아이템 구매 카운트
        eStoreBuyEgg            =   2011,   // 몬스터 알 
        eStoreBuyMonCompose     =   2012,   // 몬스터 재료 
        eStoreBuyMWCompose      =   2013,   // 마왕 재료 
        eStoreBuyBuild          =   2014,   // 던전 건물 
        eStoreBuyRoomModi       =   2015,   // 던전 건물 변종 
        eStoreBuyMonModi        =   2016,   // 몬스터 변종 
        eChangeUnitSkill        =   2017,   // 스킬 변경 

        //#################
        eExtract                =   10001,
        eResearch               =   10002,
        eAutoPower              =   10003,
        eChoiceComposeMode      =   10004,

        eAddFortuneteller       =   10005,
        eMWSecurity             =   10006,

        // 마왕 시작 LV 
        eMWStartLv              =   10007,
        eStartGold              =   10008,
        eStartRelic             =   10009,
        eStartMonster           =   10010,

        eSuccessionMon          =   10011,
        eSuccessionRoom         =   10012,
        eSuccessionSkillCnt     =   10013,
        eRareMonPro             =   10014,
        eMWMino                 =   10015,
        eMWRich                 =   10016,
        eMWIfrit                =   10017,
        eMWNymph                =   10018,
        eMWMermaid              =   10019,
        eDungeonExpand          =   10020,

        eReduceEquipGrade0Rate  =   10021,
        eReduceEquipGrade1Rate  =   10022,
        
        /// <summary>
        /// The digits in these names do not follow the values: eUnit26 to eUnit36 are 10023 to
        /// 10033, and eUnit136 continues at 10034 up to eUnit147 at 10045.
        /// </summary>
        eUnit26                 =   10023,
        eUnit27                 =   10024,
        eUnit28                 =   10025,
        eUnit29                 =   10026,
        eUnit30                 =   10027,
        eUnit31                 =   10028,
        eUnit32                 =   10029,
        eUnit33                 =   10030,
        eUnit34                 =   10031,
        eUnit35                 =   10032,
        eUnit36                 =   10033,
        eUnit136                =   10034,
        eUnit137                =   10035,
        eUnit138                =   10036,
        eUnit139                =   10037,
        eUnit140                =   10038,
        eUnit141                =   10039,
        eUnit142                =   10040,
        eUnit143                =   10041,
        eUnit144                =   10042,
        eUnit145                =   10043,
        eUnit146                =   10044,
        eUnit147                =   10045,

        /// <summary>
        /// These room keys have no fixed offset to RoomKey: eRoomBetray is 10046 while
        /// RoomKey.eBetray is 40, and eRoomTripleGiant is 10052 while RoomKey.eTripleGiant is 48.
        /// </summary>
        eRoomBetray             =   10046,
        eRoomTempt              =   10047,
        eRoomBlitz              =   10048,
        eRoomVamp               =   10049,
        eRoomExploit            =   10050,
        eRoomSacrifice          =   10051,
        eRoomTripleGiant        =   10052,

        eRoomGunpowder          =   10053,
        eRoomMeteor             =   10054,
        eRoomArrowrain          =   10055,

        eRoomChainLightning     =   10056,
        eRoomElectricLeakage    =   10057,

        eRoomTailwind           =   10058,

        /// <summary>
        /// Relic keys run 10059 to 10089, and later relics appear at 11010, 11011 and from 11134,
        /// so relic keys do not share one range.
        /// </summary>
        eRelicShieldMWRoom      =   10059,
        eRelicDefMWRoomHero     =   10060,
        eRelicRdcDmgToMW        =   10061,
        eRelicRdcDmgAllMonster  =   10062,
        eRelicRdcAtkAllHero     =   10063,

        eRelicFearIncDmg        =   10064,
        eRelicUndeadAddShield   =   10065,
        eRelicDeadlyIncAtk      =   10066,
        eRelicUndeadOnStart     =   10067,
        eRelicUndeadIncAtk      =   10068,
        eRelicRagebombRemainRage  =   10069,
        eRelicRageRdcDmg        =   10070,
        eRelicSplitVulAddRage   =   10071,
        eRelicRageOnStart       =   10072,
        eRelicShoutHealMW       =   10073,
        eRelicBurnIncDmg        =   10074,
        eRelicHasteRdcDmg       =   10075,
        eRelicHasteIncEffectByStack     =   10076,
        eRelicBurnGiveHasteByAttack     =   10077,
        eRelicBurnAddDmgByHP    =   10078,
        eRelicAbsorbAddBlock    =   10079,
        eRelicDmgToRegen        =   10080,  
        eRelicAbsorbAddFocusOnActive    =   10081,
        eRelicRegenDecRdc       =   10082,  
        eRelicRegenToArmor      =   10083,
        eRelicSlowIncTrapDmg    =   10084,
        eRelicDazeOnStart       =   10085,
        eRelicSlowIncDmgByStack =   10086,
        eRelicDazeAddSlow       =   10087,  
        eRelicStunIncDmg        =   10088,
        eRelicDazeRdcMoveSpd    =   10089,

        /// <summary>
        /// eMWBonusExp1001 to 1007 are 10090 to 10096, so suffix minus 1001 plus 10090 gives the
        /// value only for these seven; eMWBonusExp1008 is 11084.
        /// </summary>
        eMWBonusExp1001         =   10090,
        eMWBonusExp1002         =   10091,
        eMWBonusExp1003         =   10092,
        eMWBonusExp1004         =   10093,
        eMWBonusExp1005         =   10094,
        eMWBonusExp1006         =   10095,
        eMWBonusExp1007         =   10096,

        // 상점
        eRebirthPack1           =   10097,

        /// <summary>
        /// From here the numbering is implicit. eOriMawangPack is 10098 and each member after it
        /// adds one, so eOriInheritMonster is 10111. The order matches ShopID's original packs 0 to
        /// 13, so ShopID plus 10098 names the same package only within this run.
        /// </summary>
        eOriMawangPack          =   10098,                 // 음모의 마왕 패키지               (IAP_MawangPack)
        eOriAutoPack,                                      // 자동화 패키지                    (IAP_AutoPack)       
        eOriMawangFullPack,                                // 마왕의 재능 패키지               (IAP_MawangFullPack) 
        eOriBoostPack,                                     // 효율의 아침 패키지               (IAP_BoostPack)      
        eOriMonsterPack,                                   // 마수의 음모 패키지               (IAP_MonsterPack)     
        eOriMonsterFullPack,                               // 방어는 공격에게 맡겨 패키지      (IAP_MonsterFullPack)
        eOriRoomPack,                                      // 발바닥에서 무덤가까지 패키지     (IAP_RoomPack)       
        eOriDungeonPack,                                   // 지하에서 스며들 듯 천천히 패키지 (IAP_DungeonPack)    
        eOriRebecca,                                       // 검은 옷과 검은 마음 패키지       (IAP_Rebacca)        
        eOriEmma,                                          // 싸우는 자리에 욕심을 들고 패키지 (IAP_Emma)           
        eOriTania,                                         // 아귀는 재치있게 저승은 심심하지 않게 패키지 (IAP_Tania)
        eOriFloria,                                        // 살아있는 인형의 놀랍고도 이상한 나라의 패키지 (IAP_Floria)
        eOriMeriel,                                        // 다시 온 민들레의 바람 패키지     (IAP_Meriel)         
        eOriInheritMonster,                                // 초월자의 눈도장 패키지           (IAP_InheritMonster) 
        // 설정
        eRandomKey,
        eRandomRebirthStoreKey,

        /// <summary>
        /// eNext restarts the numbering at 11001. eBattleSpeedx3 is 11002 and the seven wake keys
        /// take 11003 to 11009, exactly one below the explicit 11010 that follows. One more member
        /// in this run would give eMarielleWake 11010, the same value as eRelicDungeonExpandTop.
        /// </summary>
        eNext                   =   11001,
        eBattleSpeedx3,

        eLilithWake,
        eElizabethWake,
        eRebeccaWake,
        eEmmaWake,
        eTaniaWake,
        eFloriaWake,
        eMarielleWake,

        eRelicDungeonExpandTop      =   11010,
        eRelicDungeonExpandBottom   =   11011,

        eRoomExchange           =   11012,
        eMonsterContainer       =   11013,
        eRoomContainer          =   11014,

        /// <summary>
        /// eRoomChaosbolt to eRoomGraveyard are explicit and contiguous, 11015 to 11033.
        /// </summary>
        eRoomChaosbolt          =   11015,
        eRoomRainOfChaos        =   11016,
        eRoomOverawe            =   11017,
        eRoomFrostwind          =   11018,
        eRoomIceHole            =   11019,
        eRoomFrostStorm         =   11020,

        eRoomFireStrike         =   11021,
        eRoomFireStorm          =   11022,
        eRoomDynamite           =   11023,
        eRoomHugeMeteor         =   11024,

        eRoomBloodpool          =   11025,
        eRoomTreeofLife         =   11026,
        eRoomHealingWind        =   11027,
        eRoomHugeRoom           =   11028,
        eRoomSmashBattle        =   11029,


        eRoomDisease            =   11030,
        eRoomInfect             =   11031,
        eRoomPlague             =   11032,
        eRoomGraveyard          =   11033,

        /// <summary>
        /// These seven follow SkillKey.eOverspeed to eInitiative (198 to 204) in the same order, so
        /// each is its SkillKey value plus 10836.
        /// </summary>
        eSkillOverspeed         =   11034,
        eSkillProtectRune       =   11035,
        eSkillBattleRage        =   11036,
        eSkillElectricWeapon    =   11037,
        eSkillPoisonedWeapon    =   11038,
        eSkillElectricArmor     =   11039,
        eSkillInitiative        =   11040,

        /// <summary>
        /// eEuip30 to eEuip45 are 11041 to 11056; as with the eUnit keys, the digit in the name is
        /// not the offset.
        /// </summary>
        eEuip30                 =   11041,
        eEuip31                 =   11042,
        eEuip32                 =   11043,
        eEuip33                 =   11044,
        eEuip34                 =   11045,
        eEuip35                 =   11046,
        eEuip36                 =   11047,
        eEuip37                 =   11048,
        eEuip38                 =   11049,
        eEuip39                 =   11050,
        eEuip40                 =   11051,
        eEuip41                 =   11052,
        eEuip42                 =   11053,
        eEuip43                 =   11054,
        eEuip44                 =   11055,
        eEuip45                 =   11056,

        /// <summary>
        /// eSuccessionMon2 and eSuccessionRoom2 are distinct keys from eSuccessionMon (10011) and
        /// eSuccessionRoom (10012). Likewise eMWSecurity2, eMWStartLv2 and eStartGold2 are distinct
        /// from 10006, 10007 and 10008.
        /// </summary>
        eSuccessionMon2         =   11057,
        eSuccessionRoom2        =   11058,

        eMWSecurity2         =   11059,
        // 마왕 시작 LV 
        eMWStartLv2              =   11060,
        eStartGold2              =   11061,

        /// <summary>
        /// Skin keys go character by character in Kor, Jpn, Chn order from 11062 to 11082, the same
        /// order as UnitSkinKey 14 to 34, so a UnitSkinKey value plus 11048 gives its key here. The
        /// dummies from 11085 to 11105 keep that order at plus 11071, but the eIrea skins
        /// (UnitSkinKey 36 to 38, here 11106 to 11108) follow neither offset.
        /// </summary>
        eSkinLilithKor          =   11062,      // 릴리스 한국 스킨.
        eSkinLilithJpn          =   11063,      // 릴리스 일본 스킨.
        eSkinLilithChn          =   11064,      // 릴리스 중국 스킨.
        eSkinElizabethKor       =   11065,      // 엘리자베스 한국 스킨.
        eSkinElizabethJpn       =   11066,      // 엘리자베스 일본 스킨.
        eSkinElizabethChn       =   11067,      // 엘리자베스 중국 스킨.
        eSkinRebeccaKor         =   11068,      // 레베카 한국 스킨.
        eSkinRebeccaJpn         =   11069,      // 레베카 일본 스킨.
        eSkinRebeccaChn         =   11070,      // 레베카 중국 스킨.
        eSkinEmmaKor            =   11071,      // 엠마 한국 스킨.
        eSkinEmmaJpn            =   11072,      // 엠마 일본 스킨.
        eSkinEmmaChn            =   11073,      // 엠마 중국 스킨.
        eSkinTaniaKor           =   11074,      // 타냐 한국 스킨.
        eSkinTaniaJpn           =   11075,      // 타냐 일본 스킨.
        eSkinTaniaChn           =   11076,      // 타냐 중국 스킨.
        eSkinFloriaKor          =   11077,      // 플로리아 한국 스킨.
        eSkinFloriaJpn          =   11078,      // 플로리아 일본 스킨.
        eSkinFloriaChn          =   11079,      // 플로리아 중국 스킨.
        eSkinMaryelleKor        =   11080,      // 메리엘 한국 스킨.
        eSkinMaryelleJpn        =   11081,      // 메리엘 일본 스킨.
        eSkinMaryelleChn        =   11082,      // 메리엘 중국 스킨.

        eMonsterBan             =   11083,
        eMWBonusExp1008         =   11084,

        // 더미 캐릭터.
        eSkinLilithKorDummy         =   11085,     // 릴리스 한국 스킨 더미.
        eSkinLilithJpnDummy         =   11086,     // 릴리스 일본 스킨 더미.
        eSkinLilithChnDummy         =   11087,     // 릴리스 중국 스킨 더미.
        eSkinElizabethKorDummy      =   11088,     // 엘리자베스 한국 스킨 더미.
        eSkinElizabethJpnDummy      =   11089,     // 엘리자베스 일본 스킨 더미.
        eSkinElizabethChnDummy      =   11090,     // 엘리자베스 중국 스킨 더미.
        eSkinRebeccaKorDummy        =   11091,     // 레베카 한국 스킨 더미.
        eSkinRebeccaJpnDummy        =   11092,     // 레베카 일본 스킨 더미.
        eSkinRebeccaChnDummy        =   11093,     // 레베카 중국 스킨 더미.
        eSkinEmmaKorDummy           =   11094,     // 엠마 한국 스킨 더미.
        eSkinEmmaJpnDummy           =   11095,     // 엠마 일본 스킨 더미.
        eSkinEmmaChnDummy           =   11096,     // 엠마 중국 스킨 더미.
        eSkinTaniaKorDummy          =   11097,     // 타냐 한국 스킨 더미.
        eSkinTaniaJpnDummy          =   11098,     // 타냐 일본 스킨 더미.
        eSkinTaniaChnDummy          =   11099,     // 타냐 중국 스킨 더미.
        eSkinFloriaKorDummy         =   11100,     // 플로리아 한국 스킨 더미.
        eSkinFloriaJpnDummy         =   11101,     // 플로리아 일본 스킨 더미.
        eSkinFloriaChnDummy         =   11102,     // 플로리아 중국 스킨 더미.
        eSkinMaryelleKorDummy       =   11103,     // 메리엘 한국 스킨 더미.
        eSkinMaryelleJpnDummy       =   11104,     // 메리엘 일본 스킨 더미.
        eSkinMaryelleChnDummy       =   11105,     // 메리엘 중국 스킨 더미.

        eSkinIreaKor                =   11106,     // 이레아 한국 스킨.
        eSkinIreaJpn                =   11107,     // 이레아 일본 스킨.
        eSkinIreaChn                =   11108,     // 이레아 중국 스킨.
        eSkinIreaKorDummy           =   11109,     // 이레아 한국 스킨 더미.
        eSkinIreaJpnDummy           =   11110,     // 이레아 일본 스킨 더미.
        eSkinIreaChnDummy           =   11111,     // 이레아 중국 스킨 더미.

        eRoomBan                    =   11112,     // 건물 전부 해금 번호.
        eRelicBan                   =   11113,     // 유물 전부 해금 번호.

        eRareRoomPro                =   11114,     // 희귀 건물 확률.

        eSuccessionMonsterLv        =   11115,     // 계승 몬스터 레벨.
        eEggMonsterLv               =   11116,     // 부화 몬스터 레벨.

        eSuccessionRoomExp          =   11117,     // 계승 건물 경험치.

        /// <summary>
        /// The implicit members in this run (eRoomPrism 11119, eRoomIronCurtain 11122,
        /// eRoomThornbush 11124, eRoomAbsolute 11127 to eRoomBlacksmith 11132) each land one below
        /// the next explicit value. Adding a member anywhere in the run therefore makes two keys
        /// share a number.
        /// </summary>
        eRoomMirror                 =   11118,     // 빛의 방.
        eRoomPrism,                                // 광채의 방.

        eRoomSteelShield            =   11120,      // 강철 방패.
        eRoomIronWall               =   11121,      // 철벽.
        eRoomIronCurtain,                           // 광쇄,
        eRoomIronSpike              =   11123,      // 강철 가시.

        eRoomThornbush,                             // 가시나무.
        eRoomRevenge                =   11125,      // 복수의 방.
        eRoomBloodShield            =   11126,      // 혈철 방패.
        eRoomAbsolute,                              // 절대의 방.
        eRoomFlameBlossom,                          // 불꽃 꽃밭.
        eRoomPoisonousWeed,                         // 독초,
        eRoomThunderBlossom,                        // 번개 꽃밭.
        eRoomSpecialOperation,                      // 특별 작전.
        eRoomBlacksmith,                            // 대장간.
        eRoomFoundry                =   11133,      // 주조소.

        // 신규 유물
        eRelicLittleCoin            =   11134,      // 조그마한 동전.
        eRelicBetrayIncChance,      // 덫의 원칙
        eRelicObeyIncDmg,           // 금기의 수칙
        eRelicPowerAddObeyInRate,   // 은빛 수정구
        eRelicBloodflowAddBloodlust,// 악마의 뿔
        eRelicStunAddUnforgiving,   // 어둠의 투구
        eRelicPoisonWithBurnDmg,    // 불타는 촛대
        eRelicCorpsebombWithBurn,   // 흉측한 뼈다귀
        eRelicFrostbiteEnterRoom,   // 서리낀 엽서
        eRelicMirrorOnStart,        // 광채 묻은 망토
        eRelicElasticOnStart,       // 팽팽해진 활
        eRelicFrostboltAddFrostbite,// 서리 송곳니 땅콩
        eRelicHarvestAddElastic,    // 소나기

        /// <summary>
        /// The bikini keys take 11147 to 11150, with each dummy one above its skin.
        /// </summary>
        eSkinLilithBikini           = 11147,    // 릴리스 비키니
        eSkinLilithBikiniDummy,
        eSkinElizabethBikini,                   // 엘리자베스 비키니
        eSkinElizabethBikiniDummy,

        // 복사본.
        eWakePack                   =   30001,        // 마왕의 재능 패키지                   (IAP_Mawang)
        eAwkMawangPack              =   30002,
        eAwkMawangFullPack,                            // 마왕의 군대 패키지                   (IAP_MawangArmy)
        eAwkEquipPack,                                 // 장비제작 영역 해금 확장 5%           (IAP_Equip)
        eAwkSkillPack,                                 // 마법부여 영역 해금 확장 5%           (IAP_Skill)
        eAwkRoomPack,                                  // 던전제작 영역 해금 확장 5%           (IAP_Room)
        eAwkDungeonPack,                               // 던전 영역 확장 1칸                   (IAP_Dungeon)
        eAwkMonContainer,                              // 몬스터 보관함 영역 해금 확장 5%      (IAP_MonContainer)
        eAwkRoomContainer,                             // 방어구 보관함 영역 해금 확장 5%      (IAP_RoomContainer)
        eKrCnJpMWSkinPack,                             // 각성의 시간                          (IAP_KrCnJpSkin)
        eKrCnJpMWSkinPackDummy,                        // 각성의 시간 더미
        eKrMWSkinPack,                                 // 애타게 만나는 마왕님 패키지          (IAP_KrSkin)
        eCnMWSkinPack,                                 // 영묘한 유혹 패키지                   (IAP_CnSkin)
        eJpMWSkinPack,                                 // 부끄러워도 계약이 우선 패키지        (IAP_JpSkin)
        eAdvancedPack,                                 // 「격」이트 2월호 유료 부록           (IAP_Advanced)
        eSummerMWSkinPack,
        eSummerMWSkinPackDummy,
    }
}
