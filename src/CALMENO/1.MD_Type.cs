/*
 * Enums shared by the data records for unit kinds, skill kinds and option settings.
 */
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// UnitData.isMonster counts eMonster, eMonGeneral and eMonGirl as monsters.
    /// </summary>
    public enum UnitType
    {
        eNone = 0,
        ePlayer,
        eMonster,
        eMonGeneral,
        eMonGirl,
    }

    public enum SkillType
    {
        eBattleSkill,
        eChargeSkill,
        eRepeatSkill,
        eLeaderSkill,
    }

    public enum OptionType
    {
        eMute,
        eNoSkill,
        eMaxDmg,
        eNoticeSystem,
        eBGMVolume,
        eSFXVolume,
        eAutoSave,
    }
}
