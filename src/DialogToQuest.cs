using UnityEngine;

/// <summary>
/// Put on a DialogTrigger to hand a quest to the player once its dialog ends; DialogManager grants it
/// at End_Dialog and then removes this component, so it is given once.
/// </summary>
public class DialogToQuest : MonoBehaviour
{
    public ScriptableQuest _questToGrant;

    public void Grant_Quest(Player _player)
    {
        PlayerQuesting _pQuest = _player != null ? _player.GetComponent<PlayerQuesting>() : null;
        if (_questToGrant != null && _pQuest != null && !_pQuest._scriptableQuests.Contains(_questToGrant))
            _pQuest.Accept_Quest(_questToGrant);
    }
}
