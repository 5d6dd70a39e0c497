using UnityEngine;

/// <summary>
/// Chat emote texts (the /help guide and the /hello greeting) and the voice clips played for emote
/// messages.
/// </summary>
[CreateAssetMenu(fileName = "EmoteList", menuName = "Chat/Emote List")]
public class ScriptableEmoteList : ScriptableObject
{
    [Header("Emote Messages")]
    [TextArea] public string _emoteHelp;
    [TextArea] public string _emoteHello;

    [Header("Emote Audio")]
    public AudioClip[] _emoteAudio;
}
