// Stand-in for UnityEngine's rendering, audio and UI data (Camera, renderers, mesh, material, texture, sprite, audio, UI Image): data only, no device behind it.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.listObjects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && go.activeInHierarchy)
                        return camera;
                }
                return null;
            }
        }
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

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int iWidth, int iHeight)
        {
            width = iWidth;
            height = iHeight;
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Renderer
    {
        public Material material;
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string strName, float fLength)
        {
            name = strName;
            length = fLength;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float fPlayingUntil = -1f;

        public bool isPlaying { get { return Time.time < fPlayingUntil; } }

        public void Play()
        {
            if (clip != null)
                fPlayingUntil = Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                fPlayingUntil = Mathf.Max(fPlayingUntil, Time.time + oneShot.length);
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout,
        Layout,
        PostLayout,
        PreRender,
        LatePreRender
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}
