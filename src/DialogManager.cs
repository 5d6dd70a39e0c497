/*
 * Runs the on-screen conversation. DialogTrigger.Init_OpenDialog hands it a branch through
 * Start_Dialog, Display_NextSentence loads and shows one entry at a time, and Handle_DialogRuntime
 * advances on the interact key or Return each frame until End_Dialog runs. Lines are typed one
 * character per frame by Type_Sentence. _canSkipPress, _skipPresses and _dialogBuffer decide
 * whether a press completes the line, shows the next one, or ends the dialog. Entries flagged as
 * selections build choice buttons instead, and Select_DialogButton routes the choice to other
 * managers or jumps within the branch; End_Dialog hands control back to the trigger and grants any
 * attached quest.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;

public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; DialogTrigger falls back to it when it has no manager assigned.
    /// </summary>
    public static DialogManager _current;
    /// <summary>
    /// Taken from the Player on this object in Awake, then replaced by the interacting player in
    /// DialogTrigger.Init_OpenDialog; End_Dialog clears its _inUI flag.
    /// </summary>
    public Player _mainPlayer;

    [Header("Runtime Dialog Trigger Data")]
    public DialogTrigger _currentDialogTrigger;
    public ScriptableDialogData _scriptableDialog;
    public NetNPC _cachedNpc;
    public DialogUIPrompt _currentDialogUIPrompt;
    /// <summary>
    /// Entries of the branch being shown; _dialogIndex walks it, and once the index reaches its
    /// length a press ends the dialog.
    /// </summary>
    public Dialog[] _currentDialogBranch;
    public Dialog _currentDialog;
    /// <summary>
    /// Index of the next entry to load; Display_NextSentence increments it after each shown entry,
    /// and a skip choice overwrites it.
    /// </summary>
    public int _dialogIndex;

    [Header("Dialog Parameters")]
    [SerializeField]
    public float TextSpeed;
    /// <summary>
    /// Seconds left before a press may advance or end the dialog; Type_Sentence sets 0.3 when a
    /// line finishes and Handle_DialogRuntime counts it down.
    /// </summary>
    public float _dialogBuffer;
    /// <summary>
    /// Holds the text waiting to be typed: at most the one line queued by Start_Dialog,
    /// Start_QuickSentence or Display_NextSentence, since each clears it or fills it only when
    /// empty.
    /// </summary>
    public readonly Queue<string> _dialogSentences = new Queue<string>();
    /// <summary>
    /// Full text of the current line; Complete_Dialog appends whatever part of it is not yet shown.
    /// </summary>
    public string _dialogReference;

    /// <summary>
    /// Gate for Handle_DialogRuntime; DialogTrigger.Init_OpenDialog refuses to start another dialog
    /// while it is true.
    /// </summary>
    public bool _isDialogEnabled;
    /// <summary>
    /// True from the moment a line finishes typing until Complete_Dialog or the next Type_Sentence
    /// clears it; while false, Handle_DialogRuntime holds _skipPresses at 0.
    /// </summary>
    public bool _canSkipPress;
    public int _skipPresses;

    [Header("Dialog Selection Parameters")]
    [SerializeField]
    public MenuElement _dialogSelectionElement;
    [SerializeField]
    public Transform _selectionContainer;
    [SerializeField]
    public GameObject _selectionButtonPrefab;

    /// <summary>
    /// Buttons built for the current selection entry; removed before each entry is displayed and
    /// after a choice.
    /// </summary>
    public readonly List<Button> _selectionButtons = new List<Button>();

    [Header("Dialog UI")]
    [SerializeField]
    public CanvasGroup dialogCanvasGroup;
    [SerializeField]
    public Animator _dialogCanvasAnim;
    [SerializeField]
    public GameObject _dialogNextIndicator;

    [SerializeField]
    public Text _dialogTextField;

    [Space]
    [SerializeField]
    public Text _characterNameText;
    [SerializeField]
    public GameObject _characterNameCaption;

    [Space]
    [SerializeField]
    public GameObject _facePicObject;
    [SerializeField]
    public Image _facePicImage;

    /// <summary>
    /// Text box size used while a face picture is shown; _noFacePicDialogTextSize is used while it
    /// is hidden.
    /// </summary>
    [SerializeField]
    public Vector2 _facePicDialogTextSize;
    [SerializeField]
    public Vector2 _noFacePicDialogTextSize;

    [Header("Dialog Audio")]
    [SerializeField]
    public AudioClip _voxBabbleSound;
    // face sprite of the current line, kept for the portrait shown to others.
    public Sprite _syncSprite;

    [Header("Dialog Introduction Runtime Tags")]
    public List<string> _dialogIntroductionTags;

    public void Awake()
    {
        _current = this;

        // Auto.
        _mainPlayer = this.GetComponent<Player>();
        // Looked up again in Start_Dialog, so a prompt that appears later is still found.
        _currentDialogUIPrompt = FindObjectOfType<DialogUIPrompt>();
    }

    public void Start()
    {
    }

    // Called every frame.
    public void Update()
    {
        this.Handle_DialogRuntime();
    }

    public void Handle_DialogRuntime()
    {
        // Nothing happens while no dialog runs; otherwise _skipPresses is held at 0 while a line
        // is still typing.
        if (_isDialogEnabled)
        {
            if (!_canSkipPress)
                _skipPresses = 0;
        }
        else return;

        if (_dialogBuffer > 0) _dialogBuffer -= Time.deltaTime;

        bool _nextPress = false;

        if (
                Input.GetKeyDown(InputControlManager.current._interact) ||
                Input.GetKeyDown(KeyCode.Return)
            )
            _nextPress = true;

        // Traced for one line: while it types, _canSkipPress is false, so a press takes the second
        // case and, with the buffer at 0, shows the next entry at once. After typing ends, the
        // first press raises _skipPresses to 1 and runs Complete_Dialog, which clears
        // _canSkipPress. On the next frame the count resets, and once the 0.3-second buffer has
        // run out a press advances.
        if (_nextPress)
        {
            if (_canSkipPress) _skipPresses++;

            if (_skipPresses == 1 && _canSkipPress)
            {
                _skipPresses = 0;
                Complete_Dialog();
                return;
            }

            else if (_skipPresses == 0 && !_canSkipPress)
            {
                // An index below the branch length shows the next entry, and one at or past it
                // ends the dialog; both wait for the buffer to reach 0.
                if (_dialogIndex < _currentDialogBranch.Length && _dialogBuffer <= 0f)
                    Display_NextSentence();
                else if (_dialogIndex >= _currentDialogBranch.Length && _dialogBuffer <= 0f)
                    End_Dialog();
            }
        }
    }

    public void Start_Dialog(DialogBranch _dialogBranch, DialogTrigger _dialogTrigger)
    {
        // The object and canvas are made visible and clickable before any text is set.
        gameObject.SetActive(true);
        dialogCanvasGroup.gameObject.SetActive(true);
        dialogCanvasGroup.alpha = 1f;
        dialogCanvasGroup.interactable = true;
        dialogCanvasGroup.blocksRaycasts = true;

        _isDialogEnabled = true;
        _mainPlayer._inUI = true;

        // A null trigger keeps the previous _currentDialogTrigger, whose audio source and
        // DialogToQuest then serve this dialog too.
        if (_dialogTrigger != null) _currentDialogTrigger = _dialogTrigger;

        _currentDialogUIPrompt = FindObjectOfType<DialogUIPrompt>();

        if (_currentDialogUIPrompt != null)
        {
            print("DIALOG: Dialog Prompt found...");
            // Points the prompt at the object tagged Player and at the main camera.
            _currentDialogUIPrompt._target_go = GameObject.FindGameObjectWithTag("Player");
            _currentDialogUIPrompt._target_camera = Camera.main;
        }

        // Buffer, index, queue and text are reset so nothing carries over from an earlier dialog.
        _dialogBuffer = 0f;
        _currentDialogBranch = _dialogBranch._dialogHistory;
        _dialogIndex = 0;
        _dialogSentences.Clear();
        _dialogTextField.text = "";

        // Stops any voice clip still playing on the trigger's source.
        StopVox();

        _dialogCanvasAnim.Play("Show", 0);

        // Needs at least one entry, which DialogTrigger.Init_OpenDialog checks. Entry 0 is loaded
        // and queued here, so Display_NextSentence finds the queue filled and does not load it
        // again.
        _currentDialog = _currentDialogBranch[_dialogIndex];
        _dialogReference = _currentDialog._dialogText;
        _dialogSentences.Enqueue(_dialogReference);

        // The next-arrow shows for an ordinary line and stays hidden when entry 0 is a choice.
        _dialogNextIndicator.SetActive(!_currentDialog._isSelectionDialog);

        Display_NextSentence();
    }

    public void Start_QuickSentence(string _sentence)
    {
        gameObject.SetActive(true);
        // Unlike Start_Dialog, this leaves the player's _inUI flag, the canvas group and the
        // branch as they are.
        _isDialogEnabled = true;
        _dialogBuffer = 0f;
        _dialogSentences.Clear();
        _dialogTextField.text = "";
        _dialogCanvasAnim.Play("Show", 0);

        _dialogNextIndicator.SetActive(false);

        // The sentence is queued in place of a branch entry, so Display_NextSentence shows it as
        // is, but it still reads the flags of _currentDialog, the entry last loaded, for speaker,
        // face, voice and ending.
        _dialogReference = _sentence;
        _dialogSentences.Enqueue(_dialogReference);

        _characterNameText.text = "[ WORLD MESSAGE ]";
        _characterNameCaption.GetComponent<MenuElement>().EnableElement(false);
        _facePicObject.SetActive(false);
        _dialogTextField.GetComponent<RectTransform>().sizeDelta = _noFacePicDialogTextSize;

        Display_NextSentence();
    }

    public void Display_NextSentence()
    {
        // Buttons of a previous choice are removed and the choice panel hidden before the next
        // entry is decided.
        if (_selectionButtons.Count > 0) Clear_DialogSelectionButtons();
        _dialogSelectionElement.EnableElement(false);

        // If the entry already shown was an end entry, the next call ends the dialog instead of
        // loading further entries.
        if (_dialogIndex > 0 && _currentDialog._isEndDialog)
        {
            End_Dialog();
            return;
        }

        // Loads the entry at _dialogIndex once the queued sentence has been used (a quick sentence
        // stays queued and is shown as is).
        if (_dialogSentences.Count == 0 && _dialogIndex < _currentDialogBranch.Length)
        {
            _currentDialog = _currentDialogBranch[_dialogIndex];
            _dialogReference = _currentDialog._dialogText;
            if (!_currentDialog._isSelectionDialog) _dialogSentences.Enqueue(_dialogReference);
        }

        // Speaker setup for ordinary lines. The face is hidden by default, then shown from an
        // override headpic under Image_Actor_Headpics/ or from the NPC found by _npcId; narration
        // hides it again and clears the name.
        if (!_currentDialog._isSelectionDialog)
        {
            _dialogTextField.text = "";
            _dialogNextIndicator.SetActive(false);

            _facePicObject.SetActive(false);
            _dialogTextField.GetComponent<RectTransform>().sizeDelta = _noFacePicDialogTextSize;

            if (_currentDialog._overrideHeadpicPath != "" && _currentDialog._overrideHeadpicPath != null)
            {
                _facePicObject.SetActive(true);
                _dialogTextField.GetComponent<RectTransform>().sizeDelta = _facePicDialogTextSize;

                string _overridePath = "Image_Actor_Headpics/" + _currentDialog._overrideHeadpicPath;
                Sprite _overrideSprite = Resources.Load(_overridePath) as Sprite;
                this._facePicImage.sprite = _overrideSprite;
            }
            else
            if (_currentDialog._npcId != null)
            {
                _facePicObject.SetActive(true);
                _dialogTextField.GetComponent<RectTransform>().sizeDelta = _facePicDialogTextSize;

                // When no NPC matches, the face object is still shown, with whatever sprite it
                // already had.
                NetNPC _currentNpc = NetNPC.Find_NPCByID(_currentDialog._npcId);
                if (_currentNpc != null)
                {
                    this._facePicImage.sprite = _currentNpc._entityImageHeadpic;
                }
            }

            // Old Speaker Update
            if (_currentDialog._isNarration)
            {
                _characterNameText.text = "";
                _characterNameCaption.GetComponent<MenuElement>().EnableElement(false);

                _facePicObject.SetActive(false);
                _dialogTextField.GetComponent<RectTransform>().sizeDelta = _noFacePicDialogTextSize;
            }
            else
            {
                // The name comes from the override text, otherwise from the raw _npcId; the
                // speaker block below may replace it.
                if (_currentDialog._overrideCharacterNameText != "" && _currentDialog._overrideCharacterNameText != null)
                    _characterNameText.text = _currentDialog._overrideCharacterNameText;
                else
                    _characterNameText.text = _currentDialog._npcId;

                _characterNameCaption.GetComponent<MenuElement>().EnableElement(true);
            }
        }

        // Handle Speaker Name ...
        // New Speaker Update
        if (_currentDialog._speakerIsNarrator)
        {
            // This block runs for every entry, selections included. A narrator entry hides the
            // name caption and face, even if the face was set just above.
            _characterNameText.text = "";
            _characterNameCaption.GetComponent<MenuElement>().EnableElement(false);

            _facePicObject.SetActive(false);
            _dialogTextField.GetComponent<RectTransform>().sizeDelta = _noFacePicDialogTextSize;
        }
        else
        {
            // Otherwise the name is the override speaker name, else the NPC's _npcName looked up
            // by _npcId, or [UNKNOWN] when no NPC matches; with neither set, the name chosen above
            // stays.
            if (_currentDialog._overrideSpeakerName != "" && _currentDialog._overrideSpeakerName != null)
                _characterNameText.text = _currentDialog._overrideSpeakerName;
            else if (_currentDialog._npcId != null)
            {
                NetNPC _currentNpc = NetNPC.Find_NPCByID(_currentDialog._npcId);
                if (_currentNpc != null) _characterNameText.text = _currentNpc._npcName;
                else _characterNameText.text = "[UNKNOWN]";
            }

            _characterNameCaption.GetComponent<MenuElement>().EnableElement(true);
        }

        // Selection dialogs show their text at once instead of typing it, and open the choice
        // panel with one button per choice.
        if (_currentDialog._isSelectionDialog)
        {
            _dialogTextField.text = _currentDialog._dialogText;

            _dialogSelectionElement.EnableElement(true);
            // Each button receives its position i, which Select_DialogButton uses to find the
            // chosen DialogSelection.
            for (int i = 0; i < _currentDialog._dialogSelections.Length; i++)
                Create_DialogSelectionButton(i, _currentDialog._dialogSelections[i]);
        }

        // Dequeue throws if the queue is empty. That happens when a selection cleared it and the
        // next entry is not a selection dialog. A line still being typed stops typing first, so
        // only the new line is written into the field.
        if (!_currentDialog._isSelectionDialog)
        {
            StopAllCoroutines();
            StartCoroutine(Type_Sentence(_dialogSentences.Dequeue(), TextSpeed, false));
        }

        // Set the dialog voice sfx if need be.
        if (_currentDialog._setVoxSfx != "" && _currentDialog._setVoxSfx != null)
        {
            // The clip is loaded from Resources under Audio/Voice/ and played on the trigger's
            // source; a path that loads nothing gives null, which PlayVox does not play.
            string _sfxPath = "Audio/Voice/" + _currentDialog._setVoxSfx;
            AudioClip _audioClip = Resources.Load(_sfxPath) as AudioClip;

            PlayVox(_audioClip);
        }

        // The face sprite is also written to _syncSprite; a blank face is
        // written when there is no override. The sprite is loaded twice from the same path.
        if (_currentDialog._overrideFacePicASync)
        {
            string _spritePath = "Image_Actor_Faces/" + _currentDialog._overrideFacePicPath;

            _syncSprite = Resources.Load(_spritePath) as Sprite;

            this._facePicImage.sprite = Resources.Load(_spritePath) as Sprite;
            this._facePicObject.SetActive(true);
            _dialogTextField.GetComponent<RectTransform>().sizeDelta = _facePicDialogTextSize;
        }
        else
        {
            _syncSprite = Resources.Load("Image_Actor_Faces/FacePic_Blank") as Sprite;
        }

        // Advanced after the entry is shown, so the index then names the entry after it; in a
        // 3-entry branch it reads 3 after the last one, and the next press ends the dialog.
        _dialogIndex++;

        // An end entry with no delay ends at once; with a positive delay, Invoke calls End_Dialog
        // by name after that many seconds.
        if (_currentDialog._isEndDialog && _currentDialog._endDialogDelay <= 0f) End_Dialog();
        if (_currentDialog._isEndDialog && _currentDialog._endDialogDelay > 0f)
        {
            Invoke("End_Dialog", _currentDialog._endDialogDelay);
        }
    }

    public void Create_DialogSelectionButton(int _index, DialogSelection _dialogSelection)
    {
        // Each button is made from the prefab under _selectionContainer; its label is the first
        // Text found among its children.
        GameObject _dialogSelectionObject = Instantiate
        (this._selectionButtonPrefab,
        this._selectionContainer);

        Button _dialogSelectionButton = _dialogSelectionObject.GetComponent<Button>();
        _dialogSelectionButton.GetComponentInChildren<Text>().text = _dialogSelection._selectionText;
        // The delegate captures this call's _index, so each button reports its own position.
        _dialogSelectionButton.onClick.AddListener(delegate { Select_DialogButton(_index); });
        _selectionButtons.Add(_dialogSelectionButton);
    }

    public void Select_DialogButton(int _buttonIndex)
    {
        // The flags are tested in a fixed order and only the first one set acts: skip, attuner,
        // enchanter, quest, the three quest-board returns, class, and otherwise a plain end.
        if (_currentDialog._dialogSelections[_buttonIndex]._skip)
        {
            // A skip jumps to _skipSequenceIndex and clears the queue, so Display_NextSentence
            // below loads that entry fresh.
            _dialogIndex = _currentDialog._dialogSelections[_buttonIndex]._skipSequenceIndex;
            _dialogSentences.Clear();
        }

        else
        if (_currentDialog._dialogSelections[_buttonIndex]._attuner)
        {
            this.End_Dialog();
            AttunerManager._current._attunerMenuElement.EnableElement(true);
            AttunerManager._current.Handle_AttunerSetup();
        }

        else
        if (_currentDialog._dialogSelections[_buttonIndex]._enchanter)
        {
            this.End_Dialog();
            EnchanterManager._current.Init_OpenEnchanter();
        }

        else
        if (_currentDialog._dialogSelections[_buttonIndex]._selectableQuest != null)
        {
            // The quest board opens first, then the offered quest is found by its _questName and
            // selected on the board.
            this.End_Dialog();
            QuestSelectionManager._current.Open_QuestBoard();

            // Quest_00: Find a ScriptableQuest matching this one by its Title.
            ScriptableQuest _foundQuest = GameManager._current.LocateQuest(_currentDialog._dialogSelections[_buttonIndex]._selectableQuest._questName);
            // Quest_01: Display the quest listing from the database.
            QuestSelectionManager._current.Select_QuestEntry(_foundQuest);
        }

        else
        if (_currentDialog._dialogSelections[_buttonIndex]._returnToQuests)
        {
            this.End_Dialog();
            QuestSelectionManager._current.Open_QuestBoard();
        }

        else
        if (_currentDialog._dialogSelections[_buttonIndex]._returnToPartyQuests)
        {
            this.End_Dialog();
            QuestSelectionManager._current.Open_QuestBoard();
        }

        else
        if (_currentDialog._dialogSelections[_buttonIndex]._startPartyQuest)
        {
            this.End_Dialog();
            QuestSelectionManager._current.Open_QuestBoard();
        }

        else
        if (_currentDialog._dialogSelections[_buttonIndex]._selectableClass != null)
        {
            // The class the NPC teaches: requested when the player's level meets its tier.
            DialogSelection _selection = _currentDialog._dialogSelections[_buttonIndex];
            this.End_Dialog();
            // The class request is sent only when Check_RequestForClass passes for that class name
            // and tier.
            if (Player._mainPlayer._pStats.Check_RequestForClass(_selection._selectableClass._className, _selection._selectableClassTier, true))
                Player._mainPlayer._pStats.Cmd_RequestClass(_selection._selectableClass._className, _selection._selectableClassTier);
        }

        else
        {
            End_Dialog();
        }

        // Every branch ends here: the buttons are removed and Display_NextSentence runs, which
        // after a skip shows the jumped-to entry.
        Clear_DialogSelectionButtons();
        Display_NextSentence();
    }

    public void Clear_DialogSelectionButtons()
    {
        if (_selectionButtons.Count > 0)
        {
            foreach (Button _dialogSelection in _selectionButtons)
                Destroy(_dialogSelection.gameObject);

            _selectionButtons.Clear();
        }
    }

    public IEnumerator Type_Sentence(string sentence, float speed, bool _quickSentence)
    {
        // Typing clears the field and blocks the skip press until it finishes.
        _dialogTextField.text = "";
        _canSkipPress = false;
        _dialogBuffer = 0f;

        // One character is appended per rendered frame, so a 60-character line takes 60 frames to
        // appear.
        char[] _letters = sentence.ToCharArray();

        int i = 0;
        while (i < _letters.Length)
        {

            _dialogTextField.text += _letters[i];
            i++;
            yield return null;
        }

        // Once the line is typed, a press may run Complete_Dialog, and advancing waits 0.3
        // seconds.
        _canSkipPress = true;
        _dialogBuffer = 0.3f;

        StartCoroutine(this.PlayVoxSound());
    }

    public IEnumerator PlayVoxSound()
    {
        // Plays the babble clip on the trigger's source and stops it after five frames; with no
        // trigger, PlayVox returns null and nothing is stopped.
        AudioSource _asrc = PlayVox(_voxBabbleSound);

        for (int i = 0; i < 5; i++)
            yield return null;

        if (_asrc != null)
            _asrc.Stop();
    }

    public void Complete_Dialog()
    {
        // Appends the characters of _dialogReference past those already shown: with 12 of 20
        // shown, Substring(12) adds the last 8.
        int _skipIndex = _dialogTextField.text.Length;
        string _skipString = _dialogReference.Substring(_skipIndex);

        _dialogTextField.text += _skipString;

        StartCoroutine(this.PlayVoxSound());

        _canSkipPress = false;

        // An end entry also closes a quarter second after it is completed.
        if (_currentDialog._isEndDialog)
            Invoke("End_Dialog", 0.25f);
    }

    // Called when the dialog segment has been completed.
    public void End_Dialog()
    {
        // The input gate and the player's UI mode are released before the trigger and quest
        // handling below.
        _isDialogEnabled = false;
        _mainPlayer._inUI = false;

        dialogCanvasGroup._Deactivate_GracefulCanvas();
        // A shopkeep's window, opened with its dialog, closes with it.
        ShopkeepManager._current.Init_CloseShop();

        // Next, check if there was a DialogToQuest given to this DialogTrigger.
        if (_currentDialogTrigger != null)
        {
            _currentDialogTrigger.End_OpenDialog();
            DialogToQuest _currentDialogToQuest = _currentDialogTrigger.GetComponent<DialogToQuest>();

            // Is there dialogToQuest?
            if (_currentDialogToQuest != null)
            {
                // The DialogToQuest component is destroyed after granting, so this trigger grants
                // its quest only once.
                _currentDialogToQuest.Grant_Quest(_mainPlayer);
                Destroy(_currentDialogToQuest);
            }
        }
    }

    // Voice clips play on the current trigger's audio source (the NPC speaking).
    public AudioSource PlayVox(AudioClip _clip)
    {
        // Returns null when there is no trigger; with a null clip the source is returned without
        // playing.
        AudioSource _asrc = _currentDialogTrigger != null ? _currentDialogTrigger._voxAsrc : null;
        if (_asrc == null || _clip == null) return _asrc;
        _asrc.clip = _clip;
        _asrc.Play();
        return _asrc;
    }

    public void StopVox()
    {
        if (_currentDialogTrigger != null && _currentDialogTrigger._voxAsrc != null)
            _currentDialogTrigger._voxAsrc.Stop();
    }
}
