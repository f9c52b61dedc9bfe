/*
 * Clones a GameObject under the given parent and resets the clone's local scale to one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateUtils
{
	public static GameObject Copy( GameObject pCopyObj, Transform pParent )
	{
		GameObject pObj = GameObject.Instantiate( pCopyObj );
		pObj.transform.SetParent( pParent );
		pObj.transform.localScale = new Vector3( 1, 1, 1 );
		return pObj;
	}	
}
