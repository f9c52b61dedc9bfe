/*
 * Offsets a world position by screen-space amounts using the main camera, then returns the shifted
 * world point.
 */
using UnityEngine;

public class PostitionUtils
{
    public static Vector3 Add( Vector3 v3Pos, float fX, float fY, float fZ )
    {
        Vector3 scrPos = Camera.main.WorldToScreenPoint(v3Pos);
        scrPos.x = scrPos.x + fX;   
        scrPos.y = scrPos.y + fY;
        scrPos.z = scrPos.z + fZ;
        return Camera.main.ScreenToWorldPoint( scrPos );    
    }
}
