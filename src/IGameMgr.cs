/// <summary>
/// Lets callers show and hide a waiting view through a game manager.
/// </summary>
public interface IGameMgr
{
	void     CloseWaitView();
    void     OpenWaitView();
}
