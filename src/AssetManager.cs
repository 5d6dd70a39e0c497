using UnityEngine;

/// <summary>
/// Holds the interface's shared icons: one per skill scaling type (indexed by ScalePower), for the
/// tooltips.
/// </summary>
public class AssetManager : MonoBehaviour
{
    public static AssetManager _current;

    [System.Serializable]
    public class SkillAsset
    {
        public Sprite _ico;
    }

    [Header("Skill Scaling Icons")]
    [SerializeField] public SkillAsset[] _skillAssets = new SkillAsset[0];

    public void Awake()
    {
        _current = this;
    }
}
