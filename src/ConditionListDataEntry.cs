using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Icon cell for one status condition; Update drives Handle_ConditionData every frame.
/// </summary>
public class ConditionListDataEntry : MonoBehaviour
{
    [Header("Condition Cell ListData")]
    public ConditionData _conditionData;
    [SerializeField] public Image _conditionIcon;
    [SerializeField] public Image _conditionIconBackdrop;
    [SerializeField] public Image _conditionDurationFill;
    [SerializeField] public Text _conditionDurationCounter;
    [SerializeField] public CanvasGroup _canvasGroup;

    public bool _isHoveredOver;

    // Set when the HUD keeps this entry as a record of one condition icon (InGameUI.Add_ConditionListEntry).
    public GameObject _conditionIconInstance;
    public int _conditionIndex;      // index of the condition in the list the icon stands for
    public float _durationStep = 1;  // step the shown duration counts in

    // Shown by the target info display's condition icons.
    public string _condName;
    public float _conditionTime;
    public string _conditionDescription;

    public ConditionListDataEntry() { }

    // Readies a target condition icon: shown at full alpha, duration fill starting full.
    public void Init_ConditionListEntryUIPackage()
    {
        if (_canvasGroup != null) _canvasGroup.alpha = 1f;
        if (_conditionDurationFill != null) _conditionDurationFill.fillAmount = 1f;
        if (_conditionDurationCounter != null) _conditionDurationCounter.text = _conditionTime > 0 ? Mathf.CeilToInt(_conditionTime).ToString() : "";
    }

    // A record of one icon; the entry component on the icon itself gets the same data.
    public ConditionListDataEntry(ConditionData _data, GameObject _iconInstance, Image _icon, ConditionListDataEntry _iconEntry, float _step)
    {
        _conditionData = _data; _conditionIconInstance = _iconInstance; _conditionIcon = _icon; _durationStep = _step;
        if (_iconEntry != null) { _iconEntry._conditionData = _data; _iconEntry._conditionIconInstance = _iconInstance; _iconEntry._conditionIcon = _icon; _iconEntry._durationStep = _step; }
    }
    public void Update()
    {
        Handle_ConditionData();
    }

    public void Handle_ConditionData()
    {
    }

    public void FlashIcon()
    {
    }

    public void ToolTip_DisplayConditionInfo()
    {
    }

    public void OnDestroy()
    {
    }

    public void Disable_Tooltip()
    {
    }
}
