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
        // The reader takes the class at the tome's tier as a class request does: its class tag
        // and its own tier (not the shared class asset's).
        _pStats.Apply_RequestClass(_scriptableClass._className, _classTierApply);
    }
    #endregion
}
