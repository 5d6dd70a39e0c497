/*
 * A serializable set of settings fields. Defaults come only from field initializers: full screen,
 * a field of view of 60, camera sensitivity 1, and the shake, jiggle, under-water and name-tag
 * options switched on. Every other field starts at zero, false or null, so a new profile has all
 * volumes at 0 and every input binding null.
 */
using System;

/// <summary>
/// The user's settings as SettingsManager saves them (UserSettingProfile.txt under the persistent
/// data path): video, audio, input bindings (saved key strings), network / interface options.
/// </summary>
[Serializable]
public class SettingsProfile
{
    public string _hostName;

    // Video
    public bool _fullScreenToggle = true;
    /// <summary>
    /// The index fields select an entry in an option list. With no initializer, each one starts at
    /// 0, the first entry.
    /// </summary>
    public int _resolutionIndex;
    public int _AAIndex;
    public bool _vSyncToggle;
    public int _anisotropicTexturingIndex;
    public int _textureFilterSettingIndex;
    public int _textureQualitySettingIndex;
    public float _cameraFieldOfViewSize = 60f;
    public float _cameraSmoothingAmount;
    public float _cameraHPosChange;
    public float _cameraVPosChange;
    public int _cameraRenderDistanceIndex;
    public bool _cameraFlipHorizontal;
    public bool _cameraFlipVertical;
    public bool _underWaterEffectToggle = true;
    public bool _cameraShakeToggle = true;
    public bool _jiggleBones = true;
    public bool _limitProportions;
    public bool _createUnderClothes;

    // Audio
    public int _masterVolume;
    public int _gameVolume;
    public int _effects;
    public int _voiceVolume;
    public int _musicVolume;
    public int _ambience;
    public bool _mute;
    public bool _muteMusic;

    // Input
    public int _cameraSensitivity = 1;
    public int _inputAxisTypeIndex;
    public int _inputStrafeSettingIndex;
    public bool _inputStrafeWhileHoldingWeapon;
    public bool _inputStrafeWhileCastingOffensiveSkill;
    /// <summary>
    /// The bindings are stored as strings and stay null until they are set, so code that reads them
    /// must handle null.
    /// </summary>
    public string _inputForward, _inputBackward, _inputStrafeLeft, _inputStrafeRight, _inputRotateLeft, _inputRotateRight;
    public string _inputJump, _inputCrouch, _inputRun, _inputAction1, _inputAction2, _inputFocus, _inputFlagPvP, _inputInteract;
    public string _inputMenu, _inputMap, _inputPersona, _inputParty, _inputInventory, _inputSkills, _inputPartner, _inputChat;

    // Network / interface
    public bool _networkEnemyNameTagDisplay = true;
    public bool _networkDisplayHostTag = true;
    public bool _networkDisplayLocalNameTag = true;
    public bool _networkFlaggingOnEnter;
    public bool _hideDungeonMinimap;
    public bool _hideFPSCounter;
    public bool _hidePingCounter;
}
