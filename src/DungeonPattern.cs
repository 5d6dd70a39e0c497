using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up the pattern objects of a freshly loaded dungeon instance. With an entity limit the
/// objects are switched on in batches of that many per frame (Init_Iterator), otherwise all at once;
/// both hand the map's pattern manager over to pattern generation.
/// </summary>
public class DungeonPattern : MonoBehaviour
{
    [Header("Dungeon Pattern")]
    [SerializeField] public PatternInstanceManager _patternInstanceManager;
    [SerializeField] public List<GameObject> _patternEntities = new List<GameObject>();
    [SerializeField] public int _entityLimit;
    public int _entityCount;

    public IEnumerator Init_Iterator()
    {
        _entityCount = 0;
        int _batch = 0;
        foreach (GameObject _entity in _patternEntities)
        {
            if (_entity == null)
                continue;
            _entity.SetActive(true);
            _entityCount++;
            // Spreads the activation over frames: one frame per _entityLimit objects.
            if (++_batch >= _entityLimit)
            {
                _batch = 0;
                yield return null;
            }
        }
        Init_PatternSetup(true);
    }

    public void Init_PatternSetup(bool _entitiesActive)
    {
        if (!_entitiesActive)
        {
            _entityCount = 0;
            foreach (GameObject _entity in _patternEntities)
            {
                if (_entity == null)
                    continue;
                _entity.SetActive(true);
                _entityCount++;
            }
        }

        if (_patternInstanceManager == null)
            _patternInstanceManager = GetComponentInParent<PatternInstanceManager>();
        if (_patternInstanceManager != null)
            _patternInstanceManager._hostIterateObjects = true;
    }
}
