/*
 * Keeps one selected tab among buttons added by index. Clicking a tab's unselected object shows
 * its selected object, restores the previously selected tab through updateButton and reports the
 * new index to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MsToggletab
{
	public delegate void CallBack(int iIndex);
	private class ToggleTabItem
	{
		public GameObject pSelect;
		public GameObject pNoSelect;
		public GameObject pTab;
	}
	private int m_iSelectIndex;
	/// <summary>
	/// Only records the starting index; no object's visibility changes here.
	/// </summary>
	public MsToggletab(int iSelectIndex)
	{
		m_iSelectIndex = iSelectIndex;
	}
	public void AddTabItem(int iIndex, GameObject pSelect ,GameObject pNoSelect, GameObject pTab,CallBack pCallBack)
	{
		ToggleTabItem pToggleTabItem = new ToggleTabItem();
		pToggleTabItem.pSelect = pSelect;
		pToggleTabItem.pNoSelect = pNoSelect;
		pToggleTabItem.pTab = pTab;

		pToggleTabItem.pNoSelect.GetComponent<Button>().onClick.AddListener(delegate() {
			if (m_iSelectIndex == iIndex)
			{
				return;
			}
			pToggleTabItem.pNoSelect.SetActive(false);
			pToggleTabItem.pSelect.SetActive(true);
			updateButton(m_iSelectIndex);
			m_iSelectIndex = iIndex;
			if (pCallBack != null)
			{
				pCallBack(iIndex);
			}
		});
		m_pListToggleTabItem.Add(pToggleTabItem);
	}

	private void updateButton(int iIndex)
	{
		// Looks up by list position, so tabs must be added with iIndex 0, 1, 2 in order for the
		// two to match.
		ToggleTabItem pToggleTabItem = m_pListToggleTabItem[iIndex];
		pToggleTabItem.pNoSelect.SetActive(true);
		pToggleTabItem.pSelect.SetActive(false);
	}

	private List<ToggleTabItem> m_pListToggleTabItem = new List<ToggleTabItem>();
}
