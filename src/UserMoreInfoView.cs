/*
 * Player profile panel: InitStart stores the profile source, requests player attributes from the
 * server, hooks the score-record, buy and verify buttons, and caches the text and image objects.
 * It then fills the name, ID, avatar and sex from the local profile. loadPlayerData takes a server
 * reply and fills in the score, level and diamonds. InitStart must run before loadPlayerData,
 * because it caches the objects that method writes.
 */
using UnityEngine.UI;
using UnityEngine;

public class UserMoreInfoView : BaseObj
{
	private GameObject m_pIcon, m_pName, m_pDiamond, m_pSex1, m_pSex2, m_pId,m_pLevel,m_pScore;

	private IWeixinData m_pIWeixinData;

	public void InitStart( IWeixinData pIWeixinData )
	{
		m_pIWeixinData = pIWeixinData;

        Global.pGlobal.getNetOpt().GetPlayerAttr();

		InitBase( gameObject );
		SetClose( );

		m_pUIFunc.AddBtnCallBack( "btnjifen", scoreRecord );

		m_pUIFunc.AddBtnCallBack( "btnCard", buy );

		m_pUIFunc.AddBtnCallBack( "btnVerfiy",verfiy);

		m_pIcon = gameObject.transform.Find( "headIcon/icon" ).gameObject;
		m_pName = gameObject.transform.Find( "name" ).gameObject;
		m_pId = gameObject.transform.Find( "id" ).gameObject;
		m_pDiamond = gameObject.transform.Find( "diamond" ).gameObject;
		m_pLevel = gameObject.transform.Find( "level").gameObject;
		m_pScore  = gameObject.transform.Find( "jifen").gameObject;
		m_pSex1 = gameObject.transform.Find( "sex1" ).gameObject;
		m_pSex2 = gameObject.transform.Find( "sex2" ).gameObject;

		//加载基本信息
		loadPlayerInfo( );

		m_pDiamond.GetComponent<Text>().text = "钻石: " + GlobalVariable.m_iDiamondCount.ToString();
	}

	//显示玩家头像 名字 ID
	public void loadPlayerInfo( )
	{
		WeixinData pData = m_pIWeixinData.GetData( 0 );

		// With no profile for player 0, the fields keep their prefab values.
		if( pData == null )
			return;

		m_pIcon.GetComponent<Image>( ).sprite = pData.icon;
		m_pName.GetComponent<Text>( ).text = "昵称:" + pData.sName;
		m_pId.GetComponent<Text>( ).text = "ID: " + pData.uid;
		// Exactly one of the two sex icons is shown, chosen by bSex.
		m_pSex1.SetActive( pData.bSex );
		m_pSex2.SetActive( !pData.bSex );
	}
	 //加载玩家等级

    public void loadPlayerData(UnSerialize ar)
    {
		// The four fields are read in sequence, so this order must match the sender's.
		int iScore = ar.getInt();
		int iLevel = ar.getInt();
		byte iLevelData = ar.getUChar();
		int iRmb_num = ar.getInt();
		
		m_pScore.GetComponent<Text>().text = "积分: " + iScore.ToString();
		m_pDiamond.GetComponent<Text>().text = "钻石: " + GlobalVariable.m_iDiamondCount.ToString();
		// The level text comes from the byte field, not from the int read before it.
		m_pLevel.GetComponent<Text>().text = "等级: " + iLevelData.ToString();

        loadPlayerInfo();
    }

	// 积分记录
	void scoreRecord()
	{
		GameObject obj = Global.LoadView("ScoreMall/ScoreView");
		obj.SetActive(true);

		ScoreView scoreView = obj.GetComponent<ScoreView>();
		scoreView.InitStart();
	}
	
	// 购买商品
	void buy( )
	{
		// Any existing buy menu clone is destroyed first, so only one instance is open at a time.
		GameObject BuyMenuObj = GameObject.Find("BuyMenuView(Clone)");

		if(BuyMenuObj != null)
		{
			Object.DestroyImmediate(BuyMenuObj);
		}

		GameObject pCBuyInfo= Global.LoadView( "hall/BuyMenuView" );
		pCBuyInfo.SetActive( true );

	}

	void verfiy( )
	{
		GameObject pExPlayView= Global.LoadView( "PopView/ExPlayView" );
		pExPlayView.SetActive( true );

		ExPlayerReadInfo exPlayerReadInfo = pExPlayView.GetComponent<ExPlayerReadInfo>();
		exPlayerReadInfo.InitStart();
	}

}
