/*
 * One row of the prize history list; PrizeInfoScroll fills only strTime.
 */
using UnityEngine;

public class PrizeInfoData : IItemData
{
	public string strTime;
	public string strGift;
}
