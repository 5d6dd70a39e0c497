/*
 * Each frame, optionally sphere-casts down along the target's own up axis against the Environment
 * layer and moves the target onto the hit point, then optionally tilts it to match the last hit
 * normal. The normal is kept between frames, so rotation still applies when snapping is off or the
 * cast misses.
 */
using UnityEngine;

public class GroundSnapPosition : MonoBehaviour
{

        [SerializeField] public Transform _transformObject;
        [SerializeField] public Renderer _objectRend;

        [SerializeField] public float _groundDetectRadius;
        [SerializeField] public float _groundDetectLength;
        [SerializeField] public float _groundDetectionAdjust;
        [SerializeField] public Vector3 _snapPositionAdjust = new Vector3(0,0,0);

        [SerializeField] public bool _snapToGround;
        [SerializeField] public bool _applyRotationAngle;
        [SerializeField] public bool _useLocalPosition;
        [SerializeField] public bool _useLocalRotation;

        /// <summary>
        /// Surface normal from the most recent successful cast, read by the rotation step.
        /// </summary>
        public Vector3 _hitPointNormal;

        public void Update()
        {
            // Detect ground if snap allowed
            if (_snapToGround)
            {
                RaycastHit hit;

                Vector3 _sphereCastOrigin = _transformObject.position;

                if (_objectRend != null)
                {
                    _sphereCastOrigin = _objectRend.bounds.center;
                }

                if (Physics.SphereCast(origin: _sphereCastOrigin, radius: _groundDetectRadius + _groundDetectionAdjust, direction: -_transformObject.up, out hit, maxDistance: _groundDetectLength, layerMask: 1 << LayerMask.NameToLayer("Environment")))
                {
                    if (_useLocalPosition)
                    {
                        // Subtracting a negative Y offset raises the point: a hit at y 2.00 places
                        // the object at y 2.04 before the adjust vector is added. In local mode
                        // the world hit point is written unchanged as a local position.
                        _transformObject.localPosition = (hit.point - new Vector3(0f, -0.04f, 0f)) + _snapPositionAdjust;
                    }
                    else
                    {
                        _transformObject.position = (hit.point - new Vector3(0f, -0.04f, 0f)) + _snapPositionAdjust;
                    }

                    _hitPointNormal = hit.normal;
                }
            }

            if (_applyRotationAngle)
            {
                if (_useLocalRotation)
                {
                    _transformObject.localRotation = Quaternion.FromToRotation(Vector3.up, _hitPointNormal);
                }
                else
                {
                    _transformObject.rotation = Quaternion.FromToRotation(Vector3.up, _hitPointNormal);
                }
            }
        }

}
