/*
 * Decodes raw server packets into calls on an INetCmd handler, writes to GlobalVariable and
 * Global, and updates whichever UI views are open. addData and update share m_queueNet under
 * m_mutex, so packets can be added from a different thread than the one draining them. update
 * swaps the pending packets into m_queueWork in one batch and then parses one packet per call.
 * parse reads a leading int as a ClientType and dispatches on it, unpacking nested byte strings
 * with fresh UnSerialize readers. Codes it does not list are handed to LoginInfo as
 * ClientLoginType values, and error codes become text through the table built in the constructor.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class ParseData {
	/// <summary>
	/// Receives every decoded game event; it is set once in the constructor and passed on to some
	/// views so they can reply.
	/// </summary>
	private INetCmd m_pINetCmd;
	/// <summary>
	/// Written only by the kRLoginInfo branch and read by WeixinLoginParse, so the popup can appear
	/// only if login info arrived before the login reply.
	/// </summary>
	private bool bShowPopView=false;
	/// <summary>
	/// Guards m_queueNet between addData and the batch swap in update.
	/// </summary>
	System.Threading.Mutex m_mutex= new System.Threading.Mutex();
	/// <summary>
	/// Packets added since the last swap; they wait here until m_queueWork has been emptied.
	/// </summary>
	private Queue m_queueNet=new Queue();
	/// <summary>
	/// Current batch; update takes one packet from it per call and refills it only when it is
	/// empty.
	/// </summary>
	private Queue m_queueWork=new Queue();
	private Dictionary<int,string> m_mapErrorInfo = new Dictionary<int, string>();
	/// <summary>
	/// Stored by the kRLoginInfo branch and shown by WeixinLoginParse in the activity popup.
	/// </summary>
	private string activityText=string.Empty;

	public ParseData( INetCmd pINetCmd ) {
		m_pINetCmd = pINetCmd;
		initErrorInfo ();
	} 

	/// <summary>
	/// Uses indexer assignment, so two constants with the same value would leave the later message
	/// in place instead of throwing.
	/// </summary>
	private void initErrorInfo() {
		m_mapErrorInfo [GlobalVariable.ERRORCODE_ROOM_CREATE_ISIN] = "您已经在房间中，不能创建房间";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_ROOM_CREATE_CARDNUMLACK] = "房卡不足，不能创建房间。\n请联系代理或群主获取房卡。\n申请代理加";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_ROOM_JOIN_ISIN] = "您已经在房间中,不能重复加入房间";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_ROOM_CREATE_OVERLOAD] = "房间号已满暂时不能创建更多的房间，请稍后再试";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_ROOM_CREATE_OTHER] = "创建房间异常,请稍后重试";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_ROOM_JOIN_NULL] = "房间号不存在,请重新输入";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_ROOM_JOIN_OVERLOAD] = "房间人数已满,请输入其他房号";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_GATEWAY_CREATE_OVERLOAD] = "服务器人数已达上限暂时无法加入房间";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_RELINK] = "请重新加入房间。";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_PLAYBACK_NULL] = "获取数据错误，回放记录不存在";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_KIND_NULL] = "创建房间失败，创建类型不存在";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_USERINFO_NULL] = "获取用户个人信息失败";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_HALLCONNECT] = "1.连接服务器异常，请重新登录";
		m_mapErrorInfo [GlobalVariable.ERRORCODE_HALLAPPCODE] = "1.网络验证失败，请重新登录";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_ACTIVITY_NULL] = "活动已结束";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_BINGDING_SAME] = "不能绑定自己的游戏ID";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_DATA_NULL] = "获取数据错误";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_ITEM_NULL] = "获取奖励失败,领取的奖励ID不存在或已经失效";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_BINDING_NOT_REPEAT] = "不允许重复绑定";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_BINDING_NOT_PLAYER] = "输入的ID不存在，请重新输入";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_BINDING_FAILED] = "绑定失败，请重新输入";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_TASK_SIGNIN] = "你今天已经签到过了，不能重复签到";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_SHOP_ID_NULL] = "兑换的商品不存在";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_SHOP_SCORE_LACK] = "积分不足不能兑换此商品";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_SHOP_LV_LACK] = "等级不够不能兑换此商品";
		m_mapErrorInfo[GlobalVariable.ERRORCODE_SHOP_FAILED] = "兑换失败，数据异常,请稍后兑换";
	}

	/// <summary>
	/// The array reference is queued as is, so the caller must not reuse or change the buffer after
	/// handing it over.
	/// </summary>
	public void addData( byte[] sData ) {
		m_mutex.WaitOne ();
		m_queueNet.Enqueue (sData);
		m_mutex.ReleaseMutex ();
	}

	/// <summary>
	/// Parses at most one packet per call. For example, if three packets are pending, the first
	/// call moves all three into the work queue and parses one, and the next two calls parse the
	/// rest; packets that arrive meanwhile stay in m_queueNet until the batch is empty.
	/// </summary>
	public void update() {
		if( m_queueWork.Count <= 0 ) {
			if( m_queueNet.Count <= 0 ) {
				return;
			}
			m_mutex.WaitOne ();
			// Cloning and then clearing while the mutex is held means a packet added during the
			// swap ends up in exactly one of the two queues. Clone is shallow, so the byte arrays
			// are shared.
			m_queueWork = (Queue)m_queueNet.Clone ();
			m_queueNet.Clear ();
			m_mutex.ReleaseMutex ();
		}

		if( m_queueWork.Count != 0 ) {
			byte[] sVal = (byte[])m_queueWork.Dequeue ();
			parse (sVal);
		}
	}

	#region Parse Interface

	/// <summary>
	/// Every getX call consumes the next field, so each branch must read fields in exactly the
	/// server's order and count. A failed unpackage or an empty array drops the packet without
	/// notice.
	/// </summary>
	public virtual void parse( byte[] sData ) {
		if( sData.Length <= 0 ) {
			return;
		}

		UnSerialize ar=new UnSerialize();


		if( !ar.unpackage(sData) ) {
			return;
		}
		// A value with no case below goes to the default branch and is treated as a login message.
		ClientType cType = (ClientType)ar.getInt ();

		switch (cType) {
		case ClientType.kRCreateRoom:
		//创建房间
		{
			int iRoomID=ar.getInt();
			m_pINetCmd.createRoom( iRoomID );
		} //创建房间
			break; 
		case ClientType.kRJoinRoom:
		//加入房间
		{
			int iRoomID=ar.getInt();
			int iRoomKind=ar.getInt();
			int iPlayMode=ar.getInt();
			bool bSendReady = ar.getBool();
			NetWaitTime.Finish ();

	
			// The room ID is stored in GlobalVariable.m_iPlayer before the seat records are read.
			GlobalVariable.m_iPlayer =iRoomID;

			// Each seat record holds type, uid, a Base64 name, sex (1 is true), url and ip. The
			// name is decoded as UTF-8, and a malformed Base64 string throws FormatException out
			// of parse and update.
			int iCount= ar.getInt();
			for(int i=0;i<iCount;i++) {
				int iType=ar.getInt();
				WeixinData pData=new WeixinData();
				pData.uid=ar.getInt().ToString();
				pData.sName=ar.getString();
				pData.bSex= ar.getInt() == 1 ? true : false;
				pData.sUrl=ar.getString();
				pData.sIp=ar.getString();
				byte[] bText = System.Convert.FromBase64String(pData.sName);
				pData.sName = System.Text.Encoding.UTF8.GetString(bText);
				m_pINetCmd.joinToRoom(iType,pData);
			}

			Global.m_bIsLink=true;
			// joinRoom is called after every joinToRoom, so the handler already knows the seated
			// players when the room opens.
			m_pINetCmd.joinRoom( iRoomID, iRoomKind, iPlayMode, bSendReady );
		} //加入房间
			break;

		case ClientType.kRExitRoom:
		//退出加入
		{
			int iPlayerType=ar.getInt();
			m_pINetCmd.exitGame( iPlayerType );
		} //退出加入
			break;
		case ClientType.kRError:
		//错误信息
		{
			int iError = ar.getInt();
			// A gateway switch rebuilds the server list and closes the connection, then returns
			// before ErrorCode, so no message is shown.
			if( iError == GlobalVariable.ERRORCODE_GATEWAYSWITCH) {//切换登陆中心
				switchGameServerIP(ar);
				return;
			}
			// For these two login-related codes the reconnect is closed first; the message then
			// comes from ErrorCode like any other code.
			if (iError == GlobalVariable.ERRORCODE_HALLCONNECT || iError == GlobalVariable.ERRORCODE_HALLAPPCODE) {
				Global.pGlobal.getNetOpt().CloseReLink();
			}
			ErrorCode ( iError );
		} //判断
			break;
		case ClientType.kRJoinToRoom:
		{
			// Unlike a kRJoinRoom seat record, this record starts with an integral int before the
			// uid.
			int iType = ar.getInt();
			WeixinData pData=new WeixinData();
			pData.iIntegral=ar.getInt();
			pData.uid=ar.getInt().ToString();
			pData.sName=ar.getString();
			pData.bSex= ar.getInt() == 1 ? true : false;
			pData.sUrl=ar.getString();
			pData.sIp=ar.getString();
			byte[] bText = System.Convert.FromBase64String(pData.sName);
			pData.sName = System.Text.Encoding.UTF8.GetString(bText);
			m_pINetCmd.joinToRoom( iType, pData );
		}
			break;
		case ClientType.kRPlayerStatus://准备
		{
			// Reads two bools per seat, ready and then check, for every seat index from 0 to
			// kPerDeskMostPlayer - 1.
			for( int i=0; i<NetCmd.kPerDeskMostPlayer; ++i ) {
				bool bReady = ar.getBool();
				bool bCheck = ar.getBool();
				m_pINetCmd.updatePlayerStatus( i, bReady, bCheck);
			}
			
		}
			break;
		case ClientType.kRReJoinRoom:
		{
			// Kind comes before ID here, the reverse of kRJoinRoom. The rest of the packet is left
			// in ar for reJoinRoom to read.
			int iRoomKind = ar.getInt();
			int iRoomID = ar.getInt();

			NetWaitTime.Finish ();
			m_pINetCmd.ClearTip ();

			m_pINetCmd.reJoinRoom( iRoomKind, iRoomID, ar);


		}
			break;
		case ClientType.kRTopPick: //gdmj
		{
			
			int iParalims=ar.getInt();
			int iValue = ar.getUChar();
			int iLevel = ar.getUChar();

			m_pINetCmd.UpdatePickCard( iParalims, iValue, iLevel );
			m_pINetCmd.InitPickIcon();
			
		}
			break;
		case ClientType.kRTopPickEx:
		{
			int iType = ar.getInt();
			// For kZZHGame one byte fills both value slots. For kGDGame, iParalims 0 reads no
			// cards, 1 reads one byte used twice, and 2 reads value and level; for example 2, 5, 7
			// gives InitPickUpDownCardsEx(type, 2, 5, 7, -1, -1). Unused slots are -1, and any
			// other type skips the call but still reaches InitPickIcon.
			switch( (GameType)iType ) {
			case GameType.kZZHGame:
			{
				int iValue = ar.getUChar();
				m_pINetCmd.InitPickUpDownCardsEx( iType, 0, iValue, iValue, -1, -1 );
			}
				break;
			case GameType.kGDGame:
			{
				int iParalims = ar.getInt();
				switch( iParalims ) {
				case 0:
					m_pINetCmd.InitPickUpDownCardsEx( iType,iParalims, -1, -1, -1, -1 );
					break;
				case 1:
				{
					int iValue = ar.getUChar();
					m_pINetCmd.InitPickUpDownCardsEx( iType, iParalims, iValue, iValue, -1, -1 );
				}
					break;
				case 2:
				{
					int iValue = ar.getUChar();
					int iLevel = ar.getUChar();
					m_pINetCmd.InitPickUpDownCardsEx( iType, iParalims, iValue, iLevel, -1, -1 );
				}
					break;
				default:
					break;
				}
			}
				break;
			default:
				break;
			}
			m_pINetCmd.InitPickIcon();
		}
			break;
		case ClientType.kRGameList:
			// Keeps all remaining bytes as the game list; the create-room view reloads only if an
			// instance named "CR(Clone)" is in the scene.
			GlobalVariable.m_sGameList = ar.getAllByte();

			if (GameObject.Find ("CR(Clone)") != null) {
				GameObject.Find ("CR(Clone)").gameObject.GetComponent<CreateRoom> ().loadData ();
			}
			break;
		case ClientType.kRPlayerInfo:
			// If the view is not open, the player info is discarded unread.
			if (GameObject.Find ("UserMoreInfoView(Clone)") != null) {
				GameObject.Find ("UserMoreInfoView(Clone)").gameObject.GetComponent<UserMoreInfoView> ().loadPlayerData (ar);
			}
			break;

		case ClientType.kRCards: { //接收卡
			ArrayList pArr = new ArrayList ();
			// A hand is always exactly 13 unsigned bytes, each widened to int.
			for( int i=0; i<13; ++i ) {
				pArr.Add( (int) ar.getUChar() );
			}
			m_pINetCmd.cardData( pArr );
		}
			break;
		case ClientType.kRBankerInfo: { //庄家
			int iIndex=ar.getInt();
			int iCardCount=ar.getInt();
			int iPickCount=ar.getInt();

			int iGangCount=ar.getInt();
			m_pINetCmd.SetBankerAndCardCount( iIndex, iCardCount, iPickCount, iGangCount );
		}
			break;
		case ClientType.kRCardIn: { //摸牌
			int iIndex=ar.getInt();

			// Card-in sends the card as an unsigned byte, while card-out at the next case sends it
			// as an int.
			int iCard=ar.getUChar();
			m_pINetCmd.cardIn( iIndex, iCard );
		} //玩家摸牌
			break;
		case ClientType.kRCardOut: { //打牌
			int iIndex=ar.getInt();

			int iCard=ar.getInt();
			
			m_pINetCmd.cardOut ( iIndex, iCard );
		} //玩家打牌
			break;
		case ClientType.kRDirection: //出牌的方向
		{
			int iDirection=ar.getInt();
			
			m_pINetCmd.SetCardDirection ( iDirection );
		}
			break;

		case ClientType.kRCardCount: //牌的数量
			m_pINetCmd.SetCardCount( ar );
			break;


		case ClientType.kRWinBanker: //饼的归属
			m_pINetCmd.winBanker();
			break;


		case ClientType.kROptTip: {//桌面操作
			
			
			int iIndex=ar.getInt();
			int iCard=ar.getInt();

			// An option list: a count, then for each option a type and a count of card bytes.
			// Bytes above 135 are skipped, so a byte of 200 adds nothing, while 10 adds
			// MjManager.g_mahjongDatas[10].
			int iLen = ar.getInt();
			ArrayList pArr=new ArrayList();
			for( int i=0;i<iLen;i++) {
				CardOptType pOpt=new CardOptType();
				pOpt.iType=ar.getInt();

				int iCount=ar.getInt();
				for(int j=0;j<iCount;j++) {
					int iValue=ar.getUChar();
					if( iValue<0 || iValue > 135 ) {
						continue;
					}
					pOpt.vec.Add(MjManager.g_mahjongDatas[iValue]);
				}
				pArr.Add(pOpt);
			}
			m_pINetCmd.cardOutTip( iIndex, iCard, pArr );
		}
			break;

		case ClientType.kROptResult: {//玩家操作
			int iIndex=ar.getInt();
			int iOpt=ar.getInt();

			// These card bytes are passed on raw, not mapped through g_mahjongDatas as in
			// kROptTip.
			int iCount=ar.getInt();
			ArrayList vec=new ArrayList();
			for(int i=0; i<iCount;i++) {
				vec.Add((int)ar.getUChar());
			}
			m_pINetCmd.playerOpt( iIndex, iOpt, vec );
		} //玩家操作
			break;


		case ClientType.kRCardInOpt: {//直杠补张
			int iIndex=ar.getInt();
			m_pINetCmd.cardIn( iIndex );
		} //直杠补张
			break;

		case ClientType.kRRepairTip: {//修补提示
			int iIndex=ar.getInt();
			int iValue=ar.getInt();


			// Wraps the single card in an OPT_MEND option so the same cardOutTip path shows the
			// mend prompt; iValue is used directly as an index into g_mahjongDatas.
			ArrayList pArr=new ArrayList();
			CardOptType pOpt=new CardOptType();
			pOpt.iType= GlobalVariable.OPT_MEND;
			pOpt.vec.Add(MjManager.g_mahjongDatas[iValue]);
			pArr.Add(pOpt);
			m_pINetCmd.cardOutTip(iIndex, iValue,pArr);
		} //修补提示
			break;

		case ClientType.kRRobbingBar: {//抢杠可胡

			// The rob-gang prompt carries no card, so index and card are passed as -1.
			ArrayList pArr=new ArrayList();
			CardOptType pOpt=new CardOptType();
			pOpt.iType= GlobalVariable.OPT_HUROBBING;
			pArr.Add(pOpt);
			m_pINetCmd.cardOutTip(-1, -1,pArr);
		} //抢杠可胡
			break;

		case ClientType.kRShowPlayerCards: { //该玩家全显 碰杠结束后
			m_pINetCmd.showAllPlayerCard(ar);
		} //该玩家全显碰杠结束后
			break;

		// Reads nothing, and the rest of the packet is ignored.
		case ClientType.kRBirdInfo: {//四川里面没有
		} //四川没有

			break;
		case ClientType.kRPick: //抓鸟情况
		{
			// After the index and four bytes, the rest of the packet stays in ar for
			// InitPickDownCards.
			int iIndex = ar.getInt();
			int iValue1 = ar.getUChar();
			int iValue2 = ar.getUChar();
			int iValue3 = ar.getUChar();
			int iValue4 = ar.getUChar();
			
			m_pINetCmd.InitPickDownCards( iIndex, ar, iValue1, iValue2, iValue3, iValue4 );
		}
			break;
		case ClientType.kRBackPick://广东玩法头牌回调
		{
			int iValue1 = ar.getUChar();
			int iValue2 = ar.getUChar();
			
			m_pINetCmd.BackPickCard( iValue1, iValue2, ar );
		}
			break;

		case ClientType.kRBoPick: //spwz玩法导弹牌
		{
			// The value is read, but no handler is called.
			int iValue = ar.getInt();
		}
			break;
		case ClientType.kRPickMultiple: //开牌信息
		{
			m_pINetCmd.PickMultiple( ar );
		}
			break;
		case ClientType.kRSingleResult: //小结算
		{
			m_pINetCmd.SingleWinning( ar );
		}
			break;
		case ClientType.kRSingleResultEx: //小结算
		{
			m_pINetCmd.SingleWinningEx( ar );
		}
			break;
		case ClientType.kRTurnPick:
			m_pINetCmd.parsePick( ar );
			break;

		case ClientType.kRRepairResult:{//修补查看

			int iIndex = ar.getInt();
			ArrayList pArr = new ArrayList();
			// The two ints are reported as the result of an OPT_MEND operation for the player at
			// iIndex.
			pArr.Add( ar.getInt() );
			pArr.Add( ar.getInt() );
			m_pINetCmd.playerOpt( iIndex, GlobalVariable.OPT_MEND, pArr );
		} //修补查看
			break;
		case ClientType.kRRemoveRoomTip: {
			int iIndex = ar.getInt();
			m_pINetCmd.RemoveRoomTip(iIndex);
		}
			break;
		case ClientType.kRRemoveRoomResult:
			// These locals have no braces of their own, so in C# their names belong to the whole
			// switch block and cannot be declared again in another case.
			bool bStartGame = ar.getBool();
			int iRemoveOpt = ar.getInt();
			string sPlayerNames = ar.getString();
			m_pINetCmd.RemoveRoomOpt(bStartGame, iRemoveOpt, sPlayerNames);
			break;
		case ClientType.kRRemoveRoomStatus:
		{
			ArrayList pArr = new ArrayList();
			// Three pairs of ints are flattened in read order into a six-element list.
			for( int i=0;i<3;++i ) {
				pArr.Add( ar.getInt() );
				pArr.Add( ar.getInt() );
			}
			m_pINetCmd.UpdateRemoveRoomStatus( pArr );
		}break;
		case ClientType.kRPlayerIntegral:
		{
			string[] sInfo = new string[NetCmd.kPerDeskMostPlayer];
			for( int i=0; i<NetCmd.kPerDeskMostPlayer; ++i ) {
				sInfo[i] = ar.getInt().ToString();
			}
			m_pINetCmd.PlayerIntegral( sInfo );
		}break;
		case ClientType.kRPlayAudio: {//播放方言
			
			int iIndex = ar.getInt();
			int iAudioIndex = ar.getInt();

			string sInfo = string.Empty;
			// Indexes 1 to 9 each select a fixed phrase; any other index returns without showing
			// anything.
			switch (iAudioIndex) {
			case 1:{
				sInfo = "快化的啦，还打得正嘛";
			}break;			
			case 2:{
				sInfo = "上北些吗恩得坐人";
			}break;			
			case 3:{
				sInfo = "赢化丘想扯毛，够来五得正";
			}break;			
			case 4:{
				sInfo = "你些吗测营盘圩，信号够差？";
			}break;			
			case 5:{
				sInfo = "信打毛恰噶";
			}break;			
			case 6:{
				sInfo = "兄弟伙，艾有化事，打恩正耶";
			}break;			
			case 7:{
				sInfo = "跟你打牌真个合适";
			}break;			
			case 8:{
				sInfo = "恩料够多口气，各打各的";
			}break;			
			case 9:{
				sInfo = "走就毛意思啦，打到底，打到多";
			}break;
			default:
				return;
			}

			m_pINetCmd.ShowChatInfo(iIndex,iAudioIndex,sInfo);
		} //播放方言
			break;
		case ClientType.kRSendMsg://发送消息
			{
			int iIndex = ar.getInt();
			string sInfo = ar.getString();
			// Chat text arrives as Base64 and is decoded as UTF-8, the same encoding used for
			// player names.
			byte[] bText = System.Convert.FromBase64String(sInfo);
			string text = System.Text.Encoding.UTF8.GetString(bText);
			m_pINetCmd.ChatInfo(iIndex, text);

			}
			break;
		case ClientType.kRSendSound://发送语音
			{
			int iIndex = ar.getInt();
			string sInfo = ar.getString();
			byte[] bText = System.Convert.FromBase64String(sInfo);
			string text = System.Text.Encoding.UTF8.GetString(bText);
			m_pINetCmd.ChatAudioInfo(iIndex, text);
			}
			break;
		case ClientType.kRJoinRoomAddr:{
			// The wait ends before parsing, so a malformed address still clears it. The value must
			// split into exactly two parts on ':', as in "host:8000", which gives port 8000.
			// Anything else is dropped, and a non-numeric port makes int.Parse throw.
			NetWaitTime.Finish ();
			string sValue = ar.getString();
			int iType = ar.getInt();
			
			string[] sAddr = sValue.Split(new char[]{ ':' });
			if( sAddr.Length != 2 ) {
				return;
			}
			m_pINetCmd.JoinRoomAddrInfo( sAddr[0], int.Parse(sAddr[1]), iType );
			
		} break;

		case ClientType.kRRelink:
			NetWaitTime.Finish ();
			break;

		case ClientType.kRPlaybackRoom://回放房间
		case ClientType.kRPlaybackRoomInfo://回放房间
		{
			// Both playback types share this layout, and only kRPlaybackRoomInfo sets bPlay. A
			// count of zero or less shows the empty-history message and returns.
			int iNum=ar.getInt();
			if(iNum<=0){
				Global.ShowErrorInfo("暂无回放记录，快去与小伙伴一起玩牌吧");
				return;
			}
			bool bPlay=false;
			if(cType==ClientType.kRPlaybackRoomInfo){
				bPlay=true;
			}
			ArrayList arr=new ArrayList();
			for(int i=0;i<iNum;i++){
				PlaybackListData pPlayback=new PlaybackListData();
				pPlayback.sRoomNumberId = ar.getString();
				pPlayback.sRoomNumber = ar.getInt().ToString();
				for(int j=0;j<NetCmd.kPerDeskMostPlayer;j++){
					PlaybackData pPlayerData=new PlaybackData();
					// Each player entry starts with an int that is read and discarded; after the
					// two count fields, one more string is skipped before the date.
					ar.getInt();
					pPlayerData.sName=ar.getString();
					byte[] bText = System.Convert.FromBase64String(pPlayerData.sName);
					pPlayerData.sName = System.Text.Encoding.UTF8.GetString(bText);
					pPlayerData.sIntegral=ar.getInt().ToString();
					pPlayback.pPlayer[j]=pPlayerData;
				}
				pPlayback.sUseCount=ar.getInt().ToString();
				pPlayback.sMaxCount=ar.getInt().ToString();
				ar.getString();
				pPlayback.sDate=ar.getString();
				pPlayback.sTableInfo=ar.getString();
				arr.Add(pPlayback);
			}
			Global.pIPlayback.UpdatePlaybackInfo(arr, bPlay);
		}
			break;
		case ClientType.kRPlaybackData:
			Global.pIPlayback.PlaybackData(ar.getByteString());
			break;
		case ClientType.kRCalculResult:
			m_pINetCmd.AllResult( ar );
			break;
		case ClientType.kRCalculResultEx:
			m_pINetCmd.AllResultEx( ar );
			break;
		case ClientType.kRReStartGame:
			m_pINetCmd.ReStartGame( ar.getByteString() );
			break;
		case ClientType.kRDiamondCount: {
			int iNum = ar.getInt();
			m_pINetCmd.updateDiamondCount( iNum );
		} break;
		case ClientType.kROptGameRoom://通过游戏房间
		{
			
			// The nested byte string has its own first int, which selects an OperateChildEnum
			// sub-operation. If it fails to unpackage, the packet is dropped.
			byte[] bytes = ar.getByteString();
			UnSerialize us = new UnSerialize();
			if (us.unpackage(bytes))
			{
				OperateChildEnum type = (OperateChildEnum)us.getInt();
				OptGameRoom( type, us );
			}
		}break;
		// Reads nothing.
		case ClientType.kROptCard:
		{
		}break;
		case ClientType.kROptActivity://通过活动
		{
			
			byte[] bytes = ar.getByteString();
			UnSerialize us = new UnSerialize();
			if (us.unpackage(bytes))
			{
				OperateOptEnum type = (OperateOptEnum)us.getInt();
				m_pINetCmd.OptPrize(type, us, m_pINetCmd);
			}
		}break;

		case ClientType.kROptUserLogin://通过登陆
		{
			// Guests return before the nested payload is read.
			if (GlobalVariable.m_bGuestStatus == true) {
				return;
			}
			byte[] bytes = ar.getByteString();
			UnSerialize us = new UnSerialize();
			string str="";
			if (us.unpackage(bytes))
			{
				str = us.getString();
			}
		}break;
		case ClientType.kREmail://邮件
		{
			UnSerialize us = new UnSerialize();
			if (us.unpackage(ar.getByteString()))
			{
				// Only the two email sub-operations below are handled, and only while EmailView is
				// open.
				OpterateEmailChildEnum type = (OpterateEmailChildEnum)us.getInt();
				switch (type)
				{
				case OpterateEmailChildEnum.kGetEmailList:
				{
					if (GameObject.Find ("EmailView(Clone)") != null) {
						GameObject.Find ("EmailView(Clone)").gameObject.GetComponent<EmailView> ().UpdateData (us);
					}
				}
					break;
				case OpterateEmailChildEnum.kGetMailItem:
					{
						if (GameObject.Find ("EmailView(Clone)") != null) {
							GameObject.Find ("EmailView(Clone)").gameObject.GetComponent<EmailView> ().UpdateDataItem (us, m_pINetCmd);
						}
					}
					break;
				}
			}
		}break;

		case ClientType.kRUseItem:
		{
			int add =ar.getInt();
			int canuse =ar.getInt();
			// The five ints after canuse are present in the read order only when canuse is 1. Kind
			// 1 throws a prop between two seats and kind 2 plays a face on the target seat; chair
			// IDs go through PlayerDirection.ConverPlayer, and a Global component on Camera.main
			// is required.
			if(canuse==1)
			{
				int samentUId=ar.getInt();
				int kind=ar.getInt();
				int itemid=ar.getInt();
				int srcchairid=ar.getInt();
				int descchairid=ar.getInt();
				if(kind==1)
				{
					Camera.main.GetComponent<Global>().ThrowProp((ItemDefine.PROPID)itemid,PlayerDirection.ConverPlayer(srcchairid),PlayerDirection.ConverPlayer(descchairid));
                }
                if (kind==2)
                {
				Camera.main.GetComponent<Global>().Faceanime((ItemDefine.FACEID)itemid, PlayerDirection.ConverPlayer(descchairid));
				}
			}
		}
			break;
		case ClientType.kRShareScore:
			// A new PageShareMgr is made for each packet, and SetData consumes the rest of the
			// reader.
			PageShareMgr pageShareMgr = new PageShareMgr ();
			pageShareMgr.SetData (ar);
			break;
		case ClientType.kTestPackage:
			m_pINetCmd.TestPackage( ar );
			break;
		case ClientType.kRErrorEx: {
			// Uses the same code table as kRError, but gateway switching and the relink close are
			// not applied for these nested codes.
			UnSerialize us = new UnSerialize();
			if (us.unpackage(ar.getByteString()))
			{
				ErrorCode(us.getInt());
			}
		}break;
		case ClientType.kRLostLink:
			Global.ShowErrorInfo( "1.网络不给力，请尝试重新连接。" );
			break;
		default:
			// The same int is read again as a ClientLoginType; codes LoginInfo does not know are
			// dropped, because its false result is not checked here.
			LoginInfo((ClientLoginType)cType,ar);
			break;
		}
	}

	/// <summary>
	/// Returns false for sub-operations it does not list and true otherwise; every handled case
	/// passes the nested reader to an open view or to a global.
	/// </summary>
	private bool OptGameRoom( OperateChildEnum optType , UnSerialize ar)
	{
		switch (optType)
		{
		case OperateChildEnum.kGameCardFinish://呼机
		{
			int roomId = ar.getInt();
			int serverId = ar.getInt();
		}
			break;
		case OperateChildEnum.kBindPlayerNumber:
			{
			// Any positive value marks the player as bound to an inviter; the email list is then
			// requested so the reward mail can be collected.
			GlobalVariable.bInviter = ar.getInt() > 0 ? true : false;
			Global.pGlobal.getNetOpt().GetEmailList();
			Global.ShowErrorInfo("绑定游戏ID成功\n请从游戏大厅【消息】中领取奖励");
			}
			break;
		case OperateChildEnum.kGetTaskItem: //任务领取奖励
			{
			// When both views are open, they get the same reader in turn, so ActivityView starts
			// reading where TaskView stopped.
			if (GameObject.Find ("TaskView(Clone)") != null) {
				GameObject.Find ("TaskView(Clone)").gameObject.GetComponent<TaskView> ().GetItem (ar, m_pINetCmd);
			}
			if (GameObject.Find("ActivityView(Clone)") != null) {
				GameObject.Find ("ActivityView(Clone)").gameObject.GetComponent<ActivityView> ().GetItem (ar, m_pINetCmd);
			}
			}
			break;
		case OperateChildEnum.kGetFreeTaskList: //活动任务
			{
			if (GameObject.Find("ActivityView(Clone)") != null) {
				GameObject.Find ("ActivityView(Clone)").gameObject.GetComponent<ActivityView> ().AddList (ar);
			}
			
			}
			break;
		case OperateChildEnum.kGetDayTaskList://任务接收
			{
			if (GameObject.Find ("TaskView(Clone)") != null) {
				GameObject.Find ("TaskView(Clone)").gameObject.GetComponent<TaskView> ().AddList (ar);
			}
			}			
			break;
		case OperateChildEnum.kGetShopList: //商品
			{
			if (GameObject.Find ("ScoreMallView(Clone)") != null) {
				GameObject.Find ("ScoreMallView(Clone)").gameObject.GetComponent<ScoreMallView> ().parseShopList (ar);
			}
			}
			break;
		case OperateChildEnum.kGetShopRecordList: //记录
			{
			if (GameObject.Find ("ScoreMallView(Clone)") != null) {
				GameObject.Find ("ScoreMallView(Clone)").gameObject.GetComponent<ScoreMallView> ().parseShopRecordList (ar);
			}
			}
			break;
		case OperateChildEnum.kGetShopItem: //兑换
			{
			if (GameObject.Find ("ScoreMallView(Clone)") != null) {
				GameObject.Find ("ScoreMallView(Clone)").gameObject.GetComponent<ScoreMallView> ().parseItem (ar);
			}
			}
			break;
		default:
			return false;
		}
		return true;
	}

	//登陆信息
	private bool LoginInfo( ClientLoginType iType, UnSerialize ar) {


		// Returns true when the login code was handled, including cases that show nothing, and
		// false for codes it does not list.
		switch (iType) {
		case ClientLoginType.kRWeixinLogin: //微信登陆
			{
			WeixinLoginParse(ar, true);
			}
			break;
		case ClientLoginType.kRLoginInfo:		//上次重登陆保存的数据
			{
			// Diamond count, two contact strings and the inviter flag come first; the first
			// contact string is also appended to the room-card shortage message in ErrorCode.
			int iCount = ar.getInt();
			GlobalVariable.sWeixinNumber = ar.getString();
			GlobalVariable.sWeixinNumber2 = ar.getString();
			m_pINetCmd.updateDiamondCount( iCount);
			GlobalVariable.bInviter = ar.getInt() > 0 ? true : false;

			bool bShowInfo = ar.getBool();
			string sInfo = ar.getString();
			if( bShowInfo && GlobalVariable.m_bGuestStatus == false )
				Global.ShowErrorInfo( sInfo );

			bool bTipOpen = ar.getBool();

			m_pINetCmd.OpenPrize( bTipOpen );

			// This local hides the field of the same name. The field gets this value only when the
			// nested flag is also true and the player is not a guest; otherwise it stays false.
			bool bShowPopView = ar.getBool();

			UnSerialize us = new UnSerialize();
			byte[] bytes = ar.getByteString();
			// A nested block of one byte or fewer counts as absent, and break then skips the game
			// version and hot-panel fields that follow.
			if (bytes.Length <= 1 ) {
				break;
			}
			if (us.unpackage(bytes))
			{
				UnSerialize us1 = new UnSerialize();
				byte[] bytes1 = us.getByteString();
				if (us1.unpackage(bytes1))
				{
					int iSize = us1.getInt();
					for (int i = 0; i < iSize; i++)
					{
						// Notes are appended without clearing, so each kRLoginInfo adds to the
						// earlier list.
						GlobalVariable.sNotes.Add(us1.getString());
					}
				}
				GlobalVariable.sInfo1 = us.getString();
				this.activityText = us.getString();
				this.bShowPopView = false;
				if (us.getBool() && GlobalVariable.m_bGuestStatus == false) {
					this.bShowPopView = bShowPopView;
				}
				GlobalVariable.NewPlayerInfo = us.getString();
				GlobalVariable.OldPlayerInfo = us.getString();
			}

			Global.m_iGameVersion = ar.getInt();
			bool bHotShowPanel = ar.getBool();
			// The hot-panel flag is always read to keep the reader aligned, but it is stored only
			// for non-guests.
			if ( GlobalVariable.m_bGuestStatus == false) {
				GlobalVariable.m_bHotShowPanel = bHotShowPanel;

			}

		


		}
			break;

		case ClientLoginType.kRTokenLogin: {
			// On success the ID and token are saved under the "u" and "l" keys. On failure both
			// are reset and a fresh weixinLogin starts.
			bool bSuccess = ar.getBool();
			if( bSuccess ) {

				int iWeixinID = ar.getInt();
				string sTokenEx = ar.getString();
				GlobalVariable.sTokenEx = sTokenEx;

				PlayerPrefs.SetInt( "u", iWeixinID );
				PlayerPrefs.SetString( "l", sTokenEx );
				PlayerPrefs.Save();
			} else {

				GlobalVariable.sTokenEx = string.Empty;
				PlayerPrefs.SetInt( "u", 0 );
				PlayerPrefs.SetString( "l", string.Empty );
				PlayerPrefs.Save();
				Global.pGlobal.weixinLogin();
			}
		} break;
		case ClientLoginType.kRTokenInfo: {//过期返回 更改token

			// Same storage as a successful kRTokenLogin, but there is no success flag to read
			// first.
			int iWeixinID = ar.getInt();
			string sTokenEx = ar.getString();
			GlobalVariable.sTokenEx = sTokenEx;

			PlayerPrefs.SetInt( "u", iWeixinID );
			PlayerPrefs.SetString( "l", sTokenEx );
			PlayerPrefs.Save();

		} break;
		case ClientLoginType.kRMoreAppInfo: {//关闭按钮信息
			string sInfo = ar.getString();
			string sDownUrl = ar.getString();
			bool bShow = ar.getBool();
			GlobalVariable.s_sInfo = sInfo;
			GlobalVariable.s_sDownUrl = sDownUrl;
			GlobalVariable.s_bShow = bShow;
			GlobalVariable.m_bShowTopView = ar.getBool();
			
			// All values are read in server order and assigned by position, so changing the read
			// order changes which ad field gets which string.
			string sLoginUrl = ar.getString();
			string sSilverUrl = ar.getString();
			string sSilverTwoUrl = ar.getString();

			GlobalVariable.s_pLoginAd.s_ImageUrl = sLoginUrl;
			GlobalVariable.s_pLoginAd.s_ShareImageUrl = sSilverTwoUrl ;
			GlobalVariable.s_pWelfareAd.bIsShow = ar.getBool();
			GlobalVariable.s_pWelfareAd.s_ImageUrl = ar.getString();
			string sWelfareUrl = ar.getString();
			GlobalVariable.s_pWelfareAd.s_ShareImageUrl = ar.getString();
			string sWelfareShareOneUrl = ar.getString();
			GlobalVariable.s_pLoginAd.s_MD5_One = sSilverUrl;
			GlobalVariable.s_pWelfareAd.s_MD5_One = sWelfareUrl;
			GlobalVariable.s_pWelfareAd.s_MD5_Two = sWelfareShareOneUrl;

		} break;
		case ClientLoginType.kRGameTag: {
			// A new list replaces the old one, so tags from an earlier packet are dropped.
			GlobalVariable.pGameTag = new ArrayList();
			GlobalVariable.pGameTag.Clear();
			int count = ar.getInt();
			for (int i = 0; i < count; i++)
			{
				GameTag tag = new GameTag();
				tag.iGame = ar.getInt();
				tag.iType = ar.getInt();
				GlobalVariable.pGameTag.Add(tag);
			}
			break;
		}
		case ClientLoginType.kRGatewayError: {//网关错误
			
			string sContent = string.Empty;			
			// 8001 shows a fixed message. 8002 reads an extra int and adds it to the message. 8003
			// reads text and a URL, keeps the URL only if it is not empty, shows the text with a
			// "4." prefix and returns. Any other code shows nothing.
			GameLoginCode kCode = (GameLoginCode)ar.getInt();
			
			switch( kCode ) {
			case GameLoginCode.k8001: {//此账号没有绑定游戏ID
				sContent = "1.微信认证失败,请重新登录";
			} break;
			case GameLoginCode.k8002: {//说服务器异常
				int srcvalue=ar.getInt();
				sContent = "1.账号存在异常,请加客服微信support000,协助您解决。错误码("+srcvalue+")";
			} break;
			case GameLoginCode.k8003: {//版本错误 要更新

				sContent = ar.getString();

				string sURL = ar.getString();
				if( sURL != string.Empty ) {
					GlobalVariable.s_sUpdateURL = sURL;
				}
				Global.ShowErrorInfo( "4." +sContent );
				return true;
			} 
			default:
				return true;
			}
			Global.ShowErrorInfo( sContent );

		} break;
			
		case ClientLoginType.kRUpdateInfo: {

			string sContent = string.Empty;		
			GameLoginCode kCode = (GameLoginCode)ar.getInt();
			// Only k8003 is handled; other codes fall through to break. The notice opens while the
			// "updateinfo" count is below 3 and the stored "updatedate" is not today's date; for
			// example, a count of 2 with yesterday's date shows it.
			if( kCode == GameLoginCode.k8003 ) {
				sContent = ar.getString();
				
				string sURL = ar.getString();
				if( sURL != string.Empty ) {
					GlobalVariable.s_sUpdateURL = sURL;
				}
				if (!PlayerPrefs.HasKey("updateinfo"))
					PlayerPrefs.SetInt("updateinfo", 0);
				if (!PlayerPrefs.HasKey("updatedate"))
					PlayerPrefs.SetString("updatedate", string.Empty);
				if (PlayerPrefs.GetInt ("updateinfo") < 3) {
					if (!PlayerPrefs.GetString ("updatedate").Equals (System.DateTime.Now.Date.ToString ())) {
						Global.pNoticeView.SetActive( true );
						object[] args = new object[2];
						args[0] = 5;
						args[1] = sContent;
						Global.pNoticeView.SendMessage("Opt", args);
					}
				}
				return true;
			}
			
		} break;
		case ClientLoginType.kRTouristLogin:
			{
			WeixinLoginParse(ar, false);
			}
			break;
		case ClientLoginType.kRTouristStatus:
			{//游客登录信息
			// m_bGuestFinish is set whatever the guest flag is, so it only records that the status
			// has arrived.
			GlobalVariable.m_bGuestStatus = ar.getBool();
			GlobalVariable.m_bGuestFinish = true;
			}
			break;
		default:
			return false;
		}

		return true;
	}
		
	/// <summary>
	/// Each "host:port" entry adds two strings, host and then port, so pServerData holds pairs; for
	/// example "host:9000" adds "host" and "9000". Entries that do not split into two parts are
	/// skipped, and the connection is then closed.
	/// </summary>
	public void switchGameServerIP( UnSerialize ar) {
		int iCount = ar.getInt();

		GlobalVariable.pServerData.Clear();
		for( int i=0; i<iCount; ++i ) {
			string[] serveraddr = ar.getString ().Split (new char[]{ ':' });
			if (serveraddr.Length == 2) {
				GlobalVariable.pServerData.Add( serveraddr[0] );
				GlobalVariable.pServerData.Add( serveraddr[1] );
			}

		}

		Global.pGlobal.getNetOpt().Close();

	}

	/// <summary>
	/// Unknown codes show a generic unknown-error text instead of being ignored.
	/// </summary>
	private void ErrorCode(int value) {
		string msg=string.Empty;
		if(m_mapErrorInfo.ContainsKey(value)){
			msg=m_mapErrorInfo[value];
			// For the room-card shortage the server-sent contact ends the mapped message.
			if(value==GlobalVariable.ERRORCODE_ROOM_CREATE_CARDNUMLACK){
				msg+=GlobalVariable.sWeixinNumber;
			}

		}else {
			msg="未知错误";}
			Global.ShowErrorInfo( msg );

	}

	//微信登陆解析
	private void WeixinLoginParse(UnSerialize ar, bool bWeixinLogin) {
		// Fields are read as ID, random number, name, sex, url, ip and integral; the name is
		// Base64-decoded afterwards. Gateway pairs are appended to pServerData without clearing
		// it, unlike switchGameServerIP. The activity popup opens only for this login path and
		// only when bShowPopView was set by an earlier kRLoginInfo.
		WeixinData pData=new WeixinData();
		int iWeixinNuID = ar.getInt();
		int iRandNumber = ar.getInt();
		GlobalVariable.m_iWeixinNumber = iWeixinNuID;
		GlobalVariable.m_iRandNumber = iRandNumber;

		pData.uid=iWeixinNuID.ToString();
		pData.sName=ar.getString();
		pData.bSex= ar.getInt() == 1 ? true : false;
		pData.sUrl=ar.getString();
		pData.sIp=ar.getString();
		int iIntegral = ar.getInt();
		byte[] bText = System.Convert.FromBase64String(pData.sName);
		pData.sName = System.Text.Encoding.UTF8.GetString(bText);


		int iGatewayCount = ar.getInt();
		for (int i = 0; i < iGatewayCount; i++)
		{
			string[] serveraddr = ar.getString ().Split (new char[]{ ':' });
			if (serveraddr.Length == 2) {
				GlobalVariable.pServerData.Add( serveraddr[0] );
				GlobalVariable.pServerData.Add( serveraddr[1] );
			}

		}

		m_pINetCmd.LoginSuccess( iRandNumber, iIntegral, pData );

		if (this.bShowPopView&&bWeixinLogin) {
			GameObject pPopView = Global.LoadView ("ActivityPopView");
            pPopView.GetComponent<ActivityPopView> ().SetText (activityText);
			pPopView.SetActive (true);
		}


		
	}

	#endregion

}
