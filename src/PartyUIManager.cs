using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

public class PartyUIManager : MonoBehaviour
{
    public static PartyUIManager _current;

    [Header("Party UI Management")]
    [SerializeField]
    public CanvasGroup      _partyPanelGroup;
    public MenuElement      _partyInviteElement;
    public Text             _invitedByPrompt;
    public Button           _acceptInviteButton;
    public Button           _declineInviteButton;

    [Space]
    public PartyObjectBehavior _partyObject;
    public PartyUIDataEntry[] _partyDataEntries;
    public bool _hasCheckedParty;   // set once the party entries have been refreshed for the main player

    [Space]
    public Transform        _partyDataEntryContainer;
    public Transform        _emptyEntryContainer;

    [Header("Audio")]
    [SerializeField]
    public AudioSource      _aSrc;
    [SerializeField]
    public AudioClip        _partyFormSfx;
    [SerializeField]
    public AudioClip        _partyJoinSfx;
    [SerializeField]
    public AudioClip        _partyInviteSfx;

    public void Awake(){
        _current = this;
    }

    /// <summary>
    /// Creates a party object owned by this player's client connection, fills it, then relays it to
    /// the server.
    /// </summary>
    public void AcceptPartyInvite(){

        // Initialize member's party object
        var _objectClientScene = Player._mainPlayer;
        var _setPartyObjectInstance = _objectClientScene._invitedByPlayer != null ? _objectClientScene._invitedByPlayer._partyObject : null;
        if (_setPartyObjectInstance != null && NetworkServer.active && !_setPartyObjectInstance.isServer) NetworkServer.Spawn(_setPartyObjectInstance.gameObject, _objectClientScene.connectionToClient);
        if (_setPartyObjectInstance != null && _setPartyObjectInstance._partyLeaderPlayer == null) _setPartyObjectInstance._partyLeaderPlayer = _objectClientScene._invitedByPlayer;
        if (_setPartyObjectInstance != null) _setPartyObjectInstance.Cmd_AddPlayerToParty(_objectClientScene);
        _partyObject = _setPartyObjectInstance;
        _hasCheckedParty = _setPartyObjectInstance != null;
        // Tells the inviter's chat that this member joined.
        if (_objectClientScene._invitedByPlayer != null && _objectClientScene._invitedByPlayer._cB != null) _objectClientScene._invitedByPlayer._cB.New_ChatMessage(_objectClientScene._nickname + " joined the party.");

        if (_setPartyObjectInstance != null) _objectClientScene.Cmd_SetPartyInviteCondition(PartyInviteStatus.AcceptedInvite);
        _partyInviteElement.EnableElement(false);

        PartyUIManager._current._aSrc.PlayOneShot(PartyUIManager._current._partyJoinSfx);
    }

    public void DeclinePartyInvite(){

        Player._mainPlayer.Cmd_SetPartyInviteCondition(PartyInviteStatus.DeclinedInvite);
        // Resets the pending party form after the decline message so a stale invite cannot be
        // accepted.
        _partyInviteElement.EnableElement(false);

        #region Audio
        SoundEffect_Data soundEffect_Data = new SoundEffect_Data{

            _monoBehavior = this,
            _clip = PartyUIManager._current._partyInviteSfx,
            _volume = 1f,
            _pitch = 1.2f,

            _spread3D = 24f,
            _timeLength = 0.24f,
            _attach3D = false,
            _collection = false,

            _groupName = "SFX/PartyUIManager _partyInviteSfx",

        };
        GlobalHelper.PlaySFX(soundEffect_Data);
        #endregion
    }

    public void Init_PartyInviteWindow(){

        var _setPartyPlayerGUIList = new Player[] { Player._mainPlayer._invitedByPlayer };

        // The inviter is taken from the first entry of the party GUI list; an empty list throws
        // here.
        _invitedByPrompt.text = "<color=#4df2be>"+_setPartyPlayerGUIList[0].GetComponent<Player>()._nickname+"</color>\ninvited you to join his group.";

        // Listeners are cleared first so repeated invites don't stack multiple accept or decline
        // handlers.
        _acceptInviteButton.onClick.RemoveAllListeners();
        _declineInviteButton.onClick.RemoveAllListeners();

        _acceptInviteButton.onClick.AddListener(() => AcceptPartyInvite());
        _declineInviteButton.onClick.AddListener(() => DeclinePartyInvite());
        _partyInviteElement.EnableElement(true);

        #region Audio
        SoundEffect_Data soundEffect_Data = new SoundEffect_Data{

            _monoBehavior = this,
            _clip = PartyUIManager._current._partyInviteSfx,
            _volume = 1f,
            _pitch = 1f,

            _spread3D = 24f,
            _timeLength = 0.24f,
            _attach3D = false,
            _collection = false,

            _groupName = "SFX/PartyUIManager InviteMsg",

        };
        GlobalHelper.PlaySFX(soundEffect_Data);
        #endregion
    }

    public void Update () {
        Handle_PartyUIDisplay();
    }

    public void Handle_PartyUIDisplay () {
        // Input (Party invite on keyboard input)
        if (Input.GetKeyDown(KeyCode.U) && GetComponent<MainGUI>().GetSelectUIVal() == 2 && GetComponent<MainGUI>()._tabCanvasGroup.alpha > 0f) {

            if(GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget == null){
                Player._mainPlayer._cB.New_ChatMessage("Requires to have a target in order to invite player into party.");
                return;
            }

            var _setPartyPlayerGUIList = Player._mainPlayer._partyObject != null ? new System.Collections.Generic.List<Player>(Player._mainPlayer._partyObject._syncPartyPeers) : new System.Collections.Generic.List<Player> { Player._mainPlayer };

            // A non-null party name means this player already has a party form; only its leader
            // may invite.
            if(Player._mainPlayer._partyObject != null){

                // Detect if target is within the leader's group, he/she can do the invite.
                if(_setPartyPlayerGUIList.Count > 0 && _setPartyPlayerGUIList[0]._partyObject == Player._mainPlayer._partyObject){

                    // Get Alpha Group Status
                    var _getTarPartyGroup = _setPartyPlayerGUIList[0].GetComponent<Player>();
                    if(_getTarPartyGroup._partyObject._partyLeaderPlayer != null && _getTarPartyGroup._partyObject._partyLeaderPlayer != Player._mainPlayer){
                        
                        Player._mainPlayer._cB.New_ChatMessage("Requires Leader status to be able to invite other players.");
                        return;
                    }

                    Player._mainPlayer.Cmd_InviteToParty(GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget.GetComponent<Player>());
                }else{
                    
                    var tempPL = "" + GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget.GetComponent<Player>()._nickname;
                    Player._mainPlayer._cB.New_ChatMessage(tempPL + " is not in the same group with you.");
                }
                
            }else if(Player._mainPlayer._partyObject == null){

                // Form a Group
                if(_setPartyPlayerGUIList != null){
                    
                    // With one listed entry a new party is formed; with more, only the first entry
                    // may invite.
                    if(_setPartyPlayerGUIList.Count == 1){
                        Player._mainPlayer.Cmd_InviteToParty(GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget.GetComponent<Player>());
                    }else{
                        if(_setPartyPlayerGUIList[0] != Player._mainPlayer){
                            
                            Player._mainPlayer._cB.New_ChatMessage("Requires Leader status to be able to invite other players.");
                            return;   
                        }else{
                            Player._mainPlayer.Cmd_InviteToParty(GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget.GetComponent<Player>());
                        }
                    }

                }else{
                    // A null list is reset through a command instead of inviting.
                    _partyObject = null;
                }

            }
        }
    }

    // Function: Clears a party data entry on the UI
    public void Clear_PartyDataEntry(PartyUIDataEntry _entry){
        
        _entry._conditionInfoSection.text = null;

        // Hides the entry by alpha rather than deactivating it, so it keeps its layout place.
        _entry.GetComponent<CanvasGroup>().alpha = 0f;

        _entry.ResetMemberHasConditionFlags();

        _entry._hadConditionList.Clear();

        GlobalHelper.DeleteAllChildren(_entry._conditionIconContent);
    }
}
