using UnityEngine;
using UnityEngine.UI;
using Mirror;
using TMPro;

/// <summary>
/// One saved character in the login list; selecting it makes it the local character file.
/// </summary>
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

    

    public void Select_CharacterData()
    {
        LoginManager._current._localCharacterFile = _characterFileData;

        _selectedImage.color = LoginManager._current._characterListDataHandler._listDataHeader._pressedButtonColor_ON;
    }

    /// <summary>
    /// Rebuilds the info text and emblems every frame from the file, e.g. "level 5 " followed by
    /// race and class tags.
    /// </summary>
    public void Update()
    {
        string _raceTag = _characterFileData._saveData._raceBaseStats._raceTag;
        string _classTag = _characterFileData._saveData._jobBaseStats._classTag;

        _characterInfoText.text = "level " + _characterFileData._saveData._playerStatsBlock._playerLevelBlock._CURRENT_PLAYER_LEVEL + " " + _raceTag + " " + _classTag;

        _raceEmblemIcon.sprite = _characterFileData._saveData._PLAYER_RACE._RACE_sprite;
        _classEmblemIcon.sprite = _characterFileData._saveData._PLAYER_CLASS._JOB_sprite;
    }
}
