/*
 * Data for one action bar slot: the skill it holds, its icon, hotkey and cooldown images, and
 * per-resource counter objects with their texts and default colours. It has no behaviour of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionSlot : MonoBehaviour
{
    [HideInInspector]
    public ScriptableSkill _scriptSkill;
    public Image _skillIcon;
    public Text _actionSlotHotkey;
    public Image _skillCoolDown;
    public MenuElement _wepSwapIconElement;
    public GameObject _ammoCounterObject;
    public GameObject _manaCounterObject;
    public GameObject _healthCounterObject;
    public GameObject _staminaCounterObject;
    public Text _ammoCounter;
    public Text _manaCounter;
    public Text _healthCounter;
    public Text _staminaCounter;
    public bool _isInactive;
    public Color _defaultAmmoColor;
    public Color _defaultManaColor;
    public Color _defaultHealthColor;
    public Color defaultStaminaColor;
}
