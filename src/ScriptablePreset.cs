using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bundle of scriptable functions on a prefab (e.g. the conditions an item applies when used).
/// </summary>
public class ScriptablePreset : MonoBehaviour
{
    public List<ScriptablePreset> _listOfScriptableFunctions = new List<ScriptablePreset>();
}
