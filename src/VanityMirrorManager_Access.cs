/*
 * Declares the vanity mirror's shared state: the single instance reachable through _current, the
 * race model that every edit writes to, and the UI controls the functions part reads and keeps in
 * step with that model.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Steamworks;

public partial class VanityMirrorManager : MonoBehaviour
{
	//	Reference
	public static VanityMirrorManager _current;

	//Scene references
	public Transform _raceModelDisplayContainer;

	/// <summary>
	/// Race looked up by name when the mirror opens; its skin texture groups back
	/// Apply_TextureValue.
	/// </summary>
	public ScriptablePlayerRace _scriptRace;
	/// <summary>
	/// Model that every customization call writes to and re-applies; Send_NewCharacterAppearance
	/// reads the final values from it.
	/// </summary>
	public PlayerRaceModel _setRaceModel;

	public RaceModelEquipDisplay _eD;
	/// <summary>
	/// Main player's visual, captured on open; the race name and the gender are read from it.
	/// </summary>
	public PlayerVisual _pVisual;

	[Header ("Vanity Mirror Management")]
	[SerializeField] public MenuElement _menuElement;
	public bool _initOpenWindow = false;
	[SerializeField] public Button _applyAppearanceButton;
	[SerializeField] public Text _illusionStoneQuantityCounter;
	[SerializeField] public Text _appearanceCostCounter;
	[SerializeField] public Toggle _clothesOffToggle;
	public int _currentAppearanceCost = 0;
	public int _illusionStoneCount;
	/// <summary>
	/// True while the menu is shown; Update closes the menu when the scene changes.
	/// </summary>
	public bool _isOpen = false;
	public bool _isRotatingDisplay = false;
	/// <summary>
	/// Set to 90 or -90 by the rotation buttons and back to 90 on reset; the sign gives the
	/// direction.
	/// </summary>
	public float _rotationValue = 90f;
	public bool _clothesOff = false;
	public bool _changedColor = false;
	public bool _changedHead = false;
	public bool _changedBody = false;

	[Header ("Customization Tabs")]
	[SerializeField] public MenuElement[] _customizationTabs;
	/// <summary>
	/// Index of the tab that Set_CustomizationTab last enabled.
	/// </summary>
	[SerializeField] public int _currentCustomizationTab;

	[Header ("Color Customization")]
	[SerializeField] public Image _bodyHueSliderImage;
	[SerializeField] public Image _hairHueSliderImage;
	[SerializeField] public Text _colorMiscTag;
	[SerializeField] public Slider _hueSlider;
	[SerializeField] public Slider _brightnessSlider;
	[SerializeField] public Slider _contrastSlider;
	[SerializeField] public Slider _saturationSlider;
	[Space]
	[SerializeField] public Toggle _hairIsBodyColorToggle;
	[SerializeField] public Slider _hairHueSlider;
	[SerializeField] public Slider _hairBrightnessSlider;
	[SerializeField] public Slider _hairContrastSlider;
	[SerializeField] public Slider _hairSaturationSlider;
	
	[SerializeField] public Slider _miscHueSlider;
	[SerializeField] public Slider _miscBrightnessSlider;
	[SerializeField] public Slider _miscContrastSlider;
	[SerializeField] public Slider _miscSaturationSlider;

	[Header ("Body Customization")]
	[SerializeField] public Slider _bodySlider_height;
	[SerializeField] public Slider _bodySlider_width;
	[SerializeField] public Slider _bodySlider_armWidth;
	[SerializeField] public Slider _bodySlider_chestSize;
	[SerializeField] public Slider _bodySlider_bellySize;
	[SerializeField] public Slider _bodySlider_bottomWidth;
	[SerializeField] public Toggle _leftHandedToggle;
	[SerializeField] public Image _chestIcon;
	[SerializeField] public Sprite _boobIcoSprite;
	[SerializeField] public Sprite _torsoIcoSprite;

	/// <summary>
	/// Flipped by ToggleBoobs, which also swaps _chestIcon between _boobIcoSprite and
	/// _torsoIcoSprite.
	/// </summary>
	public bool _displayBoobs = false;

	[Header ("Head Customization")]
	[SerializeField] public GameObject _earSelectorObj;
	[SerializeField] public GameObject _mouthSelectorObj;
	[SerializeField] public Text _miscTag;
	[SerializeField] public Slider _headSlider_headWidth;
	[SerializeField] public Slider _headSlider_muzzle;

	[Header ("Audio")]
	[SerializeField] public Slider _voicePitchSlider;
}
