/*
 * Numbers every character skin with explicit values: default skins 0 to 6, awakened skins 7 to 13,
 * regional skins 14 to 34 in Kor, Jpn, Chn order per character, then the eIrea skins 35 to 39 and
 * the bikini skins 40 and 41.
 */
namespace CALMENO
{
    public enum UnitSkinKey
    {
        // 기본 스킨.
        eNone = -1,
        /// <summary>
        /// The default and awakened blocks list the characters in the same order, so an awakened
        /// skin is its default plus 7: eTaniaDef is 4 and eTaniaWake is 11. eIreaDef (35) and
        /// eIreaWake (39) do not follow this rule.
        /// </summary>
        eLilithDef      = 0 , // 릴리스 기본 스킨.
        eElizabethDef   = 1 , // 엘리자베스 기본 스킨.
        eRebeccaDef     = 2 , // 레베카 기본 스킨.
        eEmmaDef        = 3 , // 엠마 기본 스킨.
        eTaniaDef       = 4 , // 타냐 기본 스킨.
        eFlorialDef     = 5 , // 플로리아 기본 스킨.
        eMaryelleDef    = 6 , // 메리엘 기본 스킨.

        // 각성 스킨.
        eLilithWake     = 7 , // 릴리스 각성 스킨.
        eElizabethWake  = 8 , // 엘리자베스 각성 스킨.
        eRebeccaWake    = 9 , // 레베카 각성 스킨.
        eEmmaWake       = 10, // 엠마 각성 스킨.
        eTaniaWake      = 11, // 타냐 각성 스킨.
        eFlorialWake    = 12, // 플로리아 각성 스킨.
        eMaryelleWake   = 13, // 메리엘 각성 스킨.

        // 공용 스킨.
        eLilithKor      = 14, // 릴리스 한국 스킨.
        eLilithJpn      = 15, // 릴리스 일본 스킨.
        eLilithChn      = 16, // 릴리스 중국 스킨.
        eElizabethKor   = 17, // 엘리자베스 한국 스킨.
        eElizabethJpn   = 18, // 엘리자베스 일본 스킨.
        eElizabethChn   = 19, // 엘리자베스 중국 스킨.
        eRebeccaKor     = 20, // 레베카 한국 스킨.
        eRebeccaJpn     = 21, // 레베카 일본 스킨.
        eRebeccaChn     = 22, // 레베카 중국 스킨.
        eEmmaKor        = 23, // 엠마 한국 스킨.
        eEmmaJpn        = 24, // 엠마 일본 스킨.
        eEmmaChn        = 25, // 엠마 중국 스킨.
        eTaniaKor       = 26, // 타냐 한국 스킨.
        eTaniaJpn       = 27, // 타냐 일본 스킨.
        eTaniaChn       = 28, // 타냐 중국 스킨.
        eFloriaKor      = 29, // 플로리아 한국 스킨.
        eFloriaJpn      = 30, // 플로리아 일본 스킨.
        eFloriaChn      = 31, // 플로리아 중국 스킨.
        eMaryelleKor    = 32, // 메리엘 한국 스킨.
        eMaryelleJpn    = 33, // 메리엘 일본 스킨.
        eMaryelleChn    = 34, // 메리엘 중국 스킨.

        eIreaDef        = 35, // 이레아 기본 스킨.
        eIreaKor        = 36, // 이레아 한국.
        eIreaJpn        = 37, // 이레아 일본.
        eIreaChn        = 38, // 이레아 중국.
        eIreaWake       = 39, // 이레아 각성 스킨.

        eLilithBikini       = 40,
        eElizabethBikini    = 41,
    }
}
