/*
 * Casts a power for the player's main unit (MWUnit) and applies its effects to the units on the
 * field, then pays for it. OnActivePower looks up the power's data and checks the mana cost
 * against GC.fMana. A switch then picks the targets for each power key and applies buffs, damage
 * or heals, mostly through OnActivePowerToUnit. After the switch it plays the sound, subtracts the
 * mana, applies any goddess HP cost and highlights the matching power slot. The list properties at
 * the end rebuild filtered views of listAllUnit on every read, so each caller gets a fresh list it
 * can change without touching listAllUnit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public partial class pageDefence : UIMgr
{
    /// <summary>
    /// 魔力技能的執行
    /// </summary>
    public void OnActivePower(PowerKey eID = PowerKey.eNone, Unit unit=null)
    {
        // Nothing is cast while the game is paused, without a power key, or without a living main
        // unit; returning here skips the mana deduction at the end as well.
        if (Time.timeScale == 0) return;
        if (eID == PowerKey.eNone) return;
        if (MWUnit == null) return;
        if (MWUnit.isDead) return;

        // The cost is read from GC by power id, not from data. For example, a cost of 30 against
        // 25 mana shows the alert with the failure flag and returns without applying anything.
        PowerData data = BData.GetPower(eID);
        if (GC.GetPowerCost(data.eID) > GC.fMana)
        {
            if (GC.option.bShowPowerDesc && AlertBox != null)
            {
                AlertBox.InitAlert("<color='orange'>" + BData.GetStrings("UI0124") + " : " + data.strName + "</color>", GC.GetPowerDesc(data.eID, MWUnit.fFixAtk, false), false);
            }
            return;
        }
        // The same alert text is shown on success, but with the last argument true; it appears
        // before the effects run.
        if (GC.option.bShowPowerDesc && AlertBox != null)
        {
            AlertBox.InitAlert("<color='orange'>" + BData.GetStrings("UI0124") + " : " + data.strName + "</color>", GC.GetPowerDesc(data.eID, MWUnit.fFixAtk, false), true);
        }
        // A scratch reference that the cases reassign. Each getter returns a newly built list, so
        // a later Remove on it does not change listAllUnit.
        List<Unit> list;
        switch (data.eID)
        {
            case PowerKey.eSpindrift: //Maryelle 紡
                // The repeat count is fValue01 rounded to the nearest int, plus any rebirth bonus.
                // The coroutine is started with 1f and that count, and its handle is kept in
                // crSpindrift.
                int nRepeat = Mathf.RoundToInt(data.fValue01);
                if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleSpindriftRepeat))
                {
                    nRepeat += GC.GetMWRebirthValueToInt(MWRebirthKey.eMaryelleSpindriftRepeat);
                }
                crSpindrift = StartCoroutine(AddBuffByTimer(PowerKey.eSpindrift, 1f, nRepeat));
                break;
            case PowerKey.eHarvest:
                // Seeds granted scale with the number of heroes currently in battle. For example,
                // fValue01 of 2 and 3 fighting heroes give 6 seed stacks.
                list = listUnitBattle;
                int nCountBattle = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    nCountBattle++;
                }
                MWUnit.AddBuff(BuffKey.eSeed, data.fValue01 * nCountBattle);
                // With this relic, every living non-hero unit also gets the relic's value as
                // Elastic stacks.
                if (GC.CheckRelic(RelicKey.eHarvestAddElastic))
                {
                    list = listAllMonster;
                    int nElastic = GC.GetRelicValue01ToInt(RelicKey.eHarvestAddElastic);
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null) continue;
                        if (list[i].isDead) continue;
                        list[i].AddBuff(BuffKey.eElastic, nElastic);
                    }
                }
                if (GC.option.bShowEffect) { ParticleMgr.Play(data.strEffect, MWUnit.transform.position); }
                break;
            case PowerKey.eCombust:
                // Combust, Decay and Obey only forward each living hero to OnActivePowerToUnit;
                // the per-unit effect is decided there.
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    OnActivePowerToUnit(list[i], PowerKey.eCombust);
                }
                break;
            case PowerKey.eDecay:
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    OnActivePowerToUnit(list[i], PowerKey.eDecay);
                }
                break;
            case PowerKey.eEncourage: //Emma 鼓
                list = listAllMonster;
                // Counts the living non-hero units so that rage scales with the size of the group.
                int nMonGroupCount = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    nMonGroupCount++;
                }
                // Both values are added before multiplying. For example, (1 + 1) × 4 monsters
                // gives 8 rage.
                float fRage = (data.fValue01 + data.fValue02) * nMonGroupCount;
                MWUnit.AddBuff(BuffKey.eRage, fRage);
                if (GC.option.bShowEffect) { ParticleMgr.Play(data.strEffect, MWUnit.transform.position); }
                // With this rebirth, each monster also gets a share of the caster's rage, rounded
                // up. For example, 8 × 0.5 gives 4 stacks.
                if (GC.CheckMWRebirth(MWRebirthKey.eEmmaEncourageToMon))
                {
                    int nRage = Mathf.CeilToInt(fRage * GC.GetMWRebirthValue(MWRebirthKey.eEmmaEncourageToMon));
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null) continue;
                        if (list[i].isDead) continue;
                        list[i].AddBuff(BuffKey.eRage, nRage);
                        if (GC.option.bShowEffect) { ParticleMgr.Play(data.strEffect, list[i].transform.position); }
                    }
                }
                break;
            case PowerKey.eBloodflow: //Elizabeth 血
                // Bloodflow does nothing unless the caster holds Vamp stacks; the mana is still
                // spent after the switch.
                if (MWUnit.CheckBuff(BuffKey.eVamp))
                {
                    int nStack = MWUnit.GetBuffStack(BuffKey.eVamp);
                    // Damage per hero is Vamp stacks × fValue01. For example, 5 stacks × 2 gives
                    // 10.
                    float fDmg = nStack * data.fValue01;
                    list = listAllHero;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null) continue;
                        if (list[i].isDead) continue;
                        OnActivePowerToUnit(list[i], PowerKey.eBloodflow, fDmg);
                    }
                    bool bAddBloodlust = GC.CheckRelic(RelicKey.eBloodflowAddBloodlust);
                    int nBloodlustAdd = GC.GetRelicValue01ToInt(RelicKey.eBloodflowAddBloodlust);
                    list = listAllMonster;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null) continue;
                        if (list[i].isDead) continue;
                        // The caster is skipped so that it does not feed Vamp to itself while the
                        // stacks are about to be spent.
                        if (list[i] == MWUnit) continue;
                        // Other monsters get Vamp equal to the damage rounded up, so a damage of
                        // 7.2 gives 8 stacks.
                        list[i].AddBuff(BuffKey.eVamp, Mathf.CeilToInt(fDmg));
                        if (bAddBloodlust)
                        {
                            list[i].AddBuff(BuffKey.eBloodlust, nBloodlustAdd);
                        }
                        if (GC.option.bShowEffect) { ParticleMgr.Play("BloodMoon", list[i].transform.position, Vector3.one); }
                    }
                    // The caster's Vamp is cleared unless the rebirth is owned and the random roll
                    // falls below its chance, which lets the cast keep its stacks.
                    if (!(GC.CheckMWRebirth(MWRebirthKey.eElizabethBloodflowNoCost) && UnityEngine.Random.Range(0f, 1f) < GC.GetMWRebirthValue(MWRebirthKey.eElizabethBloodflowNoCost)))
                    {
                        MWUnit.RemoveBuffByType(BuffKey.eVamp);
                    }
                }
                break;
            case PowerKey.eObey:
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    OnActivePowerToUnit(list[i], PowerKey.eObey);
                }
                break;
            case PowerKey.ePurify: //Florial 淨
                // Damage is Seed stacks × data.fDmg, worked out once before the loop. With no
                // seeds it is 0 but heroes are still passed on.
                float fPurifyDmg = MWUnit.GetBuffStack(BuffKey.eSeed) * data.fDmg;
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    OnActivePowerToUnit(list[i], data.eID, fPurifyDmg);
                }
                // Seeds are consumed unless the rebirth roll succeeds. This roll uses GC.GetRandom
                // with <=, while Bloodflow uses UnityEngine.Random with <.
                if (!(GC.CheckMWRebirth(MWRebirthKey.eFlorialPurifySeed) && GC.GetRandom(0f, 1f) <= GC.GetMWRebirthValue(MWRebirthKey.eFlorialPurifySeed)))
                {
                    MWUnit.RemoveBuffByType(BuffKey.eSeed);
                }
                break;
            case PowerKey.eNature:
                list = listAllMonster;
                // Regen grows with the caster's level and is truncated to an int. For example, 2 +
                // 0.5 × 5 = 4.5 gives 4.
                int nValue = (int)(data.fValue01 + data.fValue02 * MWUnit.nLevel);
                // The seeds used are capped at fValue03. For example, a cap of 5 with 8 stacks
                // uses 5, and 3 stacks use all 3.
                int nSeed = (MWUnit.GetBuffStack(BuffKey.eSeed) > data.fValue03) ? (int)data.fValue03 : MWUnit.GetBuffStack(BuffKey.eSeed);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    list[i].AddBuff(BuffKey.eRegen, nValue);
                    if (nSeed > 0)
                    {
                        list[i].AddBuff(BuffKey.eAbsorb, nSeed);
                    }
                }
                // Seeds are taken from the caster once in total, even though each monster received
                // nSeed Absorb.
                if (nSeed > 0)
                {
                    MWUnit.ReduceBuff(BuffKey.eSeed, nSeed);
                }
                break;
            case PowerKey.eDrain: //Florial 吸
                // A caller-supplied target takes priority; otherwise the hero chosen by
                // unitCloseMW is used. Returning on no target also skips the mana cost.
                if (unit == null)
                {
                    unit = unitCloseMW;
                }
                if (unit == null) return;
                if (unit.isDead) return;
                OnActivePowerToUnit(unit, data.eID);
                // Seeds are added whether or not the hit kills the target.
                MWUnit.AddBuff(BuffKey.eSeed, (int)data.fValue01);
                // The kill check comes after the hit, so the rebirth bonus applies only when this
                // hit left the target dead.
                if (GC.CheckMWRebirth(MWRebirthKey.eFlorialDrainSeed) && unit.isDead)
                {
                    MWUnit.AddBuff(BuffKey.eSeed, GC.GetMWRebirthValueToInt(MWRebirthKey.eFlorialDrainSeed));
                }
                break;
            case PowerKey.eLivingbomb: //Tania 活
                // Burning heroes are gathered before any explosion. A hero on this list still
                // explodes even if an earlier explosion already killed it, as long as it has an
                // area.
                List<Unit> listContainBurn = new List<Unit>();
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    if (list[i].CheckBuff(BuffKey.eBurn))
                    {
                        listContainBurn.Add(list[i]);
                    }
                }
                int nkillCount = 0;
                for (int i = 0; i < listContainBurn.Count; i++)
                {
                    if (listContainBurn[i].nowArea == null) continue;
                    // Explosion power is the source's Burn stacks × fValue01. For example, 4
                    // stacks × 1.5 gives 6 for every unit in that area.
                    float fPower = listContainBurn[i].GetBuffStack(BuffKey.eBurn) * data.fValue01;
                    var listUnit = GetUnitInArea(listContainBurn[i].nowArea.uAreaUID, true);
                    for (int j = 0; j < listUnit.Count; j++)
                    {
                        if (listUnit[j] == null) continue;
                        if (listUnit[j].isDead) continue;
                        OnActivePowerToUnit(listUnit[j], data.eID, fPower);
                        // Only units that are alive before the hit and dead after it add to the
                        // kill count that feeds the rebirth below.
                        if (listUnit[j].isDead)
                        {
                            nkillCount++;
                        }
                    }
                    // The source's Burn is removed after its explosion, so it cannot explode twice
                    // within this cast.
                    listContainBurn[i].RemoveBuffByType(BuffKey.eBurn);
                }
                if (GC.CheckMWRebirth(MWRebirthKey.eTaniaHasteFocus) && nkillCount > 0)
                {
                    list = listAllMonster;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null) continue;
                        if (list[i].isDead) continue;
                        // Haste and Focus scale with kills. For example, a rebirth value of 3 and
                        // 2 kills give 6 of each to every monster.
                        list[i].AddBuff(BuffKey.eHaste, GC.GetMWRebirthValueToInt(MWRebirthKey.eTaniaHasteFocus) * nkillCount);
                        list[i].AddBuff(BuffKey.eFocus, GC.GetMWRebirthValueToInt(MWRebirthKey.eTaniaHasteFocus) * nkillCount);
                    }
                }
                break;
            case PowerKey.eCrushingwave: //Maryelle 碎
                // Heroes in battle are stunned, while heroes that are walking get a stiff time
                // instead; both groups get Daze if they are already Slowed.
                list = listUnitBattle;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    list[i].AddBuff(BuffKey.eStun, (int)data.fValue01);
                    if (list[i].CheckBuff(BuffKey.eSlow))
                    {
                        list[i].AddBuff(BuffKey.eDaze, data.arrBuffValue[0]);
                    }
                    if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleCrushingWaveMWLV))
                    {
                        list[i].AddBuff(BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(MWRebirthKey.eMaryelleCrushingWaveMWLV));
                    }
                }
                list = listUnitMoving;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    list[i].SetStiffTime(data.fValue02);
                    if (list[i].CheckBuff(BuffKey.eSlow))
                    {
                        list[i].AddBuff(BuffKey.eDaze, data.arrBuffValue[0]);
                    }
                    if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleCrushingWaveMWLV))
                    {
                        list[i].AddBuff(BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(MWRebirthKey.eMaryelleCrushingWaveMWLV));
                    }
                }
                break;
            case PowerKey.eTidalwave: //Maryelle 浪
                list = listAllMonster;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    list[i].AddBuff(BuffKey.eEvade, (int)data.fValue01);
                    list[i].AddBuff(BuffKey.eHaste, (int)data.fValue01);
                    // Both rebirth extras apply inside the same monster loop, after Evade and
                    // Haste. The second one sets current HP straight to the fixed max.
                    if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleTidalWaveDbfRemove))
                    {
                        list[i].RemoveRandomDebuff();
                    }
                    if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleTidalWaveMonHpMax))
                    {
                        list[i].fCurrentHP = list[i].fFixMaxHP;
                    }
                }
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    OnActivePowerToUnit(list[i], data.eID);
                }
                break;
            case PowerKey.eFrostbolt:
                // Frostbolt, Ignite and Darkbolt share one pattern: the given target or the hero
                // from unitCloseMW gets one hit, and the cast returns early with no cost if there
                // is none.
                if (unit == null)
                {
                    unit = unitCloseMW;
                }
                if (unit == null) return;
                if (unit.isDead) return;
                OnActivePowerToUnit(unit, data.eID);
                break;
            case PowerKey.eBurning:
                list = listAllMonster;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    // The first two entries of arrBuffValue are read, so this power's data needs
                    // at least two values.
                    list[i].AddBuff(BuffKey.eFocus, data.arrBuffValue[0]);
                    list[i].AddBuff(BuffKey.eHaste, data.arrBuffValue[1]);
                }
                break;
            case PowerKey.eIgnite:
                if (unit == null)
                {
                    unit = unitCloseMW;
                }
                if (unit == null) return;
                if (unit.isDead) return;
                OnActivePowerToUnit(unit, data.eID);
                break;
            case PowerKey.eLifedeath:
                list = listAllHero;
                // Corpsebomb stacks are fValue01 + fValue02 × level, rounded. For example, 3 + 0.4
                // × 5 = 5.
                int nbomb = (int)Mathf.RoundToInt(data.fValue01 + data.fValue02 * MWUnit.nLevel);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    list[i].AddBuff(BuffKey.eCorpsebomb, nbomb);
                }
                list = listAllMonster;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    list[i].AddBuff(BuffKey.eUndead, data.arrBuffValue[0]);
                }
                break;
            case PowerKey.eScream:
                list = listUnitBattle;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    OnActivePowerToUnit(list[i], data.eID);
                }
                break;
            case PowerKey.eDarkbolt:
                if (unit == null)
                {
                    unit = unitCloseMW;
                }
                if (unit == null) return;
                if (unit.isDead) return;
                OnActivePowerToUnit(unit, data.eID);
                break;
            case PowerKey.eRagebomb: //Emma 炸
                // All of the caster's current rage is passed to each hero as the damage value,
                // then consumed in one go after the loop.
                int nMRage = MWUnit.GetBuffStack(BuffKey.eRage);
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    OnActivePowerToUnit(list[i], data.eID, nMRage);
                }
                MWUnit.ReduceBuff(BuffKey.eRage, nMRage);
                // The armor is a rounded share of the rage just spent. For example, 20 × 0.5 gives
                // 10; with 0 rage nothing is added.
                if (GC.CheckMWRebirth(MWRebirthKey.eEmmaRagebombArmor) && nMRage > 0)
                {
                    MWUnit.AddBuff(BuffKey.eArmor, Mathf.RoundToInt(nMRage * GC.GetMWRebirthValue(MWRebirthKey.eEmmaRagebombArmor)));
                }
                if (GC.CheckRelic(RelicKey.eRagebombRemainRage))
                {
                    list = listAllMonster;
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i].AddBuff(BuffKey.eUnforgiving, GC.GetRelicValue01ToInt(RelicKey.eRagebombRemainRage));
                    }
                }
                break;
            case PowerKey.eShout:
                list = listUnitBattle;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null) continue;
                    if (list[i].isDead) continue;
                    OnActivePowerToUnit(list[i], data.eID);
                }
                break;
            case PowerKey.eSplit: //Emma 裂
                if (unit == null)
                {
                    unit = unitCloseMW;
                }
                if (unit == null) return;
                if (unit.isDead) return;
                OnActivePowerToUnit(unit, data.eID);
                // Base rage gain is fValue01 + level × fValue02. Each owned relic multiplies it in
                // turn, so 10 × 1.2 × 1.5 gives 18 before rounding.
                float nRageUp = data.fValue01 + MWUnit.nLevel * data.fValue02;
                if (GC.CheckRelic(RelicKey.eSplitAddRage))
                {
                    nRageUp *= (1f + GC.GetRelicValue01(RelicKey.eSplitAddRage));
                }
                // Vulnerable is checked on the target after the hit has been applied.
                if (GC.CheckRelic(RelicKey.eSplitVulAddRage) && unit.CheckBuff(BuffKey.eVulnerable))
                {
                    nRageUp *= (1f + GC.GetRelicValue01(RelicKey.eSplitVulAddRage));
                }
                MWUnit.AddBuff(BuffKey.eRage, Mathf.RoundToInt(nRageUp));
                if (GC.CheckMWRebirth(MWRebirthKey.eEmmaSplitRage))
                {
                    list = listAllMonster;
                    if (list.Count > 0)
                    {
                        // The random monster gets the base amount truncated to an int, without the
                        // relic multipliers.
                        list[GC.GetRandom(0, list.Count)].AddBuff(BuffKey.eRage, (int)(data.fValue01 + MWUnit.nLevel * data.fValue02));
                    }
                }
                break;
            case PowerKey.eBite: //Elizabeth 咬
                if (unit == null)
                {
                    unit = unitCloseMW;
                }
                if (unit == null) return;
                if (unit.isDead) return;
                OnActivePowerToUnit(unit, data.eID);
                if (GC.CheckMWRebirth(MWRebirthKey.eElizabethBiteWeak))
                {
                    unit.AddBuff(BuffKey.eWeak, GC.GetMWRebirthValueToInt(MWRebirthKey.eElizabethBiteWeak));
                }
                // The relic value is added to the Vamp gain here without a CheckRelic call.
                MWUnit.AddBuff(BuffKey.eVamp, Mathf.RoundToInt(data.fValue01 + data.fValue02 * MWUnit.nLevel) + GC.GetRelicValue01ToInt(RelicKey.eBiteNoHeal));
                if (GC.CheckRelic(RelicKey.eBiteVampAffect) && (MWUnit.GetBuffStack(BuffKey.eVamp) > 0))
                {
                    // A negative SetDamage acts as a heal, sized by CalcTakeHeal from the caster's
                    // total Vamp stacks after this bite's gain.
                    MWUnit.SetDamage(-MWUnit.CalcTakeHeal(MWUnit.GetBuffStack(BuffKey.eVamp), SkillKey.eNone), false);
                }
                // The attack bonus needs the bitten unit to be dead after the hit.
                if (unit != null && unit.isDead && GC.CheckRelic(RelicKey.eBiteKillBonus))
                {
                    MWUnit.AddBuff(BuffKey.eAttack, Mathf.RoundToInt(GC.GetRelicValue01(RelicKey.eBiteKillBonus)));
                }
                break;
            case PowerKey.eWhip: //Lilith 鞭
                if (unit == null)
                {
                    unit = unitCloseMW;
                }
                if (unit == null) return;
                if (unit.isDead) return;
                OnActivePowerToUnit(unit, data.eID);
                // The Obey buff is checked on the target after the hit.
                if (GC.CheckRelic(RelicKey.eWhipKillReturnMana) && unit.CheckBuff(BuffKey.eObey))
                {
                    MWUnit.AddBuff(BuffKey.eRage, GC.GetRelicValue01ToInt(RelicKey.eWhipKillReturnMana));
                }
                if (GC.CheckMWRebirth(MWRebirthKey.eLilithWhipTwo))
                {
                    list = listAllHero;
                    // The first target is removed from a fresh copy so that the second lash picks
                    // another hero; listAllUnit is unchanged.
                    list.Remove(unit);
                    if (list.Count > 0)
                    {
                        unit = list[GC.GetRandom(0, list.Count)];
                        if (!unit.isDead)
                        {
                            OnActivePowerToUnit(unit, data.eID);
                        }
                    }
                }
                if (GC.CheckMWRebirth(MWRebirthKey.eLilithWhipHaste))
                {
                    list = listAllMonster;
                    if (list.Count > 0)
                    {
                        // Any monster can be picked, including the caster if it is listed among
                        // non-hero units.
                        unit = list[GC.GetRandom(0, list.Count)];
                        unit.AddBuff(BuffKey.eHaste, Mathf.RoundToInt(GC.GetMWRebirthValue(MWRebirthKey.eLilithWhipHaste)));
                    }
                }
                break;
            case PowerKey.eCharm:
                list = listUnitBattle;
                // The list comes from listUnitBattle, which already holds only living heroes that
                // are in battle, so this loop has no null or death checks.
                bool bFreeCost = GC.CheckRelic(RelicKey.eObeyCostReduce);
                for (int i = 0; i < list.Count; i++)
                {
                    // The power id itself is passed to AddBuff; the mapping to a buff is decided
                    // in Unit.
                    list[i].AddBuff(data.eID);
                    if (bFreeCost)
                    {
                        list[i].AddBuff(BuffKey.eVulnerable, 1);
                    }
                }
                break;

            case PowerKey.eBatswarm:
                list = listUnitBattle;
                for (int i = 0; i < list.Count; i++)
                {
                    OnActivePowerToUnit(list[i], data.eID);
                }
                break;
            case PowerKey.eLove:
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    OnActivePowerToUnit(list[i], data.eID);
                }
                // The caster heals a fraction of its fixed max HP. For example, 1000 × 0.1 heals
                // 100.
                OnUnitHeal(MWUnit, MWUnit.fFixMaxHP * data.fValue01);
                break;
            case PowerKey.eBloodlord://Elizabeth 爵
                // Self-damage is max HP × fValue01. For example, 500 × 0.2 costs 100 HP and gives
                // 100 Armor, 100 Rage and, with the rebirth, 50 Vamp.
                float fSelfDmg = MWUnit.fFixMaxHP * data.fValue01;
                MWUnit.SetDamage(fSelfDmg, false);
                MWUnit.AddBuff(BuffKey.eArmor, Mathf.RoundToInt(fSelfDmg));
                MWUnit.AddBuff(BuffKey.eRage, Mathf.RoundToInt(fSelfDmg));
                if (GC.CheckMWRebirth(MWRebirthKey.eElizabethBloodlordVamp))
                {
                    MWUnit.AddBuff(BuffKey.eVamp, Mathf.RoundToInt(fSelfDmg * 0.5f));
                }
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    OnActivePowerToUnit(list[i], data.eID, fSelfDmg);
                }
                if (GC.CheckRelic(RelicKey.eBloodMoonCostReduce))
                {
                    list = listAllMonster;
                    // The caster is removed from the copy so that it is not healed back by the
                    // same amount it just paid.
                    list.Remove(MWUnit);
                    for (int i = 0; i < list.Count; i++)
                    {
                        OnUnitHeal(list[i], fSelfDmg);
                    }
                }
                break;
            case PowerKey.eThunderbolt:
                // Unlike the other single-target powers, this one ignores the unit argument and
                // always uses unitCloseMW.
                unit = unitCloseMW;
                if (unit == null) return;
                if (unit.isDead) return;
                OnActivePowerToUnit(unit, data.eID);
                break;
            case PowerKey.eBlindingFlash:
                list = listUnitBattle;
                for (int i = 0; i < list.Count; i++)
                {
                    OnActivePowerToUnit(list[i], data.eID);
                }
                break;
            case PowerKey.eElectricCharge:
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    OnActivePowerToUnit(list[i], data.eID);
                }
                break;
            case PowerKey.eThunderBranding:
                list = listAllHero;
                for (int i = 0; i < list.Count; i++)
                {
                    OnActivePowerToUnit(list[i], data.eID);
                }
                break;
        }
        // Sound, attack motion and cost run only when the switch finishes; the early returns
        // inside cases skip all of them.
        if (!string.IsNullOrEmpty(data.strSound))
        {
            PlaySoundOneShot(data.strSound);
        }
        MWUnit.SetAttackMotion(true);
        // The cost is asked from GC again instead of reusing the earlier check, so mana drops by
        // whatever GC reports now.
        int nCost = GC.GetPowerCost(data.eID);
        GC.fMana -= nCost;
        if (CheckGoddess(GoddessType.eGoddessPowerCostHP))
        {
            // The HP cost scales with current HP and with the mana cost. For example, 200 HP ×
            // 0.01 × cost 3 deals 6 damage.
            MWUnit.SetDamage(MWUnit.fCurrentHP * GetGoddessValue01(GoddessType.eGoddessPowerCostHP) * nCost, false);
        }
        // Only the first slot whose id matches eID is highlighted; the loop stops there.
        for (int i = 0; i < listPower.Count; i++)
        {
            if (listPower[i].eID == eID)
            {
                listPower[i].SetHighlight(true);
                break;
            }
        }
    }
    /// <summary>
    /// Returns the living hero whose x minus the caster's x is smallest and below 9999. For
    /// example, with the caster at x 0 and heroes at x 3 and x 7, the hero at 3 is returned. The
    /// difference is not made absolute, and the result is null if no hero qualifies.
    /// </summary>
    private Unit unitCloseMW
    {
        get
        {
            Unit unitRes = null;
            float fClose = 9999f;
            float nDist = 0f;
            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead) continue;
                if (!listAllUnit[i].isHero) continue;
                nDist = listAllUnit[i].transform.position.x - MWUnit.transform.position.x;
                if (nDist < fClose)
                {
                    fClose = nDist;
                    unitRes = listAllUnit[i];
                }
            }
            return unitRes;
        }
    }
    /// <summary>
    /// Builds a new list on each read containing the living heroes whose isBattle flag is set.
    /// </summary>
    private List<Unit> listUnitBattle
    {
        get
        {
            List<Unit> listRes = new List<Unit>();
            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead) continue;
                if (!listAllUnit[i].isHero) continue;
                if (!listAllUnit[i].isBattle) continue;
                listRes.Add(listAllUnit[i]);
            }
            return listRes;
        }
    }
    /// <summary>
    /// Like listUnitBattle, but keeps living heroes whose isMoving flag is set.
    /// </summary>
    private List<Unit> listUnitMoving
    {
        get
        {
            List<Unit> listRes = new List<Unit>();
            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead) continue;
                if (!listAllUnit[i].isHero) continue;
                if (!listAllUnit[i].isMoving) continue;
                listRes.Add(listAllUnit[i]);
            }
            return listRes;
        }
    }
    /// <summary>
    /// Each read allocates and fills a new list of living heroes, so changing the result never
    /// affects listAllUnit.
    /// </summary>
    public List<Unit> listAllHero
    {
        get
        {
            List<Unit> listRes = new List<Unit>();
            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead) continue;
                if (!listAllUnit[i].isHero) continue;
                listRes.Add(listAllUnit[i]);
            }
            return listRes;
        }
    }
    /// <summary>
    /// The complement of listAllHero among living units: every non-hero, which the casts above
    /// treat as the caster's side.
    /// </summary>
    public List<Unit> listAllMonster
    {
        get
        {
            List<Unit> listRes = new List<Unit>();
            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i].isDead) continue;
                if (listAllUnit[i].isHero) continue;
                listRes.Add(listAllUnit[i]);
            }
            return listRes;
        }
    }
}
