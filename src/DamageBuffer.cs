/// <summary>
/// A target a hitbox has hurt, and the time left before a persistent-damage hitbox may hurt it again.
/// </summary>
[System.Serializable]
public class DamageBuffer
{
    public UnityEngine.GameObject _hitEntity;
    public float _dmgBuffer;
}
