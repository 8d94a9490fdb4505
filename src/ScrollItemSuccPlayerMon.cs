/*
 * Shows a player monster as a succession card whose button is disabled, with a state badge.
 * SetState hides the badge for 0, uses the succession sprite for 1 and keep for 2, and does
 * nothing when imgState is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemSuccPlayerMon : MonoBehaviour 
{
	//=============================================
	public ScrollItemCard itemCard;
	public Image imgState;
	//=============================================

	public CALMENO.PlayerMonsterData data;
	//=============================================
	public void InitItem(CALMENO.PlayerMonsterData _data, int nState = 0)
	{
		data = _data;
		
		SetState(nState);

		itemCard.InitUnitCard(CALMENO.CardCmd.eMonSucc, data, null, false, 0, 0, 0, 0, -1f, 0.8f);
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
