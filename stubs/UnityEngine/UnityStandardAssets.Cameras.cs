// Stands in for UnityStandardAssets.Cameras (the look-at camera script): keeps its target; the camera does not move.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public abstract class AbstractTargetFollower : MonoBehaviour
    {
        protected Transform target;
        public virtual void SetTarget(Transform newTransform) { target = newTransform; }
    }

    public class LookatTarget : AbstractTargetFollower
    {
        public void UpdateOriginalRotation() { }
    }
}
