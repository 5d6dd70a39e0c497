/// <summary>
/// A sequence of dialog entries played in order by DialogManager.Start_Dialog.
/// </summary>
[System.Serializable]
public class DialogBranch
{
    public string _branchTag;
    public Dialog[] _dialogHistory = new Dialog[0];
}
