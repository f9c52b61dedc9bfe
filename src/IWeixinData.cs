/// <summary>
/// Player profile store keyed by an int player index, clearable per room or entirely.
/// </summary>
public interface IWeixinData
{
	void     SetData( int iPlayer, WeixinData sData ); 
	WeixinData GetData( int iPlayer );
	void     RemoveData( int iPlayer );
	void     ClearData( );		//清除本房间数据
	void     ClearAllData( );		//清除所有数据
}
