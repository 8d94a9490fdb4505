/*
 * Applies a readied power to a unit during battle, and drives the room and monster special
 * modification screens and the tutorial pager of the defence page. OnActivePowerToUnit looks up
 * the PowerData, plays its effect and hit sound, and lets a per-power switch adjust base damage
 * and add buffs based on rebirth and relic checks. It then applies damage, adds the power's own
 * buff and handles kills. Each modification flow has three steps: an Init…Make method checks the
 * selection and gold and opens the screen through SettingUI; Select and Refresh methods track
 * chosen materials by uSelectID in listMaterialItem slots; a Start… method checks the count and
 * hands the selection to GC. The tutorial methods page through tutorialTextList with
 * tutorialTextListPos, showing and hiding the back and next buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

///▶▶▶▶▶▶▶▶▶▶▶▶▶▶▶▶▶ 던전 - UI 부분 (Start)
public partial class pageDefence : UIMgr
{
    /// <summary>
    /// Many cases use the level formula fValue01 + fValue02 × MWUnit.nLevel truncated to an int, so
    /// fValue01 5, fValue02 2 and level 3 give 11. When fFixDmg is non-zero it replaces whatever
    /// damage the switch computed.
    /// </summary>
    public void OnActivePowerToUnit(Unit unit, CALMENO.PowerKey eID,float fFixDmg = 0f)
    {
        // The effect plays only when the power names one and effects are enabled in the options.
        // It appears at the unit's position at 1.5× scale.
        if (string.IsNullOrEmpty(BData.GetPower(eID).strEffect) == false)
        {
            if (GC.option.bShowEffect == true)
            {
                ParticleMgr.Play(BData.GetPower(eID).strEffect, unit.transform.position, Vector3.one * 1.5f);
            }
        }

        CALMENO.PowerData data = BData.GetPower(eID);

 
        // Powers whose effect name contains "HitLine" get one of four hit sounds. GC.GetRandom(0,
        // 4) results 0 to 3 map to the four sounds, and any other value falls back to the first.
        if (data.strEffect.Contains("HitLine"))
        {
            switch (GC.GetRandom(0, 4)) 
            {
                case 0 :
                    PlaySoundOneShot("010_01");
                    break;
                case 1:
                    PlaySoundOneShot("010_02");
                    break;
                case 2:
                    PlaySoundOneShot("011_01");
                    break;
                case 3:
                    PlaySoundOneShot("011_02");
                    break;
                default :
                    PlaySoundOneShot("010_01");
                    break;
            }


        }

        // Base damage comes from the power key and MWUnit.fFixAtk. The cases below multiply it,
        // add to it or replace it before it is applied after the switch.
        float fDmg = GC.GetPowerDmg(eID, MWUnit.fFixAtk);
        int nValue = 0;
        switch (eID)
        {
            case CALMENO.PowerKey.eObey :
                {
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eLilithObeyAddCharm) == true)
                    {
                        unit.AddBuff(CALMENO.BuffKey.eCharm, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eLilithObeyAddCharm));
                    }
                    break;
                }

            case CALMENO.PowerKey.eHarvest :
                {
                    // Harvest puts the seed buff on MWUnit rather than on the target, and only
                    // when the target is in battle.
                    if (unit.isBattle == true)
                    {
                        MWUnit.AddBuff(CALMENO.BuffKey.eSeed, data.fValue01);
                    }
                    
                    break;
                }

            case CALMENO.PowerKey.eCombust :
                {
                    // Burn scales with the target's current HP. With 200 HP and fValue01 0.1 the
                    // burn is 20; if the target is vulnerable and the eTaniaCombustMoreBurn value
                    // is 0.5, it becomes 30. The result is rounded up, and the base damage is
                    // still dealt afterwards.
                    float fDMG2 = unit.fCurrentHP * data.fValue01;

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eTaniaCombustMoreBurn) == true && unit.CheckBuff(CALMENO.BuffKey.eVulnerable) == true)
                    {
                        fDMG2 *= (1.0f + GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eTaniaCombustMoreBurn));
                    }

                    unit.AddBuff(CALMENO.BuffKey.eBurn, Mathf.CeilToInt(fDMG2));
                    break;
                }

            case CALMENO.PowerKey.eDecay :
                {
                    // Decay replaces base damage with a share of current HP. The corpse bomb stack
                    // is taken before the eRebeccaDecayIncDmg bonus, so the bonus raises the hit
                    // but not the stack. For example, 100 HP and fValue01 0.2 give a stack of 20
                    // and a hit of 20 × (1 + bonus).
                    fDmg = (unit.fCurrentHP * data.fValue01);
                    unit.AddBuff(CALMENO.BuffKey.eCorpsebomb, Mathf.CeilToInt(fDmg));

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaDecayIncDmg) == true)
                    {
                        fDmg *= (1.0f + GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eRebeccaDecayIncDmg));
                    }

                    break;
                }

            case CALMENO.PowerKey.eSplit : 
                {
                    // With eEmmaSplitDmg2, damage doubles against targets that are already
                    // stunned. The vulnerable stack from eEmmaSplitVulnerable is added whether or
                    // not the target is stunned.
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eEmmaSplitDmg2) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eStun) == true)
                        {
                            fDmg *= 2.0f;
                        }
                    }

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eEmmaSplitVulnerable) == true)
                    {
                        unit.AddBuff(CALMENO.BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eEmmaSplitVulnerable));
                    }

                    break;
                }
            
            case CALMENO.PowerKey.eTidalwave :
                {
                    // Tidal wave deals no direct damage unless fFixDmg overrides it. Slow and daze
                    // both receive fValue02 truncated to an int.
                    fDmg = 0;
                    unit.AddBuff(CALMENO.BuffKey.eSlow, (int)data.fValue02);
                    unit.AddBuff(CALMENO.BuffKey.eDaze, (int)data.fValue02);
                    break;
                }

            case CALMENO.PowerKey.eFrostbolt :
                {

                    // The slow bonus is read before this cast adds its own slow, so only earlier
                    // stacks count: 3 stacks and a value of 0.1 give 1.3× damage.
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eMaryelleFrostboltIncDmgBySlow) == true)
                    {
                        fDmg *= (1.0f + (unit.GetBuffStack(CALMENO.BuffKey.eSlow) * GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eMaryelleFrostboltIncDmgBySlow)));
                    }

                    unit.AddBuff(CALMENO.BuffKey.eSlow, data.arrBuffValue[0]);

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eMaryelleFrostBoltHaste) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eHaste) == true)
                        {
                            // Haste is reduced only on a target that has it. The stun chance
                            // compares a uniform roll in 0 to 1 against the rebirth value, so 0.25
                            // stuns about a quarter of the time.
                            unit.ReduceBuff(CALMENO.BuffKey.eHaste, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eMaryelleFrostBoltHaste));
                        }
                    }

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eMaryelleFrostboltStun) == true)
                    {
                        if (UnityEngine.Random.Range(0.0f, 1.0f) < GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eMaryelleFrostboltStun))
                        {
                            unit.AddBuff(CALMENO.BuffKey.eStun, 1);
                        }
                    }

                    if (GC.CheckRelic(CALMENO.RelicKey.eFrostboltAddFrostbite) == true)
                    {
                        unit.AddBuff(CALMENO.BuffKey.eFrostbite, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eFrostboltAddFrostbite) );
                    }
                    break;
                }

            case CALMENO.PowerKey.eIgnite :
                {
                    // Burn follows the level formula, for example 11. With eTaniaHasteDmg2 and
                    // haste on MWUnit it doubles to 22, and one haste stack on MWUnit, not on the
                    // target, is spent.
                    int nBurnValue = (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel));
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eTaniaHasteDmg2) == true)
                    {
                        if (MWUnit.CheckBuff(CALMENO.BuffKey.eHaste) == true)
                        { 
                            nBurnValue *= 2;
                            
                            MWUnit.ReduceBuff(CALMENO.BuffKey.eHaste, 1);

                        }
                    }
                    unit.AddBuff(CALMENO.BuffKey.eBurn, nBurnValue);
                    break;
                }

            case CALMENO.PowerKey.eLifedeath:
                {
                    // Lifedeath turns its whole effect into a level-scaled corpse bomb stack and
                    // deals no base damage unless fFixDmg is given.
                    fDmg = 0;
                    unit.AddBuff(CALMENO.BuffKey.eCorpsebomb, (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel)));
                    break;
                }

            case CALMENO.PowerKey.eScream :
                {
                    unit.AddBuff(CALMENO.BuffKey.eFear, data.arrBuffValue[0]);

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaScrVulnerable) == true)
                    {
                        unit.AddBuff(CALMENO.BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eRebeccaScrVulnerable));
                    }

                    break;
                }

            case CALMENO.PowerKey.eDarkbolt :
                {
                    // The level-scaled corpse bomb stack doubles when the target already has fear.
                    // Vulnerable is added only when the target has none, so this path never adds
                    // to an existing vulnerable stack. The undead bonus multiplies damage by 1 +
                    // MWUnit's undead stacks × the rebirth value.
                    int nValue2 = (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel));

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaFearCorpsebomb) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eFear) == true)
                        {
                            nValue2 *= 2;
                        }
                    }
                    unit.AddBuff(CALMENO.BuffKey.eCorpsebomb, nValue2);

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaDkbtVulnerable) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eVulnerable) == false)
                        {
                            unit.AddBuff(CALMENO.BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(CALMENO.MWRebirthKey.eRebeccaDkbtVulnerable));
                        }
                    }

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaDarboltDmgByUndead) == true)
                    {
                        fDmg *= (1.0f + MWUnit.GetBuffStack(CALMENO.BuffKey.eUndead) * GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eRebeccaDarboltDmgByUndead));
                    }

                    break;
                }


            case CALMENO.PowerKey.eRagebomb :
                {
                    unit.AddBuff(CALMENO.BuffKey.eStun, data.arrBuffValue[0]);
                    break;
                }

            case CALMENO.PowerKey.eShout :
                {
                    // Shout stuns the target, gives MWUnit a level-scaled rage stack and, with the
                    // eShoutHealMW relic, heals MWUnit by the relic's first value.
                    unit.AddBuff(CALMENO.BuffKey.eStun, data.arrBuffValue[0]);
                    MWUnit.AddBuff(CALMENO.BuffKey.eRage, (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel)));

                    if (GC.CheckRelic(CALMENO.RelicKey.eShoutHealMW) == true)
                    {
                        OnUnitHeal(MWUnit, GC.GetRelicValue01(CALMENO.RelicKey.eShoutHealMW));
                    }

                    break;
                }

            case CALMENO.PowerKey.eWhip :
                {
                    // Both Whip bonuses need the target to be charmed already, which eObey with
                    // eLilithObeyAddCharm can set up.
                    if (unit.CheckBuff(CALMENO.BuffKey.eCharm) == true)
                    {

                        if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eLilithWhipCharm) == true)
                        {
                            fDmg *= 2.0f;
                        }

                        if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eLilithCharmHeal) == true)
                        {
                            OnUnitHeal(MWUnit, GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eLilithCharmHeal));
                        }
                    
                    }
                    break;
                }

            case CALMENO.PowerKey.eBite:
                {
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eElizabethBiteVampDmg) == true)
                    {
                        // Bite adds MWUnit's vamp stack count as flat damage: 4 stacks add 4.
                        fDmg += MWUnit.GetBuffStack(CALMENO.BuffKey.eVamp);
                    }

                    break;
                }

            case CALMENO.PowerKey.eBatswarm :
                {
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eElizabethBatswarmDmgByVamp) == true)
                    {
                        // The bonus counts vamp stacks before this cast adds one to MWUnit, so a
                        // first cast from zero stacks gets no bonus.
                        fDmg += (MWUnit.GetBuffStack(CALMENO.BuffKey.eVamp) * GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eElizabethBatswarmDmgByVamp));
                    }

                    MWUnit.AddBuff(CALMENO.BuffKey.eVamp, 1);
                    break;
                }

            case CALMENO.PowerKey.eThunderbolt :
                {
                    // Shock follows the level formula and doubles when one slow stack on the
                    // target is consumed. The stun chance is rolled only for targets that are not
                    // already stunned.
                    nValue = (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel));

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eIreaThunderboltConsumeSlow) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eSlow) == true)
                        {
                            nValue *= 2;
                            unit.ReduceBuff(CALMENO.BuffKey.eSlow, 1);
                        }
                    }

                    unit.AddBuff(CALMENO.BuffKey.eShock, nValue);

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eIreaThunderboltAddStun) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eStun) == false)
                        {
                            if (UnityEngine.Random.Range(0.0f, 1.0f) < GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eIreaThunderboltAddStun))
                            {
                                unit.AddBuff(CALMENO.BuffKey.eStun, 1);
                            }
                        }

                    }

                    break;
                }

            case CALMENO.PowerKey.eBlindingFlash :
                {
                    // nValue starts at 0 for this power, so shock is added only when at least one
                    // bonus applied. Each bonus is rounded up from value + value2 × level.
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eIreaBlindingFlashAddShock) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eBlind) == true)
                        {
                            nValue += Mathf.CeilToInt(GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eIreaBlindingFlashAddShock) + (GC.GetMWRebirthValue2(CALMENO.MWRebirthKey.eIreaBlindingFlashAddShock) * MWUnit.nLevel));
                        }
                    }

                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eIreaThunderboltConsumeSlow) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eSlow) == true)
                        {
                            nValue += Mathf.CeilToInt(GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eIreaThunderboltConsumeSlow) + (GC.GetMWRebirthValue2(CALMENO.MWRebirthKey.eIreaThunderboltConsumeSlow) * MWUnit.nLevel));
                            unit.ReduceBuff(CALMENO.BuffKey.eSlow, 1);
                        }
                    }

                    if (nValue > 0)
                    {
                        unit.AddBuff(CALMENO.BuffKey.eShock, nValue);
                    }

                    break;
                }

            case CALMENO.PowerKey.eThunderBranding :
                {
                    // The shock check runs before this cast adds shock, so only targets that were
                    // already shocked can be stunned.
                    if (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eIreaThunderBrandingAddStun) == true)
                    {
                        if (unit.CheckBuff(CALMENO.BuffKey.eShock) == true)
                        {
                            unit.AddBuff(CALMENO.BuffKey.eStun, 1);
                        }
                    }

                    nValue = (int)(data.fValue01 + (data.fValue02 * MWUnit.nLevel));
                    unit.AddBuff(CALMENO.BuffKey.eShock, nValue);
                    break;
                }


            default :
                {
                    break;
                }
        }

        // A non-zero fFixDmg also overrides the zero that eTidalwave and eLifedeath set. A
        // negative value still replaces the damage, but then nothing is dealt, because only
        // positive damage goes through.
        if (fFixDmg != 0f)
        {
            fDmg = fFixDmg;
        }

        if (fDmg > 0)
        {
            // The target's CalcTakeDamage turns raw damage into the amount taken before SetDamage
            // applies it.
            unit.SetDamage(unit.CalcTakeDamage(fDmg), false);
        }
        
        // After the damage, the eBatSwarmPlusVamp relic adds weak to the target. Then every power,
        // including those handled by the default case, adds its own buff by key.
        if (eID.Equals(CALMENO.PowerKey.eBatswarm) == true && GC.CheckRelic(CALMENO.RelicKey.eBatSwarmPlusVamp) == true)
        {
            unit.AddBuff(CALMENO.BuffKey.eWeak, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eBatSwarmPlusVamp));
        }
        unit.AddBuff(eID);

        // OnKillUnit credits MWUnit with the kill. If ignite kills the target with
        // eTaniaIgniteBurn, the target's burn stack is dealt as damage to each other living hero
        // in the same area, while null, dead and other-area entries are skipped.
        if (unit.isDead == true)
        {
            OnKillUnit(MWUnit, unit);
            if ((unit.isDead == true) && (eID == CALMENO.PowerKey.eIgnite) &&
                (GC.CheckMWRebirth(CALMENO.MWRebirthKey.eTaniaIgniteBurn) == true))
            {
                List<Unit> heros = listAllHero;

                int ndamage = unit.GetBuffStack(CALMENO.BuffKey.eBurn);
                for (int i = 0; i < heros.Count; i++)
                {
                    if ((heros[i] == null) ||
                        (heros[i].isDead == true) ||
                        (heros[i].nowArea != unit.nowArea) ||
                        ((unit == heros[i]) == true))
                    {
                        continue;
                    }

                    heros[i].SetDamage(heros[i].CalcTakeDamage(ndamage), false);
                }
            }
        }

        // Once the eRageKing book is read, every hero hit by any power gains that buff, whether or
        // not the hit killed it.
        if ((unit.isHero == true) && (GC.isBookRead(CALMENO.BookKey.eRageKing) == true))
        {
            unit.AddBuff(CALMENO.BookKey.eRageKing);
        }
    }

    /// <summary>
    /// Adds the power's buff to every living hero nCycle times and waits fInterval seconds after
    /// each pass, including the last. listAllHero is read again each cycle, so heroes that appear
    /// or die in between are handled. WaitForSeconds uses scaled time, unlike the unscaled UI
    /// animations.
    /// </summary>
    private IEnumerator AddBuffByTimer(CALMENO.PowerKey eID, float fInterval, int nCycle)
    {
        CALMENO.PowerData data = BData.GetPower(eID);
        int nTempCycle = 0;
        for (int i = 0; i < nCycle; i++)
        {
            List<Unit> listUnit = this.listAllHero;
            for (int j = 0; j < listUnit.Count; j++)
            {
                if (listUnit[j] == null || listUnit[j].isDead == true)
                    continue;
                listUnit[j].AddBuff(eID);
                if (GC.option.bShowEffect == true)
                {
                    ParticleMgr.Play(data.strEffect, listUnit[j].transform.position);
                }
            }

            yield return new WaitForSeconds(fInterval);
        }

    }

    /// <summary>
    /// A click fires the selected power only on the battle screen and only on hero units. Any other
    /// unit or screen ignores the click.
    /// </summary>
    public void OnUnitClick(Unit _unit)
    {
        if (GC.eDungeonUIType.Equals(CALMENO.UIActionType.eBattle) == true && _unit.isHero == true)
            OnActivePower(this.eSelectedPower, _unit);
    }

    /// <summary>
    /// Slides the bottom panel between y -42 and y 0 over half a second of scaled time, since fTime
    /// grows by twice the delta. Showing moves it from -42 to 0 and hiding from 0 to -42; it exits
    /// at once if the panel is already at the target. The move starts from the fixed start value
    /// rather than the current position.
    /// </summary>
    IEnumerator ShowBotPanel(bool bEnable)
    {
        float fCurrent = (bEnable == true) ? -42 : 0;
        float fMove = (bEnable == true) ? 42 : -42;

        float fTime = 0f;
        if (rtBotPanel.anchoredPosition.y == fCurrent + fMove)
            yield break;
        Vector2 vMove = new Vector2(0, fCurrent);

        while (true)
        {
            fTime += Time.deltaTime * 2f;
            vMove.y = fCurrent + (fMove * Easing.Exponential.Out(fTime)); 
            rtBotPanel.anchoredPosition = vMove;

            if (fTime >= 1f)
                break;

            yield return null;
        }

        // fTime can pass 1 on the last frame, so the end position is written exactly after the
        // loop.
        vMove.y = fCurrent + fMove;
        rtBotPanel.anchoredPosition = vMove;

        yield break;

    }
    /// <summary>
    /// Mirrors ShowBotPanel for rtBottomBoard with 62 units: showing moves y from 62 to 0, and
    /// hiding moves it from 0 to 62, again over half a second of scaled time.
    /// </summary>
    IEnumerator ShowBattlePanel(bool bEnable)
    {
        float fCurrent = (bEnable == true) ? 62 : 0;
        float fMove = (bEnable == true) ? -62 : 62;

        float fTime = 0f;

        if (rtBottomBoard.anchoredPosition.y == fCurrent + fMove)
            yield break;

        Vector2 vMove = new Vector2(0, fCurrent);

        while (true)
        {
            fTime += Time.deltaTime * 2f;
            vMove.y = fCurrent + (fMove * Easing.Exponential.Out(fTime));
            rtBottomBoard.anchoredPosition = vMove;

            if (fTime >= 1f)
                break;

            yield return null;
        }

        vMove.y = fCurrent + fMove;
        rtBottomBoard.anchoredPosition = vMove;

        yield break;
    }

    public void BackBattleReward()
    {
        // Returns from the reward panel to the result screen with music allowed. SettingUI plays
        // the result panel's entrance animation again.
        PlaySoundOneShot("Pickup&Clicks114_btClick");

        SettingUI(CALMENO.UIActionType.eBattleResult, true);
    }

    /// <summary>
    /// A getter with side effects. It takes the first inactive pooled row or clones
    /// listSpecialModiList[0] under the same parent, then hides all of the row's material slots and
    /// activates it. Each read hands out another row, so reading it twice uses up two rows; the
    /// pool needs at least one row to clone from.
    /// </summary>
    public ScrollItemRoomSpecialModi nextSpecialModiListItem
    {
        get
        {
            ScrollItemRoomSpecialModi item = null;
            for (int i = 0; i < this.listSpecialModiList.Count; i++)
            {
                if (this.listSpecialModiList[i].gameObject.activeSelf)
                    continue;
                item = this.listSpecialModiList[i];
                break;
            }
            if (item == null)
            {
                GameObject goItem = UnityEngine.Object.Instantiate(this.listSpecialModiList[0].gameObject) as GameObject;

                RectTransform rtItem = goItem.transform as RectTransform;

                rtItem.SetParent(this.listSpecialModiList[0].transform.parent, false);
                rtItem.localPosition = Vector3.zero;
                rtItem.localScale = Vector3.one;

                item = goItem.GetComponent<ScrollItemRoomSpecialModi>();
                this.listSpecialModiList.Add(item);
            }
            for (int i = 0; i < item.listMaterialItem.Count; i++)
            {
                item.listMaterialItem[i].gameObject.SetActive(false);
            }
            item.gameObject.SetActive(true);
            return item;
        }
    }

    /// <summary>
    /// Same pooling as nextSpecialModiListItem, for monster modification rows from
    /// listSpecialMonsterModiList.
    /// </summary>
    public ScrollItemMonsterSpecialModi nextSpecialMonsterModiListItem
    {
        get
        {
            ScrollItemMonsterSpecialModi item = null;
            for (int i = 0; i < this.listSpecialMonsterModiList.Count; i++)
            {
                if (this.listSpecialMonsterModiList[i].gameObject.activeSelf)
                    continue;
                item = this.listSpecialMonsterModiList[i];
                break;
            }
            if (item == null)
            {
                GameObject goItem = UnityEngine.Object.Instantiate(this.listSpecialMonsterModiList[0].gameObject) as GameObject;

                RectTransform rtItem = goItem.transform as RectTransform;

                rtItem.SetParent(this.listSpecialMonsterModiList[0].transform.parent, false);
                rtItem.localPosition = Vector3.zero;
                rtItem.localScale = Vector3.one;

                item = goItem.GetComponent<ScrollItemMonsterSpecialModi>();
                this.listSpecialMonsterModiList.Add(item);
            }
            for (int i = 0; i < item.listMaterialItem.Count; i++)
            {
                item.listMaterialItem[i].gameObject.SetActive(false);
            }
            item.gameObject.SetActive(true);
            return item;
        }
    }

    /// <summary>
    /// Needs an area selected in objSeleItem, cast to PlayerAreaData, and enough gold for the
    /// eRoomModi store price; short gold shows a message and stops. The main room key is kept in
    /// eSpecialModiMain for the later material checks and for StartSpecialModi.
    /// </summary>
    public void InitSpecialModiRoomMake()
    {
        if (objSeleItem == null)
            return;

        if (GC.nGold < GC.GetStorePrice(CALMENO.ActionStoreKey.eRoomModi))
        {
            SetMsg(BData.GetStrings("UI0028"));
            return;
        }

        this.txtSpecialModiStart.text = BData.GetStrings("UI0190");
        this.textSpecialModiBack.text = BData.GetStrings("UI0203");

        CALMENO.PlayerAreaData data = (CALMENO.PlayerAreaData)this.objSeleItem;

        this.eSpecialModiMain = data.eRoomID;

        CALMENO.RoomData roomData = BData.GetRoom(this.eSpecialModiMain);

        for (int i = 0; i < this.itemSpecialModi.listMaterialItem.Count; i++)
        {
            this.itemSpecialModi.listMaterialItem[i].gameObject.SetActive(false);
        }

        // Slots are hidden before InitItem rebuilds them from the room data with an empty
        // selection map, so no earlier picks carry over.
        this.itemSpecialModi.InitItem(roomData, new Dictionary<CALMENO.RoomKey, List<long>>(), rtTopBoard, null, true);

        // The screen is switched first. Every area marker is then hidden, and
        // RefreshSpecialModiMaterial re-shows just the rooms that match a material slot.
        SettingUI(CALMENO.UIActionType.eRoomSpecialModi, true);
        List<Area> listArea = new List<Area>(this.dictArea.Values);
        for (int i = 0; i < listArea.Count; i++)
        {
            listArea[i].goBuildChk.SetActive(false);
        }
        this.RefreshSpecialModiMaterial();
    }

    public void RefreshSpecialModiMaterial()
    {
        // Groups every placed room by RoomKey into a local map whose name shadows the dictRoom
        // field. Each material slot then lights the markers of rooms with its key: rooms whose
        // area UID is chosen in any slot get the true colour, the rest the false colour, and rooms
        // that match no slot stay hidden. For example, with two slots needing key A and one A room
        // chosen, every A room is marked and the chosen one is shown in the true colour.
        List<Room> listRoom = new List<Room>(this.dictRoom.Values);
        Dictionary<CALMENO.RoomKey, List<Room>> dictRoom = new Dictionary<CALMENO.RoomKey, List<Room>>();

        for (int i = 0; i < listRoom.Count; i++)
        {
            listRoom[i].scArea.goBuildChk.SetActive(false);

            List<Room> listNeed;
            if (dictRoom.ContainsKey(listRoom[i].eRoom) == true)
            {
                listNeed = dictRoom[listRoom[i].eRoom];
            }
            else
            {
                listNeed = new List<Room>();
                dictRoom.Add(listRoom[i].eRoom, listNeed);
            }

            listNeed.Add(listRoom[i]);

            dictRoom[listRoom[i].eRoom] = listNeed;
        }

        List<long> listSelectID = new List<long>();
        for (int i = 0; i < this.itemSpecialModi.listMaterialItem.Count; i++)
        {
            // A uSelectID of 0 marks an empty slot, so only filled slots add their area UID to the
            // chosen list.
            if (this.itemSpecialModi.listMaterialItem[i].uSelectID == 0)
                continue;

            listSelectID.Add(this.itemSpecialModi.listMaterialItem[i].uSelectID);
        }

        for (int i = 0; i < this.itemSpecialModi.listMaterialItem.Count; i++)
        {
            CALMENO.RoomKey eNowNeed = this.itemSpecialModi.listMaterialItem[i].eRoomKey;

            List<Room> listRoomTmp;
            if (dictRoom.TryGetValue(eNowNeed, out listRoomTmp) == false)
                continue;

            for (int j = 0; j < listRoomTmp.Count; j++)
            {
                listRoomTmp[j].scArea.goBuildChk.SetActive(true);
                if (listSelectID.Contains(listRoomTmp[j].scArea.uAreaUID) == false)
                {
                    listRoomTmp[j].scArea.srBuildChk.color = listRoomTmp[j].scArea.coBuildChkFalse;
                }
                else
                {
                    listRoomTmp[j].scArea.srBuildChk.color = listRoomTmp[j].scArea.coBuildChkTrue;
                }
            }
        }
    }

    /// <summary>
    /// An area UID that is already in any slot is ignored. Otherwise the UID goes into the first
    /// empty slot whose eRoomKey matches that room's key in the dictRoom field, so uID must be a
    /// key there or the lookup throws. If no empty slot matches, nothing is selected, but the
    /// markers are still refreshed.
    /// </summary>
    public void SelectSpecialModiMaterial(long uID)
    {
        for (int i = 0; i < this.itemSpecialModi.listMaterialItem.Count; i++)
        {
            if (this.itemSpecialModi.listMaterialItem[i].uSelectID == uID)
                return;
        }
        for (int i = 0; i < this.itemSpecialModi.listMaterialItem.Count; i++)
        {
            if (this.itemSpecialModi.listMaterialItem[i].uSelectID == 0)
            {
                if (this.itemSpecialModi.listMaterialItem[i].eRoomKey == dictRoom[uID].eRoom)
                {
                    this.itemSpecialModi.listMaterialItem[i].uSelectID = uID;
                    break;
                }
            }
        }

        this.RefreshSpecialModiMaterial();
    }

    public void StartSpecialModi()
    {
        // The recipe length is the number of materials required.
        List<CALMENO.RoomKey> listMain = new List<CALMENO.RoomKey>();
        listMain.AddRange(BData.GetRoom(this.eSpecialModiMain).listRecipe);

        List<long> listSelected = new List<long>();
        for (int i = 0; i < this.itemSpecialModi.listMaterialItem.Count; i++)
        {
            // Slots are read in order and reading stops at the first empty one. With a three-item
            // recipe and slots filled, empty, filled, just one ID is collected and the not-enough
            // message appears.
            if (this.itemSpecialModi.listMaterialItem[i].uSelectID == 0)
                break;
            listSelected.Add(this.itemSpecialModi.listMaterialItem[i].uSelectID);
        }

        if (listMain.Count > listSelected.Count)
        {
            SetMsg(BData.GetStrings("UI0189"));
            return;
        }

        // Once enough picks are collected, the main room key and the selected area UIDs go to
        // GC.MakeSpecialModiRoom.
        GC.MakeSpecialModiRoom(this.eSpecialModiMain, listSelected);
    }

    /// <summary>
    /// 튜토리얼 버튼 클릭시 실행
    /// </summary>
    public void ClickTutorialButton() {
        // Replays the tutorial of the current screen, which SettingUI recorded in nowTutorialKind.
        ShowTutorial(nowTutorialKind);
    }

    /// <summary>
    /// 튜토리얼 보여줌
    /// </summary>
    /// <param name="tutorialKind"></param>
    public void ShowTutorial(CALMENO.TutorialKinds tutorialKind) {
        // Each call starts from an empty text list and shows the first page with the back button
        // hidden. Only the action card and battle reward tutorials have several pages, so only
        // they start with the next button on. A kind without a case still opens the panel, but the
        // list stays empty and the title and text keep their previous contents.
        goTutorialButton.SetActive(true);
        goTutorial.SetActive(true);

        goTutoBackButton.SetActive(false);
        goTutoNextButton.SetActive(false);

        tutorialTextList.Clear();

        switch (tutorialKind) { 
            case CALMENO.TutorialKinds.eActionCard: //액션 카드
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(true);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0225");

                tutorialTextList.Add(BData.GetStrings("UI0226"));
                tutorialTextList.Add(BData.GetStrings("UI0227"));
                tutorialTextList.Add(BData.GetStrings("UI0228"));
         
                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eDungeon: //미션(던전 스킬)
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0231");

                tutorialTextList.Add(BData.GetStrings("UI0232"));

                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eBattleReward: //보상이 지급되었습니다
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(true);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0240");

                tutorialTextList.Add(BData.GetStrings("UI0241"));
                tutorialTextList.Add(BData.GetStrings("UI0242"));

                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eMonsterSet: //몬스터 배치
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0243");

                tutorialTextList.Add(BData.GetStrings("UI0244"));

                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eBattle: //던전 전투
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0245");

                tutorialTextList.Add(BData.GetStrings("UI0246"));

                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eDungeonSet: //던전 배치
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0247");

                tutorialTextList.Add(BData.GetStrings("UI0248"));

                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eRoomSpecialModiList: //룸 각인
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0249");

                tutorialTextList.Add(BData.GetStrings("UI0250"));

                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eRoomSpecialModi:  // 룸 각인 선택 부분
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0249");

                tutorialTextList.Add(BData.GetStrings("UI0251"));

                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eMonsterSpeicalModiList: //각성
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0252");

                tutorialTextList.Add(BData.GetStrings("UI0253"));

                TextTutorial.text = tutorialTextList[0];

                break;
            case CALMENO.TutorialKinds.eMonsterSpeicalModi: // 각성 선택 부분
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);

                textTitle.text = BData.GetStrings("UI0252");

                tutorialTextList.Add(BData.GetStrings("UI0254"));

                TextTutorial.text = tutorialTextList[0];
                break;
        }
    }

    public void CloseTutorial() {
        // Only the panel is hidden. The tutorial button and text list stay as they are, so
        // ClickTutorialButton can open the tutorial again.
        goTutorial.SetActive(false);
    }

    /// <summary>
    /// Moving past the last page closes the panel. From page 1 onward the back button appears, and
    /// on the last page the next button hides: with 3 pages, position 1 shows back and position 2
    /// hides next.
    /// </summary>
    public void OnClickTutorialNextButton() {
        tutorialTextListPos++;

        

        if (tutorialTextListPos >= tutorialTextList.Count) { //튜토리얼이 없다면 종료합니다
            CloseTutorial();
            return;
        }

        TextTutorial.text = tutorialTextList[tutorialTextListPos];

        if (tutorialTextListPos > 0) {
            goTutoBackButton.SetActive(true);
        }

        if (tutorialTextListPos == tutorialTextList.Count - 1) {
            goTutoNextButton.SetActive(false);
        }
    }

    public void OnClickTutorialBackButton() {
        // Going below page 0 closes the panel. Any step back leaves a later page, so the next
        // button is shown again, and the back button hides on reaching page 0.
        tutorialTextListPos--;

        if (tutorialTextListPos < 0) { //튜토리얼이 없다면 종료합니다
            CloseTutorial();
            return;
        }

        TextTutorial.text = tutorialTextList[tutorialTextListPos];

        goTutoNextButton.SetActive(true);
        if (tutorialTextListPos == 0) {
            goTutoBackButton.SetActive(false);
        }
    }

    /// <summary>
    /// Same flow as the room version, but for a monster. The selection is cast to
    /// PlayerMonsterData, the price is the eMonModi store price, and there is an extra refusal when
    /// GC.CheckSpecialModiMonster returns true.
    /// </summary>
    public void InitSpecialModiMonsterMake()
    {
        if (objSeleItem == null)
            return;

        if (GC.nGold < GC.GetStorePrice(CALMENO.ActionStoreKey.eMonModi))
        {
            SetMsg(BData.GetStrings("UI0028"));
            return;
        }

        this.txtSpecialMonsterModiStart.text = BData.GetStrings("UI0223");
        this.textSpecialMonsterModiBack.text = BData.GetStrings("UI0203");

        CALMENO.PlayerMonsterData data = (CALMENO.PlayerMonsterData)this.objSeleItem;

        // The unit ID is stored before the CheckSpecialModiMonster check, so a refused monster
        // still replaces sSpecialMonsterModiMain.
        this.sSpecialMonsterModiMain = data.sID;

        if (GC.CheckSpecialModiMonster(this.sSpecialMonsterModiMain) == true)
        {
            SetMsg(BData.GetStrings("UI0286"));
            return;
        }

        for (int i = 0; i < this.itemSpecialMonsterModi.listMaterialItem.Count; i++)
        {
            this.itemSpecialMonsterModi.listMaterialItem[i].gameObject.SetActive(false);
        }

        // Slots are hidden and then rebuilt from the unit data with an empty selection map, before
        // SettingUI opens the screen and the material list is filled.
        this.itemSpecialMonsterModi.InitItem(BData.GetUnit(this.sSpecialMonsterModiMain), new Dictionary<short, List<long>>(), rtTopBoard, null, true);

        SettingUI(CALMENO.UIActionType.eMonsterSpeicalModi, true);
        this.RefreshSpecialMonsterModiMaterial();
    }

    public void RefreshSpecialMonsterModiMaterial()
    {
        // Every material card is hidden first, then refilled from the owned monsters in
        // GC.current.dictMonster.
        for (int i = 0; i < this.listSpecialMonsterModiMaterial.Count; i++)
        {
            this.listSpecialMonsterModiMaterial[i].gameObject.SetActive(false);
        }

        CALMENO.UnitData unitData = BData.GetUnit(this.sSpecialMonsterModiMain);

        List<CALMENO.PlayerMonsterData> listMonster = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
        List<short> listSelectID = new List<short>();

        // A slot counts as filled when uSelectID is above 0, but the list records the slot's unit
        // ID rather than the selected ID.
        for (int i = 0; i < this.itemSpecialMonsterModi.listMaterialItem.Count; i++)
        {
            if (this.itemSpecialMonsterModi.listMaterialItem[i].uSelectID > 0)
            {
                listSelectID.Add(this.itemSpecialMonsterModi.listMaterialItem[i].sUnitID);
            }
        }

        // A monster is offered when its sID is in the main unit's recipe and not yet chosen. The
        // filter works by unit ID, so once one monster of an sID fills a slot, no other monster
        // with that sID is offered.
        for (int i = 0; i < listMonster.Count; i++)
        {
            if (unitData.listRecipe.Contains(listMonster[i].sID) == false)
                continue;

            if (listSelectID.Contains(listMonster[i].sID) == true)
                continue;
            this.itemSpecialMonsterModiMaterial.InitUnitCard(CALMENO.CardCmd.eMonModiMaterial, listMonster[i]);
        }
    }

    public void StartSpecialMonsterModi()
    {
        List<short> listMain = new List<short>();
        listMain.AddRange(BData.GetUnit(this.sSpecialMonsterModiMain).listRecipe);

        List<long> listSelected = new List<long>();
        // Same counting as StartSpecialModi: slots are read until the first empty one and compared
        // with the recipe length. When enough are filled, GC.MakeSpecialModiMonster receives the
        // unit ID and the selected IDs.
        for (int i = 0; i < this.itemSpecialMonsterModi.listMaterialItem.Count; i++)
        {
            if (this.itemSpecialMonsterModi.listMaterialItem[i].uSelectID == 0)
                break;
            listSelected.Add(this.itemSpecialMonsterModi.listMaterialItem[i].uSelectID);
        }

        if (listMain.Count > listSelected.Count)
        {
            SetMsg(BData.GetStrings("UI0189"));
            return;
        }

        GC.MakeSpecialModiMonster(this.sSpecialMonsterModiMain, listSelected);
    }

}


///◀◀◀◀◀◀◀◀◀◀◀◀◀ 던전 - UI 부분 (End)
