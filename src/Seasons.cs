using UnityEngine;

/// <summary>
/// The current season of the world. Its intensity thickens map fog by 5% per unit.
/// </summary>
public class Seasons : MonoBehaviour
{
    public static Seasons _current;

    [Header("Season")]
    [SerializeField, Range(0f, 10f)] public float _intensity;

    public void Awake()
    {
        _current = this;
    }
}
