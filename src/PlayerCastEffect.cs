/*
 * Drives the hand charge objects, ground glyph, and charge and cast sounds for the player's
 * current cast, polling PlayerCasting every frame. Each Update picks the skill being cast, then
 * plays the instant-cast sound, keeps the channel visuals running, plays the interrupt effect, or
 * stops the channel. _isOff is the shared latch: Play_ChannelEffect starts the visuals only while
 * it is true and then clears it, and every stop path sets it again. _fadeChannelASrc lets the
 * charge sound fade out over later frames.
 */
using Mirror;
using UnityEngine;

public class PlayerCastEffect : MonoBehaviour
{
    public Player _player;

    public ScriptableSkill _currentSkill;

    [Header("Spell Charging")]
    [SerializeField] public Light _groundGlyphObject;
    [SerializeField] public ParticleSystem _interruptCastEffect;

    [SerializeField] public AudioSource _chargeAsrc;

    public GameObject _leftSpellCharge;
    public GameObject _rightSpellCharge;

    public bool _fadeChannelASrc;

    public bool _isOff;

    [Header("Spell Casting")]
    [SerializeField] public AudioSource _castAsrc;
    [SerializeField] public AudioSource _castInterruptAsrc;
    public GameObject _leftSpellCast;
    public GameObject _rightSpellCast;

    public void Awake()
    {
        // Looked up in the parent, so this component sits on a child of the player. _player must
        // be found before Update runs.
        _player = GetComponentInParent<Player>();
    }

    public void Start()
    {
        
    }

    public void Update()
    {
        // constantly check for a pending cast
        Handle_CastEffectConditions();
    }

    public void Handle_CastEffectConditions()
    {
        // A new cast replaces the tracked skill. The old skill is kept while an effect is still
        // pending with no cast skill, and cleared only when both are gone.
        if (_player._pCasting._currentCastSkill != null && _player._pCasting._currentCastSkill != _currentSkill)
        {
            _currentSkill = _player._pCasting._currentCastSkill;
        }
        else if (_player._pCasting._pendingSkillEffect == null && _player._pCasting._currentCastSkill == null)
        {
            _currentSkill = null;
        }

        // A skill whose cast event is DisableCast is treated as no skill and stops the channel.
        if(_currentSkill != null && (_currentSkill._castEvent != SkillPhaseEvents.DisableCast))
        {

            // Passive, zero-cast-time and instant skills skip charging: if the charge hands are
            // still up, they drop and the cast sound plays once at a pitch from 1.4 to 1.6.
            if (_currentSkill._skillIsPassive || _currentSkill._castTime == 0 || _currentSkill._castEvent == SkillPhaseEvents.InstantEffect)
            {
                // Testing the right hand limits the sound to the frame on which the charge goes
                // away.
                if (_rightSpellCharge.activeInHierarchy)
                {
                    _rightSpellCharge.SetActive(false);
                    _leftSpellCharge.SetActive(false);

                    if (_currentSkill._castSfx == null)
                    {
                        _castAsrc.clip = Resources.Load("SFX/Spells/SFX_GenericSpellCast", typeof(AudioClip)) as AudioClip;
                    }
                    else
                        _castAsrc.clip = _currentSkill._castSfx;

                    _castAsrc.pitch = Random.Range(1.4f, 1.6f);
                    _castAsrc.Play();
                }

                _isOff = true;
            }
            

            // we are channeling or casting from the skill effector
            if (_player._pCasting._pendingSkillEffect != null)
            {
                if (_chargeAsrc.pitch != 1) _chargeAsrc.pitch = 1;
                
                if(_fadeChannelASrc)
                {
                    // The fade lowers the volume by 1 per second, taking it from 1 to silent in
                    // about a second at any frame rate, then stops the source and clears the flag.
                    if(_chargeAsrc.volume > 0)
                    {
                        _chargeAsrc.volume -= 1 * Time.deltaTime;
                    }
                    else
                    {
                        _chargeAsrc.Stop();
                        _fadeChannelASrc = false;
                    }
                }



                // Inform Effect Manager On Interrupt
                if (_player._pCasting._pendingSkillEffect._interrupted || _currentSkill._cooldownEvent == SkillPhaseEvents.DisableCast || _currentSkill._cooldownEvent == SkillPhaseEvents.OnLoad)
                {
                    // The interrupt plays only while the glyph is shown, and it hides the glyph,
                    // so it fires once per interrupted channel.
                    if(_groundGlyphObject.gameObject.activeInHierarchy)
                    {
                        // play the interrupted version
                        Play_InterruptEffect();
                    }
                }
                else
                {
                    // Play Channel Effect
                    Play_ChannelEffect(_currentSkill);

                }
            }
            else // we no longer have a pending skill being fed to us OR we have a pending skill, but no associated effect
            {
                // With no pending effect and the latch still open, the clips are loaded ahead of
                // the next cast.
                if (_isOff == false)
                {
                    if (_currentSkill._castSfx == null)
                    {
                        _castAsrc.clip = Resources.Load("SFX/Spells/SFX_GenericSpellCast", typeof(AudioClip)) as AudioClip;
                    }
                    else
                        _castAsrc.clip = _currentSkill._castSfx;

                    _chargeAsrc.clip = Resources.Load("SFX/Spells/SFX_CastCharge_1", typeof(AudioClip)) as AudioClip;
                }

                _isOff = true;
            }
        }
        else
        {
            _isOff = true;
            // Runs every frame while there is no active skill. Its steps are guarded or
            // idempotent, so repeated calls just keep everything off.
            Stop_ChannelEffect();
        }
    }

    // ON INTERRUPT EVENT
    public void Play_InterruptEffect()
    {
        _interruptCastEffect.gameObject.SetActive(true);
        _castInterruptAsrc.pitch = Random.Range(1.2f, 1.4f);
        _castInterruptAsrc.Play();

        // Restarts the charge source at 0.3 volume.
        _chargeAsrc.volume = 0.3f;
        _chargeAsrc.Stop();
        _chargeAsrc.Play();

        _isOff = true;
        _fadeChannelASrc = false;

        _leftSpellCharge.SetActive(false);
        _rightSpellCharge.SetActive(false);

        _groundGlyphObject.gameObject.SetActive(false);
    }

    // ON CHANNEL EVENT
    public void Play_ChannelEffect(ScriptableSkill _skill)
    {   
        // The _isOff guard makes this start only once per channel, even though it is called every
        // frame.
        if(_isOff)
        {
            _isOff = false;
            _fadeChannelASrc = false;

            _chargeAsrc.volume = 1f;

            if (_skill._castSfx == null)
            {
                _castAsrc.clip = Resources.Load("SFX/Spells/SFX_GenericSpellCast", typeof(AudioClip)) as AudioClip;
            }
            else
                _castAsrc.clip = _skill._castSfx;

            _chargeAsrc.clip = Resources.Load("SFX/Spells/SFX_CastCharge_1", typeof(AudioClip)) as AudioClip;
            _chargeAsrc.Play();

            _leftSpellCharge.SetActive(true);
            _rightSpellCharge.SetActive(true);

            _groundGlyphObject.gameObject.SetActive(true);
        }
    }

    public void Stop_ChannelEffect()
    {
        // if any other scenario, stop the channel
        if (!_isOff)
        {
            _isOff = true;
            // Starts a fade instead of stopping the source. The fade itself advances only while a
            // skill effect is pending.
            _fadeChannelASrc = true;
        }

        if (_rightSpellCharge.activeInHierarchy)
        {
            _rightSpellCharge.SetActive(false);
            _leftSpellCharge.SetActive(false);
        }

        _groundGlyphObject.gameObject.SetActive(false);

    }

    // ON CAST EVENT
    public void Play_CastEffect()
    {
         
    }

    
}
