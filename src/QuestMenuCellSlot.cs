/*
 * One row of the quest log. It shows its quest's name and a status icon chosen by the quest cell's
 * completion check, and fills itself with the cell's highlight color while highlighted. A click
 * asks the cell to select its quest. It reaches the cell through QuestMenuCell._current.
 */
using UnityEngine;
using UnityEngine.UI;


// Quest Menu Cell Slot - Runtime Building Class, Function Driver
public class QuestMenuCellSlot : MonoBehaviour
{
	[Header("Quest Menu Cell Slot")]
	public ScriptableQuest _scriptQuest;
	public QuestProgressStruct _questProgressStruct;
	public bool _isHighlighted;
	public int _index;

	// Quest Menu Cell Vars
	[Space]
	[SerializeField] public Text _slotTag;
	[SerializeField] public Image _slotHighlight;
	[SerializeField] public Image _slotFillImage;
	[SerializeField] public GameObject _questStatusIconObject;
	[SerializeField] public Image _questStatusIcon;
	[SerializeField] public Sprite _questStatusSprite_inProgress;
	[SerializeField] public Sprite _questStatusSprite_completed;

	public void Awake()
	{
	}

	public void Update()
	{
		// The status icon object shows only while highlighted, and the fill color is written only
		// while highlighted.
		_questStatusIconObject.SetActive(_isHighlighted);

		if(_isHighlighted == false) { return; }
		_slotFillImage.color = QuestMenuCell._current.highlightColor;
	}

	// Shows the held quest this slot stands for: its name, and the in-progress / completed status icon.
	public void Handle_Update()
	{
		if (_scriptQuest == null) return;
		if (_slotTag != null) _slotTag.text = _scriptQuest._questName;
		PlayerQuesting _pQuest = QuestMenuCell._current != null ? QuestMenuCell._current._pQuest : null;
		if (_pQuest == null || _questStatusIcon == null || _pQuest._questProgressData == null) return;
		// Progress is matched by quest name. With no match, the icon keeps its previous sprite.
		int _i = _pQuest._questProgressData.FindIndex(_p => _p._questTag == _scriptQuest._questName);
		if (_i >= 0)
		{
			_questProgressStruct = _pQuest._questProgressData[_i];
			_questStatusIcon.sprite = QuestMenuCell._current.Is_QuestProgressComplete(_questProgressStruct, _scriptQuest) ? _questStatusSprite_completed : _questStatusSprite_inProgress;
		}
	}

	public void OnPointerClick()
	{
		QuestMenuCell._current.Select_QuestSlot(_scriptQuest);
	}
}
