public partial class PlayerStats
{
    // Point pools: at level 1 and gained per level (Check.Check_Stat), and the total last granted.
    public int _baseSkillPoints, _skillPointAmtStat, _boostSkillPoints;
    public int _baseStatPoints, _statPointAmtStat, _boostStatPoints;
    public int _boostStrength, _boostIntelligence, _boostDexterity, _boostVitality, _boostWisdom; // spent points as last granted back

    // Points spent per attribute: the tiers of the synced attribute slots in this order.
    public int _strength { get => Get_SpentPoints(0); set => Set_SpentPoints(0, value); }
    public int _intelligence { get => Get_SpentPoints(1); set => Set_SpentPoints(1, value); }
    public int _dexterity { get => Get_SpentPoints(2); set => Set_SpentPoints(2, value); }
    public int _vitality { get => Get_SpentPoints(3); set => Set_SpentPoints(3, value); }
    public int _wisdom { get => Get_SpentPoints(4); set => Set_SpentPoints(4, value); }

    public bool Check_AttributesEmpty()
    {
        for (int i = 0; i < _syncAttributes.Count; i++)
            if (_syncAttributes[i].attribTier > 0) return false;
        return true;
    }

    int Get_SpentPoints(int _index) => _index < _syncAttributes.Count ? _syncAttributes[_index].attribTier : 0;

    // Setting the spent points moves the attribute's value by the difference.
    void Set_SpentPoints(int _index, int _points)
    {
        if (_index >= _syncAttributes.Count) return;
        AttributeStruct _attribute = _syncAttributes[_index];
        _attribute._attributeValue -= _attribute.attribTier - _points;
        _attribute.attribTier = _points;
        _syncAttributes[_index] = _attribute;
    }
}
