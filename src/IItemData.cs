/*
 * Base for list item data; ScrollObjL matches items by iId when refreshing one.
 */
using UnityEngine;

public abstract class IItemData
{
	public int iId;
}
