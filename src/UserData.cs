/*
 * Reads and writes player settings in PlayerPrefs: the language display type, the card color and
 * whether the guide has been shown.
 */
using UnityEngine;

public class UserData
{
	//显示字体语言类型 0 表示显示 1 表示显示 “背” 2表示显示服了
	public static int getLauage( )
	{
		if (PlayerPrefs.HasKey("Lauage")) 
		{
			return PlayerPrefs.GetInt("Lauage", 0);
		}
		// With no stored key, the result is 1, not the 0 fallback passed to GetInt.
		return 1;
	}

	// 设置皮肤类型 1 表示青 2 表示绿
	public static void setCardColor(int isGreen )
	{
		PlayerPrefs.SetInt("IsGreen", isGreen);
		PlayerPrefs.Save ();
	}
//显示字体语言类型 0 表示显示 1 表示显示 “背” 2表示显示服了
	public static void setLauage( int iType ) 
	{
		PlayerPrefs.SetInt("Lauage", iType);
		PlayerPrefs.Save ();
	}

	public static bool IsGuide()
	{
		// Returns true until GuideDone has stored 1.
		if( PlayerPrefs.GetInt("IsGuide", 0 ) == 0 )
			return true;
		return false;
	}

	public static void GuideDone()
	{
		PlayerPrefs.SetInt("IsGuide", 1 );
		PlayerPrefs.Save();
	}
}
