/*
 * Holds a fixed list of icon resource paths in array order.
 */
using UnityEngine;

class GiftIcon
{
	public string[] strName = new string[]{"icon/icon-diamond","icon/diamond","icon/gifticon","icon/award","icon/award3","icon/gold1"};
}
