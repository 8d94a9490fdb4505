/*
 * Moves a UI element sideways from the position it had in Awake by up to distance units, eased
 * with Elastic.Out. Outside code passes time to MoveUpdate, and ResetMove puts the element back.
 */
using UnityEngine;

public class MoveButton2 : MonoBehaviour
{
    public bool leftDirection = true;
    public float distance = 20f;

    RectTransform rt;
    float fX;
    float fY;
    float fRate;

    float fDirection = 1;

	// Use this for initialization
	void Awake ()
    {
        rt = transform as RectTransform;
        fX = rt.anchoredPosition.x;
        fY = rt.anchoredPosition.y;

        if(leftDirection)
        {
            // leftDirection is read only here, so changing it later has no effect.
            fDirection = -1f;
        }
	}
	
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void MoveUpdate(float fTime)
    {
        fRate = Easing.Elastic.Out(fTime);
        rt.anchoredPosition = new Vector2(fX + distance * fRate * fDirection, fY);
    }

    public void ResetMove()
    {
        rt.anchoredPosition = new Vector2(fX, fY);
    }
}
