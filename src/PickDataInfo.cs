/*
 * Pairs two item images and labels with integer counts, plus a GameObject and a CanvasGroup, a
 * Unity component whose alpha applies to all UI beneath it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public struct PickDataInfo
{
    public Image pPick1;
    public Image pPick2;
    public Text pText1;
    public Text pText2;
    public int pPick1Count;
    public int pPick2Count;
    public GameObject pObj;
    public CanvasGroup pAlpha;

    
}
