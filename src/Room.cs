/*
 * Runs one dungeon room on a map Area: it sets up the room's look and battle slots, tracks which
 * heroes and monsters are inside, and applies the room's effect whenever a unit enters. InitRoom
 * must run first, because it links the Area to this room, creates listMonster, listHero and
 * listRoomInoutPos, and copies slot counts and the room type from BData.GetRoom. OnUnitRoomEnter
 * branches on eType. Fight rooms take heroes into battle, function and shrine rooms give one-off
 * effects, and trap rooms choose targets and deal damage. The death, retreat and leave handlers
 * remove a unit, lay out the rest again, update battle states and rebuild auras through
 * RefreshAura, which ends by refreshing every unit's stats.
 */
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Room : MonoBehaviour {
    /// <summary>
    /// Stays eNone until InitRoom sets it. Most branches in this class switch on this key.
    /// </summary>
    public RoomKey eRoom = RoomKey.eNone;
    public Area scArea;
    public RoomType eType = RoomType.eNone;
    public SpriteRenderer srRoomImage;
    /// <summary>
    /// Counts how many times this trap room has fired. InitRoom resets it and each trap trigger
    /// that is not evaded adds one. It scales the eUnknowRelic14 damage bonus and is checked
    /// against the goddess trap limit.
    /// </summary>
    int nTrapAtkUpgCnt;

    /// <summary>
    /// Pass-throughs to bData. The room effects read these as per-room settings, for example the
    /// Mirror stack count or the number of ChainLightning targets.
    /// </summary>
    public float fValue1 { get { return bData.fValue1; } }
    public float fValue2 { get { return bData.fValue2; } }
    public float fDamage { get { return bData.fDamage; } }
    public BuffKey[] arrBuffKey { get { return bData.arrBuffKey; } }
    public int[] arrBuffValue { get { return bData.arrBuffValue; } }

    BattleAreaData _battleData;
    public List<SkillKey> listHeroAura = new List<SkillKey>();
    public List<SkillKey> listMonsterAura = new List<SkillKey>();
    /// <summary>
    /// Fetched on first access from scArea.uAreaUID and then cached for good. Reading it before
    /// InitRoom sets scArea throws a NullReferenceException.
    /// </summary>
    public BattleAreaData bData {
        get {
            if (_battleData == null) {
                _battleData = GC.GetBattleAreaData(scArea.uAreaUID);
            }
            return _battleData;
        }
    }

    /// <summary>
    /// Holds no setup. All initialization is done in InitRoom.
    /// </summary>
    public Room() {

    }

    /// <summary>
    /// One point per waypoint of the area, pulled back against the waypoint's direction by
    /// fRoomInterval. InitRoom fills it.
    /// </summary>
    public List<Vector3> listRoomInoutPos;
    /// <summary>
    /// 사람,몬스터 리스트
    /// </summary>
    public List<Unit> listMonster;
    /// <summary>
    /// Heroes fighting in this room. Only the fight-room branch of OnUnitRoomEnter adds to it.
    /// </summary>
    public List<Unit> listHero;
    /// <summary>
    /// Cap on heroes fighting at once. The default of 3 is replaced from room data in InitRoom.
    /// nBatchMonster is set the same way.
    /// </summary>
    int nBatchHero = 3;
    int nBatchMonster = 3;
    /// <summary>
    /// Vertical span over which fighters are spread, in room-local units. The dark road turns it
    /// around, running from 80 down to -90.
    /// </summary>
    float fightPosStartY = -45f;
    float fightPosEndY = 40f;
    /// <summary>
    /// On the dark road the MW unit is left out of the count. For example, MWUnit plus two monsters
    /// in listMonster gives 2.
    /// </summary>
    public int nMonsterCntInRoom {
        get {
            if (eRoom == RoomKey.eDarkRoad && pageDefence.obj.MWUnit != null && listMonster.Contains(pageDefence.obj.MWUnit)) {
                return listMonster.Count - 1;
            } else {
                return listMonster.Count;
            }
        }
    }

    /// <summary>
    /// Reads the room data on every call, while the nBatchMonster field is copied once in InitRoom.
    /// </summary>
    public int nMaxBatchMonster { get { return BData.GetRoom(eRoom).nBatchMonster; } }

    /// <summary>
    /// An absolute time on pageDefence.obj.fBuffTimer. SetBroken only ever moves it later.
    /// </summary>
    float fBrokenEndTime = 0; //이때까지는 파괴됨

    /// <summary>
    /// True while the shared buff timer has not yet reached fBrokenEndTime.
    /// </summary>
    private bool isBroken => pageDefence.obj.fBuffTimer < fBrokenEndTime;
    private bool isFightable => eType == RoomType.eFight;
    /// <summary>
    /// Steps run in this order: link the area, apply the dark-road layout, choose sprites, tint if
    /// unusable, copy room data, create the lists, then build the in/out points.
    /// </summary>
    public void InitRoom(Area _area, RoomKey _type, bool bUsable) {
        scArea = _area;
        scArea.scRoom = this;
        // The dark road hides the area sprite and doubles the build-check marker, moving it and
        // the collider left to cover the wider room.
        if (_type == RoomKey.eDarkRoad) {
            scArea.srArea.enabled = false;
            scArea.goBuildChk.transform.localPosition = new Vector2(-60, 5);
            scArea.goBuildChk.transform.localScale = new Vector2(2, 2);
            // Stores the doubled scale, so vBuildChkScale matches the changed marker.
            scArea.vBuildChkScale = scArea.goBuildChk.transform.localScale;
            scArea.boxCollider.size = new Vector3(200, 180);
            scArea.boxCollider.center = new Vector3(-60, 0);
            scArea.srBuildChk.sprite = ResourceMgr.GetEtcSprite("roomSelectSquare2");
        }
        eRoom = _type;
        nTrapAtkUpgCnt = 0;
        if (eRoom.Equals(RoomKey.eDarkRoad)) {
            scArea.srAreaFrame.sprite = ResourceMgr.GetEtcSprite("MWRoom");
        } else {
            // Random.Range with int bounds excludes the upper bound, so one of "Room0", "Room1" or
            // "Room2" is chosen. The frame is then hidden.
            scArea.srAreaFrame.sprite = ResourceMgr.GetEtcSprite("Room" + UnityEngine.Random.Range(0, 3));                             //각 잡힌 방
            scArea.srAreaFrame.enabled = false;
            // Falls back to the eFightRoom sprite when no room sprite carries this key's name.
            Sprite sp = ResourceMgr.GetRoomSprite(eRoom.ToString());
            if (sp == null) {
                srRoomImage.sprite = ResourceMgr.GetRoomSprite("eFightRoom");
            } else {
                srRoomImage.sprite = ResourceMgr.GetRoomSprite(eRoom.ToString());
            }                 //각 방에 해당하는 이미지
        }
        // Unusable rooms are drawn gray. OnUnitRoomEnter also stops units at once when the area's
        // player data is not usable.
        if (!bUsable) {
            srRoomImage.color = Color.gray;
        }
        transform.localPosition = Vector3.zero;
        var data = BData.GetRoom(eRoom);
        nBatchHero = data.nBatchHero;
        nBatchMonster = data.nBatchMonster;
        eType = data.eRoomType;
        // With the default span the offset is negative and units are placed upward from -45. The
        // dark road's reversed span places them downward from 80.
        if (data.eRoomKey == RoomKey.eDarkRoad) {
            fightPosStartY = 80;
            fightPosEndY = -90;
        }
        // New lists are made, so running InitRoom again forgets earlier occupants.
        listMonster = new List<Unit>();
        listHero = new List<Unit>();
        listRoomInoutPos = new List<Vector3>();
        // Each point is the waypoint minus its direction times fRoomInterval. Waypoint (100,0)
        // with direction (1,0) and interval 30 gives (70,0,0).
        for (int i = 0; i < scArea.listWayPointPos.Count; i++) {
            float x = scArea.listWayPointPos[i].x + (-scArea.listWayPointDir[i].x * scArea.fRoomInterval);
            float y = scArea.listWayPointPos[i].y + (-scArea.listWayPointDir[i].y * scArea.fRoomInterval);
            listRoomInoutPos.Add(new Vector3(x, y, 0));
        }

    }

    /// <summary>
    /// Takes a unit from pageDefence.obj.GetMonsterPrefab, places it, then loads the monster data
    /// into it with SetUnit. The name uses the list count before the add, so names run 0, 1, 2
    /// within an area.
    /// </summary>
    public Unit CreateMonster(PlayerMonsterData mon) {
        bool isMW = false;
        Unit unit = pageDefence.obj.GetMonsterPrefab();
        unit.gameObject.SetActive(true);
        unit.transform.name = scArea.uAreaUID + "_Monster_" + listMonster.Count;
        unit.transform.localScale = Vector2.one;
        // Added before positioning, so RefreshFightPosForMonster already includes the new unit.
        listMonster.Add(unit);

        // On the dark road the unit is flagged isMW when mon equals GC.current.dataMW. It starts
        // 90 units left of and 5 below the room's position.
        if (eRoom.Equals(RoomKey.eDarkRoad)) {
            isMW = mon == GC.current.dataMW;
            var vPoint = transform.position;
            vPoint.x -= 90;
            vPoint.y += -5f;
            unit.transform.position = unit.vMyObjDefalutPos = vPoint;
        }

        // 방만들어질 때마다 포지션 재계산
        if (eType == RoomType.eFight) {
            // Fight rooms lay out every monster again when one is added. Other rooms stack the
            // monster on the room's own position.
            RefreshFightPosForMonster();
        } else {
            unit.transform.position = unit.vMyObjDefalutPos = transform.position;
        }

        // Runs after positioning, and passes isMW along with the level, grade, skin and area from
        // the player data.
        unit.SetUnit(mon.sID, mon.nLevel, mon.byGrade, scArea, mon.uID, isMW, false, mon.eSkinKey);
        return unit;
    }


    /// <summary>
    /// Calls RefreshStat on every hero, then every monster, in this room. RefreshAura calls it
    /// after rebuilding the aura lists.
    /// </summary>
    public void RefreshStatAllUnit() {
        for (int i = 0; i < listHero.Count; i++) {
            listHero[i].RefreshStat();
        }
        for (int i = 0; i < listMonster.Count; i++) {
            listMonster[i].RefreshStat();
        }
    }


    /// <summary>
    /// 이방에 들어온 유닛 처리
    /// </summary>
    /// <param name="unit"></param>
    public void OnUnitRoomEnter(Unit unit) {
        // Ignores null and dead units. This early return also skips the dark-road handler and the
        // room sound at the end.
        if (unit == null || unit.isDead)
            return;
        // Each room entered removes one eSlow stack from the unit.
        if (unit.CheckBuff(BuffKey.eSlow)) {
            unit.ReduceBuff(BuffKey.eSlow, 1);
        }

        // In an unusable area the unit just stops. No effect, handler or sound runs.
        if (!GC.GetPlayerAreaData(scArea.uAreaUID).isUsable) {
            unit.eMoving = Unit.MovingState.eNone;
            return;
        }
        var roomData = BData.GetRoom(eRoom);
        SkillData skillData;

        // Target list shared by the function/shrine branch and the trap branch.
        List<Unit> target = new List<Unit>();

        switch (eType) {
            case RoomType.eFight:
                // Only heroes are handled in fight rooms. A monster entering one reaches only the
                // dark-road handler and the sound after the switch.
                if (unit.isHero == true) {
                    // Gives rage to MWUnit whenever a hero enters the dark road, before checking
                    // whether the hero joins the fight.
                    if (GC.CheckRelic(RelicKey.eLastResort)) {
                        if (eRoom == RoomKey.eDarkRoad) {
                            pageDefence.obj.MWUnit.AddBuff(BuffKey.eRage, GC.GetRelicValue01ToInt(RelicKey.eLastResort));
                        }
                    }
                    // With no monsters left the hero stops here, though visit skills and room
                    // buffs below still run.
                    if (listMonster.Count < 1) {                                     //전투가 끝났으면 전투중지
                        unit.eMoving = Unit.MovingState.eNone; //이동중지
                    } else if (listHero.Count >= nBatchHero && eRoom != RoomKey.eDarkRoad) {                 //최대 전투 인원만큼 들어왔으면 전투 중지
                        unit.fMoveTimer = 1f;
                        unit.transform.position = unit.listMovePoint[unit.nMovePointIdx];
                        unit.eMoving = Unit.MovingState.eNone;                //이동중지
                    } else {
                        // One eHide stack lets the hero skip the fight entirely. The return also
                        // skips visit skills, room buffs and the dark-road handler.
                        if (unit.CheckBuff(BuffKey.eHide)) { 
                            unit.fMoveTimer = 1f;
                            unit.transform.position = unit.listMovePoint[unit.nMovePointIdx];
                            unit.ReduceBuff(BuffKey.eHide, 1);
                            unit.eMoving = Unit.MovingState.eNone; //이동중지
                            return;
                        }
                        //전투 가능

                        listHero.Add(unit);
                        // Monster skills of type eVisit that target eVisitor are applied to the
                        // entering hero, with the monster as source.
                        for (int i = 0; i < listMonster.Count; i++) {
                            for (int ii = 0; ii < listMonster[i].listSkill.Count; ii++) {
                                if (BData.GetSkill(listMonster[i].listSkill[ii]).eType != SkillType.eVisit) {
                                    continue;
                                }
                                if (BData.GetSkill(listMonster[i].listSkill[ii]).eTarget != TargetFindType.eVisitor) {
                                    continue;
                                }
                                unit.AddBuff(listMonster[i].listSkill[ii], listMonster[i]);
                            }
                        }

                        RefreshAura();
                        RefreshFightPosForHero();
                        if (unit != null) {
                            // 전투 상태 처리
                            unit.SetState(Unit.State.eBattle);
                            // A hero joining puts every monster in the room into battle state.
                            for (int i = 0; i < listMonster.Count; i++) {
                                if (listMonster[i].eState != Unit.State.eBattle) {
                                    listMonster[i].SetState(Unit.State.eBattle);
                                }
                            }
                        }
                        if (GC.CheckRelic(RelicKey.eFrostbiteEnterRoom)) {
                            unit.AddBuff(BuffKey.eFrostbite, GC.GetRelicValue01ToInt(RelicKey.eFrostbiteEnterRoom));
                        }
                    }
                    // Runs for every hero that gets this far, whether it joined, found the room
                    // empty or found it full. A skill whose target needs an area is skipped when
                    // the unit has no nowArea.
                    for (int i = 0; i < unit.listSkill.Count; i++) {
                        skillData = BData.GetSkill(unit.listSkill[i]);
                        if (skillData.eType != SkillType.eVisit) {
                            continue;
                        }
                        if (
                            pageDefence.obj.IsAreaTarget(skillData.eTarget)
                            && unit.nowArea == null
                            ) {
                            continue;
                        }

                        var str = pageDefence.obj.GetTarget(unit.nowArea.uAreaUID, unit.isHero, skillData.eTarget, 1, unit);
                        for (int ii = 0; ii < str.Count; ii++) {
                            str[ii].AddBuff(unit.listSkill[i], unit);
                        }
                    }

                    List<Unit> listTarget = new List<Unit>();

                    // Applies the room's own buff (AddBuff(this)) either to the visitor alone or
                    // to targets found around this area. The effect plays on each target when
                    // effects are enabled.
                    if (roomData.eBuffTarget == TargetFindType.eVisitor) {
                        listTarget.Add(unit);
                    } else {
                        listTarget = pageDefence.obj.GetTarget(scArea.uAreaUID, unit.isHero, roomData.eBuffTarget, 1, unit);
                    }
                    for (int ii = 0; ii < listTarget.Count; ii++) {
                        listTarget[ii].AddBuff(this);
                        if (!string.IsNullOrEmpty(roomData.strEffect) && GC.option.bShowEffect) {
                            ParticleMgr.Play(roomData.strEffect, listTarget[ii].transform.position);
                        }
                    }


                    // Spike deals max(1, current HP × relic value). With 200 HP and 0.05 that is
                    // 10. With 10 HP it is 0.5, raised to 1.
                    if (GC.CheckRelic(RelicKey.eSpike)) {
                        unit.SetDamage(Mathf.Max(1, unit.fCurrentHP * GC.GetRelicValue01(RelicKey.eSpike)));
                    }

                    // Every living monster gets eMirror stacks of CeilToInt(fValue1). A value of
                    // 1.2 gives 2.
                    if (roomData.eRoomKey == RoomKey.eMirror) {
                        List<Unit> targets = new List<Unit>();
                        for (int i = 0; i < listMonster.Count; i++) {
                            if (listMonster[i].isDead)
                                continue;
                            listMonster[i].AddBuff(BuffKey.eMirror, Mathf.CeilToInt(fValue1));
                        }
                    } else if (roomData.eRoomKey == RoomKey.ePrism) {
                        List<Unit> targets = new List<Unit>();
                        for (int i = 0; i < listMonster.Count; i++) {
                            if (listMonster[i].isDead)
                                continue;
                            listMonster[i].AddBuff(BuffKey.eMirror, Mathf.CeilToInt(fValue1));
                        }

                    }

                    // Heroes that survived entry and have these skills take the matching buff
                    // stacks from the room's enemies.
                    if (!unit.isDead) {
                        if (unit.CheckSkill(SkillKey.eBiologist)) {
                            StealBuffFromEnemy(unit, BuffKey.eRegen);
                        }
                        if (unit.CheckSkill(SkillKey.eBerseker)) {
                            StealBuffFromEnemy(unit, BuffKey.eRage);
                        }
                    }
                }
                break;
            // Function and shrine rooms share this branch: a per-room effect first, then the room
            // buff, then the unit stops.
            case RoomType.eFunction:
            case RoomType.eShrine:
                switch (eRoom) {
                    // A global counter goes up by 1 per entry. At 200 it loses 200, and a random
                    // monster with byGrade at most 3 gets nGrade raised. The copy taken beforehand
                    // lets the display show the old and new versions side by side.
                    case RoomKey.eResearch:
                        GC.AddInt(ValueKey.eResearch, 1);
                        if (GC.GetInt(ValueKey.eResearch) >= 200) {
                            GC.AddInt(ValueKey.eResearch, -200);
                            var total = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                            var gradeMonster = new List<PlayerMonsterData>();
                            for (int i = 0; i < total.Count; i++) {
                                if (total[i].byGrade > 3) {
                                    continue;
                                }
                                gradeMonster.Add(total[i]);
                            }
                            if (gradeMonster.Count > 0) {
                                var changeTarget = gradeMonster[UnityEngine.Random.Range(0, gradeMonster.Count)];
                                var originalCopy = changeTarget.copy;
                                changeTarget.nGrade++;
                                pageDefence.obj.ShowChangeMonster(originalCopy, changeTarget);
                            }
                        }
                        break;
                    case RoomKey.ePower:
                        // Attack buff of CeilToInt(fFixAtk × fValue1). For example 45 × 0.1 = 4.5
                        // gives 5.
                        unit.AddBuff(BuffKey.eAttack, Mathf.CeilToInt(unit.fFixAtk * fValue1));
                        break;
                    // Heal, Purify and Bless all restore HP to fFixMaxHP. Purify also clears
                    // debuffs, and Bless adds attack and defence buffs scaled by fValue1.
                    case RoomKey.eHeal:
                        unit.fCurrentHP = unit.fFixMaxHP;
                        break;
                    case RoomKey.ePurify:
                        unit.fCurrentHP = unit.fFixMaxHP;
                        unit.RemoveDebuffAll();
                        break;
                    case RoomKey.eBless:
                        unit.fCurrentHP = unit.fFixMaxHP;
                        unit.AddBuff(BuffKey.eAttack, Mathf.CeilToInt(unit.fFixAtk * fValue1));
                        unit.AddBuff(BuffKey.eDefence, Mathf.CeilToInt(unit.fFixDef * fValue1));
                        break;
                }

                //버프 대상 선정
                if (roomData.eBuffTarget == TargetFindType.eVisitor) {
                    target.Add(unit);
                } else if (roomData.eBuffTarget == TargetFindType.eMawang) {
                    target.Add(pageDefence.obj.MWUnit);

                } else {
                    target = pageDefence.obj.GetTarget(scArea.uAreaUID, unit.isHero, roomData.eBuffTarget, 1, unit);

                }
                //타겟에게 버프 전달
                for (int i = 0; i < target.Count; i++) {
                    target[i].AddBuff(this);
                }

                // Dead units are left as they are. Living units stop in the room.
                if (!unit.isDead) {
                    unit.eMoving = Unit.MovingState.eNone; //이동중지
                }
                if (!string.IsNullOrEmpty(roomData.strEffect) && GC.option.bShowEffect) {
                    ParticleMgr.Play(roomData.strEffect, unit.transform.position);
                }
                break;
            case RoomType.eTrap:
                // isTarget is never read. isIndie marks that the trap does not fire on this unit.
                bool isTarget = false;
                bool isIndie = false;
                // PopBox fear is given once per unit, guarded by its bTrapIn flag.
                if (GC.CheckRelic(RelicKey.ePopBox) && !unit.bTrapIn) {
                    unit.AddBuff(BuffKey.eFear, GC.GetRelicValue01ToInt(RelicKey.ePopBox));
                    unit.bTrapIn = true;
                }
                // Evade roll: when the random value is no greater than the difficulty value, the
                // trap misses.
                if (GC.GetRandom(0, 1f) <= GC.GetDifficultValue(4)) {
                    pageDefence.obj.ShowUnitStateText("EVADE", unit.transform.position);
                    isIndie = true;
                }
                // One eTrapevade stack is spent to evade. With GuideMap, a roll under the relic
                // value ignores the buff, so the trap hits and the stack is kept.
                if (!isIndie && unit.CheckBuff(BuffKey.eTrapevade)) {
                    if (!GC.CheckRelic(RelicKey.eGuideMap) || !(UnityEngine.Random.Range(0, 1f) < GC.GetRelicValue01(RelicKey.eGuideMap))) {
                        pageDefence.obj.ShowUnitStateText("EVADE", unit.transform.position);
                        unit.ReduceBuff(BuffKey.eTrapevade, 1);
                        isIndie = true;
                    }
                }
                if (!isIndie && pageDefence.obj.CheckGoddess(GoddessType.eGoddessLimitTrap)) {
                    // The count starts at 0, so with a limit of 5 the trap fires six times. Once
                    // the count is past the limit it never fires again.
                    if (nTrapAtkUpgCnt > pageDefence.obj.GetGoddessValue01ToInt(GoddessType.eGoddessLimitTrap)) {
                        isIndie = true;
                    }
                }
                // This break leaves the outer switch. The count is not raised, but the dark-road
                // handler and the sound still run.
                if (isIndie) {
                    unit.eMoving = Unit.MovingState.eNone;
                    break;
                } else {
                    switch (eRoom) {
                        case RoomKey.eThunder:
                            // Thunder and ChainLightning hit random units. The count for
                            // ChainLightning is fValue1 rounded.
                            target = pageDefence.obj.GetRandomUnit(true, 1);
                            break;
                        case RoomKey.eChainLightning:
                            target = pageDefence.obj.GetRandomUnit(true, Mathf.RoundToInt(fValue1));
                            break;
                        case RoomKey.ePhosgene:
                        case RoomKey.eStaticField:
                        case RoomKey.eElectricLeakage:
                        case RoomKey.eFrostStorm:
                        case RoomKey.eFireStorm:
                        case RoomKey.eHugeMeteor:
                        case RoomKey.eExplode:
                        case RoomKey.ePlague:
                            // These rooms hit units found by GetAdjacentUnit for this area. The
                            // following group uses units in this area only.
                            target = pageDefence.obj.GetAdjacentUnit(scArea.uAreaUID, true);
                            break;
                        case RoomKey.eMeteor:
                        case RoomKey.eSkewer:
                        case RoomKey.eArrowrain:
                        case RoomKey.eRainOfChaos:
                        case RoomKey.eIceHole:
                        case RoomKey.eFireStrike:
                        case RoomKey.eInfect:
                            target = pageDefence.obj.GetUnitInArea(scArea.uAreaUID, true);
                            break;
                        // Takes the first RoundToInt(fValue1) units in the area, stopping when the
                        // list runs out. Five shots at three units give three targets.
                        case RoomKey.eMultishot:
                            List<Unit> totalTarget = pageDefence.obj.GetUnitInArea(scArea.uAreaUID, true);
                            for (int i = 0; i < Mathf.RoundToInt(fValue1); i++) {
                                if (totalTarget.Count < 1) {
                                    break;
                                }
                                if (totalTarget.Count - 1 < i) {
                                    break;
                                }
                                target.Add(totalTarget[i]);
                            }
                            break;
                        // Exploit targets MWUnit instead of the visitor.
                        case RoomKey.eExploit:
                            target.Add(pageDefence.obj.MWUnit);
                            break;
                        // Any other trap hits only the entering unit.
                        default:
                            target.Add(unit);
                            break;
                    }
                    // Each target's dead flag is recorded before damage, so a kill by this trap
                    // can be told apart from a unit that was already dead.
                    bool bIsDead = false;
                    for (int i = 0; i < target.Count; i++) {
                        bIsDead = target[i].isDead;
                        // Base damage is the room's fDamage when positive. ElectricLeakage instead
                        // uses the entering unit's eShock stacks × fValue1 for every target.
                        float fDmg = roomData.fDamage > 0 ? fDamage : 0;
                        if (eRoom.Equals(RoomKey.eElectricLeakage)) {
                            fDmg = unit.GetBuffStack(BuffKey.eShock) * fValue1;
                        }
                        if (fDmg > 0) {
                            if (GC.CheckRelic(RelicKey.eUnknowRelic14)) {
                                // Bonus factor 1 + min(value02, count × value01). With count 4,
                                // value01 0.05 and value02 0.3 that is 1.2.
                                fDmg *= 1f + Mathf.Min(GC.GetRelicValue02(RelicKey.eUnknowRelic14), (nTrapAtkUpgCnt * GC.GetRelicValue01(RelicKey.eUnknowRelic14)));
                            }
                            // Per-room adjustments. Ignite adds burn stacks and Combust adds twice
                            // that. Meteor doubles and Rock triples damage against slowed targets.
                            // Blitz multiplies by fValue1 against confused or charmed targets.
                            // Hole, Skewer and IceHole only stun, for longer on the visitor.
                            switch (eRoom) {
                                case RoomKey.eIgnite:
                                    fDmg += target[i].GetBuffStack(BuffKey.eBurn);
                                    break;
                                case RoomKey.eCombust:
                                    fDmg += target[i].GetBuffStack(BuffKey.eBurn) * 2;
                                    break;
                                case RoomKey.eGillotin:
                                    // Multiplier 4 − 3 × fHpRate. Full HP gives 1, half HP gives
                                    // 2.5 and near-empty approaches 4.
                                    fDmg *= 4 - target[i].fHpRate * 3;
                                    break;
                                case RoomKey.eMeteor:
                                case RoomKey.eHugeMeteor:
                                    if (target[i].CheckBuff(BuffKey.eSlow)) {
                                        fDmg *= 2;
                                    }
                                    break;
                                case RoomKey.eRock:
                                    if (target[i].CheckBuff(BuffKey.eSlow)) {
                                        fDmg *= 3;
                                    }
                                    break;
                                case RoomKey.eHole:
                                    target[i].SetStiffTime(0.5f);
                                    break;
                                case RoomKey.eSkewer:
                                    if (target[i] == unit) {
                                        target[i].SetStiffTime(0.25f);
                                    } else {
                                        target[i].SetStiffTime(0.15f);
                                    }
                                    break;
                                case RoomKey.eIceHole:
                                    if (target[i] == unit) {
                                        target[i].SetStiffTime(0.20f);
                                    } else {
                                        target[i].SetStiffTime(0.1f);
                                    }
                                    break;
                                case RoomKey.eBlitz:
                                    if (target[i].CheckBuff(BuffKey.eConfuse) 
                                        || target[i].CheckBuff(BuffKey.eCharm)) {
                                        fDmg *= fValue1;
                                    }
                                    break;
                            }
                            // This local shadows the fDamage property from here on. Damage is
                            // rolled evenly between half and full, then passed through the
                            // target's CalcTakeDamage.
                            float fDamage = target[i].CalcTakeDamage(UnityEngine.Random.Range(fDmg * 0.5f, fDmg));
                            // Daze multiplies the hit by GC.fDazeEffect and spends one stack. With
                            // the matching rebirth it also adds eWeak.
                            if (target[i].CheckBuff(BuffKey.eDaze)) {
                                fDamage *= (float)GC.fDazeEffect;
                                target[i].ReduceBuff(BuffKey.eDaze, 1);

                                if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleDazeAddWeak)) {
                                    target[i].AddBuff(BuffKey.eWeak, GC.GetMWRebirthValueToInt(MWRebirthKey.eMaryelleDazeAddWeak));
                                }
                            }
                            // The value returned by SetDamage feeds the Tania rebirth, which adds
                            // burn of CeilToInt(returned × rebirth value).
                            fDamage = target[i].SetDamage(fDamage);
                            if (fDamage > 0 && GC.CheckMWRebirth(MWRebirthKey.eTaniaBurnByTrapDmg)) {
                                target[i].AddBuff(BuffKey.eBurn, Mathf.CeilToInt(fDamage * GC.GetMWRebirthValue(MWRebirthKey.eTaniaBurnByTrapDmg)));
                            }

                            if (GC.option.bShowEffect) {
                                ParticleMgr.Play("HitLine", target[i].transform.position);
                            }

                            // A hit spends one eVulnerable stack. Hits with zero damage skip this
                            // block entirely.
                            if (target[i].CheckBuff(BuffKey.eVulnerable)) {
                                target[i].ReduceBuff(BuffKey.eVulnerable, 1);
                            }
                        }
                        // TrapCoin adds gold only when this trap turned a living target dead.
                        if (!bIsDead && target[i].isDead && GC.CheckRelic(RelicKey.eTrapCoin)) {
                            pageDefence.obj.nBattleGold += (ObscuredLong)GC.GetRelicValue01(RelicKey.eTrapCoin);
                        }
                        // The room buff is applied to every target, including those that took no
                        // damage.
                        target[i].AddBuff(this);

                        if (!string.IsNullOrEmpty(roomData.strEffect) && GC.option.bShowEffect) {
                            ParticleMgr.Play(roomData.strEffect, target[i].transform.position);
                        }

                        switch (eRoom) {
                            case RoomKey.eReturn:
                                // nCharge counts triggers across all units. Once it reaches
                                // Round(fValue1), a target not yet returned is sent to a random
                                // start position and the count resets. With 3, the fourth eligible
                                // trigger sends it.
                                if (nCharge >= Mathf.Round(fValue1) && !target[i].bReturned) {
                                    // Picks a random start transform from the keys of
                                    // dictStartPos.
                                    var keys = new List<Transform>(pageDefence.obj.dictStartPos.Keys).ToList();
                                    var startPos = keys[GC.GetRandom(0, keys.Count)];
                                    target[i].transform.position = startPos.position;
                                    target[i].SetState(Unit.State.eStart, startPos);
                                    target[i].bReturned = true;
                                    nCharge = 0;
                                } else {
                                    nCharge++;
                                }
                                break;
                            case RoomKey.eExtract:
                                // A global counter up by 1 per target hit. At 100 it drops by 100
                                // and marks the first monster in dictionary order whose bUpgrade
                                // is false.
                                GC.AddInt(ValueKey.eExtract, 1);
                                if (GC.GetInt(ValueKey.eExtract) >= 100) {
                                    GC.AddInt(ValueKey.eExtract, -100);
                                    var total = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                                    for (int ii = 0; ii < total.Count; ii++) {
                                        if (total[ii].bUpgrade) {
                                            continue;
                                        }
                                        total[ii].bUpgrade = true;
                                        pageDefence.obj.ShowUpgradeMonster(total[ii]);
                                        break;
                                    }
                                }
                                break;
                        }
                    }
                    // OldPicture sends the entering unit back to a random start, at most once per
                    // unit through bReturned.
                    if (GC.CheckRelic(RelicKey.eOldPicture) && !unit.bReturned) {
                        if (GC.GetRandom(0, 1f) < GC.GetRelicValue01(RelicKey.eOldPicture)) {
                            var keys = new List<Transform>(pageDefence.obj.dictStartPos.Keys).ToList();
                            var startPos = keys[GC.GetRandom(0, keys.Count)];
                            unit.transform.position = startPos.position;
                            unit.SetState(Unit.State.eStart, startPos);
                            unit.bReturned = true;

                        }
                    }
                    // Shock stacks are cleared only after all targets used them for damage.
                    if (eRoom == RoomKey.eElectricLeakage) {
                        unit.RemoveBuffByType(BuffKey.eShock);
                    }
                    if (!unit.isDead) {
                        unit.eMoving = Unit.MovingState.eNone;
                    }
                    // Raised only on this path, never when the trap was evaded.
                    nTrapAtkUpgCnt++;
                    break;
                }
        }
        // Runs after every type branch for all entries that did not return early.
        if (roomData.eRoomKey.Equals(RoomKey.eDarkRoad)) {
            pageDefence.obj.OnMWRoomEnter(unit);
        }

        if (!string.IsNullOrEmpty(roomData.strSound)) {
            UIMgr.PlaySoundOneShot(roomData.strSound);
        }
    }

    /// <summary>
    /// Spreads heroes evenly over the span, leaving a gap at each end. With the default span and
    /// two heroes the offset is −85/3 ≈ −28.33, giving y of about −16.67 and 11.67.
    /// </summary>
    public void RefreshFightPosForHero() {
        float fOffsetY = (fightPosStartY - fightPosEndY) / (listHero.Count + 1);
        for (int i = 0; i < listHero.Count; i++) {
            if (listHero[i] == null) {
                // Null entries are dropped from listHero during the layout pass.
                listHero.RemoveAt(i);
                continue;
            }
            float yAxis = fightPosStartY - (fOffsetY * (i + 1));
            // Room-local (nowHeroPosX, y) is turned into a world position, and that position
            // becomes the unit's default position.
            Vector3 vPos = pageDefence.obj.MapLocalPosToWorldPos(transform.position, new Vector3(nowHeroPosX, yAxis, 1));
            listHero[i].transform.position = listHero[i].vMyObjDefalutPos = vPos;
            // Lower units draw on top. For example 100 − (−2.5 × 10) − 1 = 124. The −1 here and +1
            // for monsters put monsters in front of heroes at equal height.
            listHero[i].srChildSprite.sortingOrder = (int)(listHero[i].nDefalutSortOrder - listHero[i].vMyObjDefalutPos.y * 10) - 1;
        }
    }


    float nowHeroPosX {
        get {
            // Hero column is 0 on the dark road and 25 elsewhere. Monsters use −105 and −25.
            return eRoom == RoomKey.eDarkRoad ? 0 : 25;
        }
    }
    float nowMonsterPosX { get { return eRoom == RoomKey.eDarkRoad ? -105 : -25; } }

    /// <summary>
    /// 몬스터 배치하기
    /// </summary>
    public void RefreshFightPosForMonster() {
        // Here x holds the vertical position and y the horizontal one, and the Vector3 is built as
        // (y, x). The offset divides by the full count, MW included.
        float fOffsetY = (fightPosStartY - fightPosEndY) / (listMonster.Count + 1);
        // Counts only non-MW monsters, so the MW unit takes up no vertical slot.
        int monWithoutMWCnt = 0;
        for (int i = 0; i < listMonster.Count; i++) {
            float x = 0;
            float y = 0;
            // The MW unit sits at vertical 0 in the monster column. Other monsters sit 35 further
            // right on the dark road. For example MW plus two monsters there: offset 170/4 = 42.5,
            // vertical 37.5 and −5.
            if (listMonster[i].isMW) {
                x = 0;
                y = nowMonsterPosX;
            } else {
                x = fightPosStartY - (fOffsetY * (monWithoutMWCnt + 1));
                y = nowMonsterPosX + (eRoom == RoomKey.eDarkRoad ? 35 : 0);
                monWithoutMWCnt++;
            }
            Vector3 vPos = pageDefence.obj.MapLocalPosToWorldPos(transform.position, new Vector3(y, x, 1));
            listMonster[i].transform.position = listMonster[i].vMyObjDefalutPos = vPos;
            listMonster[i].srChildSprite.sortingOrder = (int)(listMonster[i].nDefalutSortOrder - listMonster[i].vMyObjDefalutPos.y * 10) + 1;
        }
    }

    /// <summary>
    /// Deactivates every monster's GameObject but leaves listMonster as it is.
    /// </summary>
    public void DeleteAllMosnter() {
        for (int i = 0; i < listMonster.Count; i++) {
            listMonster[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only ever extends. With the timer at 10 and fTime 5 the end becomes 15. A later call at 12
    /// with fTime 2 gives 14 and leaves 15 in place.
    /// </summary>
    public void SetBroken(float fTime) {
        var fTotalTime = pageDefence.obj.fBuffTimer + fTime;
        if (fBrokenEndTime < fTotalTime) {
            fBrokenEndTime = fTotalTime;
        }
    }

    public void OnUnitDeadInRoom(Unit unit) {
        // Removal and layout happen in every UI mode. The combat effects below happen only in
        // battle mode.
        if (unit.isHero) {
            listHero.Remove(unit);
            RefreshFightPosForHero();
        } else {
            listMonster.Remove(unit);
            RefreshFightPosForMonster();
        }

        if (GC.eDungeonUIType != UIActionType.eBattle) {
            return;
        }

        // A hero dying in the Sacrifice room heals MWUnit by fFixMaxHP × fValue1.
        if (unit.isHero && eRoom.Equals(RoomKey.eSacrifice)) {
            pageDefence.obj.OnUnitHeal(pageDefence.obj.MWUnit, pageDefence.obj.MWUnit.fFixMaxHP * fValue1);
        }

        // Every unit still listed in the room gets OnUnitDead.
        for (int i = 0; i < listHero.Count; i++) {
            listHero[i].OnUnitDead();
        }

        for (int i = 0; i < listMonster.Count; i++) {
            listMonster[i].OnUnitDead();
        }

        pageDefence.obj.OnBuffActive(unit, BuffKey.eCorpsebomb);

        switch (eRoom) {
            case RoomKey.eScream:
                // Scream fears every hero in listAllHero, not just those in this room.
                List<Unit> target = pageDefence.obj.listAllHero;
                for (int i = 0; i < target.Count; i++) {
                    target[i].AddBuff(BuffKey.eFear, Mathf.RoundToInt(fValue1));
                    if (GC.option.bShowEffect) {
                        ParticleMgr.Play("DeathHowl", target[i].transform.position);
                    }
                }
                break;
            case RoomKey.ePrism:
                pageDefence.obj.MWUnit.AddBuff(BuffKey.eMirror, 1);
                break;
            case RoomKey.eDynamite:
                if (unit.isHero && unit.CheckBuff(BuffKey.eBurn)) {
                    // Damage is fValue1 × the dead hero's burn stacks, for example 2 × 5 = 10,
                    // dealt to each living adjacent unit.
                    var fCool = fValue1 * unit.GetBuffStack(BuffKey.eBurn);
                    List<Unit> aroundUnit = new List<Unit>();
                    aroundUnit = pageDefence.obj.GetAdjacentUnit(scArea.uAreaUID, true);
                    for (int i = 0; i < aroundUnit.Count; i++) {
                        if (aroundUnit[i].isDead)
                            continue;
                        aroundUnit[i].SetDamage(aroundUnit[i].CalcTakeDamage(fCool));
                        if (GC.option.bShowEffect) {
                            ParticleMgr.Play("Explosion", aroundUnit[i].transform.position);
                        }
                    }

                }
                break;
            case RoomKey.eGraveyard:
                // A monster dying in a Graveyard gives eUndead to every living monster in
                // listAllMonster.
                if (!unit.isHero) {
                    var targetList = pageDefence.obj.listAllMonster;
                    for (int i = 0; i < targetList.Count; i++) {
                        if (targetList[i].isDead) {
                            continue;
                        }
                        targetList[i].AddBuff(BuffKey.eUndead, Mathf.RoundToInt(fValue1));
                        if (GC.option.bShowEffect) {
                            ParticleMgr.Play("DeathCorps", targetList[i].transform.position);
                        }
                    }
                }
                break;
        }

        // 살아있는 몬스터들끼리는 싸우지않음
        RefreshBattleState();
        RefreshAura();

    }

    public void GiveDamageToSide(bool isHero, float fDmg, bool bBookDeadManCity = false) {
        // Works on a copy, so changes to listHero or listMonster while damage is applied do not
        // shift the loop. Dead units are skipped.
        List<Unit> target = new List<Unit>();
        if (isHero) {
            target.AddRange(listHero);
        } else {
            target.AddRange(listMonster);
        }
        for (int i = 0; i < target.Count; i++) {
            if (target[i].isDead) {
                continue;
            }
            target[i].SetDamage(target[i].CalcTakeDamage(fDmg));
            if (target[i].isHero && bBookDeadManCity) {
                target[i].AddBuff(BookKey.eDeadManCity);
            }
        }
    }

    /// <summary>
    /// Used for heroes only, since it removes from listHero alone.
    /// </summary>
    public void OnUnitBattleLeave(Unit _unit) {
        listHero.Remove(_unit);
        _unit.BattleLeave();
        RefreshFightPosForHero();
        RefreshBattleState();
        RefreshAura();
    }
    /// <summary>
    /// Either side can retreat. The unit is removed from its own list and that side is laid out
    /// again.
    /// </summary>
    public void OnUnitRetreat(Unit _unit) {
        if (_unit.isHero) {
            listHero.Remove(_unit);
            RefreshFightPosForHero();
        } else {
            listMonster.Remove(_unit);
            RefreshFightPosForMonster();
        }
        RefreshBattleState();
        RefreshAura();
    }

    /// <summary>
    /// With no heroes, monsters go idle. With no monsters, every hero leaves battle and listHero is
    /// emptied.
    /// </summary>
    void RefreshBattleState() {
        if (listHero.Count <= 0) {
            for (int i = 0; i < listMonster.Count; i++) {
                listMonster[i].SetState(Unit.State.eIdle);
            }
        }
        if (listMonster.Count <= 0) {
            for (int i = 0; i < listHero.Count; i++) {
                listHero[i].BattleLeave();
            }
            listHero.Clear();
        }

    }

    /// <summary>
    /// Judges life by fCurrentHP &gt; 0 rather than by the isDead flag.
    /// </summary>
    public List<Unit> GetLiveMonsterInRoom() {
        List<Unit> aliveMonster = new List<Unit>();
        for (int i = 0; i < listMonster.Count; i++) {
            if (listMonster[i].fCurrentHP > 0) {
                aliveMonster.Add(listMonster[i]);
            }
        }
        return aliveMonster;
    }

    bool bTrapAllStop;
    /// <summary>
    /// Charge for the Return trap, shared by every unit that triggers it.
    /// </summary>
    int nCharge;

    /// <summary>
    /// 주변 방에 버프 제공 스킬 리스트
    /// </summary>
    public void RefreshAura() {
        // Both aura lists are rebuilt from scratch on every call.
        listHeroAura.Clear();
        listMonsterAura.Clear();
        List<SkillKey> skillList = new List<SkillKey>();
        List<RoomKey> listAdjacent = pageDefence.obj.GetAdjacentRoom(scArea.uAreaUID);
        // Counts adjacent rooms by type. Shrines and other types are not counted.
        nAdjacentBattle = nAdjacentTrap = nAdjacentFunction = 0;
        for (int i = 0; i < listAdjacent.Count; i++) {
            switch (BData.GetRoom(listAdjacent[i]).eRoomType) {
                case RoomType.eFight:
                    nAdjacentBattle++;//fight adjacent
                    break;
                case RoomType.eTrap:
                    nAdjacentTrap++; //trap adjacent
                    break;
                case RoomType.eFunction:
                    nAdjacentFunction++; //dungeon adjacent
                    break;
            }
        }

        // Aura skills from all monsters are merged with duplicates removed. Heroes are handled the
        // same way below.
        for (int i = 0; i < listMonster.Count; i++) {
            skillList.AddRange(listMonster[i].GetAuraSkills());
        }

        for (int i = 0; i < skillList.Count; i++) {
            if (!listMonsterAura.Contains(skillList[i])) {
                listMonsterAura.Add(skillList[i]);
            }
        }
        skillList.Clear();
        for (int i = 0; i < listHero.Count; i++) {
            skillList.AddRange(listHero[i].GetAuraSkills());
        }

        for (int i = 0; i < skillList.Count; i++) {
            if (!listHeroAura.Contains(skillList[i])) {
                listHeroAura.Add(skillList[i]);
            }
        }
        RefreshStatAllUnit();
    }

    /// <summary>
    /// Set by RefreshAura, so they are stale until it has run.
    /// </summary>
    [HideInInspector]
    public int nAdjacentBattle = 0;
    [HideInInspector]
    public int nAdjacentTrap = 0;
    [HideInInspector]
    public int nAdjacentFunction = 0;

    public bool CheckAura(bool isHero, bool isFriendly, SkillKey eSkill) {
        // Same flags pick the hero list and different flags the monster list. A hero asking for
        // friendly auras gets hero auras, and a monster asking for enemy auras also gets hero
        // auras.
        if (isHero == isFriendly) {
            return listHeroAura.Contains(eSkill);
        } else {
            return listMonsterAura.Contains(eSkill);
        }
    }

    public float GetAuraFactor(bool isHero, bool isFriendly, SkillKey eSkill) {
        if (CheckAura(isHero, isFriendly, eSkill)) {
            // Returns the skill's fValue01 when the aura is present, and 0 when it is not.
            return BData.GetSkill(eSkill).fValue01;
        } else {
            return 0;
        }
    }

    public void StealBuffFromEnemy(Unit unit, BuffKey eKey) {
        // Living enemies holding the buff lose all its stacks, and the thief gains the total.
        // Monsters with 3 and 4 regen give a hero 7.
        List<Unit> targetList = new List<Unit>();
        if (unit.isHero) {
            targetList.AddRange(listMonster);
        } else {
            targetList.AddRange(listHero);
        }
        int stack = 0;
        for (int i = 0; i < targetList.Count; i++) {
            if (targetList[i].isDead) {
                continue;
            } else if (!targetList[i].CheckBuff(eKey))
                continue;
            else {
                stack += targetList[i].GetBuffStack(eKey);
                targetList[i].RemoveBuffByType(eKey);
            }
        }
        if (stack > 0) {
            unit.AddBuff(eKey, stack);
        }
    }
}
