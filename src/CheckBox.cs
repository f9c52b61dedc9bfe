/// <summary>
/// An optional rule of the create-room list, on or off on its own.
/// </summary>
public class CheckBox
{
    public bool bSel;
    public string sName;
}
