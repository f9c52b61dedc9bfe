/*
 * Converts between Unix-epoch seconds and local DateTime values, both counted from the Unix epoch
 * as converted to the local time zone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameTime
{
	public static DateTime GetTime( string timeStamp )   
	{   
		DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime( new DateTime(1970, 1, 1));
		// Appending seven zeros multiplies the seconds by 10,000,000, turning them into 100 ns
		// ticks; "60" becomes 600000000 ticks, one minute.
		long lTime = long.Parse( timeStamp + "0000000" );   
		TimeSpan toNow = new TimeSpan( lTime );   
		return dtStart.Add( toNow );   
	}
	//转换成unix
	public static int ConvertDateTimeInt( System.DateTime time)   
	{   
		System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));   
		// The cast to int drops any fractional seconds.
		return (int)(time - startTime).TotalSeconds;   
	}
}
