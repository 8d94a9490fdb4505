/*
 * Handles a click on the battle background. A press clears bDrag, and a release over the same
 * collider is passed to pageDefence.obj.OnClickBackground unless bDrag is set or the pointer is
 * over a UI object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleBackground : MonoBehaviour
{
    public BoxCollider2D boxCollider;
    public bool bDrag;

    public void OnMouseDown()
    {
        bDrag = false;
    }

    public void OnMouseUpAsButton()
    {
        if (bDrag)
            return;
        
        if (EventSystem.current.IsPointerOverGameObject(0))
        {
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject(-1))
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
        }

        pageDefence.obj.OnClickBackground();
    }
}
