/*
 * Links a quest to a trigger in a map instance and, on the server, turns a player's interaction
 * into quest progress. Server_NetTriggerRelation copies the quest and map instance from an
 * attached NetTrigger and stamps the quest tag onto this object and onto the quest's progression
 * entries. OnTriggerEnter only shows an interact message. Init_PickupItem does the work: it
 * matches the player's _questInteractTag against the quest's reward or objective tag, completes or
 * advances the quest, updates pattern progress, broadcasts a message and finally plays the client
 * effect through Rpc_InitEffect.
 */
using UnityEngine;
using Mirror;
using TMPro;
using System;

//A  quest trigger for quests.
//For quests; triggers quests' server sided once an entity has collided with this trigger or has interacted with it, rendering the quest complete.
public class QuestTrigger : NetworkBehaviour, IInteractable
{
    public MapInstance _mapInstance;

    [Header("Quest Trigger")]
    public ScriptableQuest _scriptQuest;

    [SerializeField]
    public string _questTriggerTag;

    [SerializeField]
    public Collider _triggerCollider;

    [SerializeField]
    public bool _interactTrigger;

    public bool _completedRequirements;


    /// <summary>
    /// When set, the first successful interaction clears it and destroys this object 15 seconds
    /// later.
    /// </summary>
    [SerializeField]
    public bool _questTriggerOnlyOnce;


    [Header("Invoke Net Trigger"), SerializeField]
    public NetTrigger _netTriggerToInvoke;

    [SerializeField]
    public QuestTriggerCondition _netTriggerType;

    [Header("Message")]
    public TriggerMessage _triggerMessage;

    [Header("Instance Pattern Quest")]
    public PatternInstanceManager _patternInstanceManager;

    /// <summary>
    /// None accepts any player; any other value requires the player's currentDifficulty to match.
    /// </summary>
    public ZoneDifficulty _difficultyRequirement;

    public bool _arenaSweepQuest;

    [Header("Display"), SerializeField]
    public GameObject _visualContainer;

    [SerializeField]
    public Animator _questTriggerAnimator;

    [SerializeField]
    public ParticleSystem[] _questTriggerParticles;

    [Space]
    [SerializeField]
    public AudioSource _aSrcOnInteract;

    [SerializeField]
    public bool _disableVisualIfNotOnQuest;

    // The tag an interacting player is sent under: the quest's reward tag for an interact trigger, else its objective tag.
    public string _receiveQuest => _scriptQuest == null ? _questTriggerTag : _interactTrigger ? _scriptQuest._rewardTriggerTag : _scriptQuest._objectiveTriggerTag;

    public override void OnValidate()
    {
        base.OnValidate();

        // In the editor, the GameObject's tag follows the quest's _questTriggerTag, so that tag
        // must exist in the project's tag list.
        if (_scriptQuest != null)
        {
            var _questTriggerTag = _scriptQuest._questTriggerTag;

            if (_questTriggerTag != null)
            {
                gameObject.tag = _questTriggerTag;
            }
        }
    }

    public void Update()
    {
        Handle_InteractTrigger();
    }

    #region Interact Quest Trigger
    /// <summary>
    /// An interact trigger keeps its collider on. Otherwise the collider is turned off each frame
    /// on clients, unless the attached NetTrigger is a proximity trigger, which keeps it on.
    /// </summary>
    [ClientCallback]
    //When the interact action is performed go ahead and process the quest trigger value.
    public void Handle_InteractTrigger()
    {
        if (_interactTrigger == true)
        {
            if (_triggerCollider.enabled == false)
            {
                _triggerCollider.enabled = true;
            }


        }
        else
        {
            if (_triggerCollider.enabled == true)
            {
                if (_netTriggerToInvoke != null)
                {

                    if (_netTriggerToInvoke._triggerType == QuestTriggerCondition.Proximity)
                    {
                        return;
                    }
                }

                _triggerCollider.enabled = false;

            }
        }
    }

    #endregion

    //Call this on start for server sided processing beginning at index 0; pull from the PlayerQuestController index to find which quest is to be triggered.
    //Initializes quest progression depending on what the tag is and what playerquestcontroller data index we are accessing.
    [ServerCallback]
    public void Server_NetTriggerRelation()
    {
        // Does nothing without a NetTrigger to invoke. The NetTrigger's quest replaces this one's
        // when it has one, so one of the two must set _scriptQuest.
        if (_netTriggerToInvoke != null)
        {
            _netTriggerToInvoke._mapInstance = _mapInstance;

            if (_netTriggerToInvoke._scriptQuest != null)
            {
                _scriptQuest = _netTriggerToInvoke._scriptQuest;
            }


            gameObject.tag = _scriptQuest._questTriggerTag;

            // Each progression entry gets this map instance and the quest tag as its identifier.
            foreach (var _quest in _scriptQuest._triggerQueryProgression)
            {
                if (_quest != null)
                {
                    _quest._mapInstance = _mapInstance;
                    _quest._questIdentifier = _scriptQuest._questTriggerTag;
                }
            }

            return;
        }
    }
    //Server sided processing.
    #region Detecting TriggerCollision
    [ServerCallback]
    public void OnTriggerEnter(Collider other)
    {
        // On entry, only an interact trigger does anything, showing its message to the player;
        // quest progress comes from Init_PickupItem.
        if (other.TryGetComponent(out QuestPlayerController _questCtrl))
        {
            if (_questCtrl != null)
            {
                if (_interactTrigger == true)
                {
                    if (_triggerMessage != null)
                    {
                        //You'll see the instructions so long as the destination is being shown.
                        _questCtrl.Init_EnableInteractiveMessage(_triggerMessage);
                    }
                }
            }
        }


    }

    [ServerCallback]
    public void Init_PickupItem(NetworkIdentity _netID)
    {
        if (_netID == null)
        {
            return;
        }

        // Only the first non-null progression entry is handled, because the closing break ends the
        // loop after it; the entry only gates the branches and supplies no data.
        if (_netID.TryGetComponent(out QuestPlayerController _questCtrl))
        {
            foreach (var _scriptableQuest in _scriptQuest._triggerQueryProgression)
            {
                if (_scriptableQuest != null)
                {

                    //Evaluate the input of the player and establish if the requirements of the quest or checkpoint / Reward has been completed.
                    if (_interactTrigger == true)
                    {
                        //Reward the player with quest rewards OR complete the quest on _questCtrl playerId if TriggerTag matches.
                        if (_scriptQuest != null)
                        {
                            var _rewardTag = _scriptQuest._rewardTriggerTag;
                            var _objectiveTag = _scriptQuest._objectiveTriggerTag;

                            // An interact trigger pays out only when the player's tag equals the
                            // quest's reward tag.
                            if (_questCtrl._questInteractTag == _rewardTag)
                            {
                                if (_scriptableQuest != null)
                                {
                                    // With no difficulty requirement, the quest completes at once;
                                    // the else branch runs the same steps after checking the
                                    // player's difficulty.
                                    if (_difficultyRequirement == ZoneDifficulty.None)
                                    {
                                        if (_arenaSweepQuest == true)
                                        {
                                            _questCtrl._arenaSweepCallback = true;
                                        }

                                        // Completion comes before the message and the pattern
                                        // update; a pattern quest breaks out below and so never
                                        // reaches the once-only removal.
                                        _questCtrl.Server_CompleteQuest(this);

                                        Init_SendTriggerMessage(false);
                                        Debug.Log($"Interacting with {_scriptQuest.name} on instance {_mapInstance.name}");

                                        //Only do this for instance pattern quests.
                                        if (_patternInstanceManager != null)
                                        {
                                            _questCtrl.Server_UpdatePatternProgression(_patternInstanceManager.name);

                                            // A pattern with a finish quest completes that quest
                                            // as well.
                                            if (_patternInstanceManager._instanceFinishQuest != null)
                                            {
                                                _questCtrl.Server_CompleteQuest(_patternInstanceManager._instanceFinishQuest);
                                            }

                                            break;
                                        }

                                        //Once per player! This includes the SP mode!
                                        if (_questTriggerOnlyOnce == true)
                                        {
                                            _questTriggerOnlyOnce = false;

                                            Debug.Log("Deleting quest trigger object.");
                                            Destroy(gameObject, 15f);
                                        }
                                    }
                                    else
                                    {
                                        //Make sure the listener is the right difficulty.
                                        if (_netID.TryGetComponent(out QuestPlayerController _questController))
                                        {
                                            if (_questController.currentDifficulty == _difficultyRequirement)
                                            {
                                                if (_arenaSweepQuest == true)
                                                {
                                                    _questCtrl._arenaSweepCallback = true;
                                                }

                                                _questCtrl.Server_CompleteQuest(this);

                                                Init_SendTriggerMessage(false);
                                                Debug.Log($"Interacting with {_scriptQuest.name} on instance {_mapInstance.name}");

                                                //Only do this for instance pattern quests.
                                                if (_patternInstanceManager != null)
                                                {
                                                    _questCtrl.Server_UpdatePatternProgression(_patternInstanceManager.name);

                                                    if (_patternInstanceManager._instanceFinishQuest != null)
                                                    {
                                                        _questCtrl.Server_CompleteQuest(_patternInstanceManager._instanceFinishQuest);
                                                    }

                                                    break;
                                                }


                                                //Once per player! This includes the SP mode!
                                                if (_questTriggerOnlyOnce == true)
                                                {
                                                    _questTriggerOnlyOnce = false;

                                                    Debug.Log("Deleting quest trigger object.");
                                                    Destroy(gameObject, 15f);
                                                }
                                            }
                                        }
                                    }

                                }
                            }

                        }

                    }
                    else
                    {
                        if (_scriptQuest != null)
                        {
                            var _rewardTag = _scriptQuest._rewardTriggerTag;
                            var _objectiveTag = _scriptQuest._objectiveTriggerTag;

                            // Non-interact triggers match the objective tag, advance the quest and
                            // send the completed message.
                            if (_questCtrl._questInteractTag == _objectiveTag)
                            {
                                if (_scriptableQuest != null)
                                {
                                    if (_difficultyRequirement == ZoneDifficulty.None)
                                    {
                                        //Check if the triggered quest is within the player quest log and if so; complete it.
                                        if (_scriptQuest != null)
                                        {
                                            _questCtrl.Server_AdvanceQuest();

                                            Init_SendTriggerMessage(true);
                                            Debug.Log($"Completing the quest {_scriptQuest.name} on instance {_mapInstance.name}");


                                            //Only do this for instance pattern quests.
                                            if (_patternInstanceManager != null)
                                            {
                                                _questCtrl.Server_UpdatePatternProgression(_patternInstanceManager.name);
                                                Debug.Log($"Updating {_questCtrl.questId} local pattern progression. Progress: {_questCtrl._zoneProgression[_patternInstanceManager._zone]}");


                                                // Once the zone's progression reaches
                                                // maxMissionCount, for example 3 of 3, the quest
                                                // advances a second time when the pattern has a
                                                // finish quest.
                                                if (_questCtrl._zoneProgression[_patternInstanceManager._zone] >= _patternInstanceManager._zone.maxMissionCount)
                                                {
                                                    if (_patternInstanceManager._instanceFinishQuest != null)
                                                    {
                                                        Debug.Log("Instance Pattern Finish Quest interacted with helloo??");

                                                        _questCtrl.Server_AdvanceQuest();
                                                    }
                                                }

                                                break;
                                            }

                                            //Once per player! This includes the SP mode!
                                            if (_questTriggerOnlyOnce == true)
                                            {
                                                _questTriggerOnlyOnce = false;

                                                Debug.Log("Deleting quest trigger object.");
                                                Destroy(gameObject, 15f);
                                            }

                                        }

                                    }

                                }

                            }

                        }

                    }

                    break;
                }

            }

            // The client effect runs for any player with a QuestPlayerController, whether or not a
            // tag matched.
            Rpc_InitEffect();

        }
    }

    //Client Function to send a quest completion message. Broadcast on server but not client.
    [ServerCallback]
    public void Init_SendTriggerMessage(bool _isCompletedRequirements)
    {
        // false sends the plain message and true sends the completed one; a missing message, or
        // text equal to "", sends nothing, and the map instance does the broadcast.
        if (_isCompletedRequirements == false)
        {
            if (_triggerMessage != null)
            {
                if (_triggerMessage._message != "")
                {

                    _mapInstance.Server_TriggerMessage(_triggerMessage._message, _triggerMessage._textColor);

                }
            }
        }
        else
        {

            if (_triggerMessage != null)
            {
                if (_triggerMessage._completedMessage != "")
                {

                    _mapInstance.Server_TriggerMessage(_triggerMessage._completedMessage, _triggerMessage._textColor);

                }
            }

        }

    }

    [ClientRpc]
    //For displaying any client effects in accordance with this interactable.
    public void Rpc_InitEffect()
    {
        // Plays the interact sound on every client, for interact triggers only.
        if (_interactTrigger == true)
        {
            if (_aSrcOnInteract != null)
            {
                _aSrcOnInteract.Play();
            }
        }


    }


    #endregion
}
