using System;
using System.Collections.Generic;

/// <summary>
/// Which tutorial prompts this user has already seen (by tag), saved by SaveSystem.
/// </summary>
[Serializable]
public class Tutorial_Profile
{
    public bool _tutorialComplete;
    public List<string> _seenTutorialTags = new List<string>();
}
