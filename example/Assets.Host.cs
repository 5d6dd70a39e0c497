using UnityEngine;

/// <summary>The hosting part of the data assets: the chat's emote list.</summary>
public partial class Assets
{
    public ScriptableEmoteList _emoteList;

    partial void Make_Host()
    {
        _emoteList = New<ScriptableEmoteList>("EmoteList");
        _emoteList._emoteHelp = "Emotes: /hello /wave /chuckle /sit /cry /flex /dance /angry /spin";
        _emoteList._emoteHello = "Hello!";
        _emoteList._emoteAudio = new[] { new AudioClip { name = "Emote Voice" } };
    }
}
