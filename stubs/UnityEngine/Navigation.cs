// Stand-in for Unity's navigation (UnityEngine.NavMeshAgent, NavMeshObstacle, NavMesh, NavMeshHit,
// NavMeshTriangulation): the whole plane y = 0 is walkable and agents walk straight to their destination.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position, normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
    }

    public static class NavMesh
    {
        const float Extent = 10000;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            float d = Mathf.Abs(sourcePosition.y);
            bool found = d <= maxDistance && (areaMask & 1) != 0;
            hit = found
                ? new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z), normal = Vector3.up, distance = d, mask = 1, hit = true }
                : new NavMeshHit { position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), distance = float.PositiveInfinity };
            return found;
        }

        public static NavMeshTriangulation CalculateTriangulation()
        {
            return new NavMeshTriangulation
            {
                vertices = new[] { new Vector3(-Extent, 0, -Extent), new Vector3(-Extent, 0, Extent), new Vector3(Extent, 0, Extent), new Vector3(Extent, 0, -Extent) },
                indices = new[] { 0, 1, 2, 0, 2, 3 }
            };
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120, stoppingDistance, radius = 0.5f;
        Vector3 destination_;
        bool hasPath_;

        public bool SetDestination(Vector3 target) { destination_ = target; hasPath_ = true; return true; }
        public void ResetPath() { hasPath_ = false; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; hasPath_ = false; return true; }
        /// <summary>
        /// Moves by the full offset, height included; Unity's NavMeshAgent.Move keeps the agent on
        /// the NavMesh surface.
        /// </summary>
        public void Move(Vector3 offset) { transform.position += offset; }

        // Nothing bounds the plane, so the straight line to the target is never cut.
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.up, distance = Vector3.Distance(transform.position, targetPosition), mask = 1 };
            return false;
        }

        void Update()
        {
            if (!hasPath_) return;
            Vector3 pos = transform.position, to = destination_ - pos;
            if (to.magnitude <= stoppingDistance) { hasPath_ = false; return; }
            // Moves at full speed from the first frame and stops dead at the stopping distance;
            // Unity's agent speeds up and brakes by its acceleration setting.
            transform.position = Vector3.MoveTowards(pos, destination_, Mathf.Min(speed * Time.deltaTime, to.magnitude - stoppingDistance));
            to.y = 0;
            if (to.sqrMagnitude < 1e-8f) return;
            Quaternion from = transform.rotation, look = Quaternion.LookRotation(to);
            float angle = Quaternion.Angle(from, look), step = angularSpeed * Time.deltaTime;
            transform.rotation = angle <= step ? look : Quaternion.Slerp(from, look, step / angle);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public float radius = 0.5f, height = 2;
    }
}
