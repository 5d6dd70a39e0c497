/*
 * A networked prop that breaks once. On the server, contact with a player or a hitbox sets the
 * synced _isBroken. It then drops loot through the item drop entity with this prop's loot table,
 * tells clients to play the break effect and hide the prop, and destroys it over the network after
 * 1.5 s. Update also hides the visual and schedules a local destroy on any instance that sees
 * _isBroken while the visual is still shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class BreakableObject : NetworkBehaviour
{
    public ItemDropEntity _itemDropEntity;
    [Header("Breakable Object")]
    [SerializeField] public ScriptableLootTable _scriptLootTable;
    [SerializeField] public Collider _breakableCollider;
    [SyncVar] public bool _isBroken;
    
    [Space]
    [SerializeField] public GameObject _objectVisualObject;
    [SerializeField] public ParticleSystem _breakEffect;
    public AudioSource _aSrc;
    
    public void Awake()
    {
        _aSrc = GetComponent<AudioSource>();
    }

    public void Update()
    {
        // Runs once per instance, since hiding the visual makes the condition false afterwards.
        if(_isBroken && _objectVisualObject.activeInHierarchy)
        {
            _objectVisualObject.SetActive(false);
            // The collider turns into a trigger so the broken prop stops blocking movement.
            _breakableCollider.isTrigger = true;
            LeanTween.delayedCall(1.50f, () => { 
                Debug.Log("destroy");
                Destroy(gameObject); });
        }
    }

    [ServerCallback]
    public void OnTriggerEnter(Collider other)
    {
        // Only objects carrying PlayerStats or a CombatCollider can break the prop.
        if(other.GetComponent<PlayerStats>() == null && other.GetComponent<CombatCollider>() == null)
        { 
            return; 
        }
        else if(!_isBroken)
        {
            // Set first so a second contact before destruction neither breaks the prop again nor
            // drops loot twice.
            _isBroken = true;
            Rpc_Break(transform.position);
            // The breakable drops its loot by its loot table (the instance's, by difficulty).
            _itemDropEntity._lootTableOverride = _scriptLootTable;
            _itemDropEntity.Server_DropLoots();
            StartCoroutine(Init_RemoveBreakableObject());
        }
    }

    [ClientRpc]
    public void Rpc_Break(Vector3 _originPos)
    {
        StartCoroutine(Init_RemoveBreakableObject());
        _breakEffect.Play();
        _breakableCollider.isTrigger = true;
        _objectVisualObject.SetActive(false);
    }

    [ServerCallback]
    public IEnumerator Init_RemoveBreakableObject()
    {
        // The break effect plays out, then the prop is gone from the server and every client.
        yield return new WaitForSeconds(1.50f);
        NetworkServer.Destroy(gameObject);
    }
}
