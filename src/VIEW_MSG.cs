/// <summary>
/// Codes sent to NoticeView's Opt; each value is the Opt case it opens.
/// </summary>
public enum VIEW_MSG
{
	_HALL_DAI_KAI = 3,		// 退出游戏
}
