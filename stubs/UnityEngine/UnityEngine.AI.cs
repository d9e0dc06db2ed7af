// Stands in for UnityEngine.AI (NavMeshAgent): keeps its settings; nothing moves.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; }
        public float angularSpeed { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; }
        public float remainingDistance { get { return 0f; } }
        public bool SetDestination(Vector3 target) { return false; }
    }
}
