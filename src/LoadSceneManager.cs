/*
 * Runs the loading-screen fade and intro message for a scene change, as a singleton reached
 * through _current. Init_LoadScreen starts the effects, sets fade-in and schedules short Invoke
 * calls that mark the screen as loading and allow cursor movement. FixedUpdate then raises the
 * fade alpha and, once it is fully opaque, asks the peer setup to change dungeon on each step.
 * Clearing _fadeIn through Disable_LoadScreen or the intro coroutine fades back out and ends the
 * loading state. For a peer not yet spawned, it also shows the intro message and plays a randomly
 * pitched noise.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

public partial class LoadSceneManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; the most recently woken instance wins.
    /// </summary>
    public static LoadSceneManager _current;

    #region Project Setup
    [Header("Load Scene Management")]
    [SerializeField] public Camera _renderLoadSceneCamera;
    [SerializeField] public GameObject _loadConeEffectObject;
    [SerializeField] public ParticleSystem _loadSwirlEffect;
    [SerializeField] public ParticleSystem _loadIcoEffect;
    [SerializeField] public ParticleSystem _loadCursorEffect;
    [SerializeField] public Rigidbody _loadCursorRb;
    [SerializeField] public float _loadCursorSpeed;
    [SerializeField] public CanvasGroup _fadeGroup;
    [SerializeField] public AudioSource _aSrc;

    [Header("Fade In / Out")]
    public bool _isLoadingScreen;
    public bool _loadInteractionBuffer;
    public bool _fadeIn;
    #endregion

    #region Introduction Assets

    [Header("Introduction Assets")]
    [SerializeField] public CanvasGroup _newCharacterMessageGroup;
    [SerializeField] public UnityEngine.UI.Text _newCharacterMessageText;

    [SerializeField] public ParticleSystem _introEffect;
    [SerializeField] public AudioSource _aSrc_introNoise;
    [SerializeField] public AudioClip _introNoise_00;
    [SerializeField] public AudioClip _introNoise_01;
    [SerializeField] public AudioClip _introNoise_02;
    public bool _timeoutPrediction;
    public bool _isIntroDialog;
    #endregion
    
    public void Awake()
    {
        _current = this;  
    }

    public void Update()
    {
        if (_fadeIn == true)
        {
            LoadCursor_MoveToPosition();
        }

        if (_isIntroDialog)
        {
            // Truncating the time to whole seconds blinks the prompt: it shows during even seconds
            // (0–1, 2–3) and clears during odd ones, and the Contains checks avoid rewriting the
            // text every frame.
            if (((int)Time.timeAsDouble % 2) == 0)
            {
                if (!_newCharacterMessageText.text.Contains("(click to skip)"))
                {
                    _newCharacterMessageText.text = "(click to skip)";
                }
            }
            else
            {
                if (_newCharacterMessageText.text.Contains("(click to skip)"))
                {
                    _newCharacterMessageText.text = "";
                }
            }
        }
    }

    /// <summary>
    /// Clears the prediction flag 5.5 seconds after it starts, and ends the intro dialog if it is
    /// still running.
    /// </summary>
    public IEnumerator Buffer_TimeoutPrediction()
    {
        yield return new WaitForSeconds(5.5f);
        _timeoutPrediction = false;

        if (_isIntroDialog)
        {
            _isIntroDialog = false;
        }
    }

    public void FixedUpdate()
    {
        Handle_FadeEffect();
    }

    public void Handle_FadeEffect()
    {
        Toggle _inventoryToggle = InGameUI._current._inventoryToggle;
        Toggle _messageToggle = InGameUI._current._messageToggle;
        
        // Example of the fade step: with a fixed step of 0.02 seconds, alpha rises by 0.025 per
        // step and reaches 1 after 40 steps; MoveTowards lands on exactly 1, which the equality
        // check needs.
        if (_fadeIn)
        {
            // While fading in, the inventory toggle is forced off on each step, and the message
            // toggle only once the loading flag is set.
            _inventoryToggle.isOn = false;

            if (_messageToggle.isOn == true && _isLoadingScreen)
            {
                _messageToggle.isOn = false;
            }

            // The fade reaches 1 in 0.8 seconds; from then on the dungeon change is called every
            // fixed step while fading in.
            if (_fadeGroup.alpha == 1)
            {
                // Transport the Player Squad to the new dungeon
                __PlayerNetworkPeerSetup._current.Network_DungeonChange();
            }
            else
            {
                // If the fade group it not equal to 1 then we need to continue increasing the 'alpha' of the fade panel
                _fadeGroup.alpha = Mathf.MoveTowards(_fadeGroup.alpha, 1f, Time.deltaTime / 0.8f);
            }
        }
        else if (!_fadeIn && _isLoadingScreen)
        {
            // If the Fade Group == 0 we don't need anymore lerps and can deactivate
            if (_fadeGroup.alpha == 0)
            {
                // Set the "Load Screen" to False
                _isLoadingScreen = false;
                
                // Ends the intro dialog together with the loading screen, so the skip prompt stops
                // blinking.
                if (_isIntroDialog)
                {
                    _isIntroDialog = false;
                }
            }
            else
            {
                // If the fade group it not equal to 0 then we need to continue lowering the 'alpha' of the fade panel
                _fadeGroup.alpha = Mathf.MoveTowards(_fadeGroup.alpha, 0f, Time.deltaTime / 0.8f);
            }
        }
    }

    public void Init_LoadScreen()
    {
        _fadeIn = true;
        _fadeGroup.alpha = 0;

        _loadConeEffectObject.transform.position = Vector3.zero;

        _loadSwirlEffect.Clear();
        _loadIcoEffect.Clear();

        _loadSwirlEffect.Stop();
        _loadIcoEffect.Stop();

        _loadSwirlEffect.Play();
        _loadIcoEffect.Play();
        _loadCursorEffect.Play();

        // The loading flag is only set 0.02 seconds later, so the check below still sees the state
        // from before this call.
        Invoke("LoadScreen_Effect", 0.02f);

        _aSrc.Play();

        if (!_isLoadingScreen)
        {
            if (!__PlayerNetworkPeerSetup._current._hasSpawned_peer)
            {
                Player._mainPlayer._pSound.Play_WorldAuxSound(Player._mainPlayer._pSound._menuPopSfx);
                _newCharacterMessageGroup.gameObject.SetActive(true);

                _aSrc_introNoise.Stop();
                _aSrc_introNoise.pitch = UnityEngine.Random.Range(0.94f, 1.06f);
                
                // Schedules playback one sample period plus a random 0.01–0.09 second windup past
                // the current DSP time; at 48000 Hz that sample period is about 0.00002 seconds.
                double _sampleRateFactor = 1d/AudioSettings.GetConfiguration().sampleRate;
                float _randomExtraWindup = UnityEngine.Random.Range(0.01f, 0.09f);

                _aSrc_introNoise.PlayScheduled(AudioSettings.dspTime + _sampleRateFactor + _randomExtraWindup);

                _isIntroDialog = true;
            }
        }

        // Cursor movement is enabled 0.04 seconds in, after the loading flag is set.
        Invoke("AllowCursorMove", 0.04f);
    }

    public void LoadScreen_Effect()
    {
        _isLoadingScreen = true;
    }

    public void AllowCursorMove()
    {
        _loadInteractionBuffer = true;
    }

    public IEnumerator Init_IntroDialog()
    {
        // After 8.5 seconds, clears the interaction buffer and fade-in, which lets
        // Handle_FadeEffect fade the screen out.
        yield return new WaitForSeconds(8.5f);

        _loadInteractionBuffer = false;
        _fadeIn = false;
    }

    public void Disable_LoadScreen()
    {
        // Clearing the fade-in flag lets the fade group lerp back to clear while the loading screen is shown.
        _fadeIn = false;
        Init_LoadScreenDisable();
    }

    public void Init_LoadScreenDisable()
    {
        _loadInteractionBuffer = false;
    }
}
