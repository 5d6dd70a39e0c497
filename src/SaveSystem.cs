using System.IO;
using UnityEngine;

/// <summary>
/// Writes and reads the profile files with JsonUtility under the data path (ProfileDataManager's
/// _dataPath when set, else the persistent data path), as SettingsManager and InputControlManager
/// write theirs: one file per character slot, one each for item storage, host settings and the
/// tutorial. A missing file loads as null (character) or as a new profile (the others).
/// </summary>
public static class SaveSystem
{
    public static string DataPath
    {
        get
        {
            string _path = ProfileDataManager._current != null && !string.IsNullOrEmpty(ProfileDataManager._current._dataPath)
                ? ProfileDataManager._current._dataPath : Application.persistentDataPath + "/";
            if (!Directory.Exists(_path))
                Directory.CreateDirectory(_path);
            return _path;
        }
    }

    public static string CharacterFilePath(int _slot) => DataPath + "characterProfile_" + _slot + ".json";

    static void Write(string _file, object _data) => File.WriteAllText(DataPath + _file, JsonUtility.ToJson(_data, true));

    static T Read<T>(string _file) where T : new()
    {
        string _path = DataPath + _file;
        return File.Exists(_path) ? JsonUtility.FromJson<T>(File.ReadAllText(_path)) : new T();
    }

    /// Puts the character file into its slot (the slot already holding it, else the first free one;
    /// a blank file without a name is no character) and writes every filled slot.
    public static void Save_CharacterData(CharacterFile _characterFile, CharacterFile[] _characterFiles)
    {
        if (_characterFile != null && !string.IsNullOrEmpty(_characterFile._nickName) && System.Array.IndexOf(_characterFiles, _characterFile) < 0)
        {
            int _free = System.Array.FindIndex(_characterFiles, _f => _f == null || _f._isEmptySlot);
            if (_free < 0)
            {
                Debug.Log("No free character slot to save into.");
                return;
            }
            _characterFiles[_free] = _characterFile;
        }

        for (int i = 0; i < _characterFiles.Length; i++)
        {
            if (_characterFiles[i] != null && !_characterFiles[i]._isEmptySlot)
                File.WriteAllText(CharacterFilePath(i), JsonUtility.ToJson(_characterFiles[i], true));
        }
    }

    public static CharacterFile Load_CharacterData(int _slot)
    {
        string _path = CharacterFilePath(_slot);
        return File.Exists(_path) ? JsonUtility.FromJson<CharacterFile>(File.ReadAllText(_path)) : null;
    }

    public static void Delete_Character(int _slot)
    {
        if (File.Exists(CharacterFilePath(_slot)))
            File.Delete(CharacterFilePath(_slot));
    }

    public static void Save_ItemStorageData(ItemStorage_Profile _profile) => Write("itemStorageProfile.json", _profile);
    public static ItemStorage_Profile Load_ItemStorageData() => Read<ItemStorage_Profile>("itemStorageProfile.json");

    public static void Save_ServerSettingsData(ServerHostSettings_Profile _profile) => Write("serverHostSettings.json", _profile);
    public static ServerHostSettings_Profile Load_ServerSettingsData() => Read<ServerHostSettings_Profile>("serverHostSettings.json");

    public static void Save_TutorialProfile(Tutorial_Profile _profile) => Write("tutorialProfile.json", _profile);
    public static Tutorial_Profile Load_TutorialProfile() => Read<Tutorial_Profile>("tutorialProfile.json");
}
