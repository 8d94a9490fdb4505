/*
 * Sets up one map area and handles its clicks and pathing. InitArea computes rounded waypoints at
 * a fixed distance from the area's world centre and registers them, and the area itself, with
 * pageDefence.obj. GetMovePoint uses those waypoints and the room's inout positions to pick a
 * walker's next route. OnMouseUpAsButton sends a click to building, monster placement, room
 * modification, exchange, upgrade or card display, depending on GC.eDungeonUIType. MonsterBatch
 * places the selected monster here and raises a flag that LateUpdate turns into sound and
 * particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

public class Area : MonoBehaviour 
{
	public SpriteRenderer	srArea;

	public GameObject		goBuildChk;
	public SpriteRenderer	srBuildChk;
	/// <summary>
	/// Base scale captured in InitArea; Update always scales from this value, so the pulse never
	/// compounds. If the marker is active before InitArea runs, its scale is zero.
	/// </summary>
	[HideInInspector]			public Vector2			vBuildChkScale;
	[HideInInspector]			public Color			coBuildChkTrue	= new Color(    0f, 77f / 255f,  35f / 255f);
	[HideInInspector]			public Color			coBuildChkFalse	= new Color(114f / 255f,     0f, 0f);

	public SpriteRenderer	srAreaFrame;

	public long				uAreaUID;
	[HideInInspector] 			public Room				scRoom;


	public Vector2			vCenterWorld;

	public List<Vector2>	listWayPointDir;
	public List<Vector2>	listWayPointPos;


	public BoxCollider		boxCollider;

	/// <summary>
	/// Distance from the centre to each waypoint along its direction. For example, direction (1,0)
	/// from centre (100,50) gives (145.2,50).
	/// </summary>
	protected float		fRoadDist			= 45.2f;
	protected float		fRoomIntervalDist	= 15.0f;
	public float fRoomInterval { get { return fRoomIntervalDist; } }

	public Vector2			vPortal = Vector2.zero;


	public void InitArea( long uID )
	{
		uAreaUID = uID;
		listWayPointPos = new List<Vector2>();

		vCenterWorld = pageDefence.obj.MapLocalPosToWorldPos(transform.position, (Vector2)Vector3.zero);

		srAreaFrame.enabled = true;
		for (int n = 0; n < listWayPointDir.Count; n++)
		{
			Vector2 vWP = vCenterWorld + new Vector2( fRoadDist * listWayPointDir[n].x, fRoadDist * listWayPointDir[n].y );

			// Rounding to two decimals (145.2049 becomes 145.2) keeps the exact Equals and IndexOf
			// checks in GetMovePoint and GetNearRoomInoutPos matching positions produced by other
			// areas.
			Vector2 tmpWP = new Vector2( Mathf.Round(vWP.x * 100) / 100, Mathf.Round(vWP.y * 100) / 100 );

			listWayPointPos.Add( tmpWP );
			pageDefence.obj.AddAreaInout(uAreaUID, tmpWP);

			// Zero doubles as "unset", so vPortal ends as the unrounded waypoint with the largest
			// x.
			if (vPortal == Vector2.zero || vWP.x > vPortal.x)
				vPortal = vWP;
		}


		vBuildChkScale = goBuildChk.transform.localScale;


		// Dictionary.Add throws if another area already uses this centre, including when InitArea
		// runs twice.
		pageDefence.obj.dictAreaByCenter.Add(vCenterWorld, this);
	}

	float fTime = 0f;
	void Update()
	{
		if (goBuildChk.activeInHierarchy == false) return;

		float time = Time.unscaledDeltaTime;
		// fTime advances by 2 per unscaled second and wraps into 0..1, so the scale goes from 1.0
		// to 1.2 and back every half second, even while time is paused.
		fTime += time * 2f;
		if (fTime > 1f) fTime -= 1f;
		float f = 1f + Mathf.Sin(fTime * Mathf.PI) * 0.2f;

		goBuildChk.transform.localScale = vBuildChkScale * f;
	}

	private bool bAutoBatch = false;
	private bool bMonsterBatch = false;
	/// <summary>
	/// bMonsterBatch is consumed at most once per frame, after MonsterBatch has set it.
	/// </summary>
	private void LateUpdate() {
		if (bMonsterBatch) {
			UIMgr.PlaySoundOneShot("se_101_onbattle");
			ParticleMgr.Play("Spawn", scRoom.transform.position);
			bMonsterBatch = false;
		}
	}

	/// <summary>
	/// The first element is always vCenterWorld. The result is either [centre, shared waypoint] or
	/// [centre, room inout, chosen waypoint], with the inout point only when scRoom is set and the
	/// waypoint is found.
	/// </summary>
	public List<Vector3> GetMovePoint( Vector2 vNowPoint )
	{	
		List<Vector3> listDirOtherRoom = new List<Vector3>();
		List<Vector3> listPossibleDir = new List<Vector3>();

		listDirOtherRoom.Add(vCenterWorld);

		for (int n = 0; n < listWayPointPos.Count; n++)
		{
			if (listWayPointPos[n].Equals(vNowPoint) == true)
				continue;

			if (pageDefence.obj.dictStartPos.ContainsValue(listWayPointPos[n]) == true)
				continue;						

			// Range(0,100) < 2 hits for 0 or 1, so a waypoint to the right of the walker is
			// skipped 2% of the time.
			if(vNowPoint.x < listWayPointPos[n].x && UnityEngine.Random.Range(0,100) < 2)
				continue;						

			// A waypoint shared with MWRoom's area ends the search at once, so that exit wins over
			// every other candidate.
			for (int m = 0; m < pageDefence.obj.MWRoom.scArea.listWayPointPos.Count; m++)
			{
				if (listWayPointPos[n].Equals(pageDefence.obj.MWRoom.scArea.listWayPointPos[m]) == true)
				{
					listDirOtherRoom.Add( pageDefence.obj.MWRoom.scArea.listWayPointPos[m] );
					return listDirOtherRoom;
				}
			}

			listPossibleDir.Add( new Vector3( listWayPointPos[n].x, listWayPointPos[n].y, 0f ) );
		}

		// Second pass without the random skip. If it is still empty, the walker's own point is
		// used, and IndexOf finds an index only if that point is one of this area's waypoints.
		if (listPossibleDir.Count == 0) {
			for (int n = 0; n < listWayPointPos.Count; n++)
			{
				if (listWayPointPos[n].Equals(vNowPoint) == true)
					continue;

				if (pageDefence.obj.dictStartPos.ContainsValue(listWayPointPos[n]) == true)
					continue;						

				for (int m = 0; m < pageDefence.obj.MWRoom.scArea.listWayPointPos.Count; m++)
				{
					if (listWayPointPos[n].Equals(pageDefence.obj.MWRoom.scArea.listWayPointPos[m]) == true)
					{
						listDirOtherRoom.Add( pageDefence.obj.MWRoom.scArea.listWayPointPos[m] );
						return listDirOtherRoom;
					}
				}

				listPossibleDir.Add( new Vector3( listWayPointPos[n].x, listWayPointPos[n].y, 0f ) );
			}

			if (listPossibleDir.Count == 0)
				listPossibleDir.Add( new Vector3( vNowPoint.x, vNowPoint.y, 0f ) );
		}

		int nRand = UnityEngine.Random.Range( 0, listPossibleDir.Count );
		Vector3 pos = listPossibleDir[nRand];
		int nWayPoint = listWayPointPos.IndexOf (new Vector2 (pos.x, pos.y));

		if (scRoom != null && nWayPoint >= 0) {
			listDirOtherRoom.Add (scRoom.listRoomInoutPos [nWayPoint]);
		}
		listDirOtherRoom.Add( pos );

		return listDirOtherRoom;
	}

	/// <summary>
	/// Relies on scRoom.listRoomInoutPos being index-aligned with listWayPointPos. Returns
	/// Vector2.zero when nothing matches.
	/// </summary>
	public Vector2 GetNearRoomInoutPos( Vector3 vAreaInout )
	{
		Vector2 v = new Vector2( vAreaInout.x, vAreaInout.y );
		for (int n = 0; n < listWayPointPos.Count; n++)
		{
			if(listWayPointPos[n].Equals( v ) == true)
			{
				return scRoom.listRoomInoutPos[n];
			}
		}
		return Vector2.zero;
	}

	public void OnAutoMonsterBatch() {
		bAutoBatch = true;
		MonsterBatch ();
	}

	public void MonsterBatch() {
		// Checks run in order: fight room, capacity, any unplaced monsters, valid selection. Only
		// the room-type failure clears bAutoBatch.
		if (scRoom.eType.Equals(CALMENO.RoomType.eFight) == false) {
			UIMgr.SetMsg(BData.GetStrings("UI0084"), true, false, string.Empty);
			bAutoBatch = false;
			return;
		}

		if (scRoom.nMonsterCntInRoom >= scRoom.nMaxBatchMonster) {
			Debug.Log (scRoom.nMonsterCntInRoom + "//" + scRoom.nMaxBatchMonster);
			UIMgr.SetMsg(BData.GetStrings("UI0044"), true, false, string.Empty);
			return;
		}

		if (pageDefence.obj.listUnLocationMonstersAddBattleStat.Count == 0)
			return;

		if (pageDefence.obj.nSelectBatchMonsterPos < 0)
			return;



		//배치하려는 몬스터 찾기
		pageDefence.MonsterDataAddBattleStat scMonster = pageDefence.obj.listUnLocationMonstersAddBattleStat[ pageDefence.obj.nSelectBatchMonsterPos ];
		scMonster.data.uBattleArea = uAreaUID;
		pageDefence.obj.listUnLocationMonstersAddBattleStat.Remove(scMonster);

		//하나 배치후 몬스터 크기보다 큰 배치좌표를 눌렀을 때 인덱스 조정
		if (pageDefence.obj.nSelectBatchMonsterPos >= pageDefence.obj.listUnLocationMonstersAddBattleStat.Count) {
			pageDefence.obj.nSelectBatchMonsterPos = pageDefence.obj.listUnLocationMonstersAddBattleStat.Count - 1;
		}

		//몬스터 한마리 배치 후 몬스터 전체 정렬
		pageDefence.obj.RefreshBatchMonster();
		pageDefence.obj.RefreshBatchMonsterListSort( true );

		//그 방에 배치되어 있는 몬스터 찾기
		for (int n = 0; n < scRoom.listMonster.Count; n++) {
			if (scRoom.listMonster[n].uMonsterID == scMonster.data.uID) {

				bMonsterBatch = true;
			} 
		}

		//*** //Check QuestFail...
		GC.SetQuestFail( CALMENO.QuestType.eSurvivalNoMonster );

		bAutoBatch = false;
	}

	public void OnMouseUpAsButton()
	{		
		// Ignores the click unless the main page is focused and no UI is under the mouse (-1),
		// pointer 0 or the first touch.
		if(pageDefence.obj == null 
			|| (pageDefence.obj != null && pageDefence.obj.isFocusedMain == false)) return;		
		
		if (EventSystem.current.IsPointerOverGameObject(0))
			return;
		if (EventSystem.current.IsPointerOverGameObject(-1))
			return;

		if (Input.touchCount > 0) {
			if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
				return;
		}

		if (GC.eDungeonUIType.Equals (CALMENO.UIActionType.eDungeonSet)) {
			// The right card is hidden except on a dark road. Dark roads and shrines stop here,
			// and only other areas become the build target with the marker shown.
			if (scRoom == null || scRoom.eRoom.Equals(CALMENO.RoomKey.eDarkRoad) == false) {
				pageDefence.obj.goItemRightCard.SetActive(false);
			}
			if (scRoom != null && scRoom.eRoom.Equals(CALMENO.RoomKey.eDarkRoad) == true) {
				return;
			}
			if (scRoom != null && BData.GetRoom(scRoom.eRoom).eRoomType == CALMENO.RoomType.eShrine) {
				UIMgr.SetMsg(BData.GetStrings("UI0102"), true, false, string.Empty);
				return;
			}
			pageDefence.obj.goItemLeftCard.SetActive (false);
			pageDefence.obj.SetBuildArea (uAreaUID);
			goBuildChk.SetActive (true);
		} else if (GC.eDungeonUIType.Equals (CALMENO.UIActionType.eMonsterSet)) {
			if (scRoom != null) {
				MonsterBatch ();
			}
		} else if (GC.eDungeonUIType.Equals (CALMENO.UIActionType.eRoomSpecialModi)) {
			if (scRoom != null) {
				if (scRoom.eRoom.Equals (CALMENO.RoomKey.eDarkRoad) == true) {
					return;
				}
				if (BData.GetRoom (scRoom.eRoom).eRoomType == CALMENO.RoomType.eShrine) {
					return;
				}
				// Modification and exchange only act on areas whose marker is already shown.
				// Exchange also skips areas already selected.
				if (goBuildChk.activeSelf == true) {
					//여기서 방이 재료로 됨
					pageDefence.obj.SelectSpecialModiMaterial (uAreaUID);
				}
			}
		} else if (GC.eDungeonUIType.Equals (CALMENO.UIActionType.eRoomExchange)) {
			if (scRoom != null) {
				if (scRoom.eRoom.Equals (CALMENO.RoomKey.eDarkRoad) == true) {
					return;
				}
				if (BData.GetRoom (scRoom.eRoom).eRoomType == CALMENO.RoomType.eShrine) {
					return;
				}
				if (goBuildChk.activeSelf == true && !pageDefence.obj.dictSelectRoomExchange.ContainsKey (uAreaUID)) {
					//여기서 방이 교환대상으로 됨
					pageDefence.obj.SelectExchangeRoom (uAreaUID);
				}
			}
		} else if (GC.eDungeonUIType.Equals (CALMENO.UIActionType.eRoomUpgrade)) {
			pageDefence.obj.SelectRoomUpgrade(uAreaUID);
		} else if (GC.eDungeonUIType.Equals (CALMENO.UIActionType.eNone)) {
			// A room with a real key shows its area data on the left card; otherwise the card is
			// filled with null.
			if (scRoom != null && scRoom.eRoom != CALMENO.RoomKey.eNone && scRoom.eRoom != (CALMENO.RoomKey)0) {
				pageDefence.obj.SettingLeftCard (CALMENO.ItemType.eRoom, GC.GetPlayerAreaData (uAreaUID));
				return;
			} else {
				pageDefence.obj.SettingLeftCard (CALMENO.ItemType.eRoom, null);
			}
		}
	}

	/// <summary>
	/// OnMouseUpAsButton depends on this collider, so disabling it stops clicks on the area.
	/// </summary>
	public void SetCollider( bool bEnable )
	{
		boxCollider.enabled = bEnable;
	}
}
