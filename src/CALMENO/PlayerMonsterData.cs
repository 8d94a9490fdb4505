/*
 * Keeps the saved state of one owned monster, with experience and level held in tamper-resistant
 * obscured types. The copy property builds a new object with its own skill, level-up and equipment
 * collections, so editing those collections on the copy leaves the source unchanged. Experience
 * lives in two fields: nExp holds gained experience not yet counted, and reading nNewExp folds it
 * into the running total lExp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CALMENO
{
    [Serializable]
    public class PlayerMonsterData
    {
        public long uID = -1;
        public short sID;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nExp = 0;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nLevel = 0;

        // 배틀에서 사용하는 스킬.
        public List<SkillKey> listSkill = new List<SkillKey>();

        public Dictionary<LevelUpKey, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> dictLevelUp = new Dictionary<LevelUpKey, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();

        // 몹이 조각으로 등급업을 했을 경우 이 부분으로 태지
        public int nGrade = -1;

        public byte byGrade
        {
            get
            {
                // A non-negative nGrade overrides the unit table, so nGrade 3 gives 3; with the
                // default -1 the grade comes from BData for sID.
                if (nGrade >= 0)
                    return (byte)nGrade;
                else
                    return BData.GetUnit(sID).byGrade;
            }
        }

        //복사할때는 이걸사용해야된다.
        public PlayerMonsterData copy
        {
            get
            {
                PlayerMonsterData data = new PlayerMonsterData();
                data.uID = uID;
                data.sID = sID;
                // Writes the resolved grade, so the copy always has an nGrade of zero or more and
                // keeps that grade even if the table value for sID changes.
                data.nGrade = byGrade;
                data.uBattleArea = uBattleArea;
                data.nExp = nExp;
                data.nLevel = nLevel;
                data.bUpgrade = bUpgrade;

                data.listSkill = new List<SkillKey>();
                data.listSkill.AddRange(listSkill);

                data.dictLevelUp = new Dictionary<LevelUpKey, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();
                List<LevelUpKey> list = new List<LevelUpKey>(dictLevelUp.Keys);
                for (int i = 0; i < list.Count; ++i)
                    data.dictLevelUp.Add(list[i], dictLevelUp[list[i]]);

                data.listNewEquipment = new List<PlayerEquipmentData>();
                data.listNewEquipment.AddRange(listNewEquipment);
                data.eSkinKey = eSkinKey;
                data.lExp = lExp;
                return data;
            }
        }

        //장착
        public List<PlayerEquipmentData> listEquipment = new List<PlayerEquipmentData>();
        public List<PlayerEquipmentData> listNewEquipment
        {
            get
            {
                // Replaces a null list when it is read, so listNewEquipment never returns null,
                // even after the setter was given null.
                if (listEquipment == null)
                {
                    listEquipment = new List<PlayerEquipmentData>();
                }

                return listEquipment;
            }
            set
            {
                listEquipment = value;
            }
        }

        public UnitSkinKey eSkinKey = UnitSkinKey.eNone;
        public bool bUpgrade = false; // 몬스터 업그레이드 (배틀에서만 사용)
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong lExp = 0; // 현재 누적 경험치.
        public long uBattleArea = 0; // 배틀 영역. 인덱스 번호가 아니라 비트 마스킹으로 적용된다.

        // DB에서 새롭게 사용할 경험치 : 현재 가진 경험치에 획득한 경험치를 더해준다.
        public long nNewExp
        {
            get 
            {
                // Reading has a side effect: with lExp 1000 and nExp 250 it returns 1250 and
                // clears nExp, so a second read also gives 1250.
                lExp += nExp;
                nExp = 0;
                return lExp;
            }
            set 
            {
                // Only the total is replaced; any pending nExp is still added on the next read.
                lExp = value;
            } 
        }
    }
}
