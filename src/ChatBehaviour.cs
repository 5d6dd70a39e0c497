/*
 * Runs a player's chat over the network. The owning client types into the input field, and a
 * command carries the text and channel to the server. The server either answers a slash command or
 * broadcasts the line to every client through an RPC. Each client writes received lines into the
 * static _current instance, which is the local player's chat, so all lines land in one chat box.
 * The sender's own object also shows the text over its head. The channel is a SyncVar set only by
 * the server; its hook copies it into _setChatChannel, which drives the dock buttons and the
 * overhead text color.
 */
using System;
using System.Collections.Generic;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChatBehaviour : NetworkBehaviour
{
	/// <summary>
	/// The byte values follow declaration order, and Update maps each one to an entry of
	/// _chatChannelColors.
	/// </summary>
	public enum ChatChannel : byte
	{
		GLOBAL,
		ZONE,
		CHANNEL_ONE,
		CHANNEL_TWO
	}

	public static ChatBehaviour _current;

	public Player _player;

	public PlayerVisual _pVisual;

	public PlayerSound _pSound;

	[Header("Debug")]
	public bool _debugModeEnabled;

	[Header("Chat Behavior Params")]
	[SerializeField]
	public GameObject _chatCanvasObject;

	[SerializeField]
	public GameObject _chatBubble;

	[SerializeField]
	public TextMeshPro _chatTm;

	public bool _focusedInChat;

	public float _chatBubbleBuffer;

	[Header("Chat Canvas Groups")]
	[SerializeField]
	public CanvasGroup[] _chatTextGroups;

	[SerializeField]
	public CanvasGroup _chatboxTextGroup;

	[SerializeField]
	public CanvasGroup _gameLogicGroup;

	[Header("Chat Channel Dock")]
	[SyncVar(hook = "On_ChannelSwitch")]
	public ChatChannel _syncChatChannel;

	[SerializeField]
	public ChatChannel _setChatChannel;

	[SerializeField]
	public GameObject _chatChannelDockObject;

	[SerializeField]
	public Button _channelButton_global;

	[SerializeField]
	public Button _channelButton_map;

	[SerializeField]
	public Button _channelButton_num01;

	[SerializeField]
	public Button _channelButton_num02;

	/// <summary>
	/// Indexed by channel in Update: GLOBAL picks 0, ZONE 1, CHANNEL_ONE 2 and CHANNEL_TWO 3.
	/// </summary>
	[SerializeField]
	public Color[] _chatChannelColors = new Color[5]
	{
		new Color(0.2546f, 0.6882f, 1f, 1f),
		new Color(0.7585f, 1f, 0.7801f, 1f),
		new Color(0.6982f, 0.5244f, 1f, 1f),
		new Color(0.8278f, 0.4803f, 1f, 1f),
		new Color(1f, 0.9346f, 0.6909f, 1f)
	};

	public readonly List<ChatBehaviour> _foundPeers = new List<ChatBehaviour>();

	[Header("UI Elements")]
	[SerializeField]
	public InputField _chatInput;

	// The skill picked in the skills menu for a preview in the chat box; the menu's cancel clears it.
	public ScriptableSkill _selectedSkill;
	public void Set_Preview(ScriptableSkill _skill) { _selectedSkill = _skill; }

	[SerializeField]
	public TextMeshProUGUI _chatText;

	[SerializeField]
	public Text inputPlaceHolderText;

	[Space]
	[SerializeField]
	public Text _triggerMessageText;

	public float _triggerMessageBuffer;

	[Header("Chat Line Thresholds")]
	[SerializeField]
	public int _maxChatboxLines;

	public List<string> _chatMessages = new List<string>();

	public string _lastMessage;

	[Space]
	public float _textFadeTimer;

	public float _inputBuffer;

	[Header("Game Logic Feed")]
	[SerializeField]
	public Text _gameMessageText;

	[SerializeField]
	public int _maxGameLogicLines;

	public List<string> _gameLogicMessages = new List<string>();

	[Header("Player Emotes")]
	[SerializeField]
	public ScriptableEmoteList _scriptableEmoteList;

	public float _emoteBuffer;

	[Header("Audio")]
	public AudioSource aSrc;

	public AudioSource _pVoiceASrc;

	[SerializeField]
	public AudioClip _loginSfx;

	[SerializeField]
	public AudioClip _focusInputSfx;

	[SerializeField]
	public AudioClip _msgSfx;

	[SerializeField]
	public AudioClip _typeSfx;

	[SerializeField]
	public AudioClip _triggerMessageSfx;

	public int _setEmoteIndex;

	public static event Action<string> OnChatMessage;

	public void On_ChannelSwitch(ChatChannel _old, ChatChannel _new)
	{
		// The channel the server set is the one this chat now sends on and shows.
		_setChatChannel = _new;
		Client_HandleChannelDockDisplay();
	}

	public void Awake()
	{
		// _current is the local player's chat: a remote player's chat spawning later leaves it be.
		if (_current != null && _current.isLocalPlayer) return;
		_current = this;
	}

	public void OnClick_GlobalChannel()
	{
		_chatBubble.SetActive(value: true);
		Cmd_SetChatChannel(ChatChannel.GLOBAL);
	}

	public void OnClick_ZoneChannel()
	{
		_chatBubble.SetActive(value: true);
		Cmd_SetChatChannel(ChatChannel.ZONE);
	}

	/// <summary>
	/// The two numbered channels need a party; without a party object the click does nothing.
	/// </summary>
	public void OnClick_ChannelOne()
	{
		if (_player._partyObject != null)
		{
			_chatBubble.SetActive(value: true);
			Cmd_SetChatChannel(ChatChannel.CHANNEL_ONE);
		}
	}

	public void OnClick_ChannelTwo()
	{
		if (_player._partyObject != null)
		{
			_chatBubble.SetActive(value: true);
			Cmd_SetChatChannel(ChatChannel.CHANNEL_TWO);
		}
	}

	/// <summary>
	/// Runs on the server; the SyncVar hook then carries the new channel to the clients.
	/// </summary>
	[Command]
	public void Cmd_SetChatChannel(ChatChannel _chatChannel)
	{
		_syncChatChannel = _chatChannel;
	}

	/// <summary>
	/// Only the owning client gets authority, so only that client's chat canvas is switched on.
	/// </summary>
	public override void OnStartAuthority()
	{
		Display_Chat(_isTrue: true);
	}

	[ClientCallback]
	public void Display_Chat(bool _isTrue)
	{
		if (_isTrue)
		{
			_chatCanvasObject.SetActive(value: true);
		}
		else
		{
			_chatCanvasObject.SetActive(value: false);
		}
	}

	[Command]
	public void Cmd_DisplayChatBubble(bool _isTrue)
	{
		// On the server the RPC goes out only when the requested state differs from the bubble's
		// state on the server's copy, and each change restarts the 3 second bubble buffer.
		if (_isTrue != _chatBubble.activeSelf)
		{
			_chatBubbleBuffer = 3f;
			Rpc_DisplayChatBubble(_isTrue);
		}
	}

	[ClientRpc]
	public void Rpc_DisplayChatBubble(bool _isTrue)
	{
		if (_isTrue)
		{
			_chatBubble.SetActive(value: true);
		}
		else
		{
			_chatBubble.SetActive(value: false);
		}
	}

	public void Update()
	{
		// Without the input field or the placeholder text this instance does nothing each frame.
		if (!(_chatInput != null) || !(inputPlaceHolderText != null))
		{
			return;
		}
		if (_chatBubbleBuffer > 0f)
		{
			_chatBubbleBuffer -= Time.deltaTime;
		}
		if (_chatTm != null && _chatChannelColors.Length != 0)
		{
			_chatTm.color = _chatChannelColors[_setChatChannel switch
			{
				ChatChannel.GLOBAL => 0, 
				ChatChannel.ZONE => 1, 
				ChatChannel.CHANNEL_ONE => 2, 
				ChatChannel.CHANNEL_TWO => 3, 
				_ => 0, 
			}];
		}
		// The input handler runs before the focus checks below, so they see this frame's focus
		// state.
		Client_HandleChannelDockDisplay();
		Client_HandleChatboxUpdate();
		Client_HandleChatInput();
		// Focus keeps the chat visible: if the fade had already hidden it (timer under 0.1), the
		// groups go back to full alpha. While focused, the timer is held at 3 seconds.
		if (_focusedInChat)
		{
			if ((double)_textFadeTimer < 0.1)
			{
				StopAllCoroutines();
				CanvasGroup[] chatTextGroups = _chatTextGroups;
				foreach (CanvasGroup obj in chatTextGroups)
				{
					obj.alpha = 1f;
				}
				_chatboxTextGroup.alpha = 1f;
				_gameLogicGroup.alpha = 1f;
			}
			_textFadeTimer = 3f;
			_triggerMessageText.text = "";
		}
		// While in the chat field, matching the last sent text refocuses the input and opens a 5 second
		// window for the help placeholder.
		if (_focusedInChat && _lastMessage == _chatInput.text)
		{
			_inputBuffer = 5f;
			EventSystem.current.SetSelectedGameObject(_chatInput.gameObject, null);
			inputPlaceHolderText.text = "Type /help for Chat Guide";
		}
		// The placeholder hint lasts until this buffer drops below 0.2; then the last message is
		// forgotten and the default text returns.
		if (_inputBuffer > 0f)
		{
			_inputBuffer -= Time.deltaTime;
			if ((double)_inputBuffer < 0.2)
			{
				_lastMessage = "";
				inputPlaceHolderText.text = "Type Something Here";
			}
		}
		// When not focused, the timer runs down, and at 0.1 or less every chat group is hidden.
		if (_textFadeTimer > 0f)
		{
			_textFadeTimer -= Time.deltaTime;
			if ((double)_textFadeTimer <= 0.1 && !_focusedInChat)
			{
				CanvasGroup[] chatTextGroups = _chatTextGroups;
				foreach (CanvasGroup canvasGroup in chatTextGroups)
				{
					canvasGroup.alpha = 0f;
				}
				_chatboxTextGroup.alpha = 0f;
				_gameLogicGroup.alpha = 0f;
			}
		}
		// A trigger message counts down only while it is shown, and it is cleared once its buffer
		// falls below 0.2.
		if (_triggerMessageText.text != "")
		{
			_triggerMessageBuffer -= Time.deltaTime;
			if ((double)_triggerMessageBuffer < 0.2)
			{
				_triggerMessageText.text = "";
			}
		}
	}

	/// <summary>
	/// Reads the channel from _current but sets this instance's buttons. The button of the current
	/// channel is made non-interactable, its parent group is shown at full alpha and the dock
	/// opens; the other buttons stay clickable.
	/// </summary>
	[ClientCallback]
	public void Client_HandleChannelDockDisplay()
	{
		if (!_current.isLocalPlayer)
		{
			return;
		}
		if (_current._setChatChannel == ChatChannel.GLOBAL)
		{
			_channelButton_map.interactable = _channelButton_num01.interactable = _channelButton_num02.interactable = true;
			// On GLOBAL the dock opens only when Check returns a chat component. Otherwise the
			// global group is made invisible, moved to the first sibling slot and stops catching
			// raycasts, and the dock closes.
			ChatBehaviour currentModifierChatComponent = Check.Get_CurrentModifierChatComponent();
			if (currentModifierChatComponent != null)
			{
				_channelButton_global.interactable = false;
				_channelButton_global.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
				_channelButton_global.transform.parent.GetComponent<CanvasGroup>().alpha = 1f;
				_channelButton_global.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = true;
				_chatChannelDockObject.SetActive(value: true);
			}
			else
			{
				_channelButton_global.interactable = true;
				_channelButton_global.transform.parent.GetComponent<CanvasGroup>().alpha = 0f;
				if (_channelButton_global.transform.parent.GetSiblingIndex() != 0)
				{
					_channelButton_global.transform.parent.SetSiblingIndex(0);
				}
				if (_channelButton_global.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts)
				{
					_channelButton_global.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
				}
				_chatChannelDockObject.SetActive(value: false);
			}
		}
		else if (_current._setChatChannel == ChatChannel.ZONE)
		{
			_channelButton_global.interactable = _channelButton_num01.interactable = _channelButton_num02.interactable = true;
			_channelButton_map.interactable = false;
			_channelButton_map.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
			_channelButton_map.transform.parent.GetComponent<CanvasGroup>().alpha = 1f;
			_channelButton_map.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = true;
			_chatChannelDockObject.SetActive(value: true);
		}
		else if (_current._setChatChannel == ChatChannel.CHANNEL_ONE)
		{
			_channelButton_global.interactable = _channelButton_map.interactable = _channelButton_num02.interactable = true;
			_channelButton_num01.interactable = false;
			_channelButton_num01.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
			_channelButton_num01.transform.parent.GetComponent<CanvasGroup>().alpha = 1f;
			_channelButton_num01.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = true;
			_chatChannelDockObject.SetActive(value: true);
		}
		else if (_current._setChatChannel == ChatChannel.CHANNEL_TWO)
		{
			_channelButton_global.interactable = _channelButton_map.interactable = _channelButton_num01.interactable = true;
			_channelButton_num02.interactable = false;
			_channelButton_num02.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
			_channelButton_num02.transform.parent.GetComponent<CanvasGroup>().alpha = 1f;
			_channelButton_num02.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = true;
			_chatChannelDockObject.SetActive(value: true);
		}
		else
		{
			_channelButton_global.interactable = true;
			_channelButton_map.interactable = true;
			_channelButton_num01.interactable = true;
			_channelButton_num02.interactable = true;
			_channelButton_global.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
			_channelButton_global.transform.parent.GetComponent<CanvasGroup>().alpha = 0f;
			if (_channelButton_global.transform.parent.GetSiblingIndex() != 0)
			{
				_channelButton_global.transform.parent.SetSiblingIndex(0);
			}
			_chatChannelDockObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// The local player's chat field: Return in it sends what was typed (empty or not) and lets go
	/// of it; Return with nothing selected moves into it.
	/// </summary>
	[ClientCallback]
	public void Client_HandleChatInput()
	{
		if (!isLocalPlayer)
		{
			return;
		}
		_focusedInChat = _chatInput.isFocused;
		if (!Input.GetKeyDown(KeyCode.Return))
		{
			return;
		}
		if (_focusedInChat)
		{
			Send_ChatMessage(_chatInput.text);
			_chatInput.text = "";
			_focusedInChat = false;
			EventSystem.current.SetSelectedGameObject(null, null);
		}
		else if (EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(_chatInput.gameObject, null);
		}
	}

	/// <summary>
	/// Trims at most one line from each list per frame, then rebuilds both text fields by joining
	/// the lines with newlines.
	/// </summary>
	[ClientCallback]
	public void Client_HandleChatboxUpdate()
	{
		if (_chatMessages.Count > _maxChatboxLines)
		{
			_chatMessages.RemoveAt(0);
		}
		_chatText.text = string.Join("\n", _chatMessages.ToArray());
		if (_gameLogicMessages.Count > _maxGameLogicLines)
		{
			_gameLogicMessages.RemoveAt(0);
		}
		_gameMessageText.text = string.Join("\n", _gameLogicMessages.ToArray());
	}

	public void OnServerMessage(ServerMessage _message)
	{
		// The TargetRpc has no connection parameter, so Mirror sends it to the client that owns
		// this object.
		Target_RecieveMessage(_message.message);
	}

	[TargetRpc]
	public void Target_RecieveMessage(string _message)
	{
		New_ChatMessage(_message);
	}

	[TargetRpc]
	public void Target_GameLogicMessage(string _message)
	{
		Init_GameLogicMessage(_message);
	}

	[TargetRpc]
	public void Target_RecieveTriggerMessage(string _msg)
	{
		Local_RecieveTriggerMessage(_msg);
	}

	public void Local_RecieveTriggerMessage(string _msg)
	{
		_triggerMessageText.text = _msg;
		// Display time is the length divided by 5 with integer division: a 23 character message
		// gets 4 seconds.
		_triggerMessageBuffer = _msg.Length / 5;
		aSrc.PlayOneShot(_triggerMessageSfx);
	}

	public void New_ChatMessage(string _message)
	{
		// The oldest line is dropped only while the list already holds more than _maxChatboxLines,
		// so with a limit of 10 the list settles at 11 lines.
		if (_chatMessages.Count > _maxChatboxLines)
		{
			_chatMessages.RemoveAt(0);
		}
		_chatMessages.Add(_message);
		aSrc.PlayOneShot(_msgSfx);
	}

	/// <summary>
	/// A short notice for the local player (such as a refused action), shown as a trigger message.
	/// </summary>
	[ClientCallback]
	public void Event_ClientNotification(string _message)
	{
		Local_RecieveTriggerMessage(_message);
	}

	/// <summary>
	/// Writes a quest note into the game logic feed: the title, the quest tag with its progress
	/// when there is a goal, and the requirement report.
	/// </summary>
	public void Send_QuestNoteToClient(string _questTag, int _progress, int _maxProgress, string _title, string _report)
	{
		// Title Slimes, tag q1, progress 3 of 5 and report done give the title in a yellow color
		// tag followed by [q1 3/5] done. A max progress of 0 or less leaves out the count, and
		// with no title the leading space is trimmed away.
		string _note = string.IsNullOrEmpty(_title) ? "" : $"<color=yellow>{_title}</color>";
		if (!string.IsNullOrEmpty(_questTag))
		{
			_note += _maxProgress > 0 ? $" [{_questTag} {_progress}/{_maxProgress}]" : $" [{_questTag}]";
		}
		if (!string.IsNullOrEmpty(_report))
		{
			_note += " " + _report;
		}
		Init_GameLogicMessage(_note.Trim());
		// The same note also goes to the QuestTrackerManager found on this object or a parent.
		GetComponentInParent<QuestTrackerManager>().Init_QuestNote(_note.Trim());
	}

	public void Init_GameLogicMessage(string _message)
	{
		// Same trimming rule as the chat list: with a limit of 10 the feed settles at 11 lines.
		if (_gameLogicMessages.Count > _maxGameLogicLines)
		{
			_gameLogicMessages.RemoveAt(0);
		}
		_gameLogicMessages.Add(_message);
	}

	[ClientCallback]
	public void Send_ChatMessage(string _message)
	{
		Cmd_SendChatMessage(_message, _setChatChannel);
		// Keeps the sent length; the RPC on this instance later turns it into the fade time.
		_emoteBuffer = _message.Length;
	}

	[Command]
	public void Cmd_SendChatMessage(string _message, ChatChannel _chatChannel)
	{
		// A peer the host muted is told so and its message goes nowhere.
		if (BanManager._current != null && BanManager._current.Is_Muted(_player._steamID))
		{
			Target_RecieveMessage("You are muted on this server.");
			return;
		}
		// A leading slash makes the whole text an emote command instead of a chat line broadcast
		// as typed.
		if (_message.StartsWith("/"))
		{
			Iterate_EmoteCommands(_message);
			return;
		}
		char[] array = new char[1] { '/' };
		// Each piece between slashes becomes its own chat line. For example, hi/there on GLOBAL
		// sends [GLOBAL] Name: hi and then [GLOBAL] Name: there.
		foreach (string text in _message.Split(array))
		{
			Rpc_RecieveChatMessage($"[{_chatChannel}] {_player._nickname}: {Escape_RichText(text)}", _isEmoteMessage: false, _chatChannel);
		}
	}

	/// <summary>
	/// Wraps each less-than sign in a TextMesh Pro noparse block, so tags a player types show as
	/// text instead of formatting the chat.
	/// </summary>
	private static string Escape_RichText(string _text)
	{
		return _text.Replace("<", "<noparse><</noparse>");
	}

	[ServerCallback]
	public bool Iterate_EmoteCommands(string _commandName)
	{
		switch (_commandName.ToUpper())
		{
		case "/HELP":
			Target_RecieveMessage(_scriptableEmoteList._emoteHelp);
			break;
		case "/HELLO":
			Target_RecieveTriggerMessage(_scriptableEmoteList._emoteHello);
			break;
		case "/WAVE":
			Rpc_RecieveChatMessage("... /waves", _isEmoteMessage: true, _setChatChannel);
			break;
		case "/CHUCKLE":
			Rpc_RecieveChatMessage("... /chuckles", _isEmoteMessage: true, _setChatChannel);
			break;
		case "/SIT":
			Rpc_RecieveChatMessage("... /sits down", _isEmoteMessage: true, _setChatChannel);
			break;
		case "/CRY":
			Rpc_RecieveChatMessage("... /cries", _isEmoteMessage: true, _setChatChannel);
			break;
		case "/FLEX":
			Rpc_RecieveChatMessage("... /flexes", _isEmoteMessage: true, _setChatChannel);
			break;
		case "/DANCE":
			Rpc_RecieveChatMessage("/dances", _isEmoteMessage: true, _setChatChannel);
			break;
		case "/ANGRY":
			Rpc_RecieveChatMessage("... /is angry", _isEmoteMessage: true, _setChatChannel);
			break;
		case "/SPIN":
			// /SPIN also switches the player's movement state to SPIN before announcing it.
			_player.Cmd_SetPlayer_Movement(PlayerMovement.MovementState.SPIN);
			Rpc_RecieveChatMessage("... /spins", _isEmoteMessage: true, _setChatChannel);
			break;
		default:
			Target_RecieveMessage("Emote " + _commandName + " not found! Type /help for a list of commands.");
			break;
		}
		return false;
	}

	[ClientRpc]
	public void Rpc_RecieveChatMessage(string message, bool _isEmoteMessage, ChatChannel _chatChannel)
	{
		// Emotes play the voice clip at _setEmoteIndex and are written as channel, asterisk,
		// nickname and action text. Plain lines play the type sound and also appear on this
		// player's overhead text.
		if (_isEmoteMessage)
		{
			_pVoiceASrc.PlayOneShot(_scriptableEmoteList._emoteAudio[_setEmoteIndex]);
			_current.New_ChatMessage($"{_chatChannel} *{_player._nickname} {message}");
		}
		else
		{
			aSrc.PlayOneShot(_typeSfx);
			_current.New_ChatMessage($"{message}");
			_chatTm.text = message;
		}
		// Subscribers get the message as received, without the channel or nickname added for
		// emotes.
		if (OnChatMessage != null)
		{
			OnChatMessage(message);
		}
		// The local chat's fade timer: while focused it is left alone; otherwise longer messages
		// stay visible longer.
		if (!_current._focusedInChat)
		{
			// _emoteBuffer holds the length of the last message sent through this instance: 100
			// characters give 100/50 + 3 = 5 seconds, and none gives 3.
			_current._textFadeTimer = _emoteBuffer / 50 + 3;
		}
	}

	public void Clear_Textmesh()
	{
		if (!(_chatTm == null) && _chatTm.text != null)
		{
			_chatTm.text = "";
		}
	}

	[ClientCallback]
	public void Play_TypeSound()
	{
		aSrc.PlayOneShot(_typeSfx);
	}

	[ClientCallback]
	public void OnDestroy()
	{
		// Quits the application when the main player's chat is destroyed while no network manager
		// instance is set.
		if (object.Equals(Player._mainPlayer, _player) && AtlyssNetworkManager._current == null)
		{
			Application.Quit();
		}
	}
}
