// Stand-in for Mirror (networking library): the transform-sync components; in one process the transform is already shared, so they only measure movement.
using UnityEngine;

namespace Mirror
{
    public class NetworkTransformUnreliable : NetworkBehaviour
    {
        public bool clientAuthority;
        // World velocity over the last frame, and the position last marked as ground (on a jump).
        public Vector3 inputVelocity;
        public Vector3 lastGroundPosition;
        Vector3 _lastPosition;
        bool _measured;

        void LateUpdate()
        {
            Vector3 position = transform.position;
            inputVelocity = _measured && Time.deltaTime > 0f ? (position - _lastPosition) / Time.deltaTime : Vector3.zero;
            _lastPosition = position;
            _measured = true;
        }

        // Cosine between facing and horizontal movement: 1 forward, -1 backward, 0 sideways or still.
        public float ClientMoveAngleDifference()
        {
            Vector3 move = inputVelocity;
            move.y = 0f;
            return move.sqrMagnitude < 1e-6f ? 0f : Vector3.Dot(transform.forward, move.normalized);
        }

        public void Event_LastGndPos() => lastGroundPosition = transform.position;
    }

}
