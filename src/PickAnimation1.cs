/*
 * Adds a six-argument setData entry point to the PickAnimation base.
 */
using UnityEngine;
using UnityEngine.UI;


public class PickAnimation1 : PickAnimation
{

    public void setData(int iPick1,int iPick2,int iPickCount1,int iPickCount2,int iCgPick1,int iCgPick2)
    {
    }
}
