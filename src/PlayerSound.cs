/*
 * Plays a player's sounds through several audio sources, each with its own clip list.
 * Set_PlaySound picks the clip list from whichever source it is given, and Play_Pitched sets the
 * pitch before playing a one-shot. A fade-out coroutine lowers a source's volume, stops it and
 * then restores the volume. A ClientRpc lets the server play a clip on every client's copy of this
 * player. Awake caches all the AudioSources on the object, and the fade and vibra sounds read that
 * cache.
 */
using UnityEngine;
using Mirror;

/// <summary>
/// This class is a component that handles all sound processing on a player prefab.
/// </summary>
public class PlayerSound : NetworkBehaviour
{
    public Player _player;

	/// <summary>
	/// Filled in Awake and in ReCache_AudioSources; Init_VibraSound and Stop_AudioFadeTime read it.
	/// </summary>
	public AudioSource[] _cachedAudioSources;

	[HeaderAttribute("General Audio")]
	public AudioSource _aSrcGeneral;
	public AudioSource _aSrcJump;
	public AudioSource _aSrcCombat;
	public AudioSource _hurtAsrc;

	[SpaceAttribute]
	public AudioClip _teleport;
	public AudioClip _warp;
	public AudioClip _attributeGlyph;
	public AudioClip _equipSound;
	public AudioClip _unEquipSound;
	public AudioClip _purchaseItemSound;
	public AudioClip _pickupKeySound;
	public AudioClip[] _generalSounds;
	public AudioClip _menuPopSfx;
	public AudioClip[] _combatSounds;
	// movement speed of the owner, set by PlayerMove; footsteps are pitched with it.
	public float _moveSpeedParam = 1f;

	[HeaderAttribute("Footstep Audio")]
	public AudioSource _aSrcFootstep;
	public AudioClip _waterWalkStep;
	public AudioClip[] _footstepSounds;
	public AudioClip[] _landSounds;

	[HeaderAttribute("Water Enter/Exit Audio")]
	public AudioClip _waterEnter;
	public AudioClip _waterExit;

	[HeaderAttribute("Combat Audio")]
	public AudioClip _airAttackInitSound;
	public AudioClip _weaponQuickSwitchSfx;
	public AudioClip _knockbackSlapSfx;
	public AudioClip _lowHealthPulseSfx;
	public AudioClip _lowHealthWarning;
	public AudioClip _pvpFlagSound;
	public AudioClip _pvpOffSound;

	[HeaderAttribute("Targeting Audio")]
	public AudioSource _aSrcTargeting;
	public AudioClip _lockonSound;
	public AudioClip _lockoutSound;

	[HeaderAttribute("Character Voice Audio")]

	//SyncVar for character voice pitch
	[SyncVar]
	public float _voicePitch;

	[HeaderAttribute("Lexicon Audio")]
	public AudioSource _aSrcLexicon;
	public AudioClip _lexiconBell;
	public AudioClip _lexiconOpen;
	public AudioClip _lexiconClose;

	[HeaderAttribute("Interaction Audio")]
	public AudioSource _aSrcItemPickup;
	public AudioSource _aSrcInteractBlip;
	public AudioClip _portalInteract;

	[HeaderAttribute("Quest Audio")]
	public AudioClip _questAcceptSfx;
	public AudioClip _questTurnInSfx;
	public AudioClip _questAbandonSfx;
	public AudioClip _questProgressTick;
	public AudioClip _questProgressComplete;

	//finally having an AudioSource of its own.
	[HeaderAttribute("Dynamic UI")]
	public AudioSource _aSrcPlayerUI;
	public AudioClip _systemMenuGlideIn;
	public AudioClip _interfaceConfirm;
	public AudioClip _interfaceCancel;

	// pitches that neutral (non-combat) sounds are played at; index 0 is the plain pitch.
	public float[] _pitchDividers = { 1f, 0.9f, 0.8f, 1.1f, 1.2f, 0.7f, 1.3f, 0.6f, 1.4f, 1.5f };

	public void Awake()
	{
		// Caches every AudioSource on this object; sources added later appear only after
		// ReCache_AudioSources.
		_cachedAudioSources = gameObject.GetComponents<AudioSource>();
	}

	public void Start ()
	{

	}

	public void Update()
	{
		// Runs the source check every frame.
		Handle_AudioSourceCheck();
	}

	/// <summary>
	/// Cache Audio Prefs then check each component and assign a new reference if needed.
	/// </summary>
	public void Handle_AudioSourceCheck ()
	{
		// If the targeting source is missing, it takes the first AudioSource on the object.
		if (!_aSrcTargeting)
		{
			_aSrcTargeting = GetComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Plays clip `_index` of the list that belongs to the given source (footsteps, jump/general or
	/// combat sounds); an index outside the list plays nothing.
	/// </summary>
	public void Set_PlaySound(AudioSource _source, int _index)
	{
		if (_source == null)
			return;

		// The list is chosen by which source was passed: footsteps, combat, or general clips for
		// the jump and any other source.
		AudioClip[] _clips = _source == _aSrcFootstep ? _footstepSounds : _source == _aSrcCombat ? _combatSounds : _generalSounds;
		if (_clips == null || _index < 0 || _index >= _clips.Length)
			return;

		// Footsteps are pitched by movement speed, limited to 0.8 to 1.2. For example, a speed of
		// 1.5 plays at pitch 1.2.
		if (_source == _aSrcFootstep)
			_source.pitch = Mathf.Clamp(_moveSpeedParam, 0.8f, 1.2f);
		// Other sources keep whatever pitch was last set on them, for example by Play_Pitched.
		_source.PlayOneShot(_clips[_index]);
	}

	/// <summary>
	/// Plays a clip from this player for everyone in the world (called on the server).
	/// </summary>
	[ClientRpc]
	public void Play_WorldAuxSound(AudioClip _clip)
	{
		// Runs on every client, so everyone hears the clip from this player's general source.
		if (_clip != null && _aSrcGeneral != null)
			_aSrcGeneral.PlayOneShot(_clip);
	}

	/// <summary>Landing / impact sounds: plays the land clip of the action on the jump source.</summary>
	public void Send_NeutralSound(NeutralPlayerSoundAction _action)
	{
		// The action's enum value is the land clip index: SoftImpact 0, HardImpact 1, played at
		// pitch 1.
		Play_Pitched(_aSrcJump, _landSounds, (int)_action, _pitchDividers[0]);
	}

	/// <summary>Plays general clip `_index` at the given pitch on the general source.</summary>
	public void Send_NeutralSound(float _pitch, short _index)
	{
		// Plays general clip _index at the given pitch.
		Play_Pitched(_aSrcGeneral, _generalSounds, _index, _pitch);
	}

	/// <summary>Plays the pvp flag sound at the given pitch on cached source `_index` (the general source when there is none).</summary>
	public void Init_VibraSound(float _pitch, int _index)
	{
		// An index outside the cache, or a missing cache, falls back to the general source.
		AudioSource _src = _cachedAudioSources != null && _index >= 0 && _index < _cachedAudioSources.Length ? _cachedAudioSources[_index] : _aSrcGeneral;
		Play_Pitched(_src, new[] { _pvpFlagSound }, 0, _pitch);
	}

	public void Handle_ItemSound(SoundAction _action)
	{
		if (_aSrcGeneral != null)
			_aSrcGeneral.PlayOneShot(_action == SoundAction.Base_Equip ? _equipSound : _unEquipSound);
	}

	public void Play_2DSound(AudioClip _clip)
	{
		if (_clip != null && _aSrcPlayerUI != null)
			_aSrcPlayerUI.PlayOneShot(_clip);
	}

	public void Play_InterfaceConfirm() => Play_2DSound(_interfaceConfirm);
	public void Play_InterfaceCancel() => Play_2DSound(_interfaceCancel);

	void Play_Pitched(AudioSource _source, AudioClip[] _clips, int _index, float _pitch)
	{
		// Skips a missing source, list or clip, and any index out of range, without throwing.
		if (_source == null || _clips == null || _index < 0 || _index >= _clips.Length || _clips[_index] == null)
			return;
		// The pitch stays on the source after this clip, so later plays on it keep the same pitch
		// unless something sets it again.
		_source.pitch = _pitch;
		_source.PlayOneShot(_clips[_index]);
	}

	/// <summary>Fades the general source (and with `_allSources` every cached source) out over `_time`, then stops it.</summary>
	public void Stop_AudioFadeTime(float _time, bool _allSources)
	{
		// Each source fades in its own coroutine, so all of them fade at the same time.
		foreach (AudioSource _src in _allSources ? _cachedAudioSources : new[] { _aSrcGeneral })
			if (_src != null)
				StartCoroutine(FadeOut(_src, _time));
	}

	System.Collections.IEnumerator FadeOut(AudioSource _src, float _time)
	{
		// The starting volume is saved so it can be restored after stopping.
		float _start = _src.volume;
		for (float t = 0; t < _time; t += Time.deltaTime)
		{
			// A linear fade. For example, from a volume of 0.8 over 2 s, the volume is 0.4 at 1 s;
			// a time of 0 or less skips straight to stopping.
			_src.volume = Mathf.Lerp(_start, 0, t / _time);
			yield return null;
		}
		// After stopping, the original volume is restored, so the next clip plays at full level.
		_src.Stop();
		_src.volume = _start;
	}

	/// <summary>
	/// Handled only remote player's ReCaching AudioSources
	/// </summary>
	public void ReCache_AudioSources()
	{
		// Refreshes the cache so that sources added since Awake are included.
		_cachedAudioSources = gameObject.GetComponents<AudioSource>();
	}
}

/// <summary>Neutral (non-combat) player sounds; the value is the index into the land clips.</summary>
public enum NeutralPlayerSoundAction { SoftImpact, HardImpact }
