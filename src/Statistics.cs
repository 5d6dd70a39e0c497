using UnityEngine;

/// <summary>
/// Secondary combat statistics of an entity, read by the hitboxes that hit it or that it owns:
/// evasion under endurance, critical strike rates under accuracy.
/// </summary>
public class Statistics : MonoBehaviour
{
    [System.Serializable]
    public struct Endurance { public float evds; }

    [System.Serializable]
    public struct Accuracy { public float pysCritRate; public float mgcCritRate; }

    [Header("Statistics")]
    public Endurance _endr;
    public Accuracy accy;
}
