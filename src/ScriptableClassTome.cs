using UnityEngine;

[CreateAssetMenuAttribute(fileName = "classTome_", menuName = "ScriptableObjects/Item/Consumables/Class Tome", order = 0)]
public class ScriptableClassTome : ScriptableConsumable
{
    [Header("Class Tome Consumable")]
    public ScriptablePlayerBaseClass _scriptableClass;
    public int _classTierApply;

    #region Override Methods
    public override bool CanUseConsumable(StatusEntity _statusEntity, bool _isButtonPrompt)
    {
        return true;
    }
    #endregion

    #region Integrated Methods
    /// <summary>
    /// Has an effect only on PlayerStats; other entities are ignored.
    /// </summary>
    public override void Use_Consumable(StatusEntity _statusEntity)
    {
        PlayerStats _pStats = _statusEntity.GetComponent<PlayerStats>();

        if (_pStats != null)
        {
            Apply_ClassTomeConsumable(_pStats);
        }
    }

    public void Apply_ClassTomeConsumable(PlayerStats _pStats)
    {
        // The tier is written to the shared class asset, so every holder of that asset sees the
        // new tier.
        _pStats._class = _scriptableClass;
        _pStats._class._currentTier = _classTierApply;
    }
    #endregion
}
