using UnityEngine;
using Mirror;

public partial class NetTrigger
{
    [Header("Quest Relation")]
    public MapInstance _mapInstance; // instance the trigger stands in, set by its quest group or quest trigger
    public ScriptableQuest _scriptQuest; // quest this trigger serves, handed on to a quest trigger that invokes it
    public QuestTriggerCondition _triggerType; // a proximity trigger keeps the invoking quest trigger's collider on
}
