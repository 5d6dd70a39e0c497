using UnityEngine;

/// <summary>
/// Writes a line of the server's console: to the host console's log when asked (which comes back
/// here to reach the output), else to the standard output and the net console.
/// </summary>
public static class ConsoleMessage
{
    public static void Send_ConsoleMessage(string _message, bool _toHostConsole = false)
    {
        if (_toHostConsole && HostConsole._current != null)
        {
            HostConsole._current.New_LogMessage(_message);
            return;
        }
        if (NetConsoleUI._netConsoleUI != null)
            NetConsoleUI._netConsoleUI.Push_TextToUI(_message);
        else
            Debug.Log(_message);
    }
}
