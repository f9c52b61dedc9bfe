using System.Collections.Generic;

/// <summary>
/// One game of the create-room list as the server sends it: rounds, play groups, checkboxes and a
/// note.
/// </summary>
public class GameTypeData
{
    public int iType;
    public string sName;
    public List<RadioBox> pRadioBoxRound = new List<RadioBox>();
    public List<RadioBoxGroup> pRadioBoxGropPlayer = new List<RadioBoxGroup>();
    public List<CheckBox> pCheckBox = new List<CheckBox>();
    public string sNote;
}
