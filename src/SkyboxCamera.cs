/*
 * In each LateUpdate, while the main camera is active in the hierarchy, this object copies the
 * camera's position and rotation and takes a uniform scale of _skyboxScale.
 */
using UnityEngine;

public class SkyboxCamera : MonoBehaviour
{
    [SerializeField] public Transform _mainCamera;
    [SerializeField] public float _skyboxScale;

    public void LateUpdate()
    {
        if (_mainCamera.gameObject.activeInHierarchy)
        {
            Handle_SkyboxCameraParams();
        }
    }

    public void Handle_SkyboxCameraParams()
    {
        // Position
        transform.position = _mainCamera.position;

        // Rotation
        transform.rotation = _mainCamera.rotation;

        // Scaling
        transform.localScale = new Vector3(_skyboxScale, _skyboxScale, _skyboxScale);
    }
}
