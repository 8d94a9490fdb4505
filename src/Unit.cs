/*
 * Drives one hero or monster on the dungeon map from setup to death. SetUnit loads its skills,
 * equipment, start buffs and stats, and registers it with pageDefence.obj. Each frame, Update
 * walks it along waypoint lists, runs its timed attack cycle in battle, or plays its death
 * animation. A hit passes through CalcGiveDamage on the attacker, then CalcTakeDamage and
 * SetDamage on the target. Buff stacks live in dictUnitBuff; AddBuff only raises bBuffChanged, and
 * LateUpdate rebuilds the stats once per frame with RefreshStat. Setting HP raises bHPChanged,
 * which Update turns into a refresh of the HP bar.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CALMENO;

using CodeStage.AntiCheat.ObscuredTypes;

public class Unit : MonoBehaviour {
  
    /// <summary>
    /// Set in SetUnit. RefreshStat then gives a boss 3x max HP and 1.6x attack and action speed,
    /// and SetUnit doubles its scale.
    /// </summary>
    protected bool bBoss;
    protected short     sID;
    /// <summary>
    /// Key used to look up this unit's PlayerMonsterData. SetUnit defaults it to -1, and
    /// OnMouseUpAsButton treats 0 as the MW unit.
    /// </summary>
    protected Int64       uID;
    protected byte byGrade;
    protected float fUnitHP;
    protected float fUnitMaxHP;
    /// <summary>
    /// HP fraction cached for the HP bar. Update recomputes it only when bHPChanged is set, clamped
    /// to the range 0 to 1.
    /// </summary>
    protected float fCurrentHpRate = 0f;
    protected float fBaseAtk;
    /// <summary>
    /// Final attack after buffs and modifiers. RefreshStat writes it, and fFixAtk exposes it to
    /// damage formulas.
    /// </summary>
    protected float fCalcAtk;
    protected float fBaseDef;
    protected float fCalcDef;
    /// <summary>
    /// Always 100 times fAspBonus. RefreshAttackCycle turns it into the time between attacks.
    /// </summary>
    protected float fAttackSpeed;
    /// <summary>
    /// Seconds gathered toward the next attack in UpdateBattle. SetUnit starts it at a random value
    /// between 0 and 1, which staggers the first attacks of units placed together.
    /// </summary>
    protected float fAttackTimer;
    protected int nUnitLevel;
    /// <summary>
    /// Random limit of 10 to 15 seconds chosen on entering eBattle. Once fBattleTime reaches it,
    /// the unit leaves battle, except on the dark road.
    /// </summary>
    protected float fBattleTimer;
    public BoxCollider boxCollider;
    /// <summary>
    /// Battle seconds elapsed. UpdateBattle advances it only for heroes outside the dark road, and
    /// entering eBattle resets it to 0.
    /// </summary>
    public float fBattleTime;
    protected bool bHeroFlag;
    protected bool bMWFlag;
    public Unit lastDealTarget;

    //basic Information
    public State eState;

    //Moving
    public MovingState eMoving = MovingState.eNone;
    /// <summary>
    /// Child sprite transform, offset by the hit shake and reset to the origin afterward.
    /// </summary>
    public Transform trChildSprite;
    /// <summary>
    /// Green HP bar. Its x scale is 30 times the HP rate, so half HP gives 15.
    /// </summary>
    public Transform HpBarGreen;
    public Transform HpBarRed;
    /// <summary>
    /// Area the unit stands in. Stat bonuses, battle timing and path lookups all depend on it, and
    /// SetDamage ignores hits while it is null.
    /// </summary>
    public Area nowArea = null;
    public bool bTrapIn = false;
    public SpriteRenderer srChildSprite;
    /// <summary>
    /// Index into listMovePoint of the waypoint being walked to. MoveEnd advances it.
    /// </summary>
    public int nMovePointIdx = 0;
    [HideInInspector]
    public int nDefalutSortOrder = 10000;
    /// <summary>
    /// Waypoints of the current path. Areas rebuild the list through GetMovePoint when a new path
    /// starts.
    /// </summary>
    public List<Vector3> listMovePoint = new List<Vector3>();
    public Animator animator;
    public float fWorkTime = 0f;
    public float fWorkProgress = 0f;

    /// <summary>
    /// Action speed multiplier, where 1 is base speed. It drives the attack cycle, the lunge speed
    /// and the animator's AttackSpeed value.
    /// </summary>
    protected float fAspBonus = 1f;
    /// <summary>
    /// Seconds between attacks. With fAspBonus 1 and fAttackCooldown 1, RefreshAttackCycle gives
    /// 200 / (100 + 100) = 1 second.
    /// </summary>
    protected float fAttackCycle = 2f;
    /// <summary>
    /// Multiplier on the attack cycle. RefreshStat resets it to 1 on every refresh.
    /// </summary>
    protected float fAttackCooldown = 0.8f;
    /// <summary>
    /// Walking speed multiplier. RefreshStat sets it from slow and the speed goddess.
    /// </summary>
    protected float fMoveSpeed = 1f;
    /// <summary>
    /// Every skill the unit holds, including skills granted by equipment. listSkill returns this
    /// same list, and CheckSkill searches it.
    /// </summary>
    protected List<SkillKey> listUnitSkill = new List<SkillKey>();
    protected List<PlayerEquipmentData> listUnitEquipment = new List<PlayerEquipmentData>();
    /// <summary>
    /// Units this one has already struck through CalcGiveDamage. The first-hit bonus of eAssasin
    /// depends on it.
    /// </summary>
    protected List<Unit> listMetUnit = new List<Unit>();

    /// <summary>
    /// Awake runs before SetUnit, so srChildSprite must already be assigned in the inspector.
    /// </summary>
    void Awake() 
    {
        nDefalutSortOrder = srChildSprite.sortingOrder;
    }

    public float fFixMaxHP { get { return fUnitMaxHP; } }
    public float fFixAtk { get { return fCalcAtk; } }
    public float fFixDef { get { return fCalcDef; } }

    //die
    private float fDieActionTime;
    /// <summary>
    /// Horizontal and vertical size of the hero death fling. OnStateChanged rerolls both on eDead.
    /// </summary>
    private float fDieMoveY = 45f;
    private float fDieMoveX = 45f;
    private Vector3 vDieDefPos;
    private Vector3 vDieDiffPos;
    /// <summary>
    /// Last position computed for the death arc. SetUnit and the eMoving setup reset it.
    /// </summary>
    private Vector3 vRealPos = Vector3.zero;

    /// <summary>
    /// Anchor for the attack lunge. ShowAttackMotion moves out from it and snaps back to it.
    /// </summary>
    public Vector3 vMyObjDefalutPos;
    public bool bFightSkip = false;
    public bool bUpgrade = false;

    /// <summary>
    /// HP. The setter clamps to the current max HP, so fUnitMaxHP must be updated first. With a max
    /// of 100, assigning 130 stores 100 and assigning -5 stores 0. Every assignment flags the HP
    /// bar for redraw.
    /// </summary>
    public float fCurrentHP
    {
        get
        {
            return fUnitHP;
        }
        set
        {
            fUnitHP = Mathf.Clamp(value, 0f, fUnitMaxHP);
            bHPChanged = true;
        }
    }

    /// <summary>
    /// Returns 0 when the unit has no area or the area has no battle data; otherwise returns that
    /// data's rage factor as a float.
    /// </summary>
    public float fHitDmgToRage { get { if (nowArea == null) { return 0f; } if (GC.GetBattleAreaData(nowArea.uAreaUID) == null) { return 0f; } return (float)GC.GetBattleAreaData(nowArea.uAreaUID).fHitDmgToRage; } }
    public float fAtkDmgToArmor { get { if (nowArea == null) { return 0f; } if (GC.GetBattleAreaData(nowArea.uAreaUID) == null) { return 0f; } return (float)GC.GetBattleAreaData(nowArea.uAreaUID).fAtkDmgToArmor; } }

    /// <summary>
    /// Looked up from data by sID on every access, so sID must be set before use. SetUnit assigns
    /// sID before it computes the hero flag.
    /// </summary>
    public UnitType eUnitType { get { return BData.GetUnit(sID).eUnitType; } }
    public bool isDead { get { return fCurrentHP <= 0f; } }
    public bool isHero { get { return bHeroFlag; } }
    public bool isMoving { get { return eState == State.eMoving; } }
    /// <summary>
    /// True only in eMoving or eIdle. eBattle, eDead and the path states do not count.
    /// </summary>
    public bool isActive { get { return eState == State.eMoving || eState == State.eIdle; } }
    public bool isMW { get { return bMWFlag; } }
    public bool isBattle { get { return eState == State.eBattle; } }
    protected bool isStun { get { return dictUnitBuff.ContainsKey(BuffKey.eStun); } }
    public bool isBoss { get { return bBoss; } }

    /// <summary>
    /// No guard against a zero max. SetUnit sets the max to 1 before the first RefreshStat, so the
    /// rate starts at 1.
    /// </summary>
    public float fHpRate { get { return fCurrentHP / fUnitMaxHP; } }
    public Int64 uMonsterID { get { return uID; } }
    public Int16 sUnitID { get { return sID; } }
    public int nLevel { get { return nUnitLevel; } }

    //stiff
    private float fStiffTime = 0f;

    /// <summary>
    /// Batches buff changes. Any number of AddBuff calls in one frame produce a single RefreshStat
    /// here. The MW buff display refreshes afterward.
    /// </summary>
    public void LateUpdate()
    {
        if( bBuffChanged )
        {
            if (isHero)
            {
                // While the max-debuff quest is possible, counts this hero's debuff keys and
                // stores the count if it beats the logged maximum.
                if (GC.PossibleQuest(QuestType.eMaxDebuffCount))
                {
                    List<BuffKey> listKey = new List<BuffKey>(dictUnitBuff.Keys);
                    int nDebuffCnt = 0;
                    for (int a = 0; a < listKey.Count; a++)
                    {
                        if (BData.IsDebuff(listKey[a]))
                        {
                            ++nDebuffCnt;
                        }
                    }

                    if (GC.GetLog(LogKey.eMaxHeroDebuff) < nDebuffCnt)
                    {
                        GC.SetLog(LogKey.eMaxHeroDebuff, nDebuffCnt);
                    }
                }
            }
            // For monsters, logs the largest rage stack seen so far.
            if (!isHero && GC.GetLog(LogKey.eMonsterRage) < GetBuffStack(BuffKey.eRage))
            { 
                GC.SetLog(LogKey.eMonsterRage, GetBuffStack(BuffKey.eRage)); 
            }

            // Stats are rebuilt before the flag is cleared, and bRefreshMWBuff is raised so the
            // second block below runs in this same frame.
            RefreshStat();
            bRefreshMWBuff = true;
            bBuffChanged = false;
        }
        if( bRefreshMWBuff )
        {
            // Only the MW unit pushes its buffs to the page display.
            if( pageDefence.obj != null && isMW )
            {
                pageDefence.obj.RefreshMWBuff();
            }
            bRefreshMWBuff = false;
        }
    }

    /// <summary>
    /// Keeps whichever stiffness lasts longer. With 0.3 s left, SetStiffTime(0.1) changes nothing
    /// and SetStiffTime(0.5) raises it to 0.5.
    /// </summary>
    public void SetStiffTime( float fTime )
    {
        if( fStiffTime < fTime )
        {
            fStiffTime = fTime;
        }
    }

    /// <summary>
    /// Sets the component up for a new life, resetting movement, state, flags, skills, buffs,
    /// immunities and cooldowns. The order matters: sID comes before any use of eUnitType, HP is
    /// set to 1/1 before RefreshStat, and the armor skills come after RefreshStat because they
    /// scale with the final max HP and attack.
    /// </summary>
    public virtual void SetUnit( short _sID, int nLevel = 1, byte byGrade = 0, Area _nowArea = null, Int64 _uID = -1L, bool _darkroad = false, bool _boss = false, UnitSkinKey eUnitSkin = UnitSkinKey.eNone )
    {
        fStiffTime = 0f;
        fBuffTicker = 0f;
        eMoving = MovingState.eNone;
        eState = State.eNone;
        bHPChanged = true;
        fCurrentHpRate = 1f;
        nUnitLevel = nLevel;
        sID = _sID;
        uID = _uID;
        bBoss = _boss;
        bMWFlag = _darkroad;
        bUpgrade = false;
        bFightSkip = false;
        // Hero status covers four hero unit types. It uses eUnitType, which needs sID from the
        // assignment above.
        bHeroFlag = eUnitType == UnitType.eHero || eUnitType == UnitType.eHeroGeneral || eUnitType == UnitType.eHeroSpecial || eUnitType == UnitType.eHeroLegend;
        this.byGrade = byGrade;
        bTrapIn = false;
        bReturned = false;

        if( bBoss )
        {
            UIMgr.PlaySoundOneShot( "heroBoss" );
        }

        // Bosses are always big. Heroes are also big while the giant goddess is active.
        bool bBig = bBoss || ( isHero && pageDefence.obj.CheckGoddess( GoddessType.eGoddessGiant ) );
        UnitData unitData = BData.GetUnit( sID );
        // A skin's controller is used only for the MW unit, only when a skin is given, and only
        // when the skin matches this unit; otherwise the unit data's own controller is used.
        if( !isMW || eUnitSkin == UnitSkinKey.eNone || !GC.IsSkinMatch( eUnitSkin, sID ) )
        {
            animator.runtimeAnimatorController = ResourceMgr.GetUnitController( unitData.strController );
        }
        else
        {
            animator.runtimeAnimatorController = ResourceMgr.GetUnitController( BData.GetUnitSkinData( eUnitSkin ).strController );
        }
        srChildSprite.color = Color.white;
        // The two doublings stack: a big unit or the MW unit gets scale 2, and a big MW unit gets
        // scale 4.
        transform.localScale = Vector2.one * ( bBig ? 2f : 1f ) * ( isMW ? 2f : 1f );
        animator.SetFloat( "MoveSpeed", bBig ? 0.8f : 1.2f );

        // The MW unit reads the current MW data and other units look up their player monster. A
        // null result, as for units with no player record, falls back to the data's start skills.
        PlayerMonsterData pmData = isMW ? GC.current.dataMW : GC.GetPlayerMonster( _uID );
        listUnitSkill.Clear();
        listUnitEquipment.Clear();
        if( pmData != null )
        {
            bUpgrade = pmData.bUpgrade;
            // The no-skill goddess removes only the monster's own skills. Equipment skills below
            // are still added.
            if( !pageDefence.obj.CheckGoddess( GoddessType.eGoddessNoSkill ) )
            {
                listUnitSkill.AddRange( pmData.listSkill );
            }
            if( pmData.listNewEquipment.Count > 0 )
            {
                listUnitEquipment.AddRange( pmData.listNewEquipment );
                for( int a = 0; a < listUnitEquipment.Count; a++ )
                {
                    listUnitSkill.AddRange( listUnitEquipment[a].listSkill );
                }
            }
        }
        else
        {
            listUnitSkill.AddRange( unitData.listStartSkill );
            // Heroes get one extra random skill when difficulty value 5 equals 1, drawn from the
            // list BData builds from their start skills. An empty list adds nothing.
            if( isHero && GC.GetDifficultValue( 5 ) == 1f )
            {
                List<SkillKey> listRandomSkill = BData.GetSkillByUnitType( listUnitSkill );
                if( listRandomSkill.Count > 0 )
                {
                    listUnitSkill.Add( listRandomSkill[GC.GetRandom( 0, listRandomSkill.Count )] );
                }
            }
        }

        // Setting HP and max HP to 1 makes fHpRate 1, so the first RefreshStat, which keeps the HP
        // rate, starts the unit at full HP.
        fUnitMaxHP = 1f;
        fUnitHP = 1f;
        vRealPos = Vector3.zero;
        nowArea = _nowArea;

        // Picks a random spawn transform. It is used only when no area was given; otherwise the
        // walk begins at the area's portal.
        List<Transform> listStartPos = new List<Transform>( pageDefence.obj.dictStartPos.Keys );
        Transform trStart = listStartPos[GC.GetRandom( 0, listStartPos.Count )];
        vStartWayPos = ( nowArea == null ) ? (Vector2)trStart.position : nowArea.vPortal;
        listMovePoint = new List<Vector3>();
        // Only heroes start walking here. Monsters stay in eNone at their placed position.
        if( isHero )
        {
            eMoving = MovingState.eNone;
            vMyObjDefalutPos = transform.position = vStartWayPos;
            vNextWayPos = Vector2.zero;
            if( nowArea == null )
            {
                listMovePoint.Add( pageDefence.obj.dictStartPos[trStart] );
            }
            else
            {
                listMovePoint = nowArea.GetMovePoint( vStartWayPos );
            }
            SetState( State.eMoving );
            srChildSprite.flipX = false;
        }

        // Per-life collections are cleared before start buffs and immunities are built again.
        listMetUnit.Clear();
        listImmune.Clear();
        dictUnitBuff.Clear();
        dictSkillCharge.Clear();
        dictSkillCooldown.Clear();

        SkillData sData;
        int nBonus = 0;
        // Applies each skill's start buffs, adding a level bonus of ceil(fSBLvFac × level); for
        // example, 0.3 × 5 = 1.5 gives +2. Immunities are added as the loop reaches each skill, so
        // an immunity from a later skill does not block a start buff already applied by an earlier
        // one.
        for( int a = 0; a < listSkill.Count; a++ )
        {
            sData = BData.GetSkill( listSkill[a] );
            nBonus = Mathf.CeilToInt( sData.fSBLvFac * nLevel );
            if( sData.eID == SkillKey.eEskimo )
            {
                listImmune.Add( BuffKey.eSlow );
            }
            switch( sData.eType )
            {
                case SkillType.eImmune:
                    listImmune.AddRange( sData.arrBuffKey );
                    break;
            }
            for( int b = 0; b < sData.arrStartBuffKey.Length; b++ )
            {
                // Attack, defence and HP start buffs are skipped here and are not stacked as
                // buffs.
                if( sData.arrStartBuffKey[b].Equals( BuffKey.eAttack ) )
                {
                    continue;
                }
                if( sData.arrStartBuffKey[b].Equals( BuffKey.eDefence ) )
                {
                    continue;
                }
                if( sData.arrStartBuffKey[b].Equals( BuffKey.eHP ) )
                {
                    continue;
                }
                AddBuff( sData.arrStartBuffKey[b], sData.arrStartBuffValue[b] + nBonus );
            }
        }

        // Monsters get relic-granted start buffs, and heroes get relic-granted debuffs in the else
        // branch below.
        if( !isHero )
        {
            if( GC.CheckRelic( RelicKey.eBloodyMask ) )
            {
                AddBuff( BuffKey.eBerserk, 1 );
            }
            if( GC.CheckRelic( RelicKey.ePlate ) )
            {
                AddBuff( BuffKey.eArmor, Mathf.RoundToInt( GC.GetRelicValue01ToInt( RelicKey.ePlate ) ) );
            }
            if( GC.CheckRelic( RelicKey.eBloodParchment ) )
            {
                AddBuff( BuffKey.eVamp, GC.GetRelicValue01ToInt( RelicKey.eBloodParchment ) );
            }
            if( GC.CheckRelic( RelicKey.eSharpThorn ) )
            {
                AddBuff( BuffKey.eThorns, GC.GetRelicValue01ToInt( RelicKey.eSharpThorn ) );
            }
            if( GC.CheckRelic( RelicKey.eUndeadOnStart ) )
            {
                AddBuff( BuffKey.eUndead, GC.GetRelicValue01ToInt( RelicKey.eUndeadOnStart ) );
            }
            if( GC.CheckRelic( RelicKey.eRageOnStart ) )
            {
                AddBuff( BuffKey.eRage, GC.GetRelicValue01ToInt( RelicKey.eRageOnStart ) );
            }
            if( GC.CheckRelic( RelicKey.eVampBatchMonster ) && isMW )
            {
                AddBuff( BuffKey.eVamp, GC.GetRelicValue01ToInt( RelicKey.eVampBatchMonster ) );
            }
            if( GC.CheckRelic( RelicKey.eMirrorOnStart ) )
            {
                AddBuff( BuffKey.eMirror, GC.GetRelicValue01ToInt( RelicKey.eMirrorOnStart ) );
            }
            if( GC.CheckRelic( RelicKey.eElasticOnStart ) )
            {
                AddBuff( BuffKey.eElastic, GC.GetRelicValue01ToInt( RelicKey.eElasticOnStart ) );
            }
            if( GC.CheckMWRebirth( MWRebirthKey.eFloriaAbsorbAllMonster ) )
            {
                AddBuff( BuffKey.eAbsorb, GC.GetMWRebirthValueToInt( MWRebirthKey.eFloriaAbsorbAllMonster ) );
            }
            // Monsters spawned in cemetery or graveyard rooms take that room's buff set.
            if( nowArea != null && nowArea.scRoom != null )
            {
                switch( nowArea.scRoom.eRoom )
                {
                    case RoomKey.eCemetery:
                    case RoomKey.eGraveyard:
                        AddBuff( nowArea.scRoom );
                        break;
                }
            }
        }
        else
        {
            if( GC.CheckRelic( RelicKey.eMonocle ) )
            {
                AddBuff( BuffKey.eVulnerable, GC.GetRelicValue01ToInt( RelicKey.eMonocle ) );
            }
            if( GC.CheckRelic( RelicKey.eRustyBlade ) )
            {
                AddBuff( BuffKey.eWeak, GC.GetRelicValue01ToInt( RelicKey.eRustyBlade ) );
            }
            if( GC.CheckRelic( RelicKey.eEmerald ) )
            {
                AddBuff( BuffKey.ePoison, GC.GetRelicValue01ToInt( RelicKey.eEmerald ) );
            }
            if( GC.CheckRelic( RelicKey.eDazeOnStart ) )
            {
                AddBuff( BuffKey.eDaze, GC.GetRelicValue01ToInt( RelicKey.eDazeOnStart ) );
            }
            // Heroes also take the buffs stored for dungeon visits.
            AddBuff( pageDefence.obj.dictDungeonVisitBuff );
        }

        // Runs before the armor and rage skills so that fFixMaxHP and fFixAtk hold real values.
        // For example, 200 max HP with a skill value of 0.1 gives 20 armor.
        RefreshStat();

        if( CheckSkill( SkillKey.eProtectRune ) )
        {
            AddBuff( BuffKey.eArmor, fFixMaxHP * GetSkillValue01( SkillKey.eProtectRune ) );
        }
        if( CheckSkill( SkillKey.ePlateArmor ) )
        {
            AddBuff( BuffKey.eArmor, fFixMaxHP * GetSkillValue01( SkillKey.ePlateArmor ) );
        }
        if( CheckSkill( SkillKey.eChainMailArmor ) )
        {
            AddBuff( BuffKey.eArmor, fFixMaxHP * GetSkillValue01( SkillKey.eChainMailArmor ) );
        }
        if( CheckSkill( SkillKey.eLeatherArmor ) )
        {
            AddBuff( BuffKey.eArmor, fFixMaxHP * GetSkillValue01( SkillKey.eLeatherArmor ) );
        }
        if( CheckSkill( SkillKey.eBattleRage ) )
        {
            AddBuff( BuffKey.eRage, fFixAtk * GetSkillValue01( SkillKey.eBattleRage ) );
        }

        // GetRandom(0f, 1f) gives the first attack a random head start in the cycle.
        fAttackTimer = GC.GetRandom( 0f, 1f );

        if( isMW )
        {
            int[] arrRoomCount = GC.GetRoomCount();
            // The Floria seed rebirth grants one seed stack per battle room, taken from the first
            // entry of GetRoomCount.
            if( GC.CheckMWRebirth( MWRebirthKey.eFloriaSeedByBattleroom ) && arrRoomCount[0] > 0 )
            {
                AddBuff( BuffKey.eSeed, arrRoomCount[0] );
            }
            // Restores the HP the MW unit carried over. This comes after RefreshStat, which had
            // filled HP, and the setter clamps it to the max.
            fCurrentHP = GC.current.fMWHP;
        }

        pageDefence.obj.listAllUnit.Add( this );
        // The collider decides whether OnMouseUpAsButton can fire, so it follows the page's
        // touchable setting.
        SetCollider( pageDefence.obj.isUnitTouchable );
    }

    /// <summary>
    /// Builds outgoing damage as the skill's flat damage plus attack × fAtkFac, then applies
    /// additions and multipliers in a fixed order. Only what comes earlier is scaled: base 5 + atk
    /// 20 × 1 = 25, plus 4 rage = 29, then berserk doubles it to 58. target is dereferenced from
    /// the start, so callers must pass a unit. As a side effect, the target is recorded as met.
    /// </summary>
    public float CalcGiveDamage( SkillKey eSkill = SkillKey.eNone, Unit target = null )
    {
        float fDamage = BData.GetSkill( eSkill ).fDamage;
        // The traitor dagger scales only the skill's flat part, before attack is added, and only
        // when a hero hits a hero.
        if( target.isHero && isHero && GC.CheckRelic( RelicKey.eTraitordagger ) )
        {
            fDamage *= GC.GetRelicValue01( RelicKey.eTraitordagger );
        }
        fDamage += fFixAtk * BData.GetSkill( eSkill ).fAtkFac;
        if( isHero != target.isHero )
        {
            // Rage stacks add flat damage only against the other side. Minotaur skills make each
            // stack count twice.
            fDamage += GetBuffStack( BuffKey.eRage ) * ( ( CheckSkill( SkillKey.eMinotaur ) || CheckSkill( SkillKey.eMinotaurKing ) ) ? 2 : 1 );
        }
        if( CheckBuff( BuffKey.eBloodlust ) )
        {
            fDamage += GetBuffStack( BuffKey.eVamp );
        }
        if( CheckSkill( SkillKey.eEqVenom ) && target.CheckBuff( BuffKey.ePoison ) )
        {
            fDamage += target.GetBuffStack( BuffKey.ePoison ) * GetSkillValue01( SkillKey.eEqVenom );
        }
        if( eSkill.Equals( SkillKey.eShieldBash ) )
        {
            fDamage += GetBuffStack( BuffKey.eArmor ) * GetSkillValue01( SkillKey.eShieldBash );
        }
        if( CheckSkill( SkillKey.eEqLightGrip ) )
        {
            fDamage += fFixMaxHP * GetSkillValue01( SkillKey.eEqLightGrip );
        }
        if( CheckSkill( SkillKey.eDeathknightGirl ) )
        {
            float fPerDebuff = BData.GetSkill( SkillKey.eDeathknightGirl ).fValue01;
            for( int a = 0; a < BData.listDebuff.Count; a++ )
            {
                if( target.CheckBuff( BData.listDebuff[a] ) )
                {
                    fDamage += fPerDebuff;
                }
            }
        }
        if( CheckSkill( SkillKey.eEqRuneAxe ) && target.CheckBuff( BuffKey.eImmune ) )
        {
            fDamage *= 1f + target.GetBuffStack( BuffKey.eImmune ) * GetSkillValue01( SkillKey.eEqRuneAxe );
        }
        if( CheckSkill( SkillKey.eEqBowofLight ) && target.CheckBuff( BuffKey.eBlind ) )
        {
            fDamage *= 1f + GetSkillValue01( SkillKey.eEqBowofLight );
        }
        if( !isHero )
        {
            if( GC.CheckRelic( RelicKey.eDumbbell ) && fHpRate >= 1f )
            {
                fDamage *= 1f + GC.GetRelicValue01( RelicKey.eDumbbell );
            }
            // Compares current HP itself, not the HP rate, against the relic value.
            if( GC.CheckRelic( RelicKey.eDeadlyIncAtk ) && fCurrentHP <= GC.GetRelicValue01( RelicKey.eDeadlyIncAtk ) )
            {
                fDamage *= 1f + GC.GetRelicValue02( RelicKey.eDeadlyIncAtk );
            }
        }
        if( isMW && GC.CheckMWRebirth( MWRebirthKey.eFlorialSeedDmg ) )
        {
            fDamage *= 1f + GetBuffStack( BuffKey.eSeed ) * GC.GetMWRebirthValue( MWRebirthKey.eFlorialSeedDmg );
        }
        if( eSkill == SkillKey.eEngineer && target.CheckBuff( BuffKey.eArmor ) )
        {
            fDamage += target.GetBuffStack( BuffKey.eArmor );
        }
        if( CheckSkill( SkillKey.eAcientMummy ) && CheckBuff( BuffKey.eFear ) )
        {
            fDamage *= 1f - GetSkillValue01( SkillKey.eAcientMummy );
        }
        if( CheckSkill( SkillKey.eArachne ) && target.CheckBuff( BuffKey.eSlow ) )
        {
            fDamage *= 1f + GetSkillValue01( SkillKey.eArachne );
        }
        if( target.CheckSkill( SkillKey.eThetis ) )
        {
            if( CheckBuff( BuffKey.eSlow ) || CheckBuff( BuffKey.eDaze ) )
            {
                fDamage *= 1f - target.GetSkillValue01( SkillKey.eThetis );
            }
        }
        if( target.CheckSkill( SkillKey.eSuparna ) && CheckBuff( BuffKey.eBurn ) )
        {
            fDamage *= 1f - target.GetSkillValue01( SkillKey.eSuparna );
        }
        if( target.CheckSkill( SkillKey.eBaphomet ) && CheckBuff( BuffKey.eConfuse ) )
        {
            fDamage *= 1f - target.GetSkillValue01( SkillKey.eBaphomet );
        }
        if( CheckSkill( SkillKey.eHolyWeapon ) && target.isMW )
        {
            fDamage += BData.GetSkill( SkillKey.eHolyWeapon ).fValue01;
        }
        if( isHero && GC.CheckRelic( RelicKey.eRdcAtkAllHero ) )
        {
            fDamage *= 1f - GC.GetRelicValue01( RelicKey.eRdcAtkAllHero );
        }
        // Against the goddess-grace skill, MW damage loses a flat amount but never drops below 1.
        if( isMW && target.CheckSkill( SkillKey.eGraceofGoddness ) )
        {
            fDamage = Mathf.Max( 1f, fDamage - BData.GetSkill( SkillKey.eGraceofGoddness ).fValue01 );
        }
        if( CheckSkill( SkillKey.eGoblinGirl ) )
        {
            if( target.CheckBuff( BuffKey.eConfuse ) || target.CheckBuff( BuffKey.eStun ) )
            {
                fDamage *= 2f;
            }
        }
        if( CheckSkill( SkillKey.eDemonCunning ) && target.CheckBuff( BuffKey.eConfuse ) )
        {
            fDamage *= 2f;
        }
        if( CheckSkill( SkillKey.eWaterGolem ) && CheckBuff( BuffKey.eSlow ) )
        {
            fDamage *= 1f - GetSkillValue01( SkillKey.eWaterGolem );
        }
        if( CheckSkill( SkillKey.eExecutioner ) && target.fHpRate < 0.5f )
        {
            fDamage *= 2f;
        }
        if( CheckBuff( BuffKey.eFocus ) )
        {
            // Focus adds 75% by default; for monsters with the relic, the relic's value replaces
            // it.
            fDamage *= 1f + ( ( GC.CheckRelic( RelicKey.eUnknowRelic11 ) && !isHero ) ? GC.GetRelicValue01( RelicKey.eUnknowRelic11 ) : 0.75f );
        }
        if( CheckBuff( BuffKey.eBerserk ) )
        {
            fDamage *= 2f;
        }
        if( CheckBuff( BuffKey.eObey ) )
        {
            // An obeying unit deals 1.5x to its own side and 0.7x to the other.
            fDamage *= ( isHero == target.isHero ) ? 1.5f : 0.7f;
        }
        if( CheckBuff( BuffKey.eBetray ) && isHero == target.isHero )
        {
            fDamage *= 1f + GetBuffStack( BuffKey.eBetray ) * 0.15f;
        }
        if( GC.CheckRelic( RelicKey.eObeyIncDmg ) && CheckBuff( BuffKey.eObey ) && target.CheckBuff( BuffKey.eObey ) )
        {
            fDamage *= 1f + GC.GetRelicValue01( RelicKey.eObeyIncDmg );
        }
        // The percent-of-current-HP bonuses come last, so no multiplier above scales them. The
        // eSamurai roll uses UnityEngine.Random rather than GC.GetRandom.
        if( CheckSkill( SkillKey.eSamurai ) && UnityEngine.Random.Range( 0f, 1f ) < BData.GetSkill( SkillKey.eSamurai ).fValue01 )
        {
            fDamage += target.fCurrentHP * BData.GetSkill( SkillKey.eSamurai ).fValue02;
        }
        if( CheckSkill( SkillKey.eLancer ) )
        {
            fDamage += target.fCurrentHP * BData.GetSkill( SkillKey.eLancer ).fValue01;
        }
        if( CheckSkill( SkillKey.eAssasin ) && !IsMetUnit( target ) )
        {
            fDamage += target.fCurrentHP * BData.GetSkill( SkillKey.eAssasin ).fValue01;
        }
        // Recording the target after the checks is what limits eAssasin to the first hit on each
        // unit.
        if( !IsMetUnit( target ) )
        {
            AddMetUnit( target );
        }
        return fDamage;
    }

    public float CalcGiveHeal( float fHeal, SkillKey eSkill = SkillKey.eNone )
    {
        return fHeal;
    }

    /// <summary>
    /// Adjusts an incoming heal. eSaint replaces the amount with full max HP before the
    /// multipliers. The doublings stack, so eHolyResponse plus eDivinity gives 6x.
    /// </summary>
    public float CalcTakeHeal( float fHeal, SkillKey eSkill = SkillKey.eNone )
    {
        if( eSkill == SkillKey.eSaint )
        {
            fHeal = fFixMaxHP;
        }
        if( GC.CheckRelic( RelicKey.eAromaticVinegar ) && !isHero )
        {
            fHeal *= 1f + GC.GetRelicValue01( RelicKey.eAromaticVinegar );
        }
        if( CheckSkill( SkillKey.eBodyofUndeath ) && fHpRate < 0.5f )
        {
            fHeal *= 2f;
        }
        if( CheckSkill( SkillKey.eHolyResponse ) )
        {
            fHeal *= 2f;
        }
        if( CheckSkill( SkillKey.eFetish ) )
        {
            fHeal *= 1f + GetSkillValue02( SkillKey.eFetish );
        }
        if( CheckSkill( SkillKey.eDivinity ) )
        {
            fHeal *= 3f;
        }
        return fHeal;
    }

    /// <summary>
    /// Reduces incoming damage by defence, with a penetrating share that ignores defence. Raw 50
    /// against 30 defence with 0.2 penetration: 10 penetrates, max(1, 50 − 30) = 20, and the total
    /// is 30. Later flat and multiplicative modifiers run in order, so the earlier ones are scaled
    /// by the later ones.
    /// </summary>
    public float CalcTakeDamage( float fDmg, SkillKey eSkill = SkillKey.eNone )
    {
        float fPenetrate = 0f;
        float fPenetrateDmg = 0f;
        if( GC.CheckDifficult( 17 ) && !isHero )
        {
            fPenetrate += GC.GetDifficultValue( 17 );
        }
        if( pageDefence.obj.CheckGoddess( GoddessType.eGoddessPenetrate ) )
        {
            fPenetrate += pageDefence.obj.GetGoddessValue01( GoddessType.eGoddessPenetrate );
        }
        fPenetrateDmg = fDmg * fPenetrate;
        // Defence can reduce the non-penetrating part no lower than 1.
        fDmg = Mathf.Max( 1f, fDmg - fFixDef );
        fDmg += fPenetrateDmg;

        switch( eSkill )
        {
            case SkillKey.eSalamanderGirl:
                fDmg += GetBuffStack( BuffKey.eBurn );
                break;
            case SkillKey.eShank:
                fDmg += fFixDef * 0.5f;
                break;
            case SkillKey.eBloodyFang:
                fDmg += GetBuffStack( BuffKey.eVamp );
                break;
            case SkillKey.eSahagin:
                if( CheckBuff( BuffKey.eSlow ) )
                {
                    fDmg *= 2f;
                }
                break;
            case SkillKey.eExcute:
                if( fHpRate < 0.5f )
                {
                    fDmg *= 2f;
                }
                break;
        }

        // Hard skin subtracts its stack only when the damage is larger. With 5 stacks, 12 becomes
        // 7 but 4 stays 4.
        if( fDmg > GetBuffStack( BuffKey.eHardSkin ) )
        {
            fDmg -= GetBuffStack( BuffKey.eHardSkin );
        }
        // A berserk unit also takes 1.5x damage; for monsters, the ice-fire relic waives it.
        if( CheckBuff( BuffKey.eBerserk ) )
        {
            if( isHero )
            {
                fDmg *= 1.5f;
            }
            else if( !GC.CheckRelic( RelicKey.eIceFire ) )
            {
                fDmg *= 1.5f;
            }
        }
        if( CheckBuff( BuffKey.eFrostbite ) )
        {
            // Frostbite adds 1% damage per slow stack; 20 slow stacks gives 1.2x.
            fDmg *= 1f + GetBuffStack( BuffKey.eSlow ) * 0.01f;
        }
        if( isHero )
        {
            if( GC.CheckRelic( RelicKey.eBurnIncDmg ) && CheckBuff( BuffKey.eBurn ) )
            {
                fDmg *= 1f + GC.GetRelicValue01( RelicKey.eBurnIncDmg );
            }
            if( GC.CheckRelic( RelicKey.eFearIncDmg ) && CheckBuff( BuffKey.eFear ) )
            {
                fDmg *= 1f + GC.GetRelicValue01( RelicKey.eFearIncDmg );
            }
            if( GC.CheckRelic( RelicKey.eStunIncDmg ) && CheckBuff( BuffKey.eStun ) )
            {
                fDmg *= 1f + GC.GetRelicValue01( RelicKey.eStunIncDmg );
            }
        }
        else
        {
            if( isMW && GC.CheckRelic( RelicKey.eRdcDmgToMW ) )
            {
                fDmg *= 1f - GC.GetRelicValue01( RelicKey.eRdcDmgToMW );
            }
            if( !isMW && GC.CheckRelic( RelicKey.eRdcDmgAllMonster ) )
            {
                fDmg *= 1f - GC.GetRelicValue01( RelicKey.eRdcDmgAllMonster );
            }
            if( GC.CheckRelic( RelicKey.eHasteRdcDmg ) && CheckBuff( BuffKey.eHaste ) )
            {
                fDmg *= 1f - GC.GetRelicValue01( RelicKey.eHasteRdcDmg );
            }
        }
        // Vulnerable defaults to 1.5x; for heroes with the relic, the relic value is added instead
        // of 0.5.
        if( CheckBuff( BuffKey.eVulnerable ) )
        {
            fDmg *= 1f + ( ( GC.CheckRelic( RelicKey.eUnknowRelic7 ) && isHero ) ? GC.GetRelicValue01( RelicKey.eUnknowRelic7 ) : 0.5f );
        }
        if( GC.CheckRelic( RelicKey.eCharmAddDamage ) && isHero )
        {
            fDmg *= 1f + GC.GetRelicValue01( RelicKey.eCharmAddDamage );
        }
        // Each shock stack adds a flat bonus. It comes after the multipliers above, so only the
        // ones below scale it.
        fDmg += GetBuffStack( BuffKey.eShock ) * (float)GC.fShockBonusDmg;
        if( CheckBuff( BuffKey.eObey ) && GC.CheckRelic( RelicKey.eWhipPlus ) )
        {
            fDmg *= 1f + GC.GetRelicValue01( RelicKey.eWhipPlus );
        }
        if( CheckBuff( BuffKey.eBlock ) )
        {
            // Block halves damage by default; for monsters with the relic, the relic value is used
            // as the multiplier.
            fDmg *= ( GC.CheckRelic( RelicKey.eUnknowRelic10 ) && !isHero ) ? GC.GetRelicValue01( RelicKey.eUnknowRelic10 ) : 0.5f;
        }
        if( CheckSkill( SkillKey.eFetish ) )
        {
            fDmg *= 1f - GetSkillValue01( SkillKey.eFetish );
        }
        if( CheckSkill( SkillKey.eFireGolem ) )
        {
            fDmg *= 1f - GetSkillValue01( SkillKey.eFireGolem );
        }
        if( CheckSkill( SkillKey.eLegendArmor ) )
        {
            fDmg *= 0.5f;
        }
        if( isHero && GC.GetDifficultValue( 10 ) > 0f )
        {
            fDmg *= 0.9f;
        }
        if( isHero && GC.CheckMWRebirth( MWRebirthKey.eLilithCharmAddDamage ) && CheckBuff( BuffKey.eCharm ) )
        {
            fDmg *= 1f + GetBuffStack( BuffKey.eCharm ) * GC.GetMWRebirthValue( MWRebirthKey.eLilithCharmAddDamage );
        }
        return fDmg;
    }

    /// <summary>
    /// Applies a final amount, where positive values damage and negative values heal. Unless bTrue
    /// is set, shield, armor, MW rage, no-heal and burn step in first. The method returns the
    /// amount actually applied, but without an area or after death it returns current HP unchanged.
    /// When HP reaches 0, a chain of revives is tried before the unit dies.
    /// </summary>
    public virtual float SetDamage( float _damage, bool bTrue = false )
    {
        if( nowArea == null )
        {
            return fCurrentHP;
        }
        if( fCurrentHP <= 0f )
        {
            return fCurrentHP;
        }

        if( !bTrue )
        {
            // nBlock holds the blocked amount that ShowBattleText displays beside the damage.
            bImmune = false;
            nBlock = 0;
            if( _damage > 0f )
            {
                // One shield stack cancels the whole hit.
                if( CheckBuff( BuffKey.eShield ) )
                {
                    _damage = 0f;
                    bImmune = true;
                    ReduceBuff( BuffKey.eShield, 1 );
                }
                else if( CheckBuff( BuffKey.eArmor ) )
                {
                    // Armor 10 against a hit of 25.3: ceil 26 > 10, so 15.3 goes through and all
                    // armor is removed. Against 7.2: 8 is blocked, armor drops by 8 to 2, and
                    // nothing goes through.
                    nBlock = GetBuffStack( BuffKey.eArmor );
                    if( Mathf.CeilToInt( _damage ) > nBlock )
                    {
                        _damage -= nBlock;
                        RemoveBuffByType( BuffKey.eArmor );
                    }
                    else
                    {
                        nBlock = Mathf.CeilToInt( _damage );
                        ReduceBuff( BuffKey.eArmor, nBlock );
                        _damage = 0f;
                    }
                }
                else if( isMW && GC.CheckRelic( RelicKey.eRageRdcDmg ) && CheckBuff( BuffKey.eRage ) )
                {
                    float fReduce = _damage * GC.GetRelicValue01( RelicKey.eRageRdcDmg );
                    nBlock = GetBuffStack( BuffKey.eRage );
                    if( Mathf.CeilToInt( fReduce ) > nBlock )
                    {
                        _damage -= nBlock;
                        RemoveBuffByType( BuffKey.eRage );
                    }
                    else
                    {
                        nBlock = Mathf.CeilToInt( fReduce );
                        ReduceBuff( BuffKey.eRage, nBlock );
                        _damage -= nBlock;
                    }
                }
            }
            else if( _damage < 0f )
            {
                // Under the no-heal goddess, heals on monsters are dropped and the amount shows as
                // blocked.
                if( pageDefence.obj.CheckGoddess( GoddessType.eGoddessNoHeal ) && !isHero )
                {
                    nBlock = Mathf.RoundToInt( -_damage );
                    _damage = 0f;
                }
                else if( CheckBuff( BuffKey.eBurn ) )
                {
                    // Burn eats heals. Burn 5 against a heal of −12: 12 > 5, so the heal becomes
                    // −7 and burn is removed. Against −3, burn drops by 3 and the heal becomes 0.
                    // With the relic, heroes then take the blocked amount as damage: −7 + 5 = −2,
                    // and 0 + 3 = 3.
                    nBlock = GetBuffStack( BuffKey.eBurn );
                    if( -Mathf.FloorToInt( _damage ) > nBlock )
                    {
                        _damage += nBlock;
                        RemoveBuffByType( BuffKey.eBurn );
                    }
                    else
                    {
                        nBlock = -Mathf.FloorToInt( _damage );
                        ReduceBuff( BuffKey.eBurn, nBlock );
                        _damage = 0f;
                    }
                    if( isHero && GC.CheckRelic( RelicKey.eBurnDealDmg ) )
                    {
                        _damage += nBlock;
                    }
                }
            }
        }

        if( _damage != 0f )
        {
            if( _damage > 0f )
            {
                // Absorb caps one hit at 10% of max HP and uses a stack. At 200 max HP, a hit of
                // 50 becomes 20, with 30 blocked.
                if( CheckBuff( BuffKey.eAbsorb ) && _damage > fFixMaxHP * 0.1f )
                {
                    nBlock += Mathf.RoundToInt( _damage - fFixMaxHP * 0.1f );
                    _damage = fFixMaxHP * 0.1f;
                    ReduceBuff( BuffKey.eAbsorb, 1 );
                    if( GC.CheckRelic( RelicKey.eAbsorbAddFocusOnActive ) )
                    {
                        AddBuff( BuffKey.eFocus, GC.GetRelicValue01ToInt( RelicKey.eAbsorbAddFocusOnActive ) );
                    }
                }
                // Elastic then removes another flat 10% of max HP, so the capped 20 above falls to
                // 0.
                if( CheckBuff( BuffKey.eElastic ) )
                {
                    nBlock += Mathf.RoundToInt( Mathf.Min( fFixMaxHP * 0.1f, _damage ) );
                    _damage = Mathf.Max( 0f, _damage - fFixMaxHP * 0.1f );
                    ReduceBuff( BuffKey.eElastic, 1 );
                }
                if( isMW && GetBuffStack( BuffKey.eSeed ) >= GC.GetMWRebirthValueToInt( MWRebirthKey.eFlorialSeedShield ) && GC.CheckMWRebirth( MWRebirthKey.eFlorialSeedShield ) )
                {
                    _damage = 0f;
                    ReduceBuff( BuffKey.eSeed, GC.GetMWRebirthValueToInt( MWRebirthKey.eFlorialSeedShield ) );
                }
                // The regen and thorns gains are based on the damage left after every reduction
                // above.
                if( GC.CheckRelic( RelicKey.eDmgToRegen ) && !isHero )
                {
                    AddBuff( BuffKey.eRegen, Mathf.CeilToInt( _damage * GC.GetRelicValue01( RelicKey.eDmgToRegen ) ) );
                }
                if( CheckSkill( SkillKey.eSeraphim ) )
                {
                    AddBuff( BuffKey.eRegen, Mathf.CeilToInt( _damage * GetSkillValue01( SkillKey.eSeraphim ) ) );
                }
                if( CheckSkill( SkillKey.eEqSpikeGlove ) )
                {
                    AddBuff( BuffKey.eThorns, Mathf.CeilToInt( _damage * GetSkillValue01( SkillKey.eEqSpikeGlove ) ) );
                }
            }
            // The HP setter clamps, so a heal never pushes HP past max.
            fCurrentHP = fCurrentHP - _damage;
            if( _damage > GC.fHighestDmg )
            {
                GC.fHighestDmg = _damage;
            }
        }

        if( bImmune )
        {
            pageDefence.obj.ShowUnitStateText( "IMMUNE", transform.position );
        }
        else
        {
            pageDefence.obj.ShowBattleText( _damage, nBlock, this );
        }

        // Revives are tried in this order: the Phoenix girl skill, removed after use; an undead
        // stack; then the phoenix feather relic for the MW unit, which deactivates the relic.
        // Without any of them, the unit enters eDead.
        if( fCurrentHP <= 0f )
        {
            if( CheckSkill( SkillKey.ePheonixGirl ) )
            {
                pageDefence.obj.OnSkillAttack( this, SkillKey.ePheonixGirl );
                listUnitSkill.Remove( SkillKey.ePheonixGirl );
                fCurrentHP = fFixMaxHP;
                if( GC.option.bShowEffect )
                {
                    ParticleMgr.Play( "Pheonix", transform.position );
                }
            }
            else if( CheckBuff( BuffKey.eUndead ) )
            {
                if( isMW && GC.CheckMWRebirth( MWRebirthKey.eRebeccaUndead ) )
                {
                    fCurrentHP = fFixMaxHP * GC.GetMWRebirthValue( MWRebirthKey.eRebeccaUndead );
                }
                else
                {
                    fCurrentHP = 1f;
                }
                if( GC.CheckRelic( RelicKey.eUndeadAddShield ) )
                {
                    AddBuff( BuffKey.eShield, GC.GetRelicValue01ToInt( RelicKey.eUndeadAddShield ) );
                }
                if( GC.CheckRelic( RelicKey.eUndeadIncAtk ) )
                {
                    AddBuff( BuffKey.eRage, GC.GetRelicValue01ToInt( RelicKey.eUndeadIncAtk ) );
                }
                ReduceBuff( BuffKey.eUndead, 1 );
                if( GC.isBookRead( BookKey.eImmortal ) && !isHero )
                {
                    AddBuff( BookKey.eImmortal );
                }
            }
            else if( isMW && GC.CheckRelic( RelicKey.ePhoenixFeather ) )
            {
                fCurrentHP = fFixMaxHP * GC.GetRelicValue01( RelicKey.ePhoenixFeather );
                AddBuff( BuffKey.eShield, 50 );
                GC.InActiveRelic( RelicKey.ePhoenixFeather );
                if( GC.option.bShowEffect )
                {
                    ParticleMgr.Play( "Pheonix", transform.position );
                }
                pageDefence.obj.AlertBox.InitAlert( "<color='orange'>" + BData.GetRelic( RelicKey.ePhoenixFeather ).strName + "</color>", GC.GetRelicDesc( RelicKey.ePhoenixFeather ), false );
            }
            else
            {
                SetState( State.eDead );
            }
        }
        else if( _damage > 0f )
        {
            if( CheckBuff( BuffKey.eShock ) && CheckBuff( BuffKey.eRecharge ) )
            {
                ReduceBuff( BuffKey.eRecharge, 1 );
            }
            else
            {
                ReduceBuff( BuffKey.eShock, 1 );
            }
            // With the Irea rebirth, shocked walkers freeze for 0.1 s on each hit.
            if( GC.CheckMWRebirth( MWRebirthKey.eIreaShockAddImmobilize ) && isMoving && CheckBuff( BuffKey.eShock ) )
            {
                SetStiffTime( 0.1f );
            }
            SetCharShake( true );
        }
        return _damage;
    }

    //move
    public float fMoveTimer = 0f;
    /// <summary>
    /// Set to 120 / segment length, so walking covers 120 units per second at fMoveSpeed 1. A
    /// 240-unit segment gives 0.5, which takes 2 seconds.
    /// </summary>
    private float fMoveSpdFactor;

    private Vector3 vStartWayPos = Vector3.zero;
    private Vector3 vNextWayPos = Vector3.zero;
    private float fBuffTicker = 0f;

    #region funtion
    /// <summary>
    /// Does nothing while the defence page is missing or not focused. Otherwise it runs the current
    /// state's step, then redraws the HP bar if HP changed.
    /// </summary>
    protected virtual void Update() 
    {
        if (pageDefence.obj == null || (pageDefence.obj != null && pageDefence.obj.isFocusedMain == false))
        {
            return;
        }

        switch (eState)
        { 
            case State.eMoving:
            {
                // Stiffness is counted down here. UpdateMoving stays still while it is positive.
                if( fStiffTime > 0f )
                {
                    fStiffTime -= Time.deltaTime;
                }
                if (eMoving.Equals(MovingState.ePause) == false)
                {
                    UpdateMoving();
                }
            }
            break;
            case State.eBattle:
            {
                UpdateBattle();
            }
            break;
            case State.eDead:
            {
                UpdateDead();
            }
            break;
        }

        if (bHPChanged)
        {
            bHPChanged = false;

            fCurrentHpRate = Mathf.Clamp(fUnitHP / fUnitMaxHP, 0f, 1f);

            // The bar is hidden at full HP and after death.
            bool isActive = (fCurrentHpRate < 1f && !isDead);

            HpBarGreen.gameObject.SetActive(isActive);
            HpBarRed.gameObject.SetActive(isActive);

            HpBarGreen.localScale = new Vector2(30f * fCurrentHpRate, HpBarGreen.localScale.y);

            // Stores the MW unit's HP on every change so the next SetUnit can restore it.
            if (isMW) 
            {
                GC.current.fMWHP = fCurrentHP;
                pageDefence.obj.RefreshTopMWHP();
            }
        }
    }

    public bool bReturned = false;

    #region move
    /// <summary>
    /// Ticks regen and poison once per walking second, then advances along the segment unless the
    /// unit is stiff.
    /// </summary>
    private void UpdateMoving()
    {
        fBuffTicker += Time.deltaTime;
        if (fBuffTicker > 1f)
        {
            // Subtracting 1 instead of zeroing keeps the leftover fraction of time, so ticks stay
            // on a one-second rhythm.
            fBuffTicker -= 1f;
            CheckPreActionBuff();
        }

        if( fStiffTime > 0f )
        {
            return;
        }
        fMoveTimer += Time.deltaTime * fMoveSpdFactor * fMoveSpeed;
        float fTimeRatio = fMoveTimer;
        // Vector3.Lerp clamps the ratio, so an overshoot past 1 in the final frame still lands
        // exactly on the waypoint.
        transform.position = Vector3.Lerp(vStartWayPos, vNextWayPos, fTimeRatio);
        if (fMoveTimer >= 1f)
        {
            MoveEnd();
        }
    }
    public void MoveInterval()
    {
    }
    /// <summary>
    /// Called on arriving at a waypoint. It targets the next point, or asks for a new area path in
    /// eFindPath once the list is used up. Sprite flipping ignores horizontal changes of 1 unit or
    /// less.
    /// </summary>
    public void MoveEnd()
    {
        fMoveTimer = 0f;
        nMovePointIdx++;

        vStartWayPos = vNextWayPos;
        if (nMovePointIdx >= listMovePoint.Count)
        {
            SetState(State.eFindPath);
        }
        else
        {
            vNextWayPos = listMovePoint[nMovePointIdx];
            if (vStartWayPos.x - vNextWayPos.x > 1f)
            {
                srChildSprite.flipX = false;
            }
            else if (vStartWayPos.x - vNextWayPos.x < -1f)
            {
                srChildSprite.flipX = true;

            }
            fMoveSpdFactor = 120f / Vector3.Distance(vStartWayPos, vNextWayPos);
            // While eMoving is eEnterRoom, a hero reaching a waypoint with more to follow pauses
            // and hands itself to the room. In a plain area, the flag is simply cleared.
            if (isHero && eMoving.Equals(MovingState.eEnterRoom))
            {
                if (nowArea.scRoom.eRoom.Equals(RoomKey.eNone) == false)
                {
                    eMoving = MovingState.ePause;
                    nowArea.scRoom.OnUnitRoomEnter(this);
                }
                else
                {
                    eMoving = MovingState.eNone;
                }
            }
        }
        
    }
    #endregion
    #region battle
    /// <summary>
    /// Advances the battle clock and fires actions each cycle. Unless feared, the unit walks its
    /// attack skills in list order, skipping those that are blocked or cooling down; each remaining
    /// skill gets a 10% chance, otherwise the unit makes a basic attack. With two eligible skills,
    /// that is 10%, 9% and 81%.
    /// </summary>
    private void UpdateBattle()
    {
        if( nowArea == null )
        {
            return;
        }

        if (isHero && nowArea.scRoom.eRoom.Equals(RoomKey.eDarkRoad) == false)
        {
            fBattleTime += Time.deltaTime;
        }

        if (fBattleTime < fBattleTimer)
        {
            fAttackTimer += Time.deltaTime;
            if (fAttackTimer >= fAttackCycle)
            {
                // Subtracting the cycle keeps the remainder, and the cycle is recomputed because
                // speed may have changed since the last attack.
                fAttackTimer -= fAttackCycle;
                RefreshAttackCycle();
                SkillKey eSkill = SkillKey.eAttack;

                if( CheckBuff( BuffKey.eFear ) == false ){
                    for (int a = 0; a < listUnitSkill.Count; a++)
                    {
                        if (BData.GetSkill(listUnitSkill[a]).eType != SkillType.eAttack)
                        {
                            continue;
                        }
                        // Entangle blocks skills that target enemies.
                        if( ( BData.GetSkill( listUnitSkill[a] ).eTarget == TargetFindType.eAllEnemies || BData.GetSkill( listUnitSkill[a] ).eTarget == TargetFindType.eEnemy ) && CheckBuff( BuffKey.eEntangle ) )
                        {
                            continue;
                        }
                        if( CheckCooldown( listSkill[a] ) )
                        {
                            continue;
                        }
                        if (GC.GetRandom(0, 100) < 90)
                        {
                            continue;
                        }
                        eSkill = listUnitSkill[a];
                        break;
                    }
                }
                else
                {
                    pageDefence.obj.ShowUnitStateText("FEAR", transform.position);
                }
                // Regen and poison also tick once per action.
                CheckPreActionBuff();

                pageDefence.obj.OnUnitAction( this, eSkill );
                if (eSkill != SkillKey.eAttack)
                {
                    SetSkillCooldown(eSkill);
                }
            }
        }
        else if (nowArea.scRoom.eRoom.Equals(RoomKey.eDarkRoad) == false)
        {
            pageDefence.obj.OnUnitBattleLeave(this, nowArea.uAreaUID);
        }
    }

    /// <summary>
    /// Cooldowns are counted in actions, not seconds. A skill with nGrade 2 gets 3, and
    /// OnUnitEndAction lowers that by 1 per action.
    /// </summary>
    public bool CheckCooldown( SkillKey eSkill )
    {
        if( dictSkillCooldown.ContainsKey( eSkill ) )
        {
            return dictSkillCooldown[eSkill] > 0;
        }
        return false;
    }

    public void SetSkillCooldown( SkillKey eSkill )
    {
        if( dictSkillCooldown.ContainsKey( eSkill ) == false )
        {
            dictSkillCooldown.Add( eSkill, 0 );
        }
        dictSkillCooldown[eSkill] = (int)BData.GetSkill( eSkill ).nGrade + 1;
    }

    private Coroutine crAttackMotion;
    /// <summary>
    /// Restarts the lunge. Passing false only stops the running lunge, and dead units never start
    /// one.
    /// </summary>
    public void SetAttackMotion( bool bEnable )
    {
        if (crAttackMotion != null)
        {
            StopCoroutine(crAttackMotion);
        }

        if (bEnable && eState != State.eDead)
        {
            animator.SetTrigger("trigger_atk");

            crAttackMotion = StartCoroutine(ShowAttackMotion());
        }
    }

    /// <summary>
    /// Lunges along x with an exponential ease-out: heroes toward negative x, monsters toward
    /// positive x, 30 units in plain areas and 12 in rooms. The rate is (0.75 + 0.25 × asp) × 2.4
    /// per second, so at asp 1 the lunge lasts about 0.42 s before snapping back.
    /// </summary>
    IEnumerator ShowAttackMotion()
    {
        float fAttackMotionTime = 0f;
        float tempX = 0f;
        float fMoveX = (nowArea.scRoom.eRoom == RoomKey.eNone) ? 30f : 12f;
        while (fAttackMotionTime < 1f)
        {
            fAttackMotionTime += Time.deltaTime * ( 0.75f + fAspBonus * 0.25f ) * 2.4f;
            tempX = vMyObjDefalutPos.x + ( isHero ? -fMoveX : fMoveX ) * Easing.Exponential.Out( fAttackMotionTime );
            transform.position = new Vector3(tempX, vMyObjDefalutPos.y, 1f);
            yield return null;
        }

        transform.position = vMyObjDefalutPos;
        yield break;
    }
    #endregion

    /// <summary>
    /// Resumes walking from the current position along a fresh path in the same area. Clearing
    /// eMoving makes the eMoving setup start at waypoint 0.
    /// </summary>
    public void BattleLeave()
    {
        vStartWayPos = transform.position;
        listMovePoint = nowArea.GetMovePoint(vStartWayPos);
        eMoving = MovingState.eNone;
        SetState(State.eMoving);
    }

    #region dead
    /// <summary>
    /// Heroes fly on an arc: progress grows at (2 − t) per second, y follows sin(πt) up to
    /// fDieMoveY, x grows linearly, and alpha fades over the last quarter (t 0.875 gives 0.5). Past
    /// 0.95 the page destroys the hero. Monsters fade at 0.8 alpha per second and deactivate; the
    /// MW unit's death ends the game.
    /// </summary>
    private void UpdateDead()
    {
        if( isHero )
        {
            fDieActionTime = Mathf.Clamp(fDieActionTime + Time.deltaTime * (2f - fDieActionTime * 1f ), 0f, 1f);
            
            if( fDieMoveX != 0f )
            {
                vDieDiffPos.y = fDieMoveY * Mathf.Sin(fDieActionTime * Mathf.PI);
            }
            vDieDiffPos.x = fDieMoveX * fDieActionTime * 1f;

            vRealPos = vDieDefPos + vDieDiffPos;
            
            transform.position = vRealPos;


            if (fDieActionTime > 0.75f)
            {
                srChildSprite.color = new Color(1f, 1f, 1f, 1f - ((fDieActionTime - 0.75f) * 4));
            }

            // isDeadFx limits the death sound to one play, and the gentleman option picks a
            // different sound set.
            if (!isDeadFx)
            {
                isDeadFx = true;

                if (!GC.option.bGentleman)
                {
                    switch (GC.GetRandom(0, 4))
                    {
                        case 0:
                            UIMgr.PlaySoundOneShot("033_01"); break;
                        case 1:
                            UIMgr.PlaySoundOneShot("033_02"); break;
                        case 2:
                            UIMgr.PlaySoundOneShot("033_05"); break;
                        case 3:
                            UIMgr.PlaySoundOneShot("033_04"); break;
                        default:
                            UIMgr.PlaySoundOneShot("033_01"); break;
                    }
                }
                else
                {
                    switch (GC.GetRandom(0, 3))
                    {
                        case 0:
                            UIMgr.PlaySoundOneShot("Dead0"); break;
                        case 1:
                            UIMgr.PlaySoundOneShot("Dead1"); break;
                        case 2:
                            UIMgr.PlaySoundOneShot("Dead2"); break;
                        default:
                            UIMgr.PlaySoundOneShot("Dead0"); break;
                    }
                }
            }

            if( fDieActionTime > 0.95f )
            {
                pageDefence.obj.OnHeroDestroy( this );
            }
        }
        else 
        {
            Color crTemp = srChildSprite.color;
            crTemp.a -= Time.deltaTime * 0.8f;

            srChildSprite.color = crTemp;

            if (crTemp.a <= 0f)
            {
                gameObject.SetActive(false);
                if (isMW)
                {
                    pageDefence.obj.GameOver();
                }
            }
        }
    }
    #endregion

    #region Animaion Character

    private Coroutine crShake;
    /// <summary>
    /// Resets color and offset before starting, so passing false just restores the sprite.
    /// </summary>
    public void SetCharShake(bool bEnable)
    {
        if(crShake != null)
        {
            StopCoroutine(crShake);
        }

        srChildSprite.color = Color.white;
        trChildSprite.localPosition = Vector3.zero;

        if (!bEnable)
        {
            return;
        }

        crShake = StartCoroutine(StartCharShake());
    }

    /// <summary>
    /// Lasts 0.4 s. Green and blue rise with t², fading red to white, while the offset swings as
    /// sin(10πt) with a 10-unit amplitude that decays to 0.
    /// </summary>
    IEnumerator StartCharShake()
    {
        float fTime = 0f;
        Color crTemp = Color.red;

        while (fTime < 1f)
        {
            fTime = Mathf.Min(fTime + Time.deltaTime * 2.5f, 1f);
            crTemp.g = crTemp.b = (fTime * fTime);
            trChildSprite.localPosition = new Vector3(Mathf.Sin(fTime * 10f * Mathf.PI) * (1f - fTime) * 10f, 0f);
            srChildSprite.color = crTemp;
            yield return null;
        }

        srChildSprite.color = Color.white;
        trChildSprite.localPosition = Vector3.zero;
        yield break;
    }
    #endregion
    #endregion

    #region state change
    /// <summary>
    /// A dead unit with no HP ignores every change, and asking for the current state does nothing.
    /// A unit revived to positive HP while in eDead can change state again.
    /// </summary>
    public void SetState(State _eState, Transform trStartPos = null)
    {
        if (eState == State.eDead && fCurrentHP <= 0f)
        {
            return;
        }

        if (eState != _eState)
        {
            OnStateChanged(_eState, trStartPos);
        }
    }
    /// <summary>
    /// Closes one action: turn-based buffs lose one stack, and every positive cooldown drops by
    /// one. Then stats are rebuilt.
    /// </summary>
    public void OnUnitEndAction()
    {
        List<BuffKey> listKey = new List<BuffKey>(dictUnitBuff.Keys);
        for (int a = 0; a < listKey.Count; a++)
        {
            if (BData.IsTurnbaseBuff(listKey[a]))
            {
                ReduceBuff(listKey[a], 1);
            }
        }

        List<SkillKey> listSkillKey = new List<SkillKey>( dictSkillCooldown.Keys );
        for( int a = 0; a < listSkillKey.Count; a++ )
        {
            if( dictSkillCooldown[listSkillKey[a]] > 0 )
            {
                --dictSkillCooldown[listSkillKey[a]];
            }
        }

        RefreshStat();

    }

    //Monster State;
    public virtual void OnStateChanged(State _eState, Transform trStartPos = null)
    {
        // The state is stored first, so the nested SetState calls below compare against the new
        // state. Without a page, only the stored state changes.
        eState = _eState;

        if (pageDefence.obj == null)
        {
            return;
        }

        switch (eState)
        {
            case State.eStart:
                {
                    // trStartPos must be a key of dictStartPos. The walk starts from the current
                    // position toward that start point, and nowArea is cleared.
                    fMoveTimer = 0f;
                    eMoving = MovingState.eNone;
                    listMovePoint.Clear();
                    vMyObjDefalutPos = vStartWayPos =  transform.position;
                    vNextWayPos = Vector2.zero;
                    listMovePoint.Add(pageDefence.obj.dictStartPos[trStartPos]);
                    SetState(State.eMoving);
                    srChildSprite.flipX = false;
                    nowArea = null;
                    break;
                }
            case State.eNone:
            {
                srChildSprite.sortingOrder = nDefalutSortOrder;
                break;
            }
            // Ends a path. The page picks the next area from the previous area's UID (0 when there
            // is none) and its path. Room areas mark entry, and fight rooms add their doorway as
            // the first waypoint.
            case State.eFindPath:
                {
                    eMoving = MovingState.eNone;
                    vStartWayPos = vNextWayPos;
                    nowArea = pageDefence.obj.GetNextArea((nowArea == null) ? 0L : nowArea.uAreaUID, vStartWayPos);
                    listMovePoint = nowArea.GetMovePoint(vStartWayPos);
                    if (nowArea != null && nowArea.scRoom != null)
                    {
                        eMoving = MovingState.eEnterRoom;
                        if ( nowArea.scRoom.eType.Equals( RoomType.eFight ) )
                        {
                            listMovePoint.Insert(0, nowArea.GetNearRoomInoutPos(vStartWayPos));
                        }
                    }
                    SetState(State.eMoving);

                    break;
                }
            case State.eBattle:
                {
                    animator.SetBool("bool_moving", false);
                    // In battle, heroes face unflipped and monsters flipped, and a random 10 to 15
                    // second limit is set.
                    srChildSprite.flipX = isHero ? false : true;
                    fBattleTime = 0f;
                    fBattleTimer = GC.GetRandom(10f, 15f);
                    break;
                }
            case State.eMoving:
                {
                    SetAttackMotion( false );
                    animator.SetBool("bool_moving", true);

                    // Coming from a pause keeps the waypoint index and target, so the walk
                    // continues mid-path; otherwise it starts at the first waypoint.
                    if( eMoving.Equals( MovingState.ePause ) == false )
                    {
                        nMovePointIdx = 0;
                        vNextWayPos = listMovePoint[nMovePointIdx];
                    }
                    fMoveTimer = 0f;
                    fMoveSpdFactor = 120f / Vector3.Distance(vStartWayPos, vNextWayPos);
                    vRealPos = vStartWayPos;
                    break;
                }
            case State.eDead:
                {
                    SetAttackMotion( false );
                    SetCharShake( false );

                    if (isHero)
                    {
                        vDieDefPos = transform.position;

                        // The fling distance is random, and its height falls as the distance
                        // grows: x = 160 gives y = 140 − 40 = 100.
                        fDieMoveX = GC.GetRandom(120f, 180f);
                        fDieMoveY = 140f - (fDieMoveX * 0.25f);

                        HpBarGreen.gameObject.SetActive(false);
                        HpBarRed.gameObject.SetActive(false);

                        animator.SetTrigger("trigger_die");

                    }
                    pageDefence.obj.OnUnitDead(this);
                    break;
                }
        }
    }
    #endregion
    #region Buff
    #region add buff
    /// <summary>
    /// Turns the book's parallel key and value arrays into one buff batch. A key repeated in the
    /// arrays makes Dictionary.Add throw.
    /// </summary>
    public void AddBuff( BookKey eBook )
    {
        Dictionary<BuffKey, int> dictBuff = new Dictionary<BuffKey, int>();
        BookData bookData = BData.GetBook(eBook);
        for (int a = 0; a < bookData.arrBuffKey.Length; a++)
        {
            dictBuff.Add(bookData.arrBuffKey[a], bookData.arrBuffVal[a]);
        }
        AddBuff(dictBuff);
    }
    public void AddBuff( PowerKey ePower )
    {
        Dictionary<BuffKey, int> dictBuff = new Dictionary<BuffKey, int>();
        PowerData pData = BData.GetPower( ePower );
        for( int a = 0; a < pData.arrBuffKey.Length; a++ )
        {
            dictBuff.Add( pData.arrBuffKey[a], pData.arrBuffValue[a] );
        }
        AddBuff( dictBuff );
    }
    //Add Buff by Skill actived
    public void AddBuff( SkillKey eSkill, Unit caster )
    {
        Dictionary<BuffKey, int> dictBuff = new Dictionary<BuffKey, int>();
        SkillData sData = BData.GetSkill( eSkill );
        int bonus = 0;
        if (caster != null)
        {
            bonus = Mathf.CeilToInt(sData.fBuffLvFac * caster.nLevel);
        }

        for( int a = 0; a < sData.arrBuffKey.Length; a++ )
        {
            dictBuff.Add( sData.arrBuffKey[a], sData.arrBuffValue[a] + (a == 0 ? bonus : 0));
        }
        AddBuff( dictBuff );
    }

    //Add Room Buff on area enter
    public void AddBuff( Room room )
    {
        Dictionary<BuffKey, int> dictBuff = new Dictionary<BuffKey, int>();
        for (int a = 0; a < room.arrBuffKey.Length; a++)
        {
            dictBuff.Add(room.arrBuffKey[a], room.arrBuffValue[a]);
        }
        AddBuff(dictBuff);
    }

    /// <summary>
    /// Applies a buff batch key by key. Immune keys are skipped. A debuff hitting an eImmune stack,
    /// or a buff hitting an eCurse stack, uses that stack and drops the rest of the batch. eDispel
    /// clears debuffs, and eRemove clears buffs, both ending the batch.
    /// </summary>
    public void AddBuff( Dictionary<BuffKey, int> dict )
    {
        if( dict.Count < 1 )
        { 
            return;
        }

        List<BuffKey> listKey = new List<BuffKey>();

        listKey.AddRange( dict.Keys );

        for( int a = 0; a < listKey.Count; a++ )
        {
            if( listImmune.Contains( listKey[a] ) )
            {
                continue;
            }
            if( BData.IsDebuff( listKey[a] ) && CheckBuff( BuffKey.eImmune ) )
            {
                ReduceBuff( BuffKey.eImmune, 1 );
                return;
            }
            if( BData.IsBuff( listKey[a] ) && CheckBuff( BuffKey.eCurse ) )
            {
                ReduceBuff( BuffKey.eCurse, 1 );
                return;
            }
            if (!isHero && GC.CheckRelic(RelicKey.eHammer))
            {
                // With the hammer relic, each stun applied to a monster also deals the relic's
                // damage through SetDamage.
                if (listKey[a].Equals(BuffKey.eStun))
                {
                    SetDamage(BData.GetRelic(RelicKey.eHammer).fValue01, false);
                }
            }

            if (listKey[a] == BuffKey.eNone)
            {
                RemoveBuffByType(listKey[a]);
            }
            else if (listKey[a].Equals(BuffKey.eDispel))
            {
                RemoveDebuffAll();
                return;
            }
            else if (listKey[a].Equals(BuffKey.eRemove))
            {
                RemoveBuffAll();
                return;
            }
            else
            {
                AddBuff(listKey[a], dict[listKey[a]]);
            }
        }
    }
    /// <summary>
    /// Mathf.RoundToInt rounds halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public void AddBuff( BuffKey eType, float fValue )
    {
        AddBuff( eType, Mathf.RoundToInt( fValue ) );
    }

    /// <summary>
    /// Adds nValue stacks; negative values lower the stack but never remove the entry here.
    /// Positive values may first be converted by skills, and each side triggers its relic and
    /// rebirth side effects. Immunity blocks only positive adds, while curse blocks any buff and
    /// uses a stack. The change raises bBuffChanged for LateUpdate.
    /// </summary>
    public void AddBuff(BuffKey eType, int nValue)
    {
        if(GC.isPlayingChallenge(ChallengeBattleKey.eMetronome))
        {
            if(eType == BuffKey.eHaste || eType == BuffKey.eSlow)
            {
                return;
            }
        }

        if (nValue > 0)
        {
            if (CheckSkill(SkillKey.eEqFrostAxe) && eType == BuffKey.eSlow)
            {
                // The frost axe turns any slow into a fixed amount of haste.
                eType = BuffKey.eHaste;
                nValue = Mathf.RoundToInt( BData.GetSkill( SkillKey.eEqFrostAxe ).fValue01 );
            }
            if (CheckSkill(SkillKey.eValor) && eType == BuffKey.eFear)
            {
                eType = BuffKey.eUndead;
                nValue = Mathf.RoundToInt(BData.GetSkill(SkillKey.eValor).fValue01);
            }
            if( CheckSkill(SkillKey.eRegenSteel) && eType.Equals( BuffKey.eRegen ) )
            {
                eType = BuffKey.eArmor;
                // The regen-steel skill turns regen into twice as much armor: 3 regen gives 6
                // armor.
                nValue *= 2;
            }
        }

        if (isHero)
        {
            if( GC.CheckRelic(RelicKey.eCharmPlusFocus) && eType == BuffKey.eCharm && nValue > 0)
            {
                AddBuff(BuffKey.eFocus, Mathf.RoundToInt(GC.GetRelicValue01(RelicKey.eCharmPlusFocus)));
            }
            if( eType == BuffKey.eCharm && GC.CheckMWRebirth(MWRebirthKey.eLilithCharmAddVulnerable))
            {
                AddBuff(BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(MWRebirthKey.eLilithCharmAddVulnerable));
            }
        }
        else
        {
            if( eType == BuffKey.eRage )
            {
                if (isMW && GC.CheckMWRebirth(MWRebirthKey.eEmmaHealOnRage))
                {
                    pageDefence.obj.OnUnitHeal(this, fUnitMaxHP * GC.GetMWRebirthValue(MWRebirthKey.eEmmaHealOnRage), null, SkillKey.eNone);
                }
                if( GC.CheckMWRebirth(MWRebirthKey.eEmmaMoreRageOnFocus) && CheckBuff(BuffKey.eFocus))
                {
                    // With the rebirth and focus present, monster rage grows by the rebirth
                    // factor, rounded up: 5 at 0.2 gives 6.
                    nValue = Mathf.CeilToInt(nValue * (1f + GC.GetMWRebirthValue(MWRebirthKey.eEmmaMoreRageOnFocus)));
                }
            }
            if (GC.CheckMWRebirth(MWRebirthKey.eTaniaRageOnHaste) && eType == BuffKey.eHaste)
            {
                AddBuff(BuffKey.eRage, Mathf.CeilToInt(fFixAtk * GC.GetMWRebirthValue( MWRebirthKey.eTaniaRageOnHaste)));
            }
            if (GC.CheckRelic(RelicKey.eVampPlusRage) && eType == BuffKey.eVamp && nValue > 0)
            {
                AddBuff(BuffKey.eRage, GC.GetRelicValue01ToInt(RelicKey.eVampPlusRage));
            }
            if (GC.CheckRelic(RelicKey.eAbsorbAddBlock) && eType == BuffKey.eAbsorb && nValue > 0)
            {
                AddBuff(BuffKey.eBlock, GC.GetRelicValue01ToInt(RelicKey.eAbsorbAddBlock));
            }
            if( eType.Equals( BuffKey.eBurn ) && GC.CheckRelic( RelicKey.eBurnAddDmgByHP ) )
            {
                // Burn on a monster with this relic also lowers its defence buff stack.
                AddBuff( BuffKey.eDefence, -GC.GetRelicValue01ToInt( RelicKey.eBurnAddDmgByHP ) );
            }
            if (eType.Equals(BuffKey.eSlow) && GC.CheckRelic(RelicKey.eSlowIncDmgByStack))
            {
                AddBuff(BuffKey.eFrostbite, GC.GetRelicValue01ToInt(RelicKey.eSlowIncDmgByStack));
            }
        }
        if (listImmune.Contains(eType)  && nValue > 0 )
        {
            return;
        }
        if (BData.IsBuff(eType) && CheckBuff(BuffKey.eCurse))
        {
            ReduceBuff(BuffKey.eCurse, 1);
            return;
        }


        if (!dictUnitBuff.ContainsKey(eType))
        {
            dictUnitBuff.Add(eType, 0);
        }
        dictUnitBuff[eType] += nValue;
        bBuffChanged = true;
    }
    #endregion
    #region update / remove buff
    /// <summary>
    /// Removes a fraction of the current stack, truncated: 9 stacks at 0.5 removes 4.
    /// </summary>
    public void ReduceBuff( BuffKey eID, float fValue )
    {
        if (!dictUnitBuff.ContainsKey(eID))
        {
            return;
        }
        ReduceBuff( eID, ( int )( dictUnitBuff[eID] * fValue ) );
    }
    /// <summary>
    /// Removes stacks. For decaying keys, the count passed in is replaced by ceil(stack ×
    /// fraction), at most the whole stack; 7 stacks at 0.5 removes 4. Difficulty raises the
    /// fraction and adds flat counts for hero debuffs and monster buffs. Attack, defence and HP
    /// entries may go negative and are removed only at exactly 0; others are removed at 0 or below.
    /// Only bRefreshMWBuff is raised, so the stats are not rebuilt here.
    /// </summary>
    public void ReduceBuff( BuffKey eID, int nValue = 1 )
    {
        if (!dictUnitBuff.ContainsKey(eID))
        {
            return;
        }
        float fValue = 0f;
        switch ( eID )
        {
            case BuffKey.eShock:
            case BuffKey.eVamp:
            case BuffKey.eThorns: fValue = 0.5f; break;
            case BuffKey.eRegen: fValue = ( !isHero && GC.CheckRelic( RelicKey.eRegenDecRdc ) ) ? GC.GetRelicValue01( RelicKey.eRegenDecRdc ) : 0.5f; break;
            case BuffKey.eRage: fValue = ( !isHero && GC.CheckRelic( RelicKey.eBubblingBlood ) ) ? GC.GetRelicValue01( RelicKey.eBubblingBlood ) : 0.5f; break;
            case BuffKey.ePoison: fValue = ( isHero && GC.CheckRelic( RelicKey.eMonkShood ) ) ? GC.GetRelicValue01( RelicKey.eMonkShood ) : 0.5f; break;
            case BuffKey.eCorpsebomb: fValue = 1f; break;
        }
        if( fValue > 0f)
        {
            if( isHero && GC.GetDifficultValue( 7 ) > 0f &&  BData.IsDebuff( eID ) )
            {
                fValue += 0.1f;
            }     
            if( isHero && GC.GetDifficultValue( 20 ) > 0f &&  BData.IsDebuff( eID ) )
            {
                fValue += 0.1f;
            }
            if(!isHero && GC.GetDifficultValue(20) > 0f && BData.IsBuff(eID))
            {
                fValue += 0.1f;
            }
            nValue = Mathf.Min( GetBuffStack( eID ), Mathf.CeilToInt(GetBuffStack( eID ) * fValue));
        }
        if(isHero && BData.IsDebuff( eID ) )
        {
            nValue += Mathf.RoundToInt((GC.GetDifficultValue(7) + GC.GetDifficultValue(20)));
        }
        if (!isHero && BData.IsBuff(eID))
        {
            nValue += Mathf.RoundToInt(GC.GetDifficultValue(20));
        }

        dictUnitBuff[eID] -= nValue;

        switch (eID)
        {
            case BuffKey.eAttack:
            case BuffKey.eDefence:
            case BuffKey.eHP:
                {
                    if(dictUnitBuff[eID] == 0)
                    {
                        dictUnitBuff.Remove( eID );
                    }
                    break;
                }
            default:
                {
                    if( dictUnitBuff[eID] <= 0)
                    {
                        dictUnitBuff.Remove( eID );
                    }
                    break;
                }
        }
        bRefreshMWBuff = true;
    }

    /// <summary>
    /// Drops the whole stack and rebuilds the stats at once.
    /// </summary>
    public void RemoveBuffByType( BuffKey eType )
    {
        if (dictUnitBuff.ContainsKey(eType))
        {
            dictUnitBuff.Remove(eType);
            RefreshStat();
            bRefreshMWBuff = true;
        }
    }
    /// <summary>
    /// Removes only the keys that BData.IsBuff marks; debuffs stay.
    /// </summary>
    public void RemoveBuffAll()
    {
        List<BuffKey> listBuff = new List<BuffKey>( dictUnitBuff.Keys );
        List<BuffKey> listTarget = new List<BuffKey>();
        for( int a = 0; a < listBuff.Count; a++ )
        {
            if( BData.IsBuff( listBuff[a] ) )
            {
                listTarget.Add( listBuff[a] );
            }
        }
        for( int a = 0; a < listTarget.Count; a++ )
        {
            if( dictUnitBuff.ContainsKey( listTarget[a] ) )
            {
                dictUnitBuff.Remove( listTarget[a] );
            }
        }

        bRefreshMWBuff = true;

        RefreshStat();
    }

    /// <summary>
    /// Removes one debuff picked at random with equal chance, doing nothing if there is none.
    /// </summary>
    public void RemoveRandomDebuff()
    {
        List<BuffKey> listBuff = new List<BuffKey>(dictUnitBuff.Keys);
        List<BuffKey> listDebuff = new List<BuffKey>(); 
        for (int a = 0; a < listBuff.Count; a++)
        {
            if (BData.IsDebuff(listBuff[a]))
            {
                listDebuff.Add(listBuff[a]);
            }
        }

        if( listDebuff.Count < 1 )
        {
            return;
        }

        RemoveBuffByType(listDebuff[UnityEngine.Random.Range(0, listDebuff.Count)]);
    }


    public void RemoveDebuffAll()
    {
        List<BuffKey> listBuff = new List<BuffKey>(dictUnitBuff.Keys);
        List<BuffKey> listTarget = new List<BuffKey>();
        for (int a = 0; a < listBuff.Count; a++)
        {
            if (BData.IsDebuff(listBuff[a]))
            {
                listTarget.Add(listBuff[a]);
            }
        }
        for (int a = 0; a < listTarget.Count; a++)
        {
            if (dictUnitBuff.ContainsKey(listTarget[a]))
            {
                dictUnitBuff.Remove(listTarget[a]);
            }
        }

        bRefreshMWBuff = true;

        RefreshStat();
    }

    #endregion


    #region stat
    /// <summary>
    /// Rebuilds every stat from base stats, taken from MW data, then the player monster, then a
    /// fresh calculation. Difficulty, boss, HP-buff, room and global factors follow. HP keeps its
    /// rate: at 50/100 with a new max of 120, HP becomes 60. Attack, defence, action speed, move
    /// speed and the attack cycle are then derived from the buff stacks.
    /// </summary>
    public void RefreshStat()
    {
        BattleStat baseStat;

        if( isMW )
        {
            baseStat = GC.GetBaseStat( GC.current.dataMW, false, false );
        }
        else if( GC.GetPlayerMonster( this.uMonsterID ) != null )
        {
            baseStat = GC.GetBaseStat(GC.GetPlayerMonster( this.uMonsterID ), false, false);
        }
        else
        {
            baseStat = GC.CalcBaseStat( sID, bUpgrade, isHero, isMW , nLevel, byGrade, listSkill, new Dictionary<LevelUpKey, ObscuredInt>(), listUnitEquipment, 0L );
        }
        float previousHpRate = fHpRate;

        fUnitMaxHP = baseStat.fCalcHP
            * (1f + (eUnitType == UnitType.eHeroGeneral ? GC.GetDifficultValue(2) : 0f))
            * (1f + (pageDefence.obj.eBattleKind == TaskKey.eBossBattle && isHero ? GC.GetDifficultValue(3) : 0f))
            * (1f + (eUnitType == UnitType.eHeroSpecial ? GC.GetDifficultValue(8) : 0f))
            * (1f + (isHero ? GC.GetDifficultValue(11) : 0f));
        fBaseAtk = baseStat.fCalcAtk;
        fBaseDef = baseStat.fCalcDef;

        fAspBonus = baseStat.fActionSpd;
        fAttackCooldown = 1f;

        if (bBoss)
        {
            fUnitMaxHP *= 3f;
            fBaseAtk *= 1.6f;
            fAspBonus *= 1.6f;
        }

        // The HP buff is added after the boss tripling, so the tripling does not scale it.
        fUnitMaxHP += GetBuffStack(BuffKey.eHP);

        BattleAreaData battleArea = null;

        RoomKey eRoomKey = RoomKey.eNone;
        if (nowArea != null && nowArea.scRoom != null)
        {
            eRoomKey = nowArea.scRoom.eRoom;
            battleArea = GC.GetBattleAreaData(nowArea.uAreaUID);
        }

        if (isHero == false)
        {
            switch(eRoomKey)
            {
                case RoomKey.eArena:
                    fBaseAtk += nowArea.scRoom.fValue1;
                break;
                case RoomKey.eBarrier:
                    fBaseDef += nowArea.scRoom.fValue1;
                break;
                case RoomKey.eSwordShield:
                    fBaseAtk += nowArea.scRoom.fValue1;
                    fBaseDef += nowArea.scRoom.fValue2;
                break;
#region Giant Room
                case RoomKey.eGiant:
                case RoomKey.eDoubleGiant:
                case RoomKey.eTripleGiant:
                    fUnitMaxHP *= nowArea.scRoom.fValue1;
                    fBaseAtk *= nowArea.scRoom.fValue2;
                    fBaseAtk *= (float)GC.fMonGiantBonusAtk;
                    // Giant rooms set the scale to 1.5, replacing the scale SetUnit chose.
                    transform.localScale = Vector3.one * 1.5f;
                    break;
#endregion
                case RoomKey.eHugeRoom:
                    fUnitMaxHP *= nowArea.scRoom.fValue1;
                break;
                case RoomKey.eSmashBattle:
                    fUnitMaxHP *= nowArea.scRoom.fValue1;
                    fBaseAtk *= nowArea.scRoom.fValue1;
                break;
                case RoomKey.eAbsolute:
                    fUnitMaxHP *= nowArea.scRoom.fValue1;
                    fBaseAtk *= nowArea.scRoom.fValue1;
                    fBaseDef *= nowArea.scRoom.fValue1;
                    fAspBonus += nowArea.scRoom.fValue1;
                break;
                case RoomKey.eAmbush:
                    fBaseAtk += nowArea.scRoom.nAdjacentTrap * nowArea.scRoom.fValue1;
                break;
                case RoomKey.eSolitude:
                    fBaseAtk += ( nowArea.scRoom.nAdjacentTrap + nowArea.scRoom.nAdjacentFunction ) * nowArea.scRoom.fValue1;
                break;
                case RoomKey.eBattle:
                    fUnitMaxHP += nowArea.scRoom.fValue1;
                break;
                case RoomKey.eHaste:
                    fAspBonus += nowArea.scRoom.fValue1;
                break;
                case RoomKey.eDarkRoad:
                    if (isMW && GC.CheckRelic( RelicKey.eDefMWRoomHero))
                    {
                        fBaseDef += nowArea.scRoom.listHero.Count;
                    }
                    break;
                default:

                break;
            }

            if( battleArea != null )
            {
                fBaseAtk *= 1f + (float)battleArea.fMonsterAtkBonus;
                fBaseDef *= 1f + (float)battleArea.fMonsterDefBonus;
            }
            
            if(GC.CheckMWRebirth(MWRebirthKey.eFloriaBetterAbsorb))
            {
                fBaseDef *= 1f + GetBuffStack(BuffKey.eAbsorb) * GC.GetMWRebirthValue(MWRebirthKey.eFloriaBetterAbsorb);
            }
            fAspBonus += (float)GC.fUnitBonusSpd;
        }
        else
        {
            switch (eRoomKey)
            {
                case RoomKey.eOverawe:
                    // Overawe slows heroes but never below 10% of their action speed.
                    fAspBonus *= Mathf.Max( 0.1f, 1f - nowArea.scRoom.fValue1 );
                break;
            }

            fAspBonus *= (float)GC.fHeroBonusSpd;
            fUnitMaxHP *= (float)GC.fHeroReduceHP;
            fBaseAtk *= (float)GC.fHeroReduceAtk;
        }

        if (CheckSkill(SkillKey.eOverspeed))
        {
            fAspBonus *= 1f + GetSkillValue01(SkillKey.eOverspeed);
        }

        fCurrentHP = previousHpRate * fUnitMaxHP;

        // Weak cuts attack to 25% by default, and feeble does the same to defence below.
        fCalcAtk = (fBaseAtk + GetBuffStack(BuffKey.eAttack)) 
            * (GetBuffStack(BuffKey.eWeak) > 0 ? ((GC.CheckRelic(RelicKey.eUnknowRelic8) && isHero) ? GC.GetRelicValue01(RelicKey.eUnknowRelic8) : 0.25f) : 1f)
            * (1f + (eUnitType == UnitType.eHeroSpecial ? GC.GetDifficultValue(1) : 0f))
            * (1f + (pageDefence.obj.eBattleKind == TaskKey.eBossBattle && isHero ? GC.GetDifficultValue(3) : 0f))
            * (1f + (eUnitType == UnitType.eHeroGeneral ? GC.GetDifficultValue(9) : 0f))
            ;

        if( isHero == false && GC.CheckRelic( RelicKey.eMorningStar ) )
        {
            fCalcAtk += GetBuffStack(BuffKey.eThorns);
        }

        fCalcDef = (fBaseDef + GetBuffStack(BuffKey.eDefence) + (isHero ? GC.GetDifficultValue(10) : 0f))
            * (GetBuffStack(BuffKey.eFeeble) > 0 ? ((GC.CheckRelic(RelicKey.eUnknowRelic9) && isHero) ? GC.GetRelicValue01(RelicKey.eUnknowRelic9) : 0.25f) : 1f)
            ;

        if( CheckSkill(SkillKey.eInitiative) )
        {
            fCalcAtk *= 1f + GetBuffStack(BuffKey.eHaste) * GetSkillValue01(SkillKey.eInitiative);
        }

        // By default, slow makes action speed 0.25x and haste 3x, so a unit with both runs at
        // 0.75x.
        if( CheckBuff( BuffKey.eSlow ) )
        {
            fAspBonus *= (GC.CheckRelic(RelicKey.eUnknowRelic13) && isHero == false) ? GC.GetRelicValue01(RelicKey.eUnknowRelic13) : 0.25f;
        }

        if (CheckBuff(BuffKey.eHaste))
        {
            float hpFactor = 0f;

            hpFactor = (GC.CheckRelic(RelicKey.eUnknowRelic12) && isHero == false) ? GC.GetRelicValue01(RelicKey.eUnknowRelic12) : 2f;

            if( isHero == false && GC.CheckRelic(RelicKey.eHasteIncEffectByStack) && GetBuffStack( BuffKey.eHaste) >= GC.GetRelicValue01ToInt(RelicKey.eHasteIncEffectByStack)  )
            {
                hpFactor += GC.GetRelicValue02(RelicKey.eHasteIncEffectByStack);
            }

            fAspBonus *= 1f + hpFactor;
        }

        if (!isHero && GC.CheckMWRebirth(MWRebirthKey.eTaniaIncSpeedByHaste))
        {
            fAspBonus *= 1f + GetBuffStack(BuffKey.eHaste) * GC.GetMWRebirthValue(MWRebirthKey.eTaniaIncSpeedByHaste);
        }

        fMoveSpeed = 1f 
            * (CheckBuff(BuffKey.eSlow) ? 0.6f : 1f) 
            * (1f + pageDefence.obj.GetGoddessValue01(GoddessType.eGoddessSpeed))
            ;

        // The metronome challenge fixes action speed at 1, overriding every modifier above.
        if(GC.isPlayingChallenge(ChallengeBattleKey.eMetronome))
        {
            fAspBonus = 1f;
        }

        fAttackSpeed = 100f * fAspBonus;

        RefreshAttackCycle();
    }
    /// <summary>
    /// At asp 1, the cycle is 200 / 200 × 1 = 1 s; at asp 3 it is 0.5 s, and at asp 0.25 it is 1.6
    /// s. The animator's attack speed never goes below 2.4.
    /// </summary>
    public void RefreshAttackCycle()
    {
        fAttackCycle = (200f / (100f + fAttackSpeed)) * fAttackCooldown;
        if (animator != null)
        {
            animator.SetFloat("AttackSpeed", Mathf.Max(2.4f, 2.4f * (0.75f + (fAspBonus * 0.25f))));
        }
    }
    #endregion

    #endregion


    #region buff

    /// <summary>
    /// Checks only that the key exists. Attack, defence and HP entries can be present with a
    /// negative stack.
    /// </summary>
    public bool CheckBuff(BuffKey eID)
        {
            return (dictUnitBuff.ContainsKey(eID));
        }
    /// <summary>
    /// Returns 0 for any missing key, so formulas can use stacks without checking.
    /// </summary>
    public int GetBuffStack(BuffKey eID)
        {
            if(dictUnitBuff == null)
            {
                return 0;
            }
            if(dictUnitBuff.Count < 1)
            {
                return 0;
            }
            if(dictUnitBuff.ContainsKey(eID) == false)
            {
                return 0;
            }
            return dictUnitBuff[eID];
        }
    #endregion
    #region skill
    /// <summary>
    /// Checks the combined skill list, including equipment skills. Duplicates count once.
    /// </summary>
    public bool CheckSkill(SkillKey eID)
    {
        return listUnitSkill.Contains(eID);
    }

    public List<SkillKey> GetAuraSkills()
    {
        List<SkillKey> listSkill = new List<SkillKey>();
        for( int a = 0; a < listUnitSkill.Count; a++ )
        {
            if( BData.GetSkill( listUnitSkill[a] ).eType == SkillType.eAura )
            {
                listSkill.Add( listUnitSkill[a] );
            }
        }
        return listSkill;
    }

    /// <summary>
    /// Returns 0 when the unit lacks the skill, so factors written as 1 ± value become 1.
    /// </summary>
    public float GetSkillValue01(SkillKey eID)
    {
        if (CheckSkill(eID) == false)
        {
            return 0f;
        }
        return BData.GetSkill(eID).fValue01;
    }
    public float GetSkillValue02(SkillKey eID)
    {
        if (CheckSkill(eID) == false)
        {
            return 0f;
        }
        return BData.GetSkill(eID).fValue02;
    }
    public int GetSkillValue02ToInt(SkillKey eID)
    {
        return Mathf.RoundToInt(GetSkillValue02(eID));
    }
    public float GetSkillDamage(SkillKey eID)
    {
        // The basic attack's damage is available even though it is not in the skill list.
        if (CheckSkill(eID) == false && eID != SkillKey.eAttack)
        {
            return 0f;
        }
        return BData.GetSkill(eID).fDamage;
    }

    public void RemoveSkillRandom()
    {
        if (listUnitSkill.Count > 0)
        {
            int nTemp = GC.GetRandom(0, listUnitSkill.Count);
            listUnitSkill.RemoveAt(nTemp);
        }
    }

    public void AddSkill( SkillKey eID )
    {
        listUnitSkill.Add(eID);
    }

    public bool CheckAura( bool isFriendly, SkillKey eID)
    {
        Room room = null;
        if (room == null)
        {
            return false;
        }

        return room.CheckAura(isHero, isFriendly, eID);
    }

    public float GetAuraFactor(bool isFriendly, SkillKey eID)
    {
        Room room = null;
        if (room == null)
        {
            return 0f;
        }

        return room.GetAuraFactor(isHero, isFriendly, eID);
    }

    #endregion

    /// <summary>
    /// Returns the live list, not a copy, so changes through either name affect both.
    /// </summary>
    public List<SkillKey> listSkill
    {
        get
        {
            return listUnitSkill;
        }
    }

    /// <summary>
    /// Asks the page to apply regen and poison ticks. Walking calls this each second, and battle
    /// calls it each action.
    /// </summary>
    public void CheckPreActionBuff()
    {
        if(CheckBuff(BuffKey.eRegen))
        {
            pageDefence.obj.OnBuffActive(this, BuffKey.eRegen);
        }
        if (CheckBuff(BuffKey.ePoison))
        {
            pageDefence.obj.OnBuffActive(this, BuffKey.ePoison);
        }
    }


    /// <summary>
    /// Counts a charge. Once the count reaches nCharge, the skill fires on every further call until
    /// UseSkillCharge clears it; with nCharge 3, the third call fires. eGunner only counts.
    /// </summary>
    public void AddSkillCharge( SkillKey eSkill )
    {
        if( dictSkillCharge.ContainsKey( eSkill ) == false )
        {
            dictSkillCharge.Add(eSkill, 0);
        }
        dictSkillCharge[eSkill] += 1;

        if( eSkill == SkillKey.eGunner )
        {
            return;
        }

        if( dictSkillCharge[eSkill] >= BData.GetSkill( eSkill ).nCharge )
        {
            ActiveSkill( eSkill );
        }
    }

    public int GetSkillCharge( SkillKey eSkill )
    {
        if( dictSkillCharge.ContainsKey( eSkill ) == false )
        {
            return 0;
        }
        return dictSkillCharge[eSkill];
    }

    public void UseSkillCharge( SkillKey eSkill )
    {
        if( dictSkillCharge.ContainsKey( eSkill ) )
        {
            dictSkillCharge.Remove( eSkill );
        }
    }

    public void ActiveSkill( SkillKey eSkill )
    {
        pageDefence.obj.OnActiveSkill( this, eSkill );
    }

    /// <summary>
    /// Triggers every skill of the given type: charged skills gain a charge, and the others fire at
    /// once.
    /// </summary>
    public void OnActiveSkillByType( SkillType eType )
    {
        for( int a = 0; a < listSkill.Count; a++ )
        {
            SkillData sData = BData.GetSkill(listSkill[a]);
            if ( sData.eType != eType )
            {
                continue;
            }
            if( sData.nCharge > 0 )
            {
                AddSkillCharge( sData.eID );
            }
            else
            {
                ActiveSkill( sData.eID );
            }
        }
    }

    /// <summary>
    /// Each attack uses one focus stack.
    /// </summary>
    public void OnAttack()
    {
        ReduceBuff(BuffKey.eFocus, 1);
        OnActiveSkillByType(SkillType.eAttack);
    }
    public void OnDealDamage()
    {
        // Unforgiving stacks are used in place of rage while both are present.
        if (CheckBuff(BuffKey.eRage) && CheckBuff(BuffKey.eUnforgiving))
        {
            ReduceBuff(BuffKey.eUnforgiving, 1);
        }
        else
        {
            ReduceBuff(BuffKey.eRage, 1);
        }
        ReduceBuff(BuffKey.eBloodlust, 1);
        if (CheckBuff(BuffKey.eVamp))
        {
            pageDefence.obj.OnBuffActive( this, BuffKey.eVamp );

            if (CheckSkill(SkillKey.eBloodlust))
            {
                AddBuff( SkillKey.eBloodlust, this );
            }
        }
        OnActiveSkillByType(SkillType.eDeal);
    }
    public void OnUnitDead()
    {
        OnActiveSkillByType(SkillType.eDead);
    }


    #region EventTrigger

    /// <summary>
    /// Ignores clicks made over UI, whether mouse, pointer 0 or the first touch. What a click does
    /// depends on the UI mode: a card in the dungeon menu, pulling a placed monster out of its area
    /// during monster setup, or the page's click handler.
    /// </summary>
    public void OnMouseUpAsButton()
    {
        if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject( 0 ) )
        {
            return;
        }
        if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject( -1 ) )
        {
            return;
        }
        if( Input.touchCount > 0 )
        {
            if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject( Input.GetTouch( 0 ).fingerId ) )
            {
                return;
            }
        }
        if( pageDefence.obj.bTopDungeonMenu )
        {
            // A zero monster key shows the MW data.
            pageDefence.obj.SettingLeftCard( ItemType.ePlayerMonster, uMonsterID == 0 ? GC.current.dataMW :  GC.GetPlayerMonster( uMonsterID ) );
        }
        else if( GC.eDungeonUIType.Equals( UIActionType.eMonsterSet ) )
        {
            if( isMW )
            {
                return;
            }

            PlayerMonsterData pmData = GC.GetPlayerMonster( uMonsterID );
            if( pmData == null )
            {
                return;
            }
            // Clearing the battle area returns the monster to the unplaced list, and the lists are
            // then redrawn.
            pmData.uBattleArea = 0;
            pageDefence.obj.RefreshBatchMonster();
            pageDefence.obj.RefreshBatchMonsterListSort( true );
        }
        else
        {
            pageDefence.obj.OnUnitClick( this );
        }
    }

    /// <summary>
    /// OnMouseUpAsButton needs an enabled collider, so this turns clicks on or off.
    /// </summary>
    public void SetCollider( bool bEnable )
    {
        boxCollider.enabled = bEnable;
    }

    #endregion

    #region util

    public enum State 
    {
        eNone,
        eStart,
        eMoving,
        eFindPath,
        eIdle,
        eBattle,
        eDead,
    }

    public enum MovingState
    {
        eNone = -1,
        ePause,
        eEnterRoom,
    }

    #endregion


    /// <summary>
    /// Buff stacks by key. Most entries are positive; attack, defence and HP may be negative.
    /// </summary>
    public Dictionary<BuffKey, int> dictUnitBuff = new Dictionary<BuffKey, int>();
    /// <summary>
    /// Charge counters for charged skills, cleared only by UseSkillCharge.
    /// </summary>
    public Dictionary<SkillKey, int> dictSkillCharge = new Dictionary<SkillKey, int>();

    /// <summary>
    /// Keys that positive AddBuff calls ignore.
    /// </summary>
    public List<BuffKey> listImmune = new List<BuffKey>();
    /// <summary>
    /// Remaining actions per skill before it may be chosen again.
    /// </summary>
    public Dictionary<SkillKey, int> dictSkillCooldown = new Dictionary<SkillKey, int>();
    private bool isDeadFx = false;

    private bool bRefreshMWBuff = false;
    /// <summary>
    /// Blocks only future stacks; a stack already on the unit stays.
    /// </summary>
    public void AddImmune( BuffKey eKey )
    {
        listImmune.Add( eKey );

        RefreshStat();
    }

    /// <summary>
    /// Does not check for duplicates. CalcGiveDamage checks before adding.
    /// </summary>
    public void AddMetUnit( Unit unit )
    {
        listMetUnit.Add( unit );
    }

    public bool IsMetUnit( Unit unit )
    {
        return listMetUnit.Contains( unit );
    }

    //flags
    private int nBlock = 0;
    public bool bHPChanged = false;
    private bool bImmune = false;
    /// <summary>
    /// Raised by AddBuff and consumed by LateUpdate, which rebuilds stats once per frame.
    /// </summary>
    private bool bBuffChanged = false;
}
