/*
 * Pans the camera by mouse drag, only while the defence page shows its main view with the action
 * tree closed and the pointer off interface elements. vTouchStartPos holds the last pointer
 * position, with zero meaning no drag; each held frame moves the transform by the pointer's
 * change, then clamps x and y to fixed bounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 触摸脚本
/// </summary>
public class TouchCamera : MonoBehaviour
{
   public float fMinSize = 15;                    // 最小Size
   public float fMaxSize = 35;                 // 最大Size

   Vector2 oldTouchVector;                    // 触摸方向
   float oldTouchDistance;                       // 触摸距离

   private float fDefSize = 25f;           
   private float fDefMaxY = -390f;        
   private float fDefMinY = -630f;        

   private float fDefMinX = -280f;        
   private float fDefMaxX = 150f;         
   private float fMoveFactor = 0;
   int i_width;


   void Start()
   {
      i_width = Screen.width;
      fMoveFactor = i_width * 0.7f; 
   }

   Vector3 vTouchStartPos ;
   private Vector2?[] oldTouchPositions = {
        null,
        null
    };
   void Update()
    {
        if (pageDefence.obj == null || !pageDefence.obj.isFocusedMain)
        {
            return;
        }

        if (pageDefence.obj.actionTreeCanvas.gameObject.activeSelf)
        {
            return;
        }
        // Id 0 is the first touch and -1 the mouse, so a pointer over UI from either one stops
        // panning for this frame.
        if (EventSystem.current.IsPointerOverGameObject(0))
        {
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject(-1))
        {
            return;
        }

        ///是否点到了UI上 
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    return;
                }
            }
          

        }

        if (Input.GetMouseButtonDown(0))
        {
            vTouchStartPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            vTouchStartPos = Vector3.zero;
        }

        if (Input.GetMouseButton(0) && vTouchStartPos != Vector3.zero)
        {
            Ray p = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.GetRayIntersection(p, Mathf.Infinity);
            // World objects tagged UI also block the drag.
            if (hit2D.collider != null && hit2D.collider.tag == "UI")
            {
                return;
            }

            float fov = Camera.main.fieldOfView;
            // Moving against the pointer makes the view follow the drag: 10 pixels right with
            // field of view 60 on a 1080-pixel screen gives 10 × 60 / 1080 × 15 ≈ 8.3 units left
            // in local space.
            transform.position += transform.TransformDirection((vTouchStartPos - Input.mousePosition) * Camera.main.fieldOfView / Camera.main.pixelHeight * 15);
            float fx = Mathf.Clamp(transform.position.x, fDefMinX, fDefMaxX);
            float fy = Mathf.Clamp(transform.position.y, fDefMinY, fDefMaxY);
            transform.position = new Vector3(fx,fy,-400);

            // Resetting the start each frame keeps the next frame's delta incremental.
            vTouchStartPos = Input.mousePosition;
        }

 
    }
}
