/// <summary>
/// How a pattern instance draws its terrain detail: whether it overrides the detail distance, and
/// the distance used while no party is inside.
/// </summary>
[System.Serializable]
public class InstanceTerrainParams
{
    public bool _overrideTerrainDetailDistance;
    public float _setTerrainDetailDistance = 80f;
}
