// Stand-in for Unity's camera and physics types: no scene is rendered or simulated; a Rigidbody
// keeps the velocity that the forces given to it add up to.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            float scale = mode == ForceMode.Impulse ? 1f / mass : mode == ForceMode.VelocityChange ? 1f : Time.deltaTime / (mode == ForceMode.Force ? mass : 1f);
            velocity = velocity + force * scale;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }
}
