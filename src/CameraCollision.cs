/*
 * Keeps the camera from passing through walls and terrain. Start records the camera's local
 * direction and distance from its parent. Each LateUpdate linecasts on layer 29 from
 * CameraFunction._current._CameraFollowObj toward that direction at maxDistance. A wall hit
 * shortens the allowed distance and moves the desired point to the hit, and the camera's local
 * position is then eased or snapped toward it. It relies on CameraFunction._current being set and
 * on a parent that carries a Player.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CameraCollision : MonoBehaviour
{
	/// <summary>
	/// Static handle set in Awake; the most recently awakened instance wins.
	/// </summary>
	public static CameraCollision _current;
    public float minDistance = 2.0f;
    public float maxDistance = 4.0f;
    // amount to lerp
    public float smooth = 10.0f;
    public float step;
    public Vector3 dollyDir;      //used to find the direction vector to cast the ray
    public float loggedDistance;
    public float distance;        // used to find the distance the camera has to be adjusted
    public RaycastHit hit;
    public bool _unhidePlayerModel;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _current = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // The camera's starting local offset must be non-zero, or this direction and every later
        // desired position collapse onto the follow point.
        dollyDir = transform.localPosition.normalized; //finds the normalized local position of the camera in respect to the player
        distance = transform.localPosition.magnitude;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Handle_DetectGroundLayer()
    {
        if (transform.parent == null)
            return false;

        // NameToLayer gives a layer index, so the comparisons below check layer numbers, not
        // masks.
        LayerMask _lm_home_terrain = LayerMask.NameToLayer("home_terrain");
        LayerMask _lm_terrain = LayerMask.NameToLayer("Terrain");

        // Returns true when the player is on the home_terrain layer or its controller is on the
        // Terrain layer index.
        if (transform.parent.GetComponent<Player>().gameObject.layer != _lm_home_terrain
            && transform.parent.GetComponent<Player>()._pMove._playerController.gameObject.layer != _lm_terrain )
            return false;
        else
            return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        bool _hitTerrain = Handle_DetectGroundLayer();


        if (CameraFunction._current != null && CameraFunction._current._CameraFollowObj != null)
        {
            // A mask with only bit 29 set, so only colliders on layer 29 can block the camera.
            int _camCollisionLayer = 1 << 29;

            //---- test camera hitbox to check for walls collisions
            Vector3 desiredCameraPos = CameraFunction._current._CameraFollowObj.TransformPoint(dollyDir * maxDistance);

            if (Physics.Linecast(CameraFunction._current._CameraFollowObj.position, desiredCameraPos - new Vector3(0, 0, 0), out RaycastHit hit, _camCollisionLayer))
            {
                // Hits on the camera itself, the player body, the camera hitbox or map visuals
                // count as no hit, and the camera stays at full distance.
                if (hit.collider.gameObject.tag != Tags.maincamera
                    && hit.collider.gameObject.tag != Tags.playerbody
                    && hit.collider.gameObject.tag != Tags.camhitbox
                    && hit.collider.gameObject.tag != Tags.mapvisuals)
                {
                    // The distance is 82% of the hit distance, kept within [minDistance,
                    // maxDistance]. Example: a hit at 3 gives 2.46, and a hit at 1 gives 0.82,
                    // which is raised to 2.
                    distance = Mathf.Clamp((hit.distance * 0.82f), minDistance, maxDistance);
                    On_WallCollision();
                    // The desired point is placed at the raw hit distance, not the 82% value used
                    // for the comparison below.
                    desiredCameraPos = CameraFunction._current._CameraFollowObj.TransformPoint(dollyDir * hit.distance); 
                    _unhidePlayerModel = false;
                }
                else
                {
                    // With minDistance at or below maxDistance this clamp just yields maxDistance.
                    distance = Mathf.Clamp(maxDistance, minDistance, maxDistance);
                    _unhidePlayerModel = true;
                }
            }
            else
            {
                distance = Mathf.Clamp(maxDistance, minDistance, maxDistance);
                _unhidePlayerModel = true;
            }

            //---- implement terrain collision 
            if (_hitTerrain == true)
            {
                // Casts straight down from the camera rig to height 0. If the hit point lies above
                // the rig, the desired point is lowered by that difference plus 0.1.
                if (Physics.Linecast(CameraFunction._current.transform.position,
                    new Vector3(CameraFunction._current.transform.position.x, 0, CameraFunction._current.transform.position.z),
                    out RaycastHit _hit, _camCollisionLayer))
                {
                    if (_hit.point.y > CameraFunction._current.transform.position.y)
                        desiredCameraPos -= new Vector3(0, _hit.point.y - CameraFunction._current.transform.position.y + 0.1f, 0);
                }
            }

            // The desired point is brought into the parent's space before it is compared with the
            // local position.
            if (transform.parent != null)
                desiredCameraPos = transform.parent.InverseTransformPoint(desiredCameraPos);
            loggedDistance = Vector3.Distance(desiredCameraPos, transform.localPosition);
            step += Time.deltaTime * smooth;
            // Step is reset to 0.5 every frame, so each Lerp below closes half of the remaining
            // gap.
            step = 0.5f;

            // Eases toward the desired point while the allowed distance exceeds the gap to it;
            // otherwise it snaps back to the full-length offset. Example: allowed 2.46 with a gap
            // of 1 eases; allowed 2 with a gap of 3 snaps.
            if (distance > loggedDistance)
                transform.localPosition = Vector3.Lerp(transform.localPosition, desiredCameraPos, step);
            else
                transform.localPosition = dollyDir * maxDistance;
        }

    }

    /// <summary>
    /// Called on every qualifying wall hit; it currently has no body.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public void On_WallCollision() 
    {
    }
}
