/*
 * Shows a lexicon text to the local player who enters this trigger, through their PlayerLexicon
 * component. It then blocks repeats for a ten-second cooldown that Update counts down to exactly
 * 0. In once-only mode it also marks itself triggered and destroys its BoxCollider.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class LexiconTrigger : MonoBehaviour
{

    [TextArea(4, 10)]
    [SerializeField] public string _lexiconInfo;
    [SerializeField] public bool _onlyTriggerOnce;
    public bool _wasTriggered;

    public readonly float _triggerBuffer = 10f;
    public float _currentBuffer;

    public void Awake()
    {
        _currentBuffer = 0f;
    }

    public void Update()
    {
        if (_currentBuffer > 0)
        {
            _currentBuffer -= Time.deltaTime;
            
            return;
        }
        
        // Clamping to exactly 0 matters because OnTriggerEnter only fires when the buffer equals
        // 0; an overshoot to -0.01 becomes 0 on the next frame.
        _currentBuffer = 0;
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only the local player's own entry counts, so each client shows the text just to its own
        // player.
        if (other.CompareTag("Player") && other.GetComponent<Player>().isLocalPlayer)
        {
            if (_onlyTriggerOnce)
            {
                if (!_wasTriggered)
                {
                    if (_currentBuffer == 0)
                    {
                        other.GetComponent<PlayerLexicon>().Apply_LexiconInfo(_lexiconInfo);
                        _currentBuffer += _triggerBuffer;
                        _wasTriggered = true;

                        Destroy(GetComponent<BoxCollider>());
                    }
                }
            }
            else
            {
                if (_currentBuffer == 0)
                {
                    other.GetComponent<PlayerLexicon>().Apply_LexiconInfo(_lexiconInfo);
                    _currentBuffer += _triggerBuffer;
                }
            }
        }
    }

    public void OnDrawGizmos()
    {
        BoxCollider _boxCollider = GetComponent<BoxCollider>();

        if (_boxCollider != null)
        {
            Gizmos.color = new Color(0.7f, 0.9f, 1f, 0.35f);
            Gizmos.DrawCube(transform.position, _boxCollider.bounds.size);

            Gizmos.color = new Color(0.7f, 0.9f, 1f, 1f);
            Gizmos.DrawWireCube(transform.position, _boxCollider.bounds.size);
        }
    }

}
