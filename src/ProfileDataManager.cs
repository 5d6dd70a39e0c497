/*
 * Keeps the player's saved profile data in memory and moves it to and from disk through
 * SaveSystem: eight character slots, the selected character, item storage, host settings and
 * tutorial progress. Awake sizes the slot array and publishes the instance in _current. Start then
 * reads every slot, fills the select screen through CharacterSelectManager, loads item storage and
 * runs one save pass. Load_CharacterDataList rebuilds _SlctdPrfDtLst and the select list from disk
 * each time it runs, so saving a character and then reloading keeps the list in step with the
 * files.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.SceneManagement;
using Steamworks;

public class ProfileDataManager : MonoBehaviour
{
    /* 
        * This is the startup profile. This file is saved every time the player saves, camps in base etc.
        * 
    */

    public static ProfileDataManager _current;

    [SerializeField]
    public CharacterSelectManager _charSelectManager;

    [Header("Data Pathing / Selection"), SerializeField]
    public string _dataPath;

    [SerializeField]
    public bool _usePersistantDataPath;

    [SerializeField]
    public bool _wipeOnStartup;


    public bool _isSaving;

    /// <summary>
    /// Slot of the character loaded by Load_ProfileData; Set_FileIndex and the SelectedFileIndex
    /// property also write it.
    /// </summary>
    public int _selectedFileIndex;

    public int SelectedFileIndex
    {
        get => _selectedFileIndex;
        set => _selectedFileIndex = value;
    }

    [Header("Hosting Settings File")]
    public ServerHostSettings_Profile _hostSettingsProfile;

    [Header("Tutorial File")]
    public Tutorial_Profile _tutorialProfile;

    [Header("Item Storage File")]
    public ItemStorage_Profile _itemStorageProfile;

    public ItemStorage_Profile _itemStorageProfile_02;
    public ItemStorage_Profile _itemStorageProfile_03;

    [Header("Set Character File")]
    public CharacterFile _characterFile;

    [Header("Saved Character Files")]
    [SerializeField]
    public CharacterFile[] _characterFiles;

    public void Awake()
    {
        // The slot array must exist before the load loop in Start walks over it.
        Cache_CharacterFiles();

        _current = this;
    }

    public void Start()
    {
        // The Steam ID string only reaches the log line in Load_CharacterDataList; reading the
        // slots does not depend on it.
        Load_CharacterDataList(SteamUser.GetSteamID().ToString());
        Load_ItemStorageData();
        // Runs one save pass at startup, which writes _characterFile through Save_ProfileData.
        Init_SaveRoutine();
    }

    //Initialize the character slots within the cache of this manager.
    public void Cache_CharacterFiles()
    {
        // Eight slots; every loop over the slots takes its count from this length.
        _characterFiles = new CharacterFile[8];
    }

    //Saved character list: [0] the number of saved characters, then the slot of each.
    public List<int> _SlctdPrfDtLst = new List<int> { 0 };

    //Read every character slot from disk, list the saved ones and show them on the select screen.
    public void Load_CharacterDataList(string _ownerKey)
    {
        // Reset to the single count entry so that a reload keeps no slots from an earlier pass.
        // Example: with slots 1 and 4 saved, the list ends as { 2, 1, 4 }.
        _SlctdPrfDtLst = new List<int> { 0 };
        for (int i = 0; i < _characterFiles.Length; i++)
        {
            // Slots that load as null or are marked _isEmptySlot stay in the array but are left
            // out of the list.
            _characterFiles[i] = SaveSystem.Load_CharacterData(i);
            if (_characterFiles[i] != null && !_characterFiles[i]._isEmptySlot)
                _SlctdPrfDtLst.Add(i);
        }
        // Count minus the count entry itself, so a Count of 3 stores 2.
        _SlctdPrfDtLst[0] = _SlctdPrfDtLst.Count - 1;
        Debug.Log($"Loaded {_SlctdPrfDtLst[0]} character files of {_ownerKey}");
        Refresh_CharacterSelectList();
    }

    //Save the set character into its slot, then list the saved characters again.
    public void Save_CharacterDataList(string _ownerKey)
    {
        Save_ProfileData();
        // Reads every slot back from disk so that the list and the select screen show the slot
        // just written.
        Load_CharacterDataList(_ownerKey);
    }

    public void Refresh_CharacterSelectList()
    {
        // Without a select manager the slots are still loaded, but nothing is shown.
        if (_charSelectManager == null)
            return;
        _charSelectManager.Clear_SelectEntries();
        // Passes only the loaded, non-empty files, kept in slot order.
        _charSelectManager.Initalize_CharacterFiles(System.Array.FindAll(_characterFiles, _f => _f != null && !_f._isEmptySlot));
    }

    //Set character selection.
    public void Set_FileIndex(int _i)
    {
        _selectedFileIndex = _i;
    }


    public void Init_SaveRoutine()
    {
        StartCoroutine(SaveRoutine(false));
    }

    /// <summary>
    /// _isSaving is true from the save call until half a second of scaled game time later.
    /// </summary>
    public IEnumerator SaveRoutine(bool QuitGameOnComplete)
    {
        _isSaving = true;
        Save_ProfileData();

        yield return new WaitForSeconds(0.5f);
        _isSaving = false;
        yield return null;


    }


    //******* User Profile Menu Saving / Loading / Deleting *******//
    [ContextMenu("Save Character Profile")]
    public void Save_ProfileData()
    {
        // Writes the set character together with the whole slot array through SaveSystem. For a
        // new character, the select manager's flag is then cleared so that the next save is
        // treated as an existing one.
        if (_charSelectManager._newCharacter == true)
        {
            //Generic Save Data for character files that are new.
            SaveSystem.Save_CharacterData(_characterFile, _characterFiles);
            Debug.Log($"Saving character file: {_characterFile?._nickName}");

            //Set to false here since our data has been reset.
            _charSelectManager._newCharacter = false;
        }
        else
        {

            //Save Character Data
            SaveSystem.Save_CharacterData(_characterFile, _characterFiles);
            Debug.Log($"Saving character file: {_characterFile?._nickName}");


        }

    }

    [ContextMenu("Load Character Profile")]
    public void Load_ProfileData(int _index)
    {

        // Whatever SaveSystem returns for the slot, null included, becomes the set character, and
        // that slot becomes the selection.
        CharacterFile _file = SaveSystem.Load_CharacterData(_index);
        _characterFile = _file;
        _selectedFileIndex = _index;

        Debug.Log("Loading character data");


    }

    [ContextMenu("Delete Character Profile")]
    public void Delete_ProfileData()
    {
        // Passes the select manager's current slot first to the manager and then to SaveSystem for
        // removal. _characterFiles and the list keep the old entry until Load_CharacterDataList
        // runs again.
        _charSelectManager.Set_Character(_charSelectManager._characterIndex, true);
        SaveSystem.Delete_Character(_charSelectManager._characterIndex);



    }

    /// <summary>
    /// Each save and load pair writes one profile object to disk or replaces the field with what
    /// SaveSystem reads back. Start loads only item storage; the host settings and tutorial loads
    /// happen when these methods are called, for example from the inspector context menu.
    /// </summary>
    [ContextMenu("Save Item Storage Profile")]
    public void Save_ItemStorageData()
    {
        SaveSystem.Save_ItemStorageData(_itemStorageProfile);
    }

    [ContextMenu("Load Item Storage Profile")]
    public void Load_ItemStorageData()
    {
        _itemStorageProfile = SaveSystem.Load_ItemStorageData();
    }

    [ContextMenu("Save Host Settings Profile")]
    public void Save_HostSettingsData()
    {
        SaveSystem.Save_ServerSettingsData(_hostSettingsProfile);
    }

    [ContextMenu("Load Host Settings Profile")]
    public void Load_HostSettingsData()
    {
        _hostSettingsProfile = SaveSystem.Load_ServerSettingsData();
    }

    [ContextMenu("Save Tutorial Profile")]
    public void Save_TutorialData()
    {
        SaveSystem.Save_TutorialProfile(_tutorialProfile);
    }

    [ContextMenu("Load Tutorial Profile")]
    public void Load_TutorialData()
    {
        _tutorialProfile = SaveSystem.Load_TutorialProfile();
    }

}
