/*
 * One row of the stats page per attribute. It shows the player's value for its attribute plus the
 * points tentatively put into it, and its up and down buttons move unspent attribute points
 * between the player's pool and the row. It also shows the attribute's tooltip. StatsMenuCell
 * creates the rows, hands each its player stats and attribute asset, and reads _pointsPutIn back
 * when projecting or applying.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class AttributeListDataEntry : ListDataEntry
{
    public GameManager _gm;
    public PlayerStats _pStats;
    
    [Header("Stats Cell ListData")]
    [SerializeField] public Image _attributeIcon;
    [SerializeField] public Text _attributeValueText;

    public Button _attributeButton_singlePoint;
    public Button _attributeButton_removePoint;

    public Animator _attributeAnimator;

    /// <summary>
    /// While this is set, the point buttons change no points; they only clear a held flag.
    /// </summary>
    public bool _isApplyingAttributePoints;
    
    public int _heldAttributeValue;
    public int _pointsPutIn; // points put on this stat per player pressing 'submit attribute changes'

    [SerializeField] public Vector2 _tooltipAnchorPos;

    public ScriptableStatAttribute _scriptableAttribute;

    public float _inputBuffer;
    public bool _heldUpPointButton;
    public bool _heldDownPointButton;

    [Header("Audio")]
    [SerializeField] public AudioSource _aSrc_upAttribute;
    [SerializeField] public AudioSource _aSrc_downAttribute;

    
    public void Update()
    {
    }

    public void Hold_UpPointButton(bool _isTrue)
    {
        _heldUpPointButton = _isTrue;
    }
    public void Hold_DownPointButton(bool _isTrue)
    {
        _heldDownPointButton = _isTrue;
    }


    /// <summary>
    /// Picks the attribute block value by the asset's abbreviation; an abbreviation that matches no
    /// case keeps the previously held value. The label adds the pending points, e.g. strength 12
    /// with 3 points put in shows 15.
    /// </summary>
    public void Handle_AttributeData()
    {
        switch (_scriptableAttribute._attributeAbr)
        {
            case "SVT": 
                _heldAttributeValue = _pStats._attributeBlock._STRENGTH; 
                break;
            
            case "CRD": 
                _heldAttributeValue = _pStats._attributeBlock._COORDINATION; 
                break;

            case "FCS": 
                _heldAttributeValue = _pStats._attributeBlock._FOCUS; 
                break;

            case "FIT": 
                _heldAttributeValue = _pStats._attributeBlock._FITNESS; 
                break;

            case "VIT": 
                _heldAttributeValue = _pStats._attributeBlock._VITALITY;
                break;
        }

        _attributeValueText.text = "" + (_heldAttributeValue +_pointsPutIn);
    }

    /// <summary>
    /// Moves one point from the player's pool to this row, so the pool plus every row's pending
    /// points stays the same total. With an empty pool, the error trigger plays instead and nothing
    /// moves.
    /// </summary>
    public void Init_ApplyAttributePoint()
    {
        if (!_isApplyingAttributePoints)
        {
            if (_pStats._currentAttributePoints > 0)
            {
                _aSrc_upAttribute.Play();
                _attributeAnimator.SetTrigger("normal");
                _pointsPutIn ++;

                _pStats._currentAttributePoints --;
            }
            else
            {
                _attributeAnimator.SetTrigger("error");
            }
        }

        _heldDownPointButton = false;
    }
    /// <summary>
    /// Returns one pending point to the pool. A row with no pending points cannot go below zero,
    /// and the error trigger plays instead.
    /// </summary>
    public void Init_RemoveAttributePoint()
    {
        if (!_isApplyingAttributePoints)
        {
            if (_pointsPutIn > 0)
            {
                _aSrc_downAttribute.Play();
                _attributeAnimator.SetTrigger("normal");
                _pointsPutIn --;

                _pStats._currentAttributePoints ++;
            }
            else
            {
                _attributeAnimator.SetTrigger("error");
            }
        }

        _heldUpPointButton = false;
    }

    public void Init_TooltipInfo()
    {
        // The tooltip stays hidden while a dialog is enabled; with no dialog manager at all, it is
        // shown.
        if (DialogManager._current == null || !DialogManager._current._isDialogEnabled)
        {
            ToolTipManager._current.Apply_GenericToolTip(_scriptableAttribute._attributeTooltip);
            ToolTipManager._current._genericToolTip.Enable_ToolTip();
            ToolTipManager._current._genericToolTip.Set_TooltipAnchorPos(_tooltipAnchorPos);
        }
    }
    public void Disable_TooltipInfo()
    {
        ToolTipManager._current._genericToolTip.Disable_ToolTip();
        ToolTipManager._current._genericToolTip._toolTipName.text = "";
    }
}
