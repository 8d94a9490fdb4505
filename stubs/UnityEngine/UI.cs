// Stand-in for Unity's UI package (UnityEngine.UI) and UnityEngine.EventSystems: the UI
// components keep the values the scripts set; layout is not computed and nothing is drawn.

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        /// <summary>
        /// Sets the alpha at once and ignores duration and ignoreTimeScale, whereas Unity fades
        /// toward the alpha over the duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;

        // One font-size square a character, one font-size line a line.
        public float preferredWidth
        {
            get { int nMax = 0; foreach (string strLine in text.Split('\n')) nMax = Mathf.Max(nMax, strLine.Length); return nMax * fontSize; }
        }

        public float preferredHeight { get { return text.Split('\n').Length * fontSize; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1f;
        float m_fValue;
        public float value { get { return m_fValue; } set { m_fValue = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition, horizontalNormalizedPosition;
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }

    public class GraphicRaycaster : MonoBehaviour { }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing in this stub, whereas Unity recomputes the layout under the root at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem s_current;

        public static EventSystem current
        {
            get
            {
                // Unity gives null when no EventSystem exists; this stub creates one that survives
                // scene loads.
                if (s_current == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_current = go.AddComponent<EventSystem>();
                }
                return s_current;
            }
        }

        /// <summary>
        /// Always false in this stub, whereas Unity reports whether the pointer is over a UI
        /// object.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

// pageDefence.CardListsAndCompose.cs names this namespace; nothing in it is used.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
