// Stand-in for the engine (UnityEngine.AI): navigation. There is no baked mesh: every point counts as walkable, agents hold their values.
namespace UnityEngine.AI
{
    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    // SetDestination stores the goal; the agent does not walk (no frame hook moves it).
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; set; }
        public bool hasPath { get; private set; }
        public Vector3 nextPosition => transform.position;
        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
    }
}
