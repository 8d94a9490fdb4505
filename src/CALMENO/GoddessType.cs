/*
 * Declares goddess effect kinds as consecutive integers starting at zero.
 */
namespace CALMENO
{
	public enum GoddessType
	{
		eGoddessGiant = 0,
		eGoddessRage,
		eGoddessBlock,
		eGoddessSpeed,
		eGoddessTrap,
		eGoddessBomb,
		eGoddessEvade,
		eGoddessImmune,
		eGoddessShield,
		eGoddessRegen,
		eGoddessConfuse,
		eGoddessPoison,
		eGoddessAbsorb,
		eGoddessUndead,
		eGoddessAttack,
		eGoddessSealEntrance,
        /// <summary>
        /// Values continue implicitly, so eGoddessReflect is 16 and eGoddessPowerCostHP is 25;
        /// inserting a member renumbers every later one.
        /// </summary>
        eGoddessReflect,
        eGoddessWeakOnDead,
        eGoddessVulnerableOnDead,
        eGoddessNoSkill,
        eGoddessDeepPoison,
        eGoddessLimitTrap,
        eGoddessPenetrate,
        eGoddessNoHeal,
        eGoddessPowerCostInc,
        eGoddessPowerCostHP,
    }
}
