/*
 * Wraps a new UI object with a Toggle. Callers can join it to a ToggleGroup, set its background
 * and checkmark images, and register a callback that receives its data list and its on state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections;
namespace com.msui
{
	public class MsToggle : MsUIBase
	{
		public delegate void ToggleCallBack(ArrayList listData, bool bIsOn);
		public MsToggle(string sName, Transform pTransform) : base(sName, pTransform)
		{
			m_pToggle = m_pObj.AddComponent<Toggle>();

		}

		public void SetToggleGroup(GameObject pGroup)
		{
			// pGroup must carry a ToggleGroup, such as the object from MsToggleGroup.GetObject.
			m_pToggle.group = pGroup.GetComponent<ToggleGroup>();
		}

		public void SetGraphic(MsImage pTargetGraphic, MsImage pGraphic)
		{
			m_pToggle.targetGraphic = pTargetGraphic.getImage();
			m_pToggle.graphic = pGraphic.getImage();
		}

		public void SetIsOn(bool bFlag)
		{
			m_pToggle.isOn = bFlag;
		}
		public void AddCallBack(ToggleCallBack deleToggleCallBack, ArrayList listData)
		{
			m_pToggle.onValueChanged.AddListener(delegate(bool bIsOn) {
				if (deleToggleCallBack != null)
				{
					// listData is the list captured when AddCallBack was called; isOn here equals
					// the value just reported.
					deleToggleCallBack(listData, m_pToggle.isOn);
				}
			});
		}
		private Toggle m_pToggle;

	}
}
