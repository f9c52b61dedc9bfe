/*
 * Maps a seat number to a position relative to the local seat, GlobalVariable.m_iPlayer.
 */
using UnityEngine;

public class PlayerDirection : MonoBehaviour
{
    /// <summary>
    /// Each table equals (m_iPlayer - iPlayer + 4) % 4, so the local seat maps to 0. For example,
    /// with m_iPlayer 1, seat 3 maps to 2. If either value is outside 0..3, iPlayer is returned
    /// unchanged.
    /// </summary>
    public static int ConverPlayer(int iPlayer)
    {
	    int iReal = iPlayer;
	    switch (GlobalVariable.m_iPlayer)
	    {
	    case 0:
		    {
			    switch (iPlayer)
			    {
			    case 0:
				    iReal = 0;
				    break;
			    case 3:
				    iReal = 1;
				    break;
			    case 2:
				    iReal = 2;
				    break;
			    case 1:
				    iReal = 3;
				    break;
			    }
		    }
		    break;
	    case 3:
		    {
			    switch (iPlayer)
			    {
			    case 0:
				    iReal = 3;
				    break;
			    case 3:
				    iReal = 0;
				    break;
			    case 2:
				    iReal = 1;
				    break;
			    case 1:
				    iReal = 2;
				    break;
			    }
		    }
		    break;
	    case 2:
		    {
			    switch (iPlayer)
			    {
			    case 0:
				    iReal = 2;
				    break;
			    case 3:
				    iReal = 3;
				    break;
			    case 2:
				    iReal = 0;
				    break;
			    case 1:
				    iReal = 1;
				    break;
			    }
		    }
		    break;
	    case 1:
		    {
			    switch (iPlayer)
			    {
			    case 0:
				    iReal = 1;
				    break;
			    case 3:
				    iReal = 2;
				    break;
			    case 2:
				    iReal = 3;
				    break;
			    case 1:
				    iReal = 0;
				    break;
			    }
		    }
		    break;
	    }

	    return iReal;
    }
}
