/*
 * Carries a player's character from client to server when they join. The client gathers the chosen
 * character file and its live stats, skills, inventory, looks and quests into one
 * PlayerProfileDataMessage and sends it; the same message type arriving from the server triggers
 * that send. On the server, the message waits until the offline scene is left. Assign_PlayerData
 * then waits for the player's net id, registers race and class, copies each section onto the
 * player's components and pushes the synced values. It equips a player with empty gear slots,
 * sends them to a recall scene when needed and finally readies the connection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Mirror;
using UnityEngine.SceneManagement;

public class ProfileDataSender : MonoBehaviour
{
    #region Clean Mechanism: ...

    /// <summary>
    /// Filled from the network singleton when it is not set in the inspector.
    /// </summary>
    [SerializeField] public AtlyssNetworkManager _nM;
    /// <summary>
    /// When false, OnSend_CharacterFileData sends nothing.
    /// </summary>
    public bool _isSendingData = true;
    public bool _resetSkillPointsOnNewVersion = true;

    /// <summary>
    /// Registering in Awake means the handlers exist before any profile message can arrive.
    /// </summary>
    public void Awake() => Init_RegisterProfileMessage();

    public void Init_RegisterProfileMessage() {
        if (_nM == null)
            _nM = NetworkManager.singleton.GetComponentInParent<AtlyssNetworkManager>();

        // https://mirror-networking.gitbook.io/docs/guides/communications/network-messages#registering-network-messages
        //   https://mirror-networking.gitbook.io/docs/manual/general/event-callbacks#network-messages-clientconnection-callbacks
        //
        //   When using custom messages, on the client and the
        //   server, NetworkManager.RegisterHandler needs to be called to link up
        //   the receiving code with the sending code
        //
        //   Clients face the server, check for incoming messages, and then handles them.
        //   The other way around for the server, whereas the server checks for incomping messages (ie. acting as the reciever, not client,) and then
        //   handles the messages that goes outward to the client.
        NetworkClient.ReplaceHandler<PlayerProfileDataMessage>(message => OnSend_CharacterFileData());
        // ReplaceHandler swaps out any earlier handler for this type, so registering again does
        // not stack handlers. On the client, a profile message from the server is only a trigger:
        // its contents are ignored and the local data is sent back.
        NetworkServer.ReplaceHandler<PlayerProfileDataMessage>((conn, message) => OnRecieve_PlayerProfileData(conn, message));
    }
    #endregion

    #region Client Mechanism: Where do we send the message to the server about our data? ^^
    [ClientCallback]
    public void Client_SendCharacterFileData() => OnSend_CharacterFileData();

    // Client PreMeasures (right as we join a server!!)
    [ClientCallback]
    public IEnumerator Init_ClientConnectionToServer() {
        // Checks once per frame until the local player object exists.
        while (NetworkClient.localPlayer == null) {
            yield return null;
        }

        Player _p = NetworkClient.localPlayer.GetComponent<Player>();
        SteamManager _manager = SteamManager.Instance;

        // With the Steam manager ready and a nonzero id, the character file's nickname is read
        // directly, so a character file is expected. The other branch falls back to the player's
        // nickname.
        if (_manager != null && _manager._isReady && (int)_manager._steamId != 0) {
            PlayerPrefs.SetString("LastCharacterPlayed", ProfileDataManager._current._characterFile._nickName);
        } else {
            PlayerPrefs.SetString("LastCharacterPlayed", ProfileDataManager._current._characterFile?._nickName ?? _p._nickname);   // the character played, not the server's name for the player
        }
        Client_SendCharacterFileData(); // with Steam or without: the server needs the character either way
    }

    // And so begins the magical packets, [as an example]
    //           Client sends to the server; data about it's current character, specifically for the server
    //           to remember their data until they leave.
    [ClientCallback]
    public void OnSend_CharacterFileData() {
        if (_isSendingData) {
            if (NetworkClient.connection == null) { return; } // If the local NetworkClient has not found it's connection to the server, lets NOT proceed.

            // If we have found it's native connection...
            Player _p = NetworkClient.localPlayer.GetComponent<Player>();
            if (_p != null) {
                // Without a profile manager or a character file, the nickname comes from the
                // player, and race, class and save data are sent as null.
                CharacterFile _file = ProfileDataManager._current != null ? ProfileDataManager._current._characterFile : null;
                // Zone difficulty and recall position travel as ints and are cast back in
                // Assign_PlayerStats. Some fields carry values their names do not show: _itemKeyID
                // holds the item durability values, _armColor the second hair colour and
                // _visualIndex the eye index. The server reads each back into the same source
                // field. Only the first six inventory IDs are copied, so _inventoryIDs needs at
                // least six entries.
                PlayerProfileDataMessage _data = new PlayerProfileDataMessage { 
                    // The chosen character
                    _nickName = _file != null ? _file._nickName : _p._nickname,
                    _raceTag = _file?._saveData?._raceTag,
                    _classTag = _file?._saveData?._classTag,
                    _characterData = _file?._saveData,

                    // Player
                    statsMessage = new PlayerStatsMessage() {
                        _stamina = _p._pStats._stamina,
                        _maxStamina = _p._pStats._maxStamina,
                        _health = _p._pStats._health,
                        _maxHealth = _p._pStats._maxHealth,
                        _mana = _p._pStats._mana,
                        _maxMana = _p._pStats._maxMana,
                        _vigor = _p._pStats._vigor,
                        _might = _p._pStats._might,
                        _charisma = _p._pStats._charisma,
                        _guile = _p._pStats._guile,
                        _scholastic = _p._pStats._scholastic,
                        _dysphoria = _p._pStats._dysphoria,
                        _block = _p._pStats._block,
                        _healthRegenRate = _p._pStats._healthRegenRate,
                        _manaRegenRate = _p._pStats._manaRegenRate,
                        _critRatio = _p._pStats._critRatio,

                        _damageNeutral = _p._pStats._damageNeutral,
                        _damageFire = _p._pStats._damageFire,
                        _damageIce = _p._pStats._damageIce,
                        _damageWind = _p._pStats._damageWind,
                        _damageLightning = _p._pStats._damageLightning,
                        _damageEarth = _p._pStats._damageEarth,
                        _damageHoly = _p._pStats._damageHoly,
                        _damageDarkness = _p._pStats._damageDarkness,
                        _damageSilver = _p._pStats._damageSilver,

                        _statPoints = _p._pStats._statPoints,

                        _zoneDifficulty = (int)_p._pStats._zoneDifficulty,
                        _recallPosition = (int)_p._pStats._recallPosition,
                        _recallDungeon = _p._pStats._isDungeonRecall,
                        _recallFrontier = _p._pStats._isFrontierRecall
                    },

                    castMessage = new PlayerCastingMessage() {
                        _equippedSkillString = _p._pCasting.sync_eq,
                        _skillLayout = _p._pCasting._skillLayout,
                        _skillProgression = _p._pCasting._skillProgression
                    },

                    inventoryMessage = new PlayerInventoryMessage() {
                        _coinString = _p._pInventory._coin,
                        _gearIDs = _p._pInventory._gearIDs,
                        _itemKeyID = _p._pInventory._itemDurabilityValues,
                        _itemQuantity = _p._pInventory._itemQuantity,
                        _quickSlotIDs = _p._pInventory._quickSlotIDs,

                        _inventoryIDs = new int[] { // The last 6 visually showcased container slots on a players inventory.
                            _p._pInventory._inventoryIDs[0],
                            _p._pInventory._inventoryIDs[1],
                            _p._pInventory._inventoryIDs[2],
                            _p._pInventory._inventoryIDs[3],
                            _p._pInventory._inventoryIDs[4],
                            _p._pInventory._inventoryIDs[5]
                        }
                    },

                    visualMessage = new PlayerVisualMessage() {
                        _hairColor = _p._pVisual._colorHairOne,
                        _armColor = _p._pVisual._colorHairTwo,
                        _eyeColor = _p._pVisual._colorEyeOne,
                        _hairIndex = _p._pVisual._hairIndex,
                        _scleraColor = _p._pVisual._colorScleraOne,
                        _visualIndex = _p._pVisual._eyeIndex
                    },

                    questMessage = new PlayerQuestingMessage() {
                        _questsCompletedIDs = _p._pInventory._pQuesting._questsCompletedIDs,
                        _questsInProgressIDs = _p._pInventory._pQuesting._questsInProgressIDs,
                        _monstersCompletedIDs = _p._pInventory._pQuesting._monstersCompletedIDs,
                        _monsterBountyProgressIDs = _p._pInventory._pQuesting._monsterBountyProgressIDs
                    }
                };
                // Sent over the client's connection to the server, where the handler registered in
                // Init_RegisterProfileMessage receives it.
                NetworkClient.Send(_data);
            }
        }
    }
    #endregion

    #region Server Mechanism: Recieving said data, now applying it to the client's characters (players)
    // Server - Handling the client's POST data.
    [ServerCallback]
    public void OnRecieve_PlayerProfileData(NetworkConnectionToClient _conn, PlayerProfileDataMessage _message) {
        // The deferred form of the assignment; it fills in the network manager reference first,
        // since it may run later.
        UnityAction _action = new UnityAction(() => {
            if (_nM == null)
                _nM = NetworkManager.singleton.GetComponentInParent<AtlyssNetworkManager>();

            StartCoroutine(Assign_PlayerData(_conn, _message));
        });

        // While the server is still in the offline scene, the assignment is stored in
        // _onServerSceneChanged instead of starting. A second message arriving during that time
        // replaces the stored action.
        if (SceneManager.GetActiveScene().name == _nM.offlineScene) {
            _nM._onServerSceneChanged = _action;
        } else {
            StartCoroutine(Assign_PlayerData(_conn, _message));
        }
    }

    // Lets apply the data to the PlayerData / {Player}
    [ServerCallback]
    public IEnumerator Assign_PlayerData(NetworkConnectionToClient _conn, PlayerProfileDataMessage _message) {
        // Waits frame by frame until the connection's identity has a nonzero net id.
        while (_conn.identity.netId <= 0)
            yield return new WaitForEndOfFrame();

        GameObject _serverInfoObject = GameObject.Find("---HOST_INFORMATION---");
        // Without the host information object, nothing is applied and the connection is never
        // readied.
        if (_serverInfoObject == null)
            yield break;

        #region Data Retrieval
        Player _player = _conn.identity.GetComponent<Player>();
        PlayerStats _pStats = _player._pStats;
        PlayerCombat _pCombat = _player._pCombat;
        PlayerInventory _pInventory = _player._pInventory;
        PlayerVisual _pVisual = _player._pVisual;
        PlayerCasting _pCast = _player._pCasting;
        PlayerQuesting _pQuest = _player._pInventory._pQuesting;
        #endregion

        if (_nM == null)
            _nM = NetworkManager.singleton.GetComponentInParent<AtlyssNetworkManager>();

        // -- Running Processes below -- [*~]
        if (!string.IsNullOrEmpty(_message._nickName))
            _player.Network_nickname = _message._nickName;
        // An empty nickname keeps the name already synced. Race and class go to the network
        // manager's character registration and are null when no character file was sent.
        _nM.OnServer_RegisterCharacter(_conn, new RegisterCharacterMessage { _selectedRace = _message._raceTag, _selectedClass = _message._classTag });
        if (_message._characterData != null)
            Assign_CharacterData(_player, _message._characterData);
        // Assign_PlayerStats also sets _player._zoneDifficulty, which the gear check below reads.
        Assign_PlayerStats(_player, _pStats, _message);
        Assign_PlayerSkill(_pCast, _message);
        Assign_PlayerInventory(_pInventory, _message);
        Assign_PlayerVisual(_pVisual, _message);
        // The quest arrays are used as received, and Assign_QuestProgressData then pushes them to
        // the synced fields.
        _pQuest._questsCompletedIDs = _message.questMessage._questsCompletedIDs;
        _pQuest._questsInProgressIDs = _message.questMessage._questsInProgressIDs;
        _pQuest._monstersCompletedIDs = _message.questMessage._monstersCompletedIDs;
        _pQuest._monsterBountyProgressIDs = _message.questMessage._monsterBountyProgressIDs;
        Assign_QuestProgressData(_pQuest);

        // Gearing the player (if their gear ID is at 0 aka None).
        if (_pInventory._currentGear[0] == 0 || _pInventory._armorVisualPrefabs.Count == 0 || _pInventory._currentGear[3] == 0) {
            // Reached when gear slot 0 or slot 3 is empty, or when no armour visuals exist.
            Player._mainPlayer._pMove._isStep = false;
            _pInventory.Init_InventoryEquip();
            _pInventory._pStats.enabled = true;

            // Any zone difficulty above zero sends the player to a recall scene. Dungeon recall
            // goes to DreamscarIntro at EntranceSpawn, otherwise frontier recall goes to
            // StowawayFrontier at FrontierSpawn, otherwise to Hub at RecallSpawn; when both flags
            // are set, dungeon wins. The move runs at Normal difficulty, and the player's
            // difficulty is reset right after it starts.
            if (_player._zoneDifficulty > 0) {
                Debug.Log("(!!!) Player removed from main-lobby after data fetch, returning to default scene.");
                _conn.identity.GetComponent<__PlayerNetworkPeerSetup>()._ignoreFirstLoad = true;
                StartCoroutine(MapInstancingManager._current.SendPeer_ToScene(_conn, "Hub", _message.statsMessage._recallDungeon ? "DreamscarIntro" : _message.statsMessage._recallFrontier ? "StowawayFrontier" : "Hub", _message.statsMessage._recallDungeon ? "EntranceSpawn" : _message.statsMessage._recallFrontier ? "FrontierSpawn" : "RecallSpawn", ZoneDifficulty.Normal));
                _player._zoneDifficulty = ZoneDifficulty.Normal;
            }
        }
        _player._pCombat.Init_SetWeaponStance(_player);
        _pInventory._pStats.enabled = true;
        // Readying the connection is the last step, after all the data is in place.
        _nM.OnServerReadied(_conn);
        yield break;
    }

    // What the character was made with: its level, its four attributes (strength, mind, dexterity,
    // vitality as the stat struct's strength, intellect, dexterity, fervor) and its look (sex, body,
    // colours, parts), which every client shows.
    [ServerCallback]
    public void Assign_CharacterData(Player _player, CharacterProfile _data) {
        // The struct is edited in a local and assigned back, so the changes land even if
        // StatStruct is a value type.
        StatStruct _stats = _player._pStats._statStruct;
        // The level is written to both the current level and the stat struct.
        _player._pStats._currentLevel = _stats.level = _data._level;
        _stats.strength = _data._strength;
        _stats.intellect = _data._mind;
        _stats.dexterity = _data._dexterity;
        _stats.fervorMultiplier = _data._vitality;
        _player._pStats._statStruct = _stats;

        // A sex of 0 maps to Male, and every other value maps to Female.
        _player._pVisual._gender = _data._pap.sex == 0 ? "Male" : "Female";
        // The appearance reaches clients by RPC, not through the synced fields.
        _player._pVisual.Rpc_UpdateCharacterAppearance(_data.To_AppearanceProfile());
    }

    [ServerCallback]
    public void Assign_PlayerStats(Player _player, PlayerStats _pStats, PlayerProfileDataMessage _message) {
        _pStats._stamina = _message.statsMessage._stamina;
        _pStats._maxStamina = _message.statsMessage._maxStamina;
        _pStats._health = _message.statsMessage._health;
        _pStats._maxHealth = _message.statsMessage._maxHealth;
        _pStats._mana = _message.statsMessage._mana;
        _pStats._maxMana = _message.statsMessage._maxMana;

        _pStats._vigor = _message.statsMessage._vigor;
        _pStats._might = _message.statsMessage._might;
        _pStats._charisma = _message.statsMessage._charisma;
        _pStats._guile = _message.statsMessage._guile;
        _pStats._scholastic = _message.statsMessage._scholastic;
        _pStats._dysphoria = _message.statsMessage._dysphoria;
        _pStats._block = _message.statsMessage._block;
        _pStats._healthRegenRate = _message.statsMessage._healthRegenRate;
        _pStats._manaRegenRate = _message.statsMessage._manaRegenRate;

        _pStats._critRatio = _message.statsMessage._critRatio;

        _pStats._damageNeutral = _message.statsMessage._damageNeutral;
        _pStats._damageFire = _message.statsMessage._damageFire;
        _pStats._damageIce = _message.statsMessage._damageIce;
        _pStats._damageWind = _message.statsMessage._damageWind;
        _pStats._damageLightning = _message.statsMessage._damageLightning;
        _pStats._damageEarth = _message.statsMessage._damageEarth;
        _pStats._damageHoly = _message.statsMessage._damageHoly;
        _pStats._damageDarkness = _message.statsMessage._damageDarkness;
        _pStats._damageSilver = _message.statsMessage._damageSilver;

        _pStats._statPoints = _message.statsMessage._statPoints;

        // The ints are cast back to the enums: for Recall_Positions, 0 is Hub, 1 is Dungeon and 2
        // is Frontier. The difficulty is set on both the stats and the player.
        _pStats._zoneDifficulty = _player._zoneDifficulty = (ZoneDifficulty)_message.statsMessage._zoneDifficulty;
        _pStats._recallPosition = (Recall_Positions)_message.statsMessage._recallPosition;

        _pStats._isDungeonRecall = _message.statsMessage._recallDungeon;
        _pStats._isFrontierRecall = _message.statsMessage._recallFrontier;

        // Assigning the Network_ properties is what pushes the values to clients. _cash is not in
        // the message, so its current server value is pushed.
        _pStats.Network_stamina = _pStats._stamina;
        _pStats.Network_health = _pStats._health;
        _pStats.Network_mana = _pStats._mana; // The CSync functions are client "side," as in, ran through the client as a command -- _pStats library will treat quaffable potions (which are synced) as 'it needs to cmd remove this item --potion
        _pStats.Network_cash = _pStats._cash;
    }

    [ServerCallback]
    public void Assign_PlayerSkill(PlayerCasting _pCast, PlayerProfileDataMessage _message) {
        // Clear SyncList manually to avoid false-positive handling for equips. (rogue-6.5+)
        if (_pCast.SyncList_hotbarSkills.Count > 0)
            _pCast.SyncList_hotbarSkills.Clear();

        // Loop lengths come from the server arrays, so each message array must be at least as
        // long. A null skill string becomes an empty string through interpolation.
        for (int v = 0; v < _pCast.sync_eq.Length; v++) { // Temperary. (for security)
            _pCast.sync_eq[v] = $"{_message.castMessage._equippedSkillString[v]}";
        }

        for (int i = 0; i < _pCast._skillLayout.Length; i++) {
            _pCast._skillLayout[i] = _message.castMessage._skillLayout[i];
        }

        for (int i = 0; i < _pCast._skillProgression.Length; i++) {
            _pCast._skillProgression[i] = _message.castMessage._skillProgression[i];
        }
    }

    [ServerCallback]
    public void Assign_PlayerInventory(PlayerInventory _pInventory, PlayerProfileDataMessage _message) {
        // The message carries six inventory IDs, so this loop needs _inventoryIDs to be no longer
        // than six.
        for (int i = 0; i < _pInventory._inventoryIDs.Length; i++) {
            _pInventory._inventoryIDs[i] = _message.inventoryMessage._inventoryIDs[i];
        }

        for (int i = 0; i < _pInventory._gearIDs.Length; i++) {
            _pInventory._gearIDs[i] = _message.inventoryMessage._gearIDs[i];
        }

        for (int i = 0; i < _pInventory._itemDurabilityValues.Length; i++) {
            // Durability values come back from _itemKeyID, where OnSend_CharacterFileData put
            // them.
            _pInventory._itemDurabilityValues[i] = _message.inventoryMessage._itemKeyID[i];
        }

        for (int i = 0; i < _pInventory._itemQuantity.Length; i++) {
            _pInventory._itemQuantity[i] = _message.inventoryMessage._itemQuantity[i];
        }

        for (int i = 0; i < _pInventory._quickSlotIDs.Length; i++) {
            _pInventory._quickSlotIDs[i] = _message.inventoryMessage._quickSlotIDs[i];
        }

        _pInventory._coin = _message.inventoryMessage._coinString;
        // _visuals stores as text the eye index that travelled in _visualIndex.
        _pInventory._visuals = $"{ _message.visualMessage._visualIndex}";
    }

    [ServerCallback]
    public void Assign_PlayerVisual(PlayerVisual _pVisual, PlayerProfileDataMessage _message) {
        _pVisual._colorScleraOne = _message.visualMessage._scleraColor;
        _pVisual._colorEyeOne = _message.visualMessage._eyeColor;
        _pVisual._colorHairOne = _message.visualMessage._hairColor;
        _pVisual._colorHairTwo = _message.visualMessage._armColor;
        // The one hair index sets both the beard index and the hair index.
        _pVisual._beardIndex = _message.visualMessage._hairIndex;
        _pVisual._hairIndex = _message.visualMessage._hairIndex;
        _pVisual._eyeIndex = _message.visualMessage._visualIndex;
    }

    [ServerCallback]
    public void Assign_QuestProgressData(PlayerQuesting _pQuest) {
        // Assigns the plain arrays to their Network_ counterparts so the quest state reaches
        // clients; Assign_PlayerData fills the arrays first.
        _pQuest.Network_monsterBountyProgressIDs = _pQuest._monsterBountyProgressIDs;
        _pQuest.Network_questsInProgressIDs = _pQuest._questsInProgressIDs;
        _pQuest.Network_questsCompletedIDs = _pQuest._questsCompletedIDs;
        _pQuest.Network_monstersCompletedIDs = _pQuest._monstersCompletedIDs;
    }
    #endregion
}

//where a player returns to on recall
public enum Recall_Positions { Hub, Dungeon, Frontier }

//a character's saved data, sent by the client to the server when it joins
public struct PlayerProfileDataMessage : NetworkMessage
{
    /// <summary>
    /// These may be null when the client had no character file.
    /// </summary>
    public string _nickName, _raceTag, _classTag;
    public CharacterProfile _characterData;   // the chosen character's saved creation data
    public PlayerStatsMessage statsMessage;
    public PlayerCastingMessage castMessage;
    public PlayerInventoryMessage inventoryMessage;
    public PlayerVisualMessage visualMessage;
    public PlayerQuestingMessage questMessage;
}

/// <summary>
/// Zone difficulty and recall position travel as ints that match the ZoneDifficulty and
/// Recall_Positions enums by value.
/// </summary>
public struct PlayerStatsMessage
{
    public int _stamina, _maxStamina, _health, _maxHealth, _mana, _maxMana;
    public int _vigor, _might, _charisma, _guile, _scholastic, _dysphoria, _block;
    public float _healthRegenRate, _manaRegenRate, _critRatio;
    public int _damageNeutral, _damageFire, _damageIce, _damageWind, _damageLightning, _damageEarth, _damageHoly, _damageDarkness, _damageSilver;
    public int _statPoints;
    public int _zoneDifficulty, _recallPosition;
    public bool _recallDungeon, _recallFrontier;
}

public struct PlayerCastingMessage
{
    /// <summary>
    /// Applied element by element over the lengths of the server's arrays.
    /// </summary>
    public string[] _equippedSkillString;
    public int[] _skillLayout;
    public int[] _skillProgression;
}

public struct PlayerInventoryMessage
{
    public string _coinString;
    /// <summary>
    /// _itemKeyID holds durability values, and _inventoryIDs holds six entries.
    /// </summary>
    public int[] _gearIDs, _itemKeyID, _itemQuantity, _quickSlotIDs, _inventoryIDs;
}

public struct PlayerVisualMessage
{
    /// <summary>
    /// _armColor carries the second hair colour, and _visualIndex carries the eye index.
    /// </summary>
    public Color _hairColor, _armColor, _eyeColor, _scleraColor;
    public int _hairIndex, _visualIndex;
}

public struct PlayerQuestingMessage
{
    /// <summary>
    /// Each array replaces the server's array whole rather than being merged into it.
    /// </summary>
    public int[] _questsCompletedIDs, _questsInProgressIDs, _monstersCompletedIDs, _monsterBountyProgressIDs;
}
