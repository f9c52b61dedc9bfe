/*
 * Three seconds after Start, destroys the parent GameObject of this object, which takes this
 * object with it.
 */
using UnityEngine;
using System.Collections;

public class DestorySelf : MonoBehaviour {
    /// <summary>
    /// One WaitForSeconds instance is kept here and reused by the coroutine.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(3.0f);

	void Start () {
        StartCoroutine(Destory());
    }
    IEnumerator Destory()
    {
        yield return wait;
        Destoryself();
    }
    void Destoryself()
    {
        Destroy(transform.parent.gameObject);
    }
    
    void DestoryselfFace()
    {
        Destroy(gameObject);
    }

}
