using UnityEngine;

/// <summary>
/// Demo gate: while an instance exists the game runs as the demo build (InGameUI hides the host
/// console button and shows the end-of-demo panel from character level 10 on).
/// </summary>
public class DorvatixDemo : MonoBehaviour
{
    public static DorvatixDemo current;

    public void Awake()
    {
        current = this;
    }

    public void OnDestroy()
    {
        if (current == this)
            current = null;
    }
}
