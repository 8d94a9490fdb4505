/*
 * Same as the monster version but for a room card. The badge is hidden for state 0 and shows the
 * succession sprite for 1 and keep for 2. Other nonzero states show the badge without changing its
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemSuccPlayerRoom : MonoBehaviour 
{
	//=============================================
	public ScrollItemCard itemCard;
	public Image imgState;
	//=============================================

	public CALMENO.PlayerAreaData data;
	//=============================================
	public void InitItem(CALMENO.PlayerAreaData _data, int nState = 0)
	{
		data = _data;

		SetState(nState);
		
		itemCard.InitRoomCard(CALMENO.CardCmd.eRoomSucc, data, false, 0, 0, 0.8f);
		itemCard.btnCard.enabled = false;
		gameObject.SetActive(true);
	}	

	public void SetState(int nState)
	{
		if(imgState != null)
		{
			imgState.gameObject.SetActive(nState != 0);
			if(nState == 1)
			{
				imgState.sprite = ResourceMgr.GetEtcSprite("succession");
			}
			else if(nState == 2)
			{
				imgState.sprite = ResourceMgr.GetEtcSprite("keep");
			}
		}
	}
}
