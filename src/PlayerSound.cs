using UnityEngine;
using Mirror;

/// <summary>
/// This class is a component that handles all sound processing on a player prefab.
/// </summary>
public class PlayerSound : NetworkBehaviour
{
    public Player _player;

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

	public void Awake()
	{
		_cachedAudioSources = gameObject.GetComponents<AudioSource>();
	}

	public void Start ()
	{

	}

	public void Update()
	{
		Handle_AudioSourceCheck();
	}

	/// <summary>
	/// Cache Audio Prefs then check each component and assign a new reference if needed.
	/// </summary>
	public void Handle_AudioSourceCheck ()
	{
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

		AudioClip[] _clips = _source == _aSrcFootstep ? _footstepSounds : _source == _aSrcCombat ? _combatSounds : _generalSounds;
		if (_clips == null || _index < 0 || _index >= _clips.Length)
			return;

		if (_source == _aSrcFootstep)
			_source.pitch = Mathf.Clamp(_moveSpeedParam, 0.8f, 1.2f);
		_source.PlayOneShot(_clips[_index]);
	}

	/// <summary>
	/// Plays a clip from this player for everyone in the world (called on the server).
	/// </summary>
	[ClientRpc]
	public void Play_WorldAuxSound(AudioClip _clip)
	{
		if (_clip != null && _aSrcGeneral != null)
			_aSrcGeneral.PlayOneShot(_clip);
	}

	/// <summary>
	/// Handled only remote player's ReCaching AudioSources
	/// </summary>
	public void ReCache_AudioSources()
	{
		_cachedAudioSources = gameObject.GetComponents<AudioSource>();
	}
}
