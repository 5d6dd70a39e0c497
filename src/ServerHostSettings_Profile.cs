using System;

/// <summary>
/// The last hosting settings (the host window's name, password and connection limit), saved by
/// SaveSystem beside the character files.
/// </summary>
[Serializable]
public class ServerHostSettings_Profile
{
    public string _serverName;
    public string _serverPassword;
}
