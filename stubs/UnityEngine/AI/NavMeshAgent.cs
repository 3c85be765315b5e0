// Stand-in for UnityEngine.AI.NavMeshAgent: keeps its values; nothing moves.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        public Vector3 velocity { get; set; }

        public float speed { get; set; }

        public float angularSpeed { get; set; } = 120f;

        public bool isStopped { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        /// <summary>
        /// Always true; unlike Unity, no path, no movement.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            return true;
        }
    }
}
