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
