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
		_questStatusIconObject.SetActive(_isHighlighted);

		if(_isHighlighted == false) { return; }
		// The fill colour is never reset when the slot loses highlight.
		_slotFillImage.color = QuestMenuCell._current.highlightColor;
	}

	public void OnPointerClick()
	{
		QuestMenuCell._current.Select_QuestSlot(_scriptQuest);
	}
}
