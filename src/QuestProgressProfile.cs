using System;

/// <summary>
/// A character's quest log as its CharacterFile keeps it.
/// </summary>
[Serializable]
public class QuestProgressProfile
{
}
