using UnityEngine;

/// <summary>
/// Carries a portal's destination on an object made for it (the zone event marker a portal leaves
/// above itself when the local player steps in).
/// </summary>
public class ScenePortalDataHolder : MonoBehaviour
{
    public ScenePortalData _portalData;
}
