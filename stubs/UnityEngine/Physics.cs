// Stand-in for the Unity engine: Input, Camera (screen coordinates are world coordinates here) and 2D ray picking against box colliders.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        // True for button 0 during the frame after EngineHost.Click.
        public static bool GetMouseButtonUp(int button) => button == 0 && EngineHost.mouseUp;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }

        // The first enabled camera on an active object, in creation order.
        public static Camera main
        {
            get
            {
                foreach (Component c in EngineHost.allComponents)
                {
                    if (c is Camera camera && !camera.destroyed && camera.enabled && camera.gameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(pos, new Vector3(0f, 0f, 1f));
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector3 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        // The box is centred on the object's world position.
        internal override bool Contains(Vector3 point)
        {
            Vector3 centre = transform.position;
            return System.Math.Abs(point.x - centre.x) <= size.x / 2f && System.Math.Abs(point.y - centre.y) <= size.y / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        // The collider of an active, enabled object under the ray's x, y; the newest if several.
        public static RaycastHit2D GetRayIntersection(Ray ray)
        {
            Collider2D hit = null;
            foreach (Component c in EngineHost.allComponents)
            {
                if (c is Collider2D collider && !collider.destroyed && collider.enabled
                    && collider.gameObject.activeInHierarchy && collider.Contains(ray.origin))
                {
                    hit = collider;
                }
            }
            return new RaycastHit2D { collider = hit };
        }
    }
}
