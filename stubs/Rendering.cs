// Stand-in for UnityEngine's rendering, sound and camera parts: blank sprites and materials, sprite
// renderers that only hold their settings, a silent AudioSource, the camera's screen-to-world mapping
// (one screen unit is one world unit from the camera's position), editor Gizmos that draw nothing, and
// UnityEngine.Rendering.SortingGroup.
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Material ownMaterial;

        /// <summary>This renderer's own copy of its material.</summary>
        public Material material => ownMaterial ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>There is no sound device: it does nothing.</summary>
        public void Play()
        {
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy);

        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(transform.position.x + position.x, transform.position.y + position.y, 0f);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
