using UnityEngine;

/// <summary>
/// One row of a ScrollObjL list: the row object and the data it shows.
/// </summary>
public class ItemContent
{
	public GameObject pItem;
	public IItemData pItemData;
}
