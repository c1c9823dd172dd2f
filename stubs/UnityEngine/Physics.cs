// Stand-in for Unity's physics components (UnityEngine.Rigidbody, Joint): links only, nothing is simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }
}
