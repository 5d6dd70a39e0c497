using UnityEngine;

/// <summary>
/// Base of the entries that menu cells list in their scroll views; _entrySlotIndex is the slot the
/// entry sits in.
/// </summary>
public class ListDataEntry : MonoBehaviour
{
    [Header("List Data Entry")]
    public int _entrySlotIndex;
}
