using Mirror;
using UnityEngine;

[CreateAssetMenu(fileName = "quest_", menuName = "ScriptableObjects/Game Logic/Quest", order = 0)]
public class ScriptableQuest : ScriptableObject
{
    [Header("Scriptable Quest")]
    public string _questName;
    public QuestType _questType;
    public QuestSubType _questSubType;
    public Sprite _questIco;
    [TextArea(25, 25)] public string _questDescription;
    public string _questCompleteReturnMessage;

    [Header("Quest Requirements")]
    public int _questLevel;
    [Space]
    public ScriptablePlayerRace _raceRequirement; // Required race for the quest
    public ScriptablePlayerBaseClass _baseClassRequirement; // Required base class for a quest
    public ScriptableSkill _skillToHide; // If the player has the skill, it hides the quest.
    public bool _requireNoviceClass; // Whether or not to hide the quest depending on if they have chose a base class yet.
    public bool _autoFinishQuest; // Require NPC talk but auto mark it as complete
    [Space]
    public ScriptableQuest[] _preQuestRequirements; // Required pre quests in order to obtain this quest.

    [Header("Quest Objective")]
    public QuestItemReward _questObjectiveItem;
    /// <summary>
    /// Stored as a scene path string chosen through the Scene attribute.
    /// </summary>
    [Space, Scene]
    public string _scenePath;
    public QuestObjective _questObjective;

    [Header("Quest Rewards")]
    [Range(0f, 9.9f)] public float _questExperiencePercentage;
    public int _questCurrencyReward;
    public QuestItemReward[] _questItemRewards;

    [Header("Misc Params")]
    public bool _displayEndDemoPrompt;

    public void OnValidate()
    {

    }
}

public enum QuestType { Standard, Repeatable }

public enum QuestSubType { None, Class, Mastery }

//an item given as a quest reward, or an item the quest asks to be gained
[System.Serializable]
public class QuestItemReward
{
    public ScriptableItem _itemGained;
    public string _itemTag;
    public int _quantity;
    public int _quantityForCompletion;
    public string _itemProgressionMessage;
}

//a quest objective: creeps to kill or a trigger to reach
[System.Serializable]
public class QuestObjective
{
    public ScriptableCreep _creepBase;
    public int _quantityForCompletion;
    public string _killProgressionMessage;
    [Space]
    public QuestTrigger _questTrigger;
    public string _queryProgressionMessage;
}
