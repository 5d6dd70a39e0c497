/*
 * Gives a friendly NPC a one-time reaction hitbox. On Awake it registers its sphere collider with
 * the parent NetNPC. The first touch by a clickable, button or player object plays the configured
 * animation, disables the collider and grants an achievement. While the NPC's collider reference
 * is set, a countdown destroys this object once the buffer runs out.
 */
using UnityEngine;

public class FriendlyNPC_Hitbox : MonoBehaviour
{
    
    public NetNPC _npc;
    
    [SerializeField] public float _disableHitboxBuffer = 20f;
    [SerializeField] public string _animToEvoke;
    [SerializeField] public string _achievementTag;

    public void Awake()
    {
        _npc = transform.parent.GetComponent<NetNPC>();
        _npc._friendlyHitCollider = GetComponent<SphereCollider>();
    }

    public void Update()
    {
        if (_npc._friendlyHitCollider != null)
        {
            _disableHitboxBuffer -= Time.deltaTime;

            if (_disableHitboxBuffer <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (_npc._animator != null && _npc._friendlyHitCollider != null)
        {
            if (other.gameObject.CompareTag("Clickable") || other.gameObject.CompareTag("Button") || other.gameObject.CompareTag("Player"))
            { 
                _npc._animator.Play(_animToEvoke);
                _npc._friendlyHitCollider.enabled = false;

                SteamAchievementManager.current.Init_EarnAchievement(_achievementTag);
            }
        }
    }
}
