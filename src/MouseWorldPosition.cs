/*
 * Keeps a targeting indicator on the ground under the mouse, with _current set to the last
 * instance to wake. Each frame it sits 0.25 below the last hit, aligned to the hit normal, and
 * raycasts for a new hit unless _isConfirm locks it. With neither an active display object nor
 * indicator FX, it disables itself.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using Mirror;
using TMPro;

public class MouseWorldPosition : MonoBehaviour {
    [Header("Indicator Mouse World Positioner")]
    [SerializeField] Transform _displayObj;
    [SerializeField] Renderer _objRend;
    public SkillIndicator_Parameters _IP;
    public bool _isConfirm;
    public float _distanceFromPlayer;
    public RaycastHit hitData;
    public Ray ray;
    public Vector3 worldPosition;
    public Vector3 _normal;

    public static MouseWorldPosition _current { get; set; }
    public void Awake() { _current = this; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() {
        if (_displayObj != null && _displayObj.gameObject.activeInHierarchy || _IP != null && _IP._renderFX != null) {
            if (Player._mainPlayer != null) {
                transform.position = new Vector3 (worldPosition.x, worldPosition.y - 0.25f, worldPosition.z);
                transform.rotation = Quaternion.FromToRotation(Vector3.up, _normal);

                if (!_isConfirm) {
                    ray = CameraFunction._current._mainCamera.ScreenPointToRay(Input.mousePosition);
                    // Hits only layer 10 (mask 1 << 10). The new point is applied next frame,
                    // since positioning above uses the previous result. Distance rounds up, e.g.
                    // 4.2 becomes 5.
                    Physics.Raycast(ray, out hitData, Mathf.Infinity, 1 << 10);
                    worldPosition = hitData.point;
                    _normal = hitData.normal;
                    _distanceFromPlayer = Mathf.CeilToInt(hitData.distance);
                }
            }
        } else {
            enabled = false;
        }
    }
}
