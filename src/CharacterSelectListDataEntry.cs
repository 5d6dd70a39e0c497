/*
 * One entry of the character select list. It holds a character file and, when its button is
 * pressed, marks that file as the profile's chosen one. Every frame it redraws the level, race,
 * class and emblems from the file's save data, so the file and its save data must be set before
 * the first Update.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using TMPro;

public class CharacterSelectListDataEntry : ListDataEntry
{
    [Header("Character Select Data Entry")]
    public CharacterFile _characterFileData;
    public Button _characterFileSelectButton;
    [SerializeField] public Image _selectedImage;
    [SerializeField] public Image _raceEmblemIcon;
    [SerializeField] public Image _classEmblemIcon;
    [SerializeField] public Text _characterNicknameText;
    [SerializeField] public Text _characterInfoText;
    public CharacterSelectManager _characterSelectManager;

    public void Awake()
    {
        // Click selection is wired only here, so a button assigned after Awake does not select on
        // click.
        if (_characterFileSelectButton != null)
            _characterFileSelectButton.onClick.AddListener(Select_CharacterData);
    }

    public void Refresh_CharacterName(string _name) => _characterNicknameText.text = _name;

    public void Refresh_CharacterLevel(CharacterFile _file) => _characterFileData = _file;

    /// The file's version goes under the name; race, class and level are rebuilt in Update.
    public void Refresh_CharacterAdditionalData(CharacterFile _file)
    {
        // A file with no save data gets a level 1 profile under its nickname, so Update has data
        // to read.
        if (_file._saveData == null)
            _file._saveData = new CharacterProfile { _nickName = _file._nickName, _level = 1 };
        // Appends to the name text, so Refresh_CharacterName must run first; a later call would
        // overwrite the version line.
        _characterNicknameText.text += "\n" + _file._version;
    }

    

    public void Select_CharacterData()
    {
        ProfileDataManager._current._characterFile = _characterFileData;
        // Array.IndexOf gives -1 for a file not in the profile's list. The same index goes to both
        // the profile and the select manager.
        ProfileDataManager._current._selectedFileIndex = _characterSelectManager._characterIndex = System.Array.IndexOf(ProfileDataManager._current._characterFiles, _characterFileData);

        _selectedImage.color = _characterSelectManager._pressedButtonColor_ON;
    }

    public void Update()
    {
        string _raceTag = _characterFileData._saveData._raceTag;
        string _classTag = _characterFileData._saveData._classTag;

        _characterInfoText.text = "level " + _characterFileData._saveData._level + " " + _raceTag + " " + _classTag;

        // A null tag is looked up as an empty string; a tag with no cached race or class clears
        // the icon.
        _raceEmblemIcon.sprite = GameManager._current._cachedScriptableRaces.TryGetValue(_raceTag ?? "", out ScriptablePlayerRace _race) ? _race._raceEmblemIcon : null;
        _classEmblemIcon.sprite = GameManager._current._cachedScriptablePlayerClasses.TryGetValue(_classTag ?? "", out ScriptablePlayerBaseClass _class) ? _class.baseIcon : null;
    }
}
