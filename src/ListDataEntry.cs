using TMPro;
using UnityEngine;

/// <summary>
/// Base of the entries that menu cells list in their scroll views; _entrySlotIndex is the slot the
/// entry sits in.
/// </summary>
public class ListDataEntry : MonoBehaviour
{
    [Header("List Data Entry")]
    public int _entrySlotIndex;

    // The entry's text lines (host console lists): its name, a number, an extra line and a tag.
    public TextMeshProUGUI _entryLiteral;
    public TextMeshProUGUI _entryIntegerValue;
    public TextMeshProUGUI _entryExtra;
    public string _entryMetaTag;

    public void Apply_EntryExtra(string _extra)
    {
        if (_entryExtra != null)
            _entryExtra.text = _extra;
    }
}
