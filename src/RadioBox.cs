/// <summary>
/// A single-choice item of the create-room list.
/// </summary>
public class RadioBox
{
    public bool bSel;
    public string sName;
}
