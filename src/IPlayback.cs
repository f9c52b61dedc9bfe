/*
 * Replay player contract: it receives replay lists and raw replay bytes, is driven through Update
 * and Run, and exposes its root object.
 */
using System.Collections;
using UnityEngine;

public interface IPlayback
{
	void     UpdatePlaybackInfo( ArrayList vec, bool bSingleList );
	void     PlaybackData( byte[] data );
	void     ClosePlayback( );
	void     Update( );
	void     AnimationFinish( int iType );
	bool     Run( );
	GameObject GetPlaybackObj( );

}
