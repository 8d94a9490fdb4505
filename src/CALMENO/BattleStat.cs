/*
 * Plain holder of four float stats: HP, attack, defence and action speed.
 */
namespace CALMENO
{
    public class BattleStat
    {
        public float fCalcHP;
        public float fCalcAtk;
        public float fCalcDef;
        public float fActionSpd;
    }
}
