/*
 * Holds one player's profile fields, avatar sprite and avatar download progress, and
 * iDownloadStatus starts at -1.
 */
using UnityEngine;

public class WeixinData {
	public string sName;
	public string sUrl;
	public bool bSex;
	public string uid;
    public string sIp;
	public int iIntegral;
	public Sprite icon;
	public bool bIsFinish;
	public bool bIconIsNull;
	public int iDownloadStatus = -1;
	public int iDownloadNumber; //下载次数
}
