/// <summary>
/// Holds one playback list entry as strings, plus a fixed array of four PlaybackData slots.
/// </summary>
class PlaybackListData
{
    public string sDate;
    public string sRoomNumber;
    public string sRoomNumberId;
    public string sUseCount;
    public string sMaxCount;
    public string sTableInfo;
    public PlaybackData[] pPlayer = new PlaybackData[4];
}
