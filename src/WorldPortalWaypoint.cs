/*
 * Waypoint that a Player attunes to by walking into it. Entry records the map code on the player's
 * attunement list and sets the connection's preferred multiplayer server scene to this map; on the
 * first entry it also plays the attune effect, which switches the visuals and audio to the attuned
 * state. Start shows the attuned or unattuned visuals from _isAttuned.
 */
using UnityEngine;
using Mirror;
using TMPro;

public class WorldPortalWaypoint : MonoBehaviour
{
    [Header("World Portal Waypoint")]
    public ScriptableMapData _scriptMapData;
    public bool _isAttuned;

    [Header("Visual")]
    [SerializeField] public GameObject _unattunedVisualObject;
    [SerializeField] public ParticleSystem _initAttuneEffect;
    [SerializeField] public ParticleSystem _attunedEffect;
    [SerializeField] public ParticleSystem[] _attunedTorches;

    [Space]
    [SerializeField] public AudioSource _attunedAsrc;
    [SerializeField] public AudioSource _unattunedAsrc;
    [SerializeField] public AudioSource _initAttunementAsrc;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        // The attuned branch does not touch _unattunedVisualObject, so it keeps whatever active
        // state the scene gave it.
        if (_isAttuned == true)
        {
            _attunedEffect.gameObject.SetActive(true);

            foreach (ParticleSystem _system in _attunedTorches)
            {
                _system.gameObject.SetActive(true);
            }
        }
        else
        {
            _attunedEffect.gameObject.SetActive(false);
            _unattunedVisualObject.SetActive(true);

            foreach (ParticleSystem _system in _attunedTorches)
            {
                _system.gameObject.SetActive(false);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            NetworkConnection _conn = other.GetComponent<NetworkIdentity>().connectionToClient;

            Player _player = other.GetComponent<Player>();

            // The list is created when null and the code is added only when absent, so repeat
            // visits leave a single entry.
            if (!(_player._waypointAttunements ??= new System.Collections.Generic.List<string>()).Contains(_scriptMapData._mapCode)) _player._waypointAttunements.Add(_scriptMapData._mapCode);

            AtlyssNetworkManager._current.SetPreferredMultiplayerServerScene(_conn, _scriptMapData);

            // _initAttuneEffect stays active after the first run, so later entries still record
            // the attunement and preferred scene but skip the effect.
            if (_initAttuneEffect.gameObject.activeSelf == false)
            {
                Init_AttuneEffect();
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Init_AttuneEffect()
    {
        _isAttuned = true;
        _initAttuneEffect.gameObject.SetActive(true);
        _attunedEffect.gameObject.SetActive(true);
        _unattunedVisualObject.SetActive(false);

        foreach (ParticleSystem _system in _attunedTorches)
        {
            _system.gameObject.SetActive(true);
        }

        // Audio switches by activating the attuned source's object and deactivating the unattuned
        // one.
        _attunedAsrc.gameObject.SetActive(true);
        _unattunedAsrc.gameObject.SetActive(false);
    }
}
