/// <summary>
/// Time left before a persistent-damage hitbox may hurt the same target again.
/// </summary>
[System.Serializable]
public class DamageBuffer
{
    public float _dmgBuffer;
}
