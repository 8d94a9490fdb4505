/*
 * Identifies each purchasable package by position after eNone at -1: the original packs run 0 to
 * 13, the awakening packs 14 to 21 and the three regional skin packs 22 to 24.
 */
namespace CALMENO
{
    public enum ShopID
    {
        eNone = -1,                     // 없음.
        eOriMawangPack,                 // 음모의 마왕 패키지              (IAP_MawangPack)
        eOriAutoPack,                   // 자동화 패키지                    (IAP_AutoPack)   
        eOriMawangFullPack,             // 마왕의 재능 패키지              (IAP_MawangFullPack) 
        eOriBoostPack,                  // 효율의 아침 패키지              (IAP_BoostPack) 
        eOriMonsterPack,                // 마수의 음모 패키지              (IAP_MonsterPack) 
        eOriMonsterFullPack,            // 방어는 공격에게 맡겨 패키지     (IAP_MonsterFullPack) 
        eOriRoomPack,                   // 발바닥에서 무덤가까지 패키지    (IAP_RoomPack) 
        eOriDungeonPack,                // 지하에서 스며들 듯 천천히 패키지    (IAP_DungeonPack) 
        eOriRebecca,                    // 검은 옷과 검은 마음 패키지     (IAP_Rebacca)
        eOriEmma,                       // 싸우는 자리에 욕심을 들고 패키지 (IAP_Emma)
        eOriTania,                      // 아귀는 재치있게 저승은 심심하지 않게 패키지 (IAP_Tania)
        eOriFloria,                     // 살아있는 인형의 놀랍고도 이상한 나라의 패키지 (IAP_Floria)
        eOriMeriel,                     // 다시 온 민들레의 바람 패키지 (IAP_Meriel)
        eOriInheritMonster,             // 초월자의 눈도장 패키지         (IAP_InheritMonster)

        /// <summary>
        /// ValueKey repeats these names with other numbers. eOriMawangPack is 0 here and 10098
        /// there, and eAwkMawangPack is 14 here and 30002 there. An offset of 10098 or 29988 holds
        /// only inside each of those runs, and eKrMWSkinPack (22 here, 30012 there) follows
        /// neither, so convert between the two by name, not by arithmetic.
        /// </summary>
        eAwkMawangPack,                 // 마왕의 재능                          (IAP_Mawang)
        eAwkMawangFullPack,             // 마왕의 군대                          (IAP_MawangArmy)
        eAwkEquipPack,                  // 장비제작 영역 해금 확장 5%          (IAP_Equip)
        eAwkSkillPack,                  // 마법부여 영역 해금 확장 5%          (IAP_Skill)
        eAwkRoomPack,                   // 던전제작 영역 해금 확장 5%          (IAP_Room)
        eAwkDungeonPack,                // 던전 영역 확장 1칸                  (IAP_Dungeon)
        eAwkMonContainer,               // 몬스터 보관함 영역 해금 확장 5%     (IAP_MonContainer)
        eAwkRoomContainer,              // 방어구 보관함 영역 해금 확장 5%     (IAP_RoomContainer)

        eKrMWSkinPack,
        eCnMWSkinPack,
        eJpMWSkinPack,
    }
}
