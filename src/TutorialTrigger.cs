/*
 * Registers a tutorial prompt under _tutorialTag with TutorialManager on wake, and shows it when a
 * Player enters the trigger. A tag that is already registered makes the later trigger destroy
 * itself, and a trigger whose tag is gone from the dictionary when a Player enters is destroyed
 * too.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public string _tutorialTag;
    [TextArea(6, 6)]
    public string _tutorialPrompt;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnValidate()
    {
        // The object's name follows the tag in the editor, e.g. tag "Jump" gives "Jump tutorial
        // trigger".
        gameObject.name = _tutorialTag + " tutorial trigger";  
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // TutorialManager._current must already exist when this Awake runs.
        if (TutorialManager._current._tutorialInputDict.ContainsKey(_tutorialTag) == true)
        {
            Debug.LogWarning("Tutorial trigger with same tag found, destroying trigger: " + gameObject.name);
            Destroy(gameObject);
            return;
        }

        // The trigger's hint waits under its tag until the player comes by.
        TutorialManager._current._tutorialInputDict.Add(_tutorialTag, _tutorialPrompt);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (TutorialManager._current._tutorialInputDict.ContainsKey(_tutorialTag) == false)
            {
                Destroy(gameObject);
            }
            else
            {
                TutorialManager._current.Init_TutorialMessage(_tutorialPrompt, _tutorialTag);
            }
        }
    }
}
