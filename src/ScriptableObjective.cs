using UnityEngine;

[CreateAssetMenu(fileName = "objective_", menuName = "ScriptableObjects/Game Logic/Objective", order = 1)]
public class ScriptableObjective : ScriptableObject
{
    [Header("Scriptable Objective")]
    public string _objectiveName;
    public ObjectiveType _objectiveType;
    public ScriptableItem _objectiveScriptItem;     // item to use up (cook, consume) for the objective
    public int _objectiveQuantity = 1;
}

public enum ObjectiveType { Standard, Cooking }
