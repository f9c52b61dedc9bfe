/*
 * Receiving side of the game's network protocol: each method is a callback for one kind of server
 * message, covering room entry and exit, dealing, drawing and discarding, player operations,
 * scoring, room dissolution votes, chat and login. Methods with simple payloads get decoded
 * arguments, while those taking an UnSerialize receive the reader and decode the remaining fields
 * themselves, in the order they appear.
 */
using System.Collections;

public interface INetCmd
{
	void     createRoom( int iRoomNumber );
	void     joinRoom( int iPlayer, int iRandNumber, int iRoomNumber, bool bReJoin );
	void     cardData( ArrayList vec );
	void     joinToRoom( int iPlayer, object data );
	void     updatePlayerStatus( int iPlayer, bool bOnline, bool bWaitStatus);
	void     updateDiamondCount( int count);
	void     SetBankerAndCardCount( int iBanker, int iUseCount, int iMaxCount, int iBaseScore );
	void     SetCardCount( UnSerialize ar );
	void     errorMsg( string sMsg );
	void     cardOut( int iPlayer, int iCardIndex );
	void     cardOutTip( int iPlayer, int iCardIndex, ArrayList vecData );
	void     loseRound( );
	/// <summary>
	/// Overloaded with cardIn(int) below: this form carries the drawn card's index, and the other
	/// names only the drawing player.
	/// </summary>
	void     cardIn( int iPlayer, int iCardIndex );
	void     cardIn( int iPlayer );
	void     playerOpt( int iPlayer, int iOpt, ArrayList vec );
    void InitPickDownCards( int iGamePlayType, UnSerialize ar, int iPickCard1, int iPickCard2, int iPickCard3, int iPickCard4 );
	void InitPickUpDownCardsEx( int iGameType, int iPlayType, int iUpPick1, int iUpPick2, int iDownPick1, int iDownPick2 );
	void     parsePick( UnSerialize ar );
	void     PlayerIntegral( string[] sIntegral );
	void     SingleWinning( UnSerialize ar );
	void     SingleWinningEx( UnSerialize ar );
	void     exitGame( int iPlayer );
	void     showAllPlayerCard( UnSerialize ar );
	void     winBanker( );
	void     reJoinRoom( int iPlayer, int iCurPlayer, UnSerialize ar );
	void     SetCardDirection( int iPlayer );

	void     RemoveRoomTip( int iPlayer );
	void     UpdateRemoveRoomStatus( ArrayList vec );
	void     RemoveRoomOpt( bool bStartGame, int iOpt, string sPlayerNames );
    void     ShowChatInfo( int iPlayer, int iSoundType, string sMsg );
	void     ChatInfo( int iPlayer, string sMsg );
	void     ChatAudioInfo( int iPlayer, string sMsg );
	void     AllResult( UnSerialize ar );
	void     AllResultEx( UnSerialize ar );
	void     LoginSuccess( int iRandNumber, int iRoomNumber, object data );
	void     JoinRoomAddrInfo( string sIp, int iPort, int iRoomNumber );
	/// <summary>
	/// Receives raw bytes rather than a reader, so the implementer does its own decoding.
	/// </summary>
	void     ReStartGame( byte[] sData );
	/// <summary>
	/// Besides the operation type and the reader, it is handed an INetCmd that a handler can pass
	/// work on to.
	/// </summary>
	void     OptPrize( OperateOptEnum optType, UnSerialize opt, INetCmd pINetCmd );
	void     OpenPrize( bool bOpen );
    void     UpdatePickCard( int iGameType, int iPick1, int iPick2 );
    void     BackPickCard( int iPickCard1, int iPickCard2, UnSerialize ar );
    void     PickMultiple( UnSerialize ar );
    void     TestPackage( UnSerialize ar );
    void     InitPickIcon( );
    void     ClearTip();
}
