/// <summary>
/// A notice the server shows one player: a trigger message naming the object (or the override name)
/// and the notice sound.
/// </summary>
[System.Serializable]
public class ServerNotice
{
    public Player _player;
    public string _overrideName;
    public string _noticeMessage = "A dungeon key was used on";
    public Sound _noticeToLoad;

    public void Run_Notice()
    {
        if (_player == null || _player._cB == null)
            return;

        string _name = string.IsNullOrEmpty(_overrideName) ? _player.name : _overrideName;
        _player._cB.Target_RecieveTriggerMessage($"{_noticeMessage} {_name}.");
        if (_noticeToLoad != null && _noticeToLoad.clip != null && _player._cB.aSrc != null)
            _player._cB.aSrc.PlayOneShot(_noticeToLoad.clip);
    }
}
