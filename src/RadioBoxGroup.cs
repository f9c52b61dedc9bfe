using System.Collections.Generic;

/// <summary>
/// A play group of the create-room list; one of its items is chosen.
/// </summary>
public class RadioBoxGroup
{
    public List<RadioBox> pRadioBoxItem = new List<RadioBox>();
}
