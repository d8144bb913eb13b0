// A plain stand-in for the Unity engine: the camera's view, rays, input and the few other services
// that the game's scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A plain view: an 800×600 screen, orthographic, 100 pixels to a world unit, pixel (400, 300) on
    // the camera's axis.
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();

        public Ray ScreenPointToRay(Vector3 pixel) => new Ray(
            transform.position + transform.rotation * new Vector3((pixel.x - 400) / 100, (pixel.y - 300) / 100, 0),
            transform.rotation * new Vector3(0, 0, 1));

        // For the host: where a point of the world appears, and how far ahead of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 seen = transform.rotation.inverse * (position - transform.position);
            return new Vector3(400 + seen.x * 100, 300 + seen.y * 100, seen.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Collider : Component
    {
    }

    // Its world radius is radius times the object's localScale.x.
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        // Every active collider that the ray passes through ahead of its origin, in scene order.
        public static RaycastHit[] RaycastAll(Ray ray) => Engine.objects
            .Where(o => o.active)
            .SelectMany(o => o.components.OfType<SphereCollider>())
            .Where(s =>
            {
                Vector3 toCentre = s.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction), radius = s.radius * s.transform.localScale.x;
                return along >= 0 && Vector3.Dot(toCentre, toCentre) - along * along <= radius * radius;
            })
            .Select(s => new RaycastHit { collider = s })
            .ToArray();
    }

    public enum KeyCode
    {
        Escape
    }

    // The host sets the axes held, the keys pressed in the next frame and the pointer's pixel.
    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Application
    {
        // For the host, to stop on.
        public static bool quitAsked;

        public static void Quit()
        {
            quitAsked = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public class TrailRenderer : Component
    {
        public float widthMultiplier = 1;
    }
}

namespace UnityEngine.UI
{
    // Records what the last cross-fade fades to and over how many seconds.
    public class Graphic : Behaviour
    {
        public float fadeAlpha = 1, fadeDuration;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeAlpha = alpha;
            fadeDuration = duration;
        }
    }
}
