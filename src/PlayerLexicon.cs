/*
 * Toggles the local player's lexicon window with the L key, shows the text given to
 * Apply_LexiconInfo, and shows a small icon while the window is closed. Each frame
 * Handle_LexiconControl reads input and hides the icon while the window is open. It also closes
 * the window on any other key press while the chat component is inactive. New text and re-shown
 * icons flash the icon from grey toward transparent red.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class PlayerLexicon : NetworkBehaviour
{
    public Player _mainPlayer; // main player
    public PlayerSound _pSound; // player sound
    public ChatBehaviour _chatBehaviour; // chat behaviour

    [Header("Player Lexicon")]
    [SerializeField] public Text _lexiconTextField; // lexicon text field
    [SerializeField] public GameObject _lexiconWindowObject; // lexicon window object
    [SerializeField] public GameObject _lexiconIcoObject; // lexicon ico object
    public string _lexiconHeldString; // held lexicon string

    public void Awake()
    {
    }

    public void Update()
    {
        Handle_LexiconControl();
    }

    #region Lexicon Control
    // handle player lexicon
    [ClientCallback]
    public void Handle_LexiconControl()
    {
        // Nothing happens until the main player is assigned, and then only for the local player.
        if(_mainPlayer == null)
        {
            return;
        }

        if (_mainPlayer.isLocalPlayer)
        {
            // The L key is ignored while the player is typing in chat.
            if (_mainPlayer._inChat == false)
            {
                if (Input.GetKeyDown(KeyCode.L))
                {
                    if (_lexiconWindowObject.activeInHierarchy == false)
                    {
                        Open_Lexicon();
                    }
                    else
                    {
                        Close_Lexicon();
                    }
                }
            }

            if (_lexiconWindowObject.activeInHierarchy == false)
            {
                // When the window is closed but the icon is hidden, the icon is shown again and
                // flashed once.
                if(_lexiconIcoObject.activeInHierarchy == false)
                {
                    _lexiconIcoObject.SetActive(true);

                    ResetLexiconIcon();
                }
            }
            else
            {
                _lexiconIcoObject.SetActive(false);

                if (_chatBehaviour.isActiveAndEnabled == false)
                {
                    // L is left out so the press that just opened the window this frame does not
                    // close it again.
                    if (Input.anyKeyDown && !Input.GetKeyDown(KeyCode.L))
                    {
                        Close_Lexicon();
                    }
                }
            }
        }
    }

    // open lexicon
    [ClientCallback]
    public void Open_Lexicon()
    {
        _lexiconWindowObject.SetActive(true);
        _lexiconIcoObject.SetActive(false);
    }

    // close lexicon
    [ClientCallback]
    public void Close_Lexicon()
    {
        _lexiconWindowObject.SetActive(false);
        _lexiconIcoObject.SetActive(true);
    }

    // apply lexicon info
    [ClientCallback]
    public void Apply_LexiconInfo(string _stringInfo)
    {
        // Empty text leaves the previous text shown.
        if(_stringInfo != "")
        {
            _lexiconHeldString = _stringInfo;
            _lexiconTextField.text = "";
            _lexiconTextField.text = _lexiconHeldString;

            ResetLexiconIcon();
        }
    }

    [ClientCallback]
    public void ResetLexiconIcon()
    {
        // The icon is set to grey, then faded over one second with ease-in-out toward red at zero
        // alpha.
        Image _image = _lexiconIcoObject.GetComponent<Image>();
        _image.color = Color.grey;

        var _setColor = Color.red;
        _setColor.a = 0;

        LeanTween.color(_image.rectTransform, _setColor, 1f)
            .setEase(LeanTweenType.easeInOutQuad);
    }
    #endregion
}
