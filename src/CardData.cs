/*
 * Two plain data classes holding public fields, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTag
{
    public int iGame;
    public int iType;
}

public class Data
{
     
    public Sprite pImage;
    public string male;
    public string Female;

}
