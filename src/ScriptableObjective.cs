using UnityEngine;

[CreateAssetMenu(fileName = "objective_", menuName = "ScriptableObjects/Game Logic/Objective", order = 1)]
public class ScriptableObjective : ScriptableObject
{
    [Header("Scriptable Objective")]
    public ObjectiveType _objectiveType;
    public ScriptableItem _objectiveScriptItem;     // item to use up (cook, consume) for the objective
}

public enum ObjectiveType { Standard, Cooking }
