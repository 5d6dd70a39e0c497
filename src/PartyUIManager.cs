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
        var _objectClientScene = GetComponent<Player>().GetComponent<NetworkIdentity>().connectionToClient;
        var _setPartyObjectInstance = Instantiate(GetComponent<MainGUI>()._partyObjectPrefab);
        Helper.ClientAddNetIdentity(_setPartyObjectInstance, _objectClientScene);
        _setPartyObjectInstance.GetComponent<PartyObjectBehavior>().Server_SetPartyObject(GetComponent<Player>().GetComponent<PlayerNetworking>()._playerUsername, GetComponent<PlayerParty>().transferPartyOrId);
        _setPartyObjectInstance.GetComponent<PartyObjectBehavior>().Server_AddPartyMember_Extension(GetComponent<Player>().GetComponent<PlayerNetworking>()._playerUsername);
        _setPartyObjectInstance.GetComponent<PartyObjectBehavior>().Server_SetPartyObject_LocalID(this.name);
        _setPartyObjectInstance.GetComponent<PartyObjectBehavior>().Server_RefreshPartyMemberPackage();
        // Whispers the accept code so the party learns this member joined.
        _setPartyObjectInstance.GetComponent<PartyObjectBehavior>().Server_WhisperMessage(this.name, "PartyInviteAcceptCode", "<AcceptPartyMessage>", _setPartyObjectInstance.GetComponent<PartyObjectBehavior>().Get_LocalPlayerID());

        GetComponent<PlayerParty>().Cmd_Relay_SetPartyObject(_setPartyObjectInstance, name);

        PartyUIManager._current._aSrc.PlayOneShot(PartyUIManager._current._partyJoinSfx);
    }

    public void DeclinePartyInvite(){

        GetComponent<PlayerParty>().Init_PartyStateMessage(GetComponent<PlayerParty>()._playerInfo.playerID, GetComponent<Player>()._username, GetComponent<Player>()._username, ">> "+GetComponent<PlayerParty>().transferPartyForm.partyInfo.partyName+" Party invitation declined.");
        // Resets the pending party form after the decline message so a stale invite cannot be
        // accepted.
        GetComponent<PlayerParty>().transferPartyForm = new Party();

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

        var _setPartyPlayerGUIList = GetComponent<NetworkIdentity>().connectionToClient.identity.GetComponent<PlayerParty>()._playerPartyGUIList;

        // The inviter is taken from the first entry of the party GUI list; an empty list throws
        // here.
        _invitedByPrompt.text = "<color=#4df2be>"+_setPartyPlayerGUIList[0].GetComponent<Player>()._username+"</color>\ninvited you to join his group.";

        // Listeners are cleared first so repeated invites don't stack multiple accept or decline
        // handlers.
        _acceptInviteButton.onClick.RemoveAllListeners();
        _declineInviteButton.onClick.RemoveAllListeners();

        _acceptInviteButton.onClick.AddListener(() => AcceptPartyInvite());
        _declineInviteButton.onClick.AddListener(() => DeclinePartyInvite());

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
                GetComponent<Player>().GetComponent<PlayerMessaging>().Global_SystemMessageMaker("Prerequisite", "Requires to have a target in order to invite player into party.", 60);
                return;
            }

            var _setPartyPlayerGUIList = GetComponent<NetworkIdentity>().connectionToClient.identity.GetComponent<PlayerParty>()._playerPartyGUIList;

            // A non-null party name means this player already has a party form; only its leader
            // may invite.
            if(GetComponent<PlayerParty>().transferPartyForm.partyInfo.partyName != null){

                // Detect if target is within the leader's group, he/she can do the invite.
                if(_setPartyPlayerGUIList[0].GetComponent<Player>().GetComponent<PlayerParty>().transferPartyForm.partyInfo.partyName == GetComponent<PlayerParty>().transferPartyForm.partyInfo.partyName){

                    // Get Alpha Group Status
                    var _getTarPartyGroup = _setPartyPlayerGUIList[0].GetComponent<Player>();
                    if(_getTarPartyGroup.GetComponent<PlayerParty>().ConverterUtility_GetGroupStatus(_getTarPartyGroup.GetComponent<PlayerParty>()) != GroupStatus.Leader){
                        
                        GetComponent<Player>().GetComponent<PlayerMessaging>().Global_SystemMessageMaker("Prerequisite", "Requires Leader status to be able to invite other players.", 30);
                        return;
                    }

                    GetComponent<PlayerParty>().Server_SendPartyPacket(GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget.GetComponent<Player>(), GetComponent<PlayerParty>().transferPartyForm, "Server");
                }else{
                    
                    var tempPL = "" + GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget.GetComponent<Player>()._username;
                    GetComponent<Player>().GetComponent<PlayerMessaging>().Continues_GlobalMessage("Party", tempPL + " is not in the same group with you.", GetComponent<PlayerMessaging>()._sysBroadcastingTag);
                }
                
            }else if(GetComponent<PlayerParty>().transferPartyForm.partyInfo.partyName == null){

                // Form a Group
                if(_setPartyPlayerGUIList != null){
                    
                    // With one listed entry a new party is formed; with more, only the first entry
                    // may invite.
                    if(_setPartyPlayerGUIList.Count == 1){
                        GetComponent<PlayerParty>().Server_SendPartyPacket(GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget.GetComponent<Player>(), new Party(), "Server");
                    }else{
                        if(_setPartyPlayerGUIList[0] != this.gameObject){
                            
                            GetComponent<Player>().GetComponent<PlayerMessaging>().Global_SystemMessageMaker("Prerequisite", "Requires Leader status to be able to invite other players.", 30);
                            return;   
                        }else{
                            GetComponent<PlayerParty>().Server_SendPartyPacket(GetComponent<TargetInfoDisplayManager>()._setStatusEntityTarget.GetComponent<Player>(), new Party(), "Server");
                        }
                    }

                }else{
                    // A null list is reset through a command instead of inviting.
                    GetComponent<PlayerParty>().Cmd_Clear_PartyGUIList();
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
