using System;

/// <summary>
/// One page of the shared item storage, saved by SaveSystem for all characters.
/// </summary>
[Serializable]
public class ItemStorage_Profile
{
}
