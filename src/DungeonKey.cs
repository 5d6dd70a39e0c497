/*
 * Networked dungeon key: the server marks it picked up and adds it to its PatternInstanceManager's
 * key count, and the synced _isPickedUp flag hides the mesh and plays or stops the pickup effect
 * through OnPickupKey.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

using Mirror;


public class DungeonKey : NetworkBehaviour
{
    public NetTrigger _interactTrigger;
    
    public PatternInstanceManager _dungeonInstance;
    
    [Header("Dungeon Key")]
    public GameObject         _keyVisualMesh;
    public ParticleSystem     _keyPickupEffect;
    [SyncVar(hook = nameof(OnPickupKey))] public bool _isPickedUp;

    public void OnPickupKey(bool _oldBool, bool _newBool)
    {
        _keyVisualMesh.SetActive(!_newBool);
        
        if (_newBool == true)
        {
            _keyPickupEffect.Play();
        }
        else
        {
            _keyPickupEffect.Stop();
        }
    }

    public void Awake()
    {
        // Keys without a dungeon instance destroy themselves at once, before Init_PickupKey could
        // use that reference.
        if (_dungeonInstance == null) DestroyImmediate(gameObject);
    }

    [ServerCallback]
    public void Init_PickupKey()
    {
        if (gameObject != null)
        {
            _isPickedUp = true;
            // Each call adds one, whether or not _isPickedUp was already true.
            _dungeonInstance._dungeonKeysAquired++;

            if (_interactTrigger != null)
            {
                _interactTrigger.enabled = false;

                Debug.Log("PICKED UP DUNGEON KEY!");
            }
        }
    }
}
