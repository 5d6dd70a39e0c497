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

	[SpaceAttribute]
	public AudioClip _teleport;
	public AudioClip _warp;
	public AudioClip _attributeGlyph;
	public AudioClip _equipSound;
	public AudioClip _unEquipSound;
	public AudioClip _purchaseItemSound;
	public AudioClip _pickupKeySound;
	public AudioClip[] _generalSounds;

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
	/// Handled only remote player's ReCaching AudioSources
	/// </summary>
	public void ReCache_AudioSources()
	{
		_cachedAudioSources = gameObject.GetComponents<AudioSource>();
	}
}
