/*
 * RankingData holds one ranking row as display strings. RankingLayer sets up its scroll list, but
 * addData leaves each row object unchanged.
 */
using DragonBones;
using DG.Tweening;
using UnityEngine;

public class RankingData : IItemData
{

    public string strRank;          //名次

    public string strPlayerId;        //玩家id

    public string strPlayerNum;            //玩家昵称

    public string strReward;          //奖励

}

public class RankingLayer : ScrollObjL
{
    protected override void InitObj()
    {
        base.InitScroll();
    }

    protected override void addData(IItemData _pData, GameObject pTask)
    {

    }
}
