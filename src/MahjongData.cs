/*
 * Holds public fields with no behaviour, among them a sprite and several names.
 */
using UnityEngine;

public class MahjongData  
{
    public byte ucName;
    public short sType;
    public byte ucIndex;
    public char cOwn;
    public char cIndex;
    public string sName;
    public Sprite pImage;
    public string male;
    public string Female;
}
