using System;

/// <summary>
/// The user's tutorial progress, saved by SaveSystem.
/// </summary>
[Serializable]
public class Tutorial_Profile
{
}
