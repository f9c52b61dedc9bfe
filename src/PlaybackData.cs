/// <summary>
/// One player of a replay-list entry, with name and score kept as text.
/// </summary>
class PlaybackData
{
    public string sName;
    public string sIntegral;
}
