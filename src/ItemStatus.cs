using System.Collections.Generic;

// Enchant statuses an item stack carries (at most two: enchanted, then reenchanted).
[System.Serializable]
public class ItemStatus
{
    public List<StatusType> _status = new List<StatusType>();

    public ItemStatus() { }
    public ItemStatus(ItemStatus _copy) { if (_copy != null) _status = new List<StatusType>(_copy._status); }
}

// Kind of enchant stone applied to an item.
public enum StatusType { STRENGTH, AGILITY, FLUX }
