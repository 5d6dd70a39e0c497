using UnityEngine;

/// <summary>
/// Random rolls shared by loot code.
/// </summary>
public static class RNG_Tools
{
    //chance in percent of each rarity, from Common up to Legendary
    public static readonly float[] _rarityWeights = { 60f, 25f, 10f, 3.5f, 1f, 0.5f };

    public static ItemRarity Calculate_RandomRarity()
    {
        float _roll = Random.Range(0f, 100f);

        for (int i = 0; i < _rarityWeights.Length; i++)
        {
            if (_roll < _rarityWeights[i])
                return (ItemRarity)i;

            _roll -= _rarityWeights[i];
        }
        return ItemRarity.Common;
    }
}
