using UnityEngine;

/// <summary>
/// The "talk" prompt shown over the dialog partner: it follows _target_go in the world; the camera is
/// kept for facing.
/// </summary>
public class DialogUIPrompt : MonoBehaviour
{
    public GameObject _target_go;
    public Camera _target_camera;
    [SerializeField] public Vector3 _worldOffset = new Vector3(0f, 2f, 0f);

    public void LateUpdate()
    {
        if (_target_go == null) return;
        transform.position = _target_go.transform.position + _worldOffset;
        if (_target_camera != null) transform.rotation = _target_camera.transform.rotation;
    }
}
