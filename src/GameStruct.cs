/// <summary>
/// Each member is a single bit, so options can be OR-ed into one mask. kOPT_None is 1, not 0, so it
/// has to be tested as a bit like the others.
/// </summary>
internal enum OptTypeEnum
{
	kOPT_None = 1<<0,
	kOPT_Eat = 1<<1,			// 吃
	kOPT_Touch = 1<<2,			// 碰
	kOPT_Bar1 = 1<<3,			// 打杠
	kOPT_Bar2 = 1<<4,			// 暗杠
	kOPT_Repair = 1<<5,			// 补杠
	kOPT_Winning = 1<<6,		// 自摸
	kOPT_RobbingBar = 1<<7,		// 抢杠胡
};

internal enum ClientType
{
	 /// <summary>
	 /// Members without a value count up from here, e.g. kRJoinRoom = 0x40000002 and kRPickMultiple
	 /// = 0x40000030. Inserting or reordering a member shifts every code after it.
	 /// </summary>
	 kRCreateRoom = 0x40000001,		// 创建房间
	 kRJoinRoom,					// 加入房间
	 kRExitRoom,					// 退出房间
	 kRError,						// 错误
	 kRJoinToRoom,					// 其他玩家加入房间
	 kRPlayerStatus,				// 玩家状态
	 kRReJoinRoom,					// 重新加入房间
	 kRCards,						// 牌列表
	 kRBankerInfo,					// 庄家信息
	 kRCardIn,						// 摸牌
	 kRCardOut,						// 出牌
	 kRDirection,					// 牌方向
	 kRCardCount,					// 牌数量
	 kRWinBanker,					// 赢家坐庄
	 kROptTip,						// 操作提示
	 kROptResult,					// 操作结果
	 kRCardInOpt,					// 摸牌
	 kRRepairTip,					// 碰杠提示
	 kRRobbingBar,					// 抢杠胡
	 kRShowPlayerCards,				// 显示玩家牌
	 kRPick,						// 摸马
	 kRSingleResult,				// 单局结算
	 kRSingleResultEx,				// 单局结算
	 kRCalculResult,				// 总结算
	 kRCalculResultEx,				// 总结算
	 kRTurnPick,					// 开关马
	 kRRepairResult,				// 碰杠结果
	 kRRemoveRoomTip,				// 解散房间提示
	 kRRemoveRoomResult,			// 解散房间结果
	 kRRemoveRoomStatus,			// 解散房间状态
	 kRPlayerIntegral,				// 玩家积分
	 kRPlayAudio,					// 播放声音
	 kRSendMsg,						// 发送消息
	 kRSendSound,					// 发送语音
	 kRJoinRoomAddr,				// 加入房间通过地址
	 kRPlaybackRoom,				// 进入回放房间
	 kRPlaybackRoomInfo,			// 回放房间信息
	 kRPlaybackData,				// 游戏数据
	 kRReStartGame,					// 游戏从中断中恢复进行到哪
	 kRDiamondCount,				// 钻石数量
	 kRTopPick,						// 花牌
	 kRTopPickEx,					// 花牌
	 kRGameList,					// /10014返回的游戏列表消息
	 kRBirdInfo,					// 扎鸟消息
	 kRPlayerInfo,					// 玩家等级等信息
	 kRBackPick,					// 背口玩法结算
	 kRBoPick,						// 搏码玩法结算
	 kRPickMultiple,				// 搏码玩法特殊结算
	
	 /// <summary>
	 /// From here on each code has an explicit value, so these don't depend on the order above.
	 /// </summary>
	 kROptGameRoom 		= 0x42000001,	// 操作消息，游戏房间
	 kROptCard 			= 0x43000001,	// 操作，牌
	 kROptActivity 		= 0x44000001,	// 操作活动
	 kROptUserLogin 	= 0x45000001,	// 操作用户登录
	 kREmail 			= 0x46000001,	// 邮件消息
	 kRErrorEx 			= 0x47000001,	// 扩展错误码
	 kRLostLink 		= 0x47000002,	// 断线消息
	 kRUseItem 			= 0x48000001,	// 使用道具
	 /// <summary>
	 /// Its explicit value places it inside the 0x48 range next to kRUseItem.
	 /// </summary>
	 kTestPackage 		= 0x48001009,	// /10025测试数据
	 kRRelink 			= 0x49000008,   // 断线继续游戏
	 kRShareScore       = 0x49000001     // 分享成功人头数
};

internal enum ClientLoginType
{
	 /// <summary>
	 /// All login codes are explicit and consecutive from 0x30000001 to 0x3000000A.
	 /// </summary>
	 kRWeixinLogin = 0x30000001,		// 请求微信登录
	 kRLoginInfo = 0x30000002,			// 微信登录信息
	 kRTokenLogin = 0x30000003,			// token登录
	 kRTokenInfo = 0x30000004,			// token信息
	 kRGatewayError = 0x30000005,		// GateWay会话无效
	 kRTouristLogin = 0x30000006,		// 请求游客登录
	 kRTouristStatus = 0x30000007,		// 游客登录状态检测
	 kRMoreAppInfo = 0x30000008,		// 更多应用地址返回
	 kRUpdateInfo = 0x30000009, 		// 热更新地址返回
	 kRGameTag = 0x3000000A			    // 游戏标签返回
};

public enum GameType
{
	/// <summary>
	/// Values combine a shifted high part with low bits, e.g. 24&lt;&lt;16 = 0x180000, 40&lt;&lt;16
	/// | 1 = 0x280001, 56&lt;&lt;16 | 0x200 = 0x380200 and 56&lt;&lt;16 | 0x1500 = 0x381500.
	/// </summary>
	kJXNCGame = 24<<16,				// 南昌
	kJXGZGame = 40<<16 | 1,			// 赣州
	kJXNCDGGame = 56<<16 | 0x200,	// 南昌点杠
	kJXGZDGGame = 56<<16 | 0x1500,	// 赣州点杠
	kZZGame = 0x530000,				// 郑州血战 麻将

    kZZHGame = 0x680060,			// 周口晃晃  麻将
	kGDGame = 0x680080,				// 广东
	kNDGame = 0x680090,				// 南昌
	kJAGame = 0x680098,				// 吉安
	kXGGame = 0x680099,				// 新干

    kSCBJGame = 0x68010C,               // 四川卡五星
    kSCCGGame = 0x68010D,               // 四川倒拱
    kSCDPGame = 0x68010E,               // 四川二人麻将
    kHNCSHZGame = 0x680061,
    kAHCSHZGame = 0x680062,
    kGDPNGame = 0x680081,
    kGDMMGame = 0x680082,
    kGDCKGame = 0x680083,

    // GameResource keys: each GAME_* is the room type whose pictures it names.
    GAME_NINGCHENG_MAHJONG = kJXNCGame,
    GAME_GUIZHOU_MAHJONG = kJXGZGame,
    GAME_NINGCHENG_MAHJONGS = kJXNCDGGame,
    GAME_GUIZHOU_MAHJONGS = kJXGZDGGame,
    GAME_MAHJONG_ZHUANZHUAN = kZZGame,
    GAME_GUIZHOU_HZMAHJONGS = kZZHGame,
    GAME_GUIZHOUHUAIREN_MAHJONG = kGDGame,
    GAME_NINGDU_MAHJONG = kNDGame,
    GAME_JIANYANG_MAHJONG = kJAGame,
    GAME_XINGREN_MAHJONGS = kXGGame,
    GAME_CHENGDU_BAIJI = kSCBJGame,
    GAME_CHENGDU_DAPAI = kSCDPGame,
    GAME_CHENGDU_CAIGUI = kSCCGGame,

};

/// <summary>
/// Numbered from 0, so JTerseTweenCount equals 31, the number of curves. It must stay last for that
/// to hold. The Bounce entries run Out, In, InOut, unlike the other groups.
/// </summary>
enum JTerseTweenEnum
{
	JTerseLinear,					//匀速
	JTerseQuadEaseIn,				//快到慢，二次方
	JTerseQuadEaseOut,				//慢到快，二次方
	JTerseQuadEaseInOut,			//慢变快变慢，二次方
	JTerseCubicEaseIn,				//快到慢，三次方，比二次方快
	JTerseCubicEaseOut,				//慢到快，三次方，比二次方快
	JTerseCubicEaseInOut,			//慢变快变慢，三次方，比二次方快
	JTerseQuartEaseIn,				//快到慢，四次方，比三次方快
	JTerseQuartEaseOut,				//慢到快，四次方，比三次方快
	JTerseQuartEaseInOut,			//慢到快再变慢，四次方，比三次方快
	JTerseQuintEaseIn,				//快到慢，五次方，比四次方快
	JTerseQuintEaseOut,				//慢到快，五次方，比四次方快
	JTerseQuintEaseInOut,			//慢到快再慢，五次方，比四次方快
	JTerseSineEaseIn,				//正弦曲线方式，快到慢，慢到快再到慢
	JTerseSineEaseOut,
	JTerseSineEaseInOut,
	JTerseExpoEaseIn,				//指数曲线方式，快到慢，慢到快再到慢
	JTerseExpoEaseOut,
	JTerseExpoEaseInOut,
	JTerseCircEaseIn,
	JTerseCircEaseOut,
	JTerseCircEaseInOut,
	JTerseElasticEaseIn,			//指数衰减的正弦曲线
	JTerseElasticEaseOut,
	JTerseElasticEaseInOut,
	JTerseBackEaseIn,				//试图超出一点点然后到达目标位置
	JTerseBackEaseOut,
	JTerseBackEaseInOut,
	JTerseBounceEaseOut,
	JTerseBounceEaseIn,
	JTerseBounceEaseInOut,
	JTerseTweenCount				//总类型数
};

/// <summary>
/// The array fields are null until assigned, because a struct's default leaves reference fields
/// empty.
/// </summary>
internal struct NCBottomPickData
{
	public int       iPick1;			// 底牌两边的码数
	public int       iPick2;			// 底牌两边的码数
	public int[]     iPickCount1;		// 可选的小方格底牌码数
	public int[]     iPickCount2;		// 可选的小方格底牌码数
	public int[]     iCgPick1;			// cg选出来的牌
	public int[]     iCgPick2;			// cg选出来的牌
}

enum EmailTypeEnum
{
	kEmailText = 0,
	kDiamond = 1,
};

/// <summary>
/// Values run 0 to 4 in declaration order.
/// </summary>
public enum DayTaskEnum
{
	kPrizeTask = 0,				// 每日任务
	kDiamondTask,				// 月卡任务
	kSharedTask,				// 分享任务
	kIngetral,				// 玩牌娱乐
	kOtherTask					// 其它任务
};

enum EmailOptEnum
{
	kGet = 0,
	kLook = 1,
};

enum OperateEnum
{
	kLogin = 0x10000,				// 登录操作
	kUserLogin = 0x10001,			// 用户登录操作
	kGameRoom = 0x10002,			// 游戏房间操作
	kCard = 0x10003,				// 牌的操作
	kActivity = 0x10004,			// 活动操作
	kEmail = 0x10005,				// 邮箱操作
	kOperateError = 0x10006,		// 游戏消息错误
};

enum OpterateEmailChildEnum
{
	kGetEmailList = 0x0100,
	kGetMailItem = 0x0101,
	kDelMail = 0x0102,
	kDelMailAll = 0x0103,
};

/// <summary>
/// Twelve consecutive codes from 0x2000 to 0x200B.
/// </summary>
internal enum OperateErrorEnum
{
	kOperate001 = 0x2000,
	kOperate002 = 0x2001,
	kOperate003 = 0x2002,
	kOperate004 = 0x2003,
	kOperate005 = 0x2004,
	kOperate006 = 0x2005,
	kOperate007 = 0x2006,
	kOperate008 = 0x2007,
	kOperate009 = 0x2008,
	kOperate010 = 0x2009,
	kOperate011 = 0x200A,
	kOperate012 = 0x200B,
};

internal enum OperateTaskEnum
{
	kSharedFriend = 0x00008000,
	kDayTaskItem = 0x00008001,
	kDayTaskSign = 0x00008002,
};

public enum OperateOptEnum
{
	/// <summary>
	/// kPrizeCount is 0x30001 and kPrizeListData is 0x30002.
	/// </summary>
	kPrize = 0x00030000,				// 请求领取奖励
	kPrizeCount,						// 请求奖励次数
	kPrizeListData,						// 请求奖励列表信息
};
		
internal enum GameCode
{
	/// <summary>
	/// 1048576 is 0x100000, so k0016 is 0x10000F.
	/// </summary>
	k0001 = 1048576,
	k0002,
	k0003,
	k0004,
	k0005,
	k0006,
	k0007,
	k0008,
	k0009,
	k0010,
	k0011,
	k0012,
	k0013,
	k0014,
	k0015,
	k0016,
};

internal enum GameLoginCode
{
	/// <summary>
	/// The following members count up from 10000, so k8004 is 10003.
	/// </summary>
	k8001 = 10000,		//您的钻石不足，请充值
	k8002,
	k8003,
	k8004,
} ;

public enum OperateChildEnum
{
	/// <summary>
	/// Counts up from 0x1000, so kGameNone is 0x1008.
	/// </summary>
	kGameCardFinish = 0x1000,				// 游戏牌局结束
	kBindPlayerNumber,						// 绑定游戏玩家ID
	kGetTaskItem,							// 请求领取任务
	kGetFreeTaskList,						// 请求免费任务列表
	kGetDayTaskList,						// 每日任务
	kGetShopList,							// 请求道具商店列表
	kGetShopRecordList,					 	// 请求道具购买记录
	kGetShopItem,							// 请求道具购买
	kGameNone,				 	            // 预留
	kBindInviter = kBindPlayerNumber,
	kDayTask = kGetTaskItem,
	kShop = kGetShopItem,
} ;

internal enum PackageLoginType
{
	/// <summary>
	/// Login packet types are all explicit, so their order doesn't matter.
	/// </summary>
	kWeixinLogin = 0x10000001,
	kTokenLogin = 0x13000003,
	kTouristLogin = 0x14000001,
	kTouristStatus = 0x14000002,
};
