/// <summary>
/// A skill a player knows, by asset name, with its rank (0 = not learned). Sent over the network.
/// </summary>
[System.Serializable]
public struct SkillStruct
{
    public string _skillName;
    public int _skillRank;

    public SkillStruct(string _name, int _rank)
    {
        _skillName = _name;
        _skillRank = _rank;
    }
}
