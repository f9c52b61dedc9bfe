/*
 * Adds a ToggleGroup to an MsUIBase object and keeps its own list of MsToggle wrappers for access
 * by index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
namespace com.msui
{
	public class MsToggleGroup : MsUIBase
	{
		public MsToggleGroup(string sName, Transform pTransform) : base(sName, pTransform)
		{
			m_pToggleGroup = m_pObj.AddComponent<ToggleGroup>();
		}

		public void SetAllowOff(bool bIsAllowOff)
		{
			m_pToggleGroup.allowSwitchOff = bIsAllowOff;
		}
		public void AddToggle(MsToggle pMsToggle)
		{
			// Only records the wrapper; joining the group itself takes MsToggle.SetToggleGroup
			// with this object.
			listToggle.Add(pMsToggle);
		}

		public int getToggleNumber()
		{
			return listToggle.Count;
		}

		public void Clear()
		{
			// Empties the list without destroying or detaching the toggles.
			listToggle.Clear();
		}

		public MsToggle getToggleByIndex(int iIndex)
		{
			return listToggle[iIndex];
		}
		public void setIsOnByIndex(int iIndex, bool bFlag)
		{
			listToggle[iIndex].SetIsOn(bFlag);
		}
		private ToggleGroup m_pToggleGroup;
		private List<MsToggle> listToggle = new List<MsToggle>();
	}
}
