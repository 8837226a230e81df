// Stand-in for the Unity engine's built-in components (not Unity): bodies, colliders, a plain ray
// test, camera, animation, sound and sprites. No motion solving: a body moves only when the host
// moves it, as the physics engine would; clips and sounds are blank and only say what plays.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezeRotation = 4
    }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity;
        public float mass = 1f;

        /// <summary>A force applied over one fixed step changes the velocity by force × step ÷ mass.</summary>
        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public class Collider : Component
    {
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    /// <summary>An orthographic camera looking along +z, one screen point to one world unit.</summary>
    public sealed class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0f, 0f, 1f));
        }
    }

    public static class Physics
    {
        /// <summary>The nearest active box, scaled by its object, that a ray along +z passes through.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            foreach (GameObject obj in EngineLoop.scene)
            {
                BoxCollider box = obj.GetComponent<BoxCollider>();
                if (!obj.activeSelf || box == null)
                    continue;
                Vector3 p = obj.transform.position;
                Vector3 s = obj.transform.localScale;
                float distance = p.z - ray.origin.z;
                if (Math.Abs(ray.origin.x - p.x) <= Math.Abs(box.size.x * s.x) / 2 && Math.Abs(ray.origin.y - p.y) <= Math.Abs(box.size.y * s.y) / 2
                    && distance >= 0 && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = box, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }

    public sealed class Animation : Behaviour
    {
        /// <summary>Placeholder clips have no length, so nothing is still playing.</summary>
        public bool isPlaying { get { return false; } }

        public bool Play(string animation)
        {
            Debug.Log(name + " plays " + animation);
            return true;
        }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log(name + " sounds " + (clip == null ? "nothing" : clip.name));
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}
