/*
 * Base tooltip panel, shown and hidden through its CanvasGroup alpha; while fully visible it
 * follows the mouse each frame, offset by _toolTipAnchorCursor. Subclasses extend Update and
 * Disable_ToolTip to fill or clear their data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TooltipElement : MonoBehaviour
{
    [Header("Tooltip Element")]
    [SerializeField] public MenuElement _toolTipMenuElement;

    public Text  _toolTipName;
    public Text  _toolTipSubName;
    public Text  _toolTipDescription;
    public Image _toolTipIcon;
    
    [SerializeField] public Vector3 _toolTipAnchorCursor;
    [SerializeField] public float   _tooltipTime;

    public void Enable_ToolTip()
    {
        if (_toolTipMenuElement != null) _toolTipMenuElement._canvasGroup.alpha = 1;
    }

    public virtual void Disable_ToolTip()
    {
        if (_toolTipMenuElement != null) _toolTipMenuElement._canvasGroup.alpha = 0;
    }

    public virtual void Update()
    {
        if (_toolTipMenuElement != null)
        {
            // Only an alpha of exactly 1 counts as shown, so a panel mid-fade does not follow the
            // cursor.
            if (_toolTipMenuElement._canvasGroup.alpha == 1)
            {
                RectTransform _toolTipRect = _toolTipMenuElement.GetComponent<RectTransform>();
                if (_toolTipRect.transform.position + _toolTipAnchorCursor != (Input.mousePosition))
                {
                    // Mouse position is in screen pixels; a mouse at (400, 300) with an anchor of
                    // (10, -20, 0) places the panel at (410, 280).
                    _toolTipRect.transform.position = Input.mousePosition + _toolTipAnchorCursor;
                }
            }
        }
    }
    
    public void Set_TooltipAnchorPos(Vector3 _newPos)
    {
        _toolTipAnchorCursor = _newPos;
    }

    public IEnumerator Init_TooltipDisplay()
    {
        // Delayed show: waits _tooltipTime seconds, then sets alpha to 1.
        yield return new WaitForSeconds(_tooltipTime);
        
        Enable_ToolTip();
    }
}
