// Stand-in for the Unity engine's 2D physics components, plain: nothing is simulated. Forces
// add to a body's velocity, and contacts come from the host (Player.Contact).
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f, drag, gravityScale = 1f, rotation;
        public RigidbodyInterpolation2D interpolation;
        public CollisionDetectionMode2D collisionDetectionMode;
        public RigidbodySleepMode2D sleepMode;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force / mass;
    }

    public class SpringJoint2D : Component
    {
        public Rigidbody2D connectedBody;
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class PolygonCollider2D : Component
    {
        public PhysicsMaterial2D sharedMaterial;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }
}
