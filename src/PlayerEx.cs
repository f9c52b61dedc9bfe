using UnityEngine;
using System.Collections;

/// <summary>
/// A seat in a replay, where every hand is shown face up and each tile is known.
/// </summary>
public class PlayerEx : Player
{
	/// <summary>
	/// Removes the set's tiles from this seat's shown hand: a hand tile takes its slot with it, the
	/// drawn tile empties pCardIn. A drawn tile that is not in the set joins the hand, as in
	/// CardOut.
	/// </summary>
	public override void RemoveUICard(ArrayList vec)
	{
		for(int i=0;i<vec.Count;i++)
		{
			int iCardIndex = (int)vec[i];

			for(int j=0;j<m_pCardDataList.Count;j++)
			{
				CardImageData cData = (CardImageData)m_pCardDataList[j];

				if(cData.iCardIndex == iCardIndex)
				{
					m_pCardDataList.Remove(cData);

					if(cData.bIsCardIn)
					{
						pCardIn.SetActive(false);
					}
					else
					{
						UnityEngine.GameObject.DestroyImmediate(cards.transform.GetChild(0).gameObject);
					}
					break;
				}
			}
		}

		if(pCardIn.activeSelf)
		{
			for(int j=0;j<m_pCardDataList.Count;j++)
			{
				CardImageData cData = (CardImageData)m_pCardDataList[j];

				if(cData.bIsCardIn)
				{
					m_pCardDataList.Remove(cData);
					addCardIn(cData.iCardIndex,MjManager.IsPickCard(cData.iCardIndex));
					break;
				}
			}
			pCardIn.SetActive(false);
		}

		UpdateUICards();
	}
}
