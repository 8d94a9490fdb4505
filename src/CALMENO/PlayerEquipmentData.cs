/*
 * Serializable equipment record: a short ID and its skill keys, which start as an empty list.
 */
namespace CALMENO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class PlayerEquipmentData
    {
        public short sID;
        public List<SkillKey> listSkill = new List<SkillKey>();
    }
}
