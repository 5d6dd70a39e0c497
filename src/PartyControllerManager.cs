using UnityEngine;

/// <summary>
/// Holds the networked object that controls the parties of the session (on the runtime scene
/// controls); the server removes it when it shuts down.
/// </summary>
public class PartyControllerManager : MonoBehaviour
{
    [Header("Party Controller")]
    [SerializeField] public GameObject _nativeContext;
}
