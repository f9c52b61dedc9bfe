/*
 * Groups UI references for two items, each with an image, a label and a text showing its count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//拾取物动画
public struct PickAnimaDataInfo
{
    public Image pPick1;
    public Image pPick2;
    public Text pText1;
    public Text pText2;
    public Text pPick1Count;
    public Text pPick2Count;

    
}
