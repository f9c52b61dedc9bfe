using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Counts completed base animation cycles against a list of four NCBottomPickData entries, and
/// raises the base finish event only after the fourth cycle.
/// </summary>
public class PickAnimationNC4 : PickAnimation
{
    private int iFinishCount = 0;
    private ArrayList m_vec = new ArrayList();

    private PickAnimationNC4()
    {

    }
    public void setData(ArrayList vec)
    {
        iFinishCount = 0;
        m_vec = vec;
        SetData(iFinishCount);

    }
    /// <summary>
    /// Indices of 4 and above return early. The entry at iIndex must be an NCBottomPickData, or the
    /// cast throws.
    /// </summary>
    private void SetData(int iIndex)
    {
        if (iIndex >= 4)
        {
            return;
        }
        NCBottomPickData data1 = (NCBottomPickData)m_vec[iIndex];
    }

    public override void AnimationFinishEvent()
    {
        iFinishCount++;
        SetData(iFinishCount);
        if (iFinishCount >= 4)
        {
            base.AnimationFinishEvent();
        }
    }
}
