/*
 * A UI panel that its callers push values into. The three change handlers send HP, MP and
 * experience pairs through one routine that sets a bar and its text. Display_AttributeStat pulls
 * attribute values and the level from the linked PlayerStats, and equipment names are appended to
 * one text field. _current holds the last instance to wake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stats panel of the local player: level, exp bar, attribute points and equipment lines.
/// </summary>
public class PlayerStats_Profile : MonoBehaviour
{
    public static PlayerStats_Profile _current;
    public PlayerStats _playerStats;

    [Header("Vitals")]
    public Image _hpBar;
    public TextMeshProUGUI _hpAmountText;
    public Image _mpBar;
    public TextMeshProUGUI _mpAmountText;

    [Header("Panel")]
    public GameObject _playerStatsContainer;
    public Image _profileClassPortrait;
    public TextMeshProUGUI _statusLV;
    public Image _expBar;
    public TextMeshProUGUI _expAmountText;

    [Header("Points")]
    public TextMeshProUGUI _skillPointsText;
    public TextMeshProUGUI _attributePointsText;
    public TextMeshProUGUI[] _attributeValueTexts = new TextMeshProUGUI[0];
    public int _attributeSlotCount;

    [Header("Equipment")]
    public TextMeshProUGUI _equipmentText;

    public void Awake()
    {
        _current = this;
    }

    /// <summary>
    /// Worked example: OnHPChange(45, 60) fills the HP bar to 0.75 and writes "45/60".
    /// </summary>
    public void OnHPChange(int _value, int _max) { Set_Bar(_hpBar, _hpAmountText, _value, _max); }
    public void OnMPChange(int _value, int _max) { Set_Bar(_mpBar, _mpAmountText, _value, _max); }
    public void OnEXPChange(int _value, int _max) { Set_Bar(_expBar, _expAmountText, _value, _max); }

    /// <summary>Fills a bar to value/max and writes "value/max" into its text.</summary>
    private void Set_Bar(Image _bar, TextMeshProUGUI _text, int _value, int _max)
    {
        // A max of 0 or less shows an empty bar instead of dividing by zero. The fill is clamped,
        // so 80 of 60 fills the bar completely while the text still reads "80/60", and a negative
        // value shows empty.
        if (_bar != null) _bar.fillAmount = _max > 0 ? Mathf.Clamp01((float)_value / _max) : 0f;
        if (_text != null) _text.text = _value + "/" + _max;
    }

    public void Adjust_SkillPoints(int _points)
    {
        if (_skillPointsText != null)
            _skillPointsText.text = _points.ToString();
    }

    public void Set_AttributePoints(int _slotCount)
    {
        _attributeSlotCount = _slotCount;
    }

    /// <summary>
    /// Writes the player's attribute values into the panel's attribute lines.
    /// </summary>
    public void Display_AttributeStat()
    {
        // With no stats linked, neither the attribute lines nor the level text are touched.
        if (_playerStats == null)
            return;
        // Attribute i goes to line i. The loop stops at the shorter of the two lists, so extra
        // lines keep their old text and extra attributes are not shown.
        for (int i = 0; i < _attributeValueTexts.Length && i < _playerStats._playerAttributes.Count; i++)
        {
            if (_attributeValueTexts[i] != null)
                _attributeValueTexts[i].text = _playerStats._playerAttributes[i]._attributeValue.ToString();
        }
        if (_statusLV != null)
            _statusLV.text = _playerStats._currentLevel.ToString();
    }

    /// <summary>
    /// Adds a line for an equipped item.
    /// </summary>
    public void Update_Profile_Equipment(ItemData _itemData, ScriptableEquipment _equipment)
    {
        if (_equipmentText == null || _itemData == null)
            return;
        // Each call appends a new line, and this class never clears the text. The equipment
        // asset's name is used when one is given, otherwise the item's name.
        _equipmentText.text += (_equipment != null ? _equipment.name : _itemData._itemName) + "\n";
    }
}
