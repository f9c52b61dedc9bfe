/*
 * Serializable holder for an int code, three strings and two GameObject references.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AnnouncementData{
public int iType;
public string sData;
public string iImage;
public string iActiveurl;

public GameObject item;
public GameObject image;
}
