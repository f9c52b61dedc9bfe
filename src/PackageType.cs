/// <summary>
/// The top byte groups codes by kind: 0x20 rooms, 0x21 table actions, 0x22 onward one operation
/// family each. Every value must stay unique.
/// </summary>
enum PackageType
{

	//房间
	kCreateRoom			= 0x20000001, //创建房间
	kJoinRoom			= 0x20000002, //加入房间
	kExitRoom			= 0x20000003, //退出房间
	kRemoveRoom			= 0x20000004, //解散房间
	kJoinRoomAddr		= 0x20000005, //获取对应游戏房间的地址
	kGameList			= 0x20000006, //获取游戏房间列表
	kPlaybackRoom		= 0x20000007, //获取房间战绩
	kPlaybackRoomInfo	= 0x20000008,
	kPlaybackData		= 0x20000009,


	//行为
	kStartGameAction			= 0x21000001, //开始游戏
	kCardOutAction				= 0x21000002, //出牌
	kEatCardAction				= 0x21000003, //吃牌
	kTouchCardAction			= 0x21000004, //碰牌
	kOpenBarCardAction			= 0x21000005, //开杠
	kSecretBarCardAction		= 0x21000006, //暗杠
	kRepairBarCardAction		= 0x21000007, //补杠
	kGiveupPrivateAction		= 0x21000008, //过
	kWinningAction				= 0x21000009, //胡
	kResponseRemoveRoomAction	= 0x2100000A, //对解散房间响应
	kPlayAudioAction			= 0x2100000B, //播放语音
	kTextChatAction				= 0x2100000C, //文字表情
	kSoundChatAction			= 0x2100000D, //声音表情
	kLoginGame					= 0x2100000E, //玩家登录
    kPlayerInfo					= 0x2100000F, //玩家信息

    kOptGameRoom				= 0x22000001, //游戏房间操作
	kOptCard					= 0x23000001, //游卡用户操作
	kOptActivity				= 0x24000001, //活动操作
	kOptUserLogin				= 0x25000001, //登录操作
	kOptEmailMsg				= 0x26000001, //邮件操作
	kUseItem					= 0x27000001,//使用道具
    kReLink                     = 0x28000008,//重连
    
    /// <summary>
    /// Shares the 0x27 group with kUseItem, not a group of its own.
    /// </summary>
    kShareSuccess               = 0x27000007,//分享成功
}
