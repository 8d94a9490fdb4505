/*
 * Resolves the combat side of the defence page: heals, skill attacks, on-hit reactions, buff and
 * heal skills, kill rewards, hero removal, unit lookups and the victory check. OnSkillAttack picks
 * targets with GetTarget, rolls misses, computes damage with CalcSkillDamage and applies it
 * through Unit.SetDamage. It then hands the applied amount to OnUnitDamaged for on-hit effects,
 * and calls OnKillUnit when that hit made the target die. Healing is negative damage routed
 * through OnUnitHeal. OnHeroDestroy records the kill, removes the hero from listAllUnit and its
 * room, destroys it, then calls CheckBattleOver, which on victory stops the mana and spindrift
 * coroutines and schedules SetNight.
 */
using CALMENO;
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class pageDefence : UIMgr
{
	#region 戰鬥數值用的

	/// <summary>
	/// Runs the single-unit overload on each entry in order, with the same caster and skill, so the
	/// caster's CalcGiveHeal is applied separately for each target.
	/// </summary>
	public void OnUnitHeal(List<Unit> list, float fHeal, Unit caster = null, SkillKey eSkill = SkillKey.eNone)
	{
		for(int i = 0; i < list.Count; ++i)
			OnUnitHeal(list[i], fHeal, caster, eSkill);
	}
	public void OnUnitHeal(Unit unit, float fHeal, Unit caster = null, SkillKey eSkill = SkillKey.eNone)
	{
		// The outgoing modifier runs only when a caster is given; the receiving unit's
		// CalcTakeHeal always runs, with eNone as its skill.
		if(caster != null)
			fHeal = caster.CalcGiveHeal(fHeal, eSkill);

		fHeal = unit.CalcTakeHeal(fHeal, SkillKey.eNone);
		switch(eSkill)
		{
		case SkillKey.eSaint:
			// Saint's armor is based on missing HP before this heal lands. For example, max 100,
			// current 60 and fValue01 0.5 give ceil(40 * 0.5) = 20 armor. A unit at full HP gets
			// none.
			if(unit.fCurrentHP < unit.fFixMaxHP)
			{
				unit.AddBuff(BuffKey.eArmor, Mathf.CeilToInt((unit.fFixMaxHP - unit.fCurrentHP) * BData.GetSkill(SkillKey.eSaint).fValue01));
			}
			break;
		default :
			break;
		}
		// The heal is applied as negative damage.
		unit.SetDamage(-fHeal);
	}

	public void OnSkillAttack(Unit unit, SkillKey eSkill)
	{
		// With no skill given, the basic attack data is used.
		if(eSkill == SkillKey.eNone)
			eSkill = SkillKey.eAttack;
		SkillData sData = BData.GetSkill(eSkill);

		bool isMiss = false;
		bool isKill = false;
		int nTarget = 1;
		int nRepeat = 1;
		int nAttack = 1;
		// The Boomerang relic gives the unit two targets. Cerberos then sets the count to its
		// rounded fValue01, because that line runs later and overrides it.
		if(unit.isMW && GC.CheckRelic(RelicKey.eSteelBoomerang))
			nTarget = 2;
		if(sData.nRepeat != 0)
			nRepeat = sData.nRepeat;
		if(eSkill.Equals(SkillKey.eCerberos))
			nTarget = Mathf.RoundToInt(sData.fValue01);

		float fGunner = 1;
		// The Gunner charge is spent once per call, and its multiplier applies to every hit of
		// every repeat in this attack.
		if(unit.CheckSkill(SkillKey.eGunner) && unit.GetSkillCharge(SkillKey.eGunner) >= BData.GetSkill(SkillKey.eGunner).nCharge)
		{
			fGunner = BData.GetSkill(SkillKey.eGunner).fValue01;
			unit.UseSkillCharge(SkillKey.eGunner);
		}

		Unit target;
		float fDamage = 0;
		for(int nR = 0; nR < nRepeat; ++nR)
		{
			// Targets are picked again on each repeat pass, so later passes can hit different
			// units.
			List<Unit> listTarget = GetTarget(unit.nowArea.uAreaUID, unit.isHero, sData.eTarget, nTarget, unit, true);

			fDamage = 0;
			for(int i = 0; i < listTarget.Count; ++i)
			{
				target = listTarget[i];
				// Mirror spends one stack and turns this target's hits back on the attacker, which
				// then goes through the rest of the loop as the target.
				if(target.CheckBuff(BuffKey.eMirror))
				{
					target.ReduceBuff(BuffKey.eMirror, 1);
					target = unit;
				}

				nAttack = 1;
				// Against a burning target, Cerberos lands fValue01 hits. For example, 3 gives
				// three targets with three hits each.
				if(eSkill.Equals(SkillKey.eCerberos) && target.CheckBuff(BuffKey.eBurn))
				{
					nAttack = Mathf.RoundToInt(sData.fValue01);
				}

				if(string.IsNullOrEmpty(sData.strEffect) == false && GC.option.bShowEffect == true)
					ParticleMgr.Play(sData.strEffect, target.transform.position);
				
				for(int j = 0; j < nAttack; ++j)
				{
					// Once the target has died partway through a multi-hit sequence, its remaining
					// hits are skipped.
					if(target.isDead == true)
						continue;
					
					isMiss = false;

					if(isMiss == false && unit.CheckBuff(BuffKey.eBlind))
						isMiss = true;

					// Evade is only checked when the attacker is not already blinded, so a blinded
					// attack does not use up an Evade stack.
					if(isMiss == false && target.CheckBuff(BuffKey.eEvade))
					{
						isMiss = true;
						target.ReduceBuff(BuffKey.eEvade, 1);
					}

					// MindEye turns a miss back into a hit, but any Evade stack already spent
					// stays spent.
					if(unit.CheckSkill(SkillKey.eMindEye))
						isMiss = false;
					
					if(isMiss == false)
					{
						// The dead state before the hit lets OnKillUnit fire only on the change
						// from alive to dead.
						isKill = target.isDead;

						fDamage = CalcSkillDamage(unit, target, unit.GetSkillDamage(eSkill), eSkill);
						fDamage *= fGunner;

						// The Shock stack count comes from the damage before SetDamage, not from
						// the amount actually applied.
						if(GC.CheckMWRebirth(MWRebirthKey.eIreaReflectShockWithShield))
						{
							if(target.CheckBuff(BuffKey.eShield) && target.isHero == false)
							{
								unit.AddBuff(BuffKey.eShock, Mathf.CeilToInt(fDamage));
							}
						}

						// SetDamage's return value replaces fDamage, so the on-hit effects and
						// Goddess reflection below use the damage that was actually dealt.
						fDamage = target.SetDamage(fDamage);

						OnUnitDamaged(unit, target, eSkill, fDamage);

						if(GC.option.bShowEffect == true)
							ParticleMgr.Play("HitLine", target.transform.position);

						// GC.GetRandom(0, 4) chooses one of the four hit sounds, and the default
						// case repeats case 0.
						switch(GC.GetRandom(0, 4))
						{
						case 0:
							UIMgr.PlaySoundOneShot("010_01");
							break;
						case 1:
							UIMgr.PlaySoundOneShot("010_02");
							break;
						case 2:
							UIMgr.PlaySoundOneShot("011_01");
							break;
						case 3:
							UIMgr.PlaySoundOneShot("011_02");
							break;
						default:
							UIMgr.PlaySoundOneShot("010_01");
							break;
						}

						if(eSkill.Equals(SkillKey.eWhiteFang) && target.CheckBuff(BuffKey.eSlow))
							target.AddBuff(BuffKey.eStun, 1);

						if(isKill == false && target.isDead == true)
						{
							OnKillUnit(unit, target);
						}

						if(sData.arrBuffKey.Length > 0)
							target.AddBuff(sData.eID, unit);

						// Reflection applies only when a hero took positive damage. It passes
						// through the attacker's CalcTakeDamage.
						if(target.isHero == true && CheckGoddess(GoddessType.eGoddessReflect) == true && fDamage > 0)
							unit.SetDamage(unit.CalcTakeDamage(fDamage * GetGoddessValue01(GoddessType.eGoddessReflect), SkillKey.eNone));
					}
					// Misses show text for each missed hit, not once per attack.
					if(isMiss == true)
						ShowUnitStateText("Miss", target.transform.position);
				}
			}
		}

		// OnAttack runs once, after all repeats and targets.
		unit.OnAttack();
	}

	/// <summary>
	/// Called with fDmg as the damage actually applied. Some effects below need fDmg &gt; 0, while
	/// others fire even on a zero-damage hit.
	/// </summary>
	public void OnUnitDamaged(Unit atk, Unit hit, SkillKey eSkill, float fDmg)
	{
		if(atk == null || hit == null)
			return;

		// Only one of these skill-specific reactions can apply, since the chain is keyed on the
		// single eSkill.
		if(eSkill == SkillKey.eNightmareGirl && hit.CheckBuff(BuffKey.eFear))
		{
			hit.AddBuff(BuffKey.eStun, 1);
		}
		else if(eSkill == SkillKey.eFightPower)
		{
			// Weak is applied only when the attacker's attack is strictly higher.
			if(atk.fFixAtk > hit.fFixAtk)
				hit.AddBuff(BuffKey.eWeak, 2);
		}
		else if(eSkill.Equals(SkillKey.eSuparna))
		{
			hit.AddBuff(BuffKey.eBurn, atk.nLevel);
		}
		else if(eSkill.Equals(SkillKey.eFireImp))
		{
			hit.AddBuff(BuffKey.eBurn, atk.nLevel);
		}
		else if(eSkill.Equals(SkillKey.eFlameHound))
		{
			// For example, level 5 and value 1.5 give ceil(7.5) = 8 Burn stacks.
			hit.AddBuff(BuffKey.eBurn, Mathf.CeilToInt(atk.nLevel * atk.GetSkillValue01(SkillKey.eFlameHound)));
		}

		if(atk.isHero == false && GC.CheckRelic(RelicKey.eBurnGiveHasteByAttack) == true)
		{
			// This relic roll is on a 0–100 scale, so a value01 of 25 means a 25% chance. The
			// Staff and Hammer rolls below use 0–1.
			if(hit.CheckBuff(BuffKey.eBurn) == true && UnityEngine.Random.Range(0f, 100f) < GC.GetRelicValue01(RelicKey.eBurnGiveHasteByAttack))
			{
				atk.AddBuff(BuffKey.eHaste, GC.GetRelicValue02ToInt(RelicKey.eBurnGiveHasteByAttack));
			}
		}

		// The defender's skills in these three blocks punish the attacker whatever damage was
		// dealt.
		if(hit.CheckSkill(SkillKey.eCleopatra))
		{
			atk.AddBuff(BuffKey.eCharm, Mathf.RoundToInt(hit.GetSkillValue01(SkillKey.eCleopatra)));
		}

		if(hit.CheckSkill(SkillKey.eShiva))
		{
			atk.AddBuff(BuffKey.eStun, Mathf.RoundToInt(hit.GetSkillValue01(SkillKey.eShiva)));
		}

		if(hit.CheckSkill(SkillKey.eSephiroth))
		{
			atk.AddBuff(BuffKey.eEntangle, Mathf.RoundToInt(hit.GetSkillValue01(SkillKey.eSephiroth)));
		}

		if(atk.CheckSkill(SkillKey.eRedWyvern) && hit.CheckBuff(BuffKey.eBurn))
		{
			atk.AddBuff(SkillKey.eRedWyvern, atk);
		}
		if(hit.CheckSkill(SkillKey.eFireGolem) && fDmg > 0)
		{
			atk.AddBuff(BuffKey.eBurn, Mathf.CeilToInt(fDmg));
		}
		if(atk.CheckSkill(SkillKey.eTamer))
		{
			// Poison is based on the target's HP after the hit. For example, 50 HP and value 0.1
			// give 5 stacks.
			hit.AddBuff(BuffKey.ePoison, Mathf.CeilToInt(hit.fCurrentHP * atk.GetSkillValue01(SkillKey.eTamer)));
		}
		if(atk.CheckSkill(SkillKey.eBlackknight))
		{
			hit.AddBuff(BuffKey.eCurse, Mathf.CeilToInt(atk.GetSkillValue01(SkillKey.eBlackknight)));
		}
		if(atk.CheckSkill(SkillKey.eEqConfuseStaff))
		{
			if(UnityEngine.Random.Range(0f, 1f) < BData.GetSkill(SkillKey.eEqConfuseStaff).fValue01)
			{
				hit.AddBuff(SkillKey.eEqConfuseStaff, atk);
			}
		}
		if(atk.CheckSkill(SkillKey.eEqDarkGlove))
		{
			if(fDmg > 0)
			{
				hit.AddBuff(BuffKey.eCorpsebomb, Mathf.CeilToInt(fDmg * BData.GetSkill(SkillKey.eEqDarkGlove).fValue01));
			}
		}
		if(atk.CheckSkill(SkillKey.eEqDarkSeeker))
		{
			if(hit.CheckBuff(BuffKey.eFear))
			{
				atk.AddBuff(SkillKey.eEqDarkSeeker, atk);
			}
		}
		if(atk.CheckSkill(SkillKey.eEqBlackAxe))
		{
			if(fDmg > 0)
			{
				hit.AddBuff(BuffKey.eBurn, Mathf.CeilToInt(fDmg * BData.GetSkill(SkillKey.eEqBlackAxe).fValue01));
			}
		}
		if(atk.CheckSkill(SkillKey.eEqCharmHammer))
		{
			if(UnityEngine.Random.Range(0f, 1f) < BData.GetSkill(SkillKey.eEqCharmHammer).fValue01)
			{
				hit.AddBuff(SkillKey.eEqCharmHammer, atk);
			}
		}

		if(atk.CheckSkill(SkillKey.eElectricWeapon))
		{
			if(fDmg > 0)
			{
				hit.AddBuff(BuffKey.eShock, Mathf.CeilToInt(fDmg * BData.GetSkill(SkillKey.eElectricWeapon).fValue01));
			}
		}
		if(atk.CheckSkill(SkillKey.ePoisonedWeapon))
		{
			if(fDmg > 0)
			{
				hit.AddBuff(BuffKey.ePoison, Mathf.CeilToInt(fDmg * BData.GetSkill(SkillKey.ePoisonedWeapon).fValue01));
			}
		}
		if(atk.CheckSkill(SkillKey.eEqRuneAxe))
		{
			hit.ReduceBuff(BuffKey.eImmune, atk.GetSkillValue02ToInt(SkillKey.eEqRuneAxe));
		}
		if(atk.CheckSkill(SkillKey.eEqBowofLight))
		{
			hit.ReduceBuff(BuffKey.eBlind, 1);
		}
		if(atk.CheckSkill(SkillKey.eEqSunScepter))
		{
			if(fDmg > 0)
			{
				// Sun Scepter adds Burn and Shock in equal amounts.
				hit.AddBuff(BuffKey.eBurn, Mathf.CeilToInt(fDmg * atk.GetSkillValue01(SkillKey.eEqSunScepter)));
				hit.AddBuff(BuffKey.eShock, Mathf.CeilToInt(fDmg * atk.GetSkillValue01(SkillKey.eEqSunScepter)));
			}
		}

		if(atk.isMW == true && GC.CheckMWRebirth(MWRebirthKey.eIreaAttackAddShock))
		{
			hit.AddBuff(BuffKey.eShock, Mathf.CeilToInt(fDmg * GC.GetMWRebirthValue(MWRebirthKey.eIreaAttackAddShock)));
		}

		if(GC.CheckRelic(RelicKey.eStunAddUnforgiving) && hit.CheckBuff(BuffKey.eStun) == true)
		{
			atk.AddBuff(BuffKey.eUnforgiving, GC.GetRelicValue01ToInt(RelicKey.eStunAddUnforgiving));
		}

		// For example, a non-hero taking 10 damage with fHitDmgToRage 0.5 gains 5 Rage.
		if(hit.isHero == false && hit.fHitDmgToRage > 0 && fDmg > 0)
			hit.AddBuff(BuffKey.eRage, Mathf.CeilToInt(fDmg * hit.fHitDmgToRage));

		if(atk.isHero == false && atk.fAtkDmgToArmor > 0 && fDmg > 0)
			atk.AddBuff(BuffKey.eArmor, Mathf.CeilToInt(fDmg * atk.fAtkDmgToArmor));

		// lastDealTarget is set before OnDealDamage runs.
		atk.lastDealTarget = hit;
		atk.OnDealDamage();

		// A unit hitting itself, as after a Mirror redirect in OnSkillAttack, loses its Betray
		// buffs.
		if(atk == hit)
			atk.RemoveBuffByType(BuffKey.eBetray);

		if(atk.CheckSkill(SkillKey.eEqDeathGrip))
		{
			// Death Grip makes the target's Poison and Corpsebomb take effect at once.
			OnBuffActive(hit, BuffKey.ePoison);
			OnBuffActive(hit, BuffKey.eCorpsebomb);
		}

		// Thorns work only between opposite sides. Each stack is one point of damage, applied
		// straight through SetDamage. With UnknowRelic21, a non-hero defender's thorns hit every
		// enemy in its area instead of only the attacker. One stack is spent per hit, however many
		// units are struck.
		if(hit.CheckBuff(BuffKey.eThorns) && atk.isHero != hit.isHero)
		{
			float fThorns = hit.GetBuffStack(BuffKey.eThorns);
			if(GC.CheckRelic(RelicKey.eSteelThorn) && hit.isHero == false)
				fThorns *= 2;
			List<Unit> listAH = new List<Unit>();
			if(GC.CheckRelic(RelicKey.eUnknowRelic21) && hit.nowArea != null && hit.isHero == false)
			{
				listAH = GetTarget(hit.nowArea.uAreaUID, hit.isHero, TargetFindType.eAllEnemies, 1, hit, true);
			}
			else
			{
				listAH.Add(atk);
			}
			for(int i = 0; i < listAH.Count; ++i)
			{
				if(listAH[i] == null)
					continue;
				if(listAH[i].isDead == true)
					continue;
				listAH[i].SetDamage(fThorns);
			}
			hit.ReduceBuff(BuffKey.eThorns, 1);
		}

		// These area effects need positive damage and a hit unit that is placed in an area.
		if(fDmg > 0 && hit.nowArea != null)
		{
			if(hit.CheckSkill(SkillKey.eElectricArmor))
			{
				List<Unit> listAH = GetTarget(hit.nowArea.uAreaUID, hit.isHero, TargetFindType.eAllEnemies, 1, hit, true);
				int nShock = Mathf.CeilToInt(fDmg * BData.GetSkill(SkillKey.eElectricArmor).fValue01);
				for(int i = 0; i < listAH.Count; ++i)
				{
					listAH[i].AddBuff(BuffKey.eShock, nShock);
				}
			}
			if(atk.CheckSkill(SkillKey.eEqVolcano))
			{
				if(hit.CheckBuff(BuffKey.eBurn))
				{
					// Volcano deals Burn stacks times its value to the hit unit's side in that
					// area.
					DealDamageToArea(hit.isHero, hit.nowArea.uAreaUID, hit.GetBuffStack(BuffKey.eBurn) * atk.GetSkillValue01(SkillKey.eEqVolcano));
				}
			}
		}

		// The Gunpowder room applies only to non-hero attackers standing in a room. For example, 4
		// Burn stacks and fValue1 2 deal 8 damage to the side opposite the attacker.
		if(atk.nowArea != null && atk.nowArea.scRoom != null && atk.isHero == false)
		{
			switch(atk.nowArea.scRoom.eRoom)
			{
			case RoomKey.eGunpowder:
				if(GC.option.bShowEffect == true)
					ParticleMgr.Play("Explosion", hit.transform.position);
				if(hit.CheckBuff(BuffKey.eBurn))
				{
					atk.nowArea.scRoom.GiveDamageToSide(!atk.isHero, hit.GetBuffStack(BuffKey.eBurn) * atk.nowArea.scRoom.fValue1);
				}
				break;
			}
		}

		// The defender's eDamaged skills fire here. A skill that uses charges gains one charge per
		// hit instead of firing. Uncharged skills act right away, and a target type not listed in
		// the switch leaves an empty list.
		for(int i = 0; i < hit.listSkill.Count; ++i)
		{
			if(hit == null)
				break;

			SkillData sdUnit = BData.GetSkill(hit.listSkill[i]);
			if(sdUnit.eType != SkillType.eDamaged)
				continue;

			if(sdUnit.nCharge > 0)
			{
				hit.AddSkillCharge(sdUnit.eID);
			}
			else
			{
				List<Unit> listTarget = new List<Unit>();
				switch(sdUnit.eTarget)
				{
				case TargetFindType.eSelf:
					listTarget.Add(hit);
					break;
				case TargetFindType.eAttacker:
					listTarget.Add(atk);
					break;
				case TargetFindType.eAllAllies:
				case TargetFindType.eAllEnemies:
					if(hit.nowArea != null)
						listTarget = GetTarget(hit.nowArea.uAreaUID, hit.isHero, sdUnit.eTarget, 1, hit, true);
					break;
				}
				for(int j = 0; j < listTarget.Count; ++j)
				{
					if(listTarget[j] == null)
						continue;
					if(sdUnit.fDamage > 0)
					{
						// Damage is the base plus fAtkFac times the defender's attack. For
						// example, 5 + 0.5 * 20 = 15. Heals use the same formula, negated.
						listTarget[j].SetDamage(sdUnit.fDamage + sdUnit.fAtkFac * hit.fFixAtk);
					}
					if(sdUnit.fHeal > 0)
					{
						listTarget[j].SetDamage(-(sdUnit.fHeal + sdUnit.fAtkFac * hit.fFixAtk));
					}
					// The skill's buff is added even when the skill deals no damage and gives no
					// heal.
					listTarget[j].AddBuff(sdUnit.eID, hit);
				}
			}
		}
	}

	/// <summary>
	/// Dereferences unit.nowArea, so the caster must be placed in an area. Fairy and Druid also
	/// give Regen stacks equal to the caster's level.
	/// </summary>
	private void OnSkillBuff(Unit unit, SkillKey eSkill)
	{
		SkillData sData = BData.GetSkill(eSkill);
		List<Unit> listTarget = new List<Unit>();
		listTarget.AddRange(GetTarget(unit.nowArea.uAreaUID, unit.isHero, sData.eTarget, 1, unit, true));

		Unit target;
		for(int i = 0; i < listTarget.Count; ++i)
		{
			target = listTarget[i];
			target.AddBuff(sData.eID, unit);

			if(eSkill.Equals(SkillKey.eFairy) || eSkill.Equals(SkillKey.eDruid))
				target.AddBuff(BuffKey.eRegen, unit.nLevel);

			if(string.IsNullOrEmpty(sData.strEffect) == false && GC.option.bShowEffect == true)
				ParticleMgr.Play(sData.strEffect, target.transform.position);
		}
	}

	/// <summary>
	/// The base heal is computed once, as fHeal plus attack times fAtkFac; for example, 10 + 30 *
	/// 0.5 = 25. Each target then goes through OnUnitHeal, so the caster and receiver modifiers
	/// apply per target.
	/// </summary>
	public void OnSkillHeal(Unit unit, SkillKey eSkill)
	{
		SkillData sData = BData.GetSkill(eSkill);
		List<Unit> listTarget = new List<Unit>();
		listTarget.AddRange(GetTarget(unit.nowArea.uAreaUID, unit.isHero, sData.eTarget, 1, unit, true));

		Unit target;
		float fHeal = sData.fHeal;
		fHeal += unit.fFixAtk * sData.fAtkFac;

		for(int i = 0; i < listTarget.Count; ++i)
		{
			target = listTarget[i];
			OnUnitHeal(target, fHeal, unit, eSkill);
			target.AddBuff(eSkill, unit);

			if(string.IsNullOrEmpty(sData.strEffect) == false && GC.option.bShowEffect == true)
				ParticleMgr.Play(sData.strEffect, target.transform.position);
		}
	}

	/// <summary>
	/// Non-hero killers gain relic and book buffs. Hero killers play a sound and may gain Guilty
	/// Feeling.
	/// </summary>
	public void OnKillUnit(Unit killer, Unit victim, SkillKey eSkill = SkillKey.eNone)
	{
		if(killer.isHero == false)
		{
			if(GC.CheckRelic(RelicKey.eAddUndeadOnKill))
			{
				killer.AddBuff(BuffKey.eUndead, GC.GetRelicValue01ToInt(RelicKey.eAddUndeadOnKill));
			}
			if(victim.isHero && GC.isBookRead(BookKey.eMurderWeapon))
			{
				killer.AddBuff(BookKey.eMurderWeapon);
			}
		}
		else
		{
			UIMgr.PlaySoundOneShot("MonsterShot");
			if(victim.isHero == false && GC.isBookRead(BookKey.eGuiltyFeeling))
			{
				killer.AddBuff(BookKey.eGuiltyFeeling);
			}
		}

		if(killer.CheckSkill(SkillKey.eLegendWeapon))
		{
			killer.AddBuff(SkillKey.eLegendWeapon, killer);
		}
		// These buffs go to each unit in the killer's side list.
		if(killer.CheckSkill(SkillKey.eEqSunSeeker) || killer.CheckSkill(SkillKey.eEqBoneHammer))
		{
			List<Unit> listAH;
			if(killer.isHero)
				listAH = listAllHero;
			else
				listAH = listAllMonster;
			
			for(int i = 0; i < listAH.Count; ++i)
			{
				if(killer.CheckSkill(SkillKey.eEqSunSeeker))
				{
					listAH[i].AddBuff(SkillKey.eEqSunSeeker, killer);
				}
				if(killer.CheckSkill(SkillKey.eEqBoneHammer))
				{
					listAH[i].AddBuff(SkillKey.eEqBoneHammer, killer);
				}
			}
		}
		// Death Knight buffs the monster list whatever side the killer is on.
		if(killer.CheckSkill(SkillKey.eDeathknight))
		{
			List<Unit> listAM = listAllMonster;
			for(int i = 0; i < listAM.Count; ++i)
			{
				listAM[i].AddBuff(SkillKey.eDeathknight, killer);
				if(GC.option.bShowEffect == true)
					ParticleMgr.Play("DeathCorps", listAM[i].transform.position);
			}
		}

		// OnSkillAttack calls this without a skill, so that call never takes the Reaper branch.
		switch(eSkill)
		{
		case SkillKey.eReaper:
			OnUnitHeal(
				GetTarget(killer.nowArea.uAreaUID, killer.isHero, TargetFindType.eAllAllies, 1, killer, true),
				BData.GetSkill(eSkill).fValue01, killer, eSkill);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The kill is recorded before removal. Removal from listAllUnit must happen before
	/// CheckBattleOver, which looks for remaining heroes there.
	/// </summary>
	public void OnHeroDestroy(Unit unit)
	{
		//记录击杀线索
		{
			KillData killData = new KillData();
			killData.sID = unit.sUnitID;
			killData.nLv = unit.nLevel;
			listKill.Add(killData);
		}

		OnRemoveHero(unit);

		Destroy(unit.gameObject);

		CheckBattleOver();
	}

	/// <summary>
	/// Removes only the first match from listAllUnit, and the unit from the first room whose hero
	/// list contains it. The dictionary values are copied into a list before the search.
	/// </summary>
	private void OnRemoveHero(Unit unit)
	{
		for(int j = 0; j < listAllUnit.Count; ++j)
		{
			if(listAllUnit[j] == unit)
			{
				listAllUnit.RemoveAt(j);
				break;
			}
		}
		List<Area> listArea = new List<Area>(dictArea.Values);
		for(int j = 0; j < listArea.Count; ++j)
		{
			if(listArea[j].scRoom == null)
				continue;
			if(listArea[j].scRoom.listHero.Contains(unit) == false)
				continue;
			listArea[j].scRoom.listHero.Remove(unit);
			break;
		}
	}

	/// <summary>
	/// Returns null rather than an empty list when the side has no living units. Otherwise it picks
	/// up to nNum distinct units without repeats; for example, asking for 5 with 3 alive returns 3.
	/// </summary>
	public List<Unit> GetRandomUnit(bool isHero, int nNum)
	{
		List<Unit> listAU = new List<Unit>();

		for(int i = 0; i < listAllUnit.Count; ++i)
		{
			if(listAllUnit[i].isDead == true)
				continue;

			if(listAllUnit[i].isHero != isHero)
				continue;

			listAU.Add(listAllUnit[i]);
		}

		if(listAU.Count == 0)
			return null;

		List<Unit> listTarget = new List<Unit>();

		for(int i = 0; i < nNum; ++i)
		{
			if(listAU.Count < 1)
				break;
			Unit unit = listAU[GC.GetRandom(0, listAU.Count)];
			listTarget.Add(unit);
			listAU.Remove(unit);
		}
		return listTarget;
	}

	/// <summary>
	/// Returns an empty list for an area missing from dictAdjacentArea. It includes units in the
	/// area itself as well as in adjacent ones.
	/// </summary>
	public List<Unit> GetAdjacentUnit(long uID, bool isHero = true)
	{
		List<Unit> listTarget = new List<Unit>();
		if(GC.dictAdjacentArea.ContainsKey(uID) == false)
		{
			return listTarget;
		}
		for(int i = 0; i < listAllUnit.Count; ++i)
		{
			if(listAllUnit[i].isDead == true)
				continue;

			if(listAllUnit[i].isHero != isHero)
				continue;
			
			if(listAllUnit[i].nowArea == null)
				continue;

			if(GC.dictAdjacentArea[uID].Contains(listAllUnit[i].nowArea.uAreaUID) == false
				&& uID != listAllUnit[i].nowArea.uAreaUID)
				continue;

			listTarget.Add(listAllUnit[i]);
		}
		return listTarget;
	}

	/// <summary>
	/// Living units of one side whose current area matches uID. Unplaced units are skipped.
	/// </summary>
	public List<Unit> GetUnitInArea(long uID, bool isHero = true)
	{
		List<Unit> listTarget = new List<Unit>();
		for(int i = 0; i < listAllUnit.Count; ++i)
		{
			if(listAllUnit[i].isDead == true)
				continue;

			if(listAllUnit[i].isHero != isHero)
				continue;

			if(listAllUnit[i].nowArea == null)
				continue;

			if(listAllUnit[i].nowArea.uAreaUID != uID)
				continue;

			listTarget.Add(listAllUnit[i]);
		}
		return listTarget;
	}

	/// <summary>
	/// Exits early once victory is set, or when MWUnit has no HP left.
	/// </summary>
	public void CheckBattleOver()
	{
		if(bClearHero == true)
			return;

		if(MWUnit.fCurrentHP <= 0)
			return;

		// Victory needs every queued hero to have been created and no hero left in listAllUnit,
		// dead or alive.
		bClearHero = nCreateHeroListIdx >= listTempCreateHero.Count;
		for(int i = 0; i < listAllUnit.Count; ++i)
		{
			if(listAllUnit[i].isHero == false)
				continue;
			bClearHero = false;
			break;
		}

		// When bEnterNight is set, bClearHero still stays true, so later calls return early
		// without showing victory.
		if(bClearHero == true && bEnterNight == false)
		{
			if(crSpindrift != null)
				StopCoroutine(crSpindrift);
			txtVictory.text = BData.GetStrings("UI0184");
			GoVictory.SetActive(true);
			OnReadyPower(PowerKey.eNone);
			if(crRechargeMana != null)
				StopCoroutine(crRechargeMana);
			StartCoroutine(ShowBattlePanel(false));

			fBattleSpeed = 1;
			goGameSpeed.SetActive(false);
			UIMgr.StopMusic();
			UIMgr.PlaySoundOneShot("victory2");
			crSetNight = StartCoroutine(WaitAndSetNight(3));
		}

	}

	/// <summary>
	/// Waits fWait seconds of scaled game time before switching to night; it is started with 3 on
	/// victory.
	/// </summary>
	private IEnumerator WaitAndSetNight(float fWait)
	{
		yield return new WaitForSeconds(fWait);
		SetNight();
	}
	#endregion
}
