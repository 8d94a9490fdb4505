// Stand-in for the Unity engine's plain components: audio, animation, renderers, particles,
// colliders, 2D physics queries (which hit nothing), camera, canvas and RectTransformUtility.
// They keep the values the scripts set; nothing is drawn or heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>
        /// This is always false in this stub, even right after Play, unlike Unity, where it is true
        /// while the clip plays.
        /// </summary>
        public bool isPlaying { get { return false; } }

        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly System.Collections.Generic.Dictionary<string, object> dictParam = new System.Collections.Generic.Dictionary<string, object>();

        public void SetTrigger(string name) { dictParam[name] = true; }
        public void SetBool(string name, bool value) { dictParam[name] = value; }
        public void SetFloat(string name, float value) { dictParam[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMax;
        }

        public struct MainModule
        {
            public MinMaxCurve startLifetime;
        }

        public MainModule main;

        public void Play() { }
        public void Stop() { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get { return null; } }
    }

    public static class Physics2D
    {
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance) { return new RaycastHit2D(); }
    }

    // An orthographic view centred on the camera's position; the screen is Screen.width x height.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>
        /// When no enabled, active camera tagged MainCamera exists, this stub creates one, unlike
        /// Unity, which returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.listObj)
                    if (!go.bDestroyed && go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera cam && cam.enabled) return cam;
                var goNew = new GameObject("Main Camera");
                goNew.tag = "MainCamera";
                return goNew.AddComponent<Camera>();
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 vPos = transform.position;
            return new Vector3(vPos.x + (position.x - Screen.width / 2f) * UnitsPerPixel, vPos.y + (position.y - Screen.height / 2f) * UnitsPerPixel, vPos.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 vPos = transform.position;
            return new Vector3((position.x - vPos.x) / UnitsPerPixel + Screen.width / 2f, (position.y - vPos.y) / UnitsPerPixel + Screen.height / 2f, position.z - vPos.z);
        }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(position), Vector3.forward); }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public int sortingLayerID;
    }

    public class CanvasRenderer : Component
    {
        float m_fAlpha = 1f;
        public float GetAlpha() { return m_fAlpha; }
        public void SetAlpha(float alpha) { m_fAlpha = alpha; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
