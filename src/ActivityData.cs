/*
 * Item-list entry holding a type, a data string, an option type and a read flag.
 */
using UnityEngine;

class ActivityData : IItemData {
    public int iType = 0;
    public string sData;
    public int iOptType = 0;
    public bool bRead = false;
}
