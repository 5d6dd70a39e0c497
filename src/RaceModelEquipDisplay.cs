using UnityEngine;

/// <summary>
/// Shows the gear a race model wears (armour pieces held on the hotbar) and the facial expression
/// indices set by its animation events.
/// </summary>
public class RaceModelEquipDisplay : MonoBehaviour
{
    [Header("Armor Display")]
    public GameObject[] _armorDisplays = new GameObject[0];
    public bool _armorsShown = true;

    [Header("Facial Expression")]
    public SkinnedMeshRenderer _faceMesh;
    public int _facialEyeIndex;
    public int _facialMouthIndex;
    [SerializeField] public int _mouthBlendShapeOffset = 5;

    /// Shows or hides every armour piece on the model (hidden while weapons are put away, e.g. in vanity mode).
    public void Toggle_AllHotbarArmors(bool _show)
    {
        _armorsShown = _show;
        foreach (GameObject _armor in _armorDisplays)
        {
            if (_armor != null)
                _armor.SetActive(_show);
        }
    }

    public void LateUpdate()
    {
        // the eye shapes come first on the face mesh, then the mouth shapes; the chosen one of each is fully weighted.
        if (_faceMesh == null)
            return;

        for (int i = 0; i < _mouthBlendShapeOffset; i++)
            _faceMesh.SetBlendShapeWeight(i, i == _facialEyeIndex ? 100f : 0f);
        for (int i = 0; i < _mouthBlendShapeOffset; i++)
            _faceMesh.SetBlendShapeWeight(_mouthBlendShapeOffset + i, i == _facialMouthIndex ? 100f : 0f);
    }
}
