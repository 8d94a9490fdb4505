/*
 * Orders owned monsters by a chosen stat and slides the mana and power panels on or off screen.
 * The comparison reads either the computed battle stats or the stored monster data, depending on
 * the sort type, and always compares in ascending order. The panel coroutine moves both panels
 * together as mirror images: only the mana panel's x is computed, and the power panel takes its
 * negated value each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 기지 페이지
/// </summary>
public partial class pageDefence : UIMgr {
    /// <summary>
    /// 정렬 타입
    /// </summary>
    public enum SortType {
        eHP = 1,      //생명력
        eAtk = 2,     //공격력
        eDef = 3,       //방어력
        eLv = 4,       //레벨
        eGet = 5,       //획득
        eGrade = 6,       //등급
    }

    #region MonsterData Compare With BattleStat
    public partial class MonsterDataAddBattleStat : IEquatable<MonsterDataAddBattleStat>, IComparable<MonsterDataAddBattleStat> {
        /// <summary>
        /// Returns negative when this monster comes before other. A null other returns 1, so this
        /// monster ranks above it. Any SortType value outside the listed cases also returns 1,
        /// never 0.
        /// </summary>
        public int CompareTo(MonsterDataAddBattleStat other, SortType monsterSort) {
            if(other == null) return 1;

            switch(monsterSort) {
                case SortType.eHP:
                    return battleStat.fCalcHP.CompareTo(other.battleStat.fCalcHP);

                case SortType.eAtk:
                    return battleStat.fCalcAtk.CompareTo(other.battleStat.fCalcAtk);

                case SortType.eDef:
                    return battleStat.fCalcDef.CompareTo(other.battleStat.fCalcDef);

                case SortType.eLv:
                    return data.nLevel.CompareTo(other.data.nLevel);

                // Acquisition order is read from uID, not from any separate time value.
                case SortType.eGet:
                    return data.uID.CompareTo(other.data.uID);

                case SortType.eGrade:
                    return data.byGrade.CompareTo(other.data.byGrade);
            }

            return 1;
        }
    }
    #endregion

    #region Mana & Activity Animation
    /// <summary>
    /// Runs as a coroutine and must be started with StartCoroutine. Enabling slides the mana panel
    /// in from x -640 and the power panel from +640 to the centre, and disabling reverses this. The
    /// y position stays at 40 throughout.
    /// </summary>
    protected IEnumerator StartManaActivityAnimation(bool bEnable) {
        // 초기화..
        if(bEnable) {
            rtPowerPanel.anchoredPosition = new Vector2(640f, 40f);
            rtManaPanel.anchoredPosition = new Vector2(-640f, 40f);

            // The start positions are set first so that the panels sit off screen during this
            // pause. WaitForSeconds follows scaled time, while the slide below uses unscaled time.
            yield return new WaitForSeconds(0.25f);
        }
        else {
            rtManaPanel.anchoredPosition = rtPowerPanel.anchoredPosition = new Vector2(0f, 40f);
        }

        float baseX = (bEnable == true ? -640f : 0f), moveX = (bEnable == true ? 640f : -640f), fTime = 0f;
        Vector2 tempVec = new Vector2(baseX, 40f);
        while(true) {
            // At 0.8 progress per unscaled second, the slide takes about 1.25 seconds and still
            // runs when Time.timeScale is 0.
            fTime += Time.unscaledDeltaTime * 0.8f;
            // Example when enabling, with fTime 0.5: Out gives 1 - 2^-5 = 0.96875, so the mana
            // panel is at -640 + 620 = -20 and the power panel at +20.
            tempVec.x = baseX + moveX * Easing.Exponential.Out(fTime);
            rtManaPanel.anchoredPosition = tempVec;
            tempVec.x *= -1f;
            rtPowerPanel.anchoredPosition = tempVec;

            // The last frame can pass 1, where Exponential.Out falls just short of 1, so the
            // positions are set exactly afterwards.
            if(fTime > 1f) break;
            else yield return null;
        }

        // 정리..
        if(bEnable == false) {
            rtPowerPanel.anchoredPosition = new Vector2(640f, 40f);
            rtManaPanel.anchoredPosition = new Vector2(-640f, 40f);
        }
        else {
            rtManaPanel.anchoredPosition = rtPowerPanel.anchoredPosition = new Vector2(0f, 40f);
        }
    }
    #endregion
}
