/*
 * Sending side of the protocol: room management, in-game moves, replay requests, and account,
 * mail, task, shop and item operations. Move methods take each card as a single byte, one per card
 * named in the meld: two for eat and touch, three for an open bar, four for a secret bar and one
 * for a repair bar.
 */
using System.Collections.Generic;

public interface INetOpt
{
	/// <summary>
	/// CreateRoom, JoinRoom and CheckNetwork return bool; every other method here returns nothing
	/// to the caller.
	/// </summary>
	bool     CreateRoom( int iCardType, byte bCardCount, List<int> bPlay, List<int> list );
	bool     JoinRoom( string sIp, int iPort, int iRoomNumber );
	void     ExitRoom( );
	void     RemoveRoom( );
	void     JoinRoomAddr( int iRoomNumber );
	void     StartGame( bool bStart );

	//游戏消息
	void     Cardout( byte iOutCard );		// //出牌		
	void     EatCard( byte iFirstCard, byte iSecondCard );		//吃
	void     TouchCard( byte iFirstCard, byte iSecondCard );		//碰
	void     OpenBar( byte iFirstCard, byte iSecondCard, byte iThirdCard );		//直杠
	void     SecretBar( byte iFirstCard, byte iSecondCard, byte iThirdCard, byte iFourthCard );		//暗杠
	void     RepairBar( byte iRepairCard );		//补杠
	void     Pass( );		//跳过
	void     Winning( byte type );		//自摸
	void     RespRemoveRoom( bool bAgree );		//回复解散房间提示
	void     PlayAudio( int iIndex );		//播放声音
	void     TextChat( string sText );		//文字聊天
	void     SoundChat( string sUrl );		//语音聊天
	void     Close( );		//关闭

	/// <summary>
	/// Takes a buffer that has already been serialized, rather than building the message from typed
	/// arguments like the methods around it.
	/// </summary>
	void     SendData( byte[] sData );
	void     Update( );

	//回放消息
	void     getPlaybackList( );		//请求回放列表信息
	void     getPlaybackInfo( string sKey, string sTableInfo );		//请求获得回放房间信息
	void     getPlaybackData( string sKey, byte uIndex, string sTableInfo );		//请求获得回放数据


	//登录操作
	void     OptUserLogin( );			// //操作用户登录
	void     OptGameRoomBindInviter( int iInviter );	// 绑定玩家邀请者

	void     OptActivityPrize( );		// //领取奖励
	void     OptActivityPrizeCount( );		// //领取次数
	void     OptActivityGetPrizeList( );		// //领取奖励列表信息

	void     GetEmailList( );		// //客户端获得邮件列表
	void     GetEmailItem( int iOptId );
    void     SharedToFriendTask( );
    void     GetTaskItem( int iItemId );
    void     SignTask( );
    /// <summary>
    /// Takes an OperateChildEnum, so a single call covers several list requests, such as the task
    /// and shop lists.
    /// </summary>
    void     GetItemList( OperateChildEnum iType);
    bool     CheckNetwork( );
    void     GetGameList( );
    void     LoginGame( );
    void     GetPlayerAttr( );
    void     GetShopItem( byte bItemIndex );
    void     UseItem( int itemGroupType, int ItemId, int to);
    void     ResultShareSuccess(int SingorAll); //  0 单次, 1 全部
    void     CloseReLink();
};
