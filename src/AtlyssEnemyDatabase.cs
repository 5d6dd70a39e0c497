using UnityEngine;

/// <summary>
/// A pool of creeps that encounters pick from at random.
/// </summary>
[CreateAssetMenu(fileName = "enemyDatabase_", menuName = "ScriptableObjects/Game Logic/Enemy Database", order = 0)]
public class AtlyssEnemyDatabase : ScriptableObject
{
    [Header("Enemy Database")]
    public ScriptableCreep[] _creeps = new ScriptableCreep[0];
}
