/*
 * Fills one slot in the player's room list. ItemActive shows an empty slot with icon, frame and
 * background hidden. InitItem binds room data and shows its icon, frame and tinted background.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScrollItemPlayerRoom : MonoBehaviour
{
    public Image imgRoomIcon;
    public Image imgFrame;
    public Image imgBG;

    public CALMENO.PlayerAreaData data;


    public void ItemActive()
    {
        if(imgBG != null)
        {
            // The background is optional; the tint is RGB (255, 237, 198) scaled to 0-1.
            imgBG.color = new Color(1,237f/255,198f/255);
            imgBG.gameObject.SetActive(false);
        }
        gameObject.SetActive(true);

        imgRoomIcon.gameObject.SetActive(false);
        imgFrame.gameObject.SetActive(false);
    }

	public void InitItem( CALMENO.PlayerAreaData _data )
	{
        data = _data;
		imgRoomIcon.gameObject.SetActive(true);
		imgFrame.gameObject.SetActive(true);
        // The icon comes from the room data looked up by data.eRoomID.
        imgRoomIcon.sprite  = BData.GetRoom(data.eRoomID).imgRoom;

        if (imgBG != null)
        {
            imgBG.color = new Color(1, 237f / 255, 198f / 255);
            imgBG.gameObject.SetActive(true);
        }

        gameObject.SetActive(true);
	}
}
