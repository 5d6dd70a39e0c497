using System;

/// <summary>
/// A character's quest log as saved in its CharacterFile: quests finished and in progress (by
/// name) with the progress of each one in progress.
/// </summary>
[Serializable]
public class QuestProgressProfile
{
    public string[] _questsCompleted = new string[0];
    public string[] _questsInProgress = new string[0];
    public int[] _questProgress = new int[0];
}
