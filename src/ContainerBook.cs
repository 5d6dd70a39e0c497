using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Canvas-side book of UI assets: zone selection entries, condition icons and the floating damage
/// number prefab.
/// </summary>
public class ContainerBook : MonoBehaviour
{
    [System.Serializable]
    public class ZoneSelectionData
    {
        public string _zoneTitle;
        public Sprite _zoneIconSprite;
    }

    public struct ConditionIconAssets
    {
        public Sprite conditionIcon;
        public string conditionName;
        public string conditionDescription;
    }

    public List<ZoneSelectionData> _zoneSelectionDataList = new List<ZoneSelectionData>();
    public List<ScriptableCondition> _conditionBook = new List<ScriptableCondition>();
    public GameObject _floatDamageNumberObject;

    /// <summary>
    /// Icon, name and description of the condition at the given index of the book (empty when out
    /// of range).
    /// </summary>
    public ConditionIconAssets GenerateConditionIcon(int _index)
    {
        if (_index < 0 || _index >= _conditionBook.Count || _conditionBook[_index] == null)
            return new ConditionIconAssets { conditionName = string.Empty, conditionDescription = string.Empty };

        ScriptableCondition _condition = _conditionBook[_index];
        return new ConditionIconAssets
        {
            conditionIcon = _condition._conditionIcon,
            conditionName = _condition._conditionName,
            conditionDescription = _condition._conditionDescription
        };
    }
}
