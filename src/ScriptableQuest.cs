using Mirror;
using UnityEngine;

[CreateAssetMenu(fileName = "quest_", menuName = "ScriptableObjects/Game Logic/Quest", order = 0)]
public class ScriptableQuest : ScriptableObject
{
    [Header("Scriptable Quest")]
    public string _questName;
    public QuestType _questType;
    public QuestSubType _questSubType;
    public string _questTriggerTag;                     //tag a quest trigger of this quest carries
    public string _rewardTriggerTag, _objectiveTriggerTag; //tags under which an interact trigger hands the quest in / a trigger advances it
    public bool _isRepeatable => _questType == QuestType.Repeatable;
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
    public QuestObjective[] _creepKillProgression = new QuestObjective[0];      //creeps to slay, one entry each
    public QuestObjective[] _triggerQueryProgression = new QuestObjective[0];   //quest triggers to reach, one entry each
    public QuestItemReward[] _questItemProgression = new QuestItemReward[0];    //items to gather, handed in on completion
    public QuestAura _questAura;                                               //aura held while the quest is active

    public int _questCreepKillCount => _creepKillProgression.Length;
    public int _questTriggerQueryCount => _triggerQueryProgression.Length;

    [Header("Quest Rewards")]
    [Range(0f, 9.9f)] public float _questExperiencePercentage;
    public int _questCurrencyReward;
    public QuestItemReward[] _questItemRewards = new QuestItemReward[0];

    // the currency reward split into copper, silver, gold and platinum (100 of one make one of the next)
    public int[] _moneyRewards => new int[] { _questCurrencyReward % 100, _questCurrencyReward / 100 % 100, _questCurrencyReward / 10000 % 100, _questCurrencyReward / 1000000 };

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
    [HideInInspector] public MapInstance _mapInstance;  //set at run time by the quest trigger serving this objective
    [HideInInspector] public string _questIdentifier;
}

//aura granted while a quest is held; _auraRemoveType[0]: removed when the quest is abandoned
[System.Serializable]
public class QuestAura
{
    public string _auraTag;
    public bool[] _auraRemoveType = new bool[1];
}
