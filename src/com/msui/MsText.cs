/*
 * Adds a Text to an MsUIBase object in CreateText, which must run before ChangSize or SetIsBestFit
 * since both use that component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.msui
{
	public class MsText : MsUIBase
	{
		public MsText(string sName, Transform pTransform) : base(sName, pTransform)
		{

		}

		public MsText CreateText(Vector3 v3Color, string sText, Font pFont, int iFontSize)
		{
			m_pText = m_pObj.AddComponent<Text>();

			// Channels are given from 0 to 255 and scaled to 0 to 1, e.g. (255, 128, 0) becomes
			// about (1, 0.5, 0).
			m_pText.color = new Color(v3Color.x/255, v3Color.y/255, v3Color.z/255);
			m_pText.text = sText;
			m_pText.font = pFont;

			m_pText.fontStyle = FontStyle.Normal;
			m_pText.fontSize = iFontSize;
			m_pText.alignment = TextAnchor.MiddleLeft;
			return this;
		}

		public override void ChangSize(float fSizeW, float fSizeH)
		{
			base.ChangSize(fSizeW, fSizeH);
			// The best-fit upper size is the larger side, e.g. 200 by 40 gives 200.
			m_pText.resizeTextMaxSize = (int)(fSizeH > fSizeW? fSizeH: fSizeW);
		}
		public void SetIsBestFit(bool bFlag, int iTextSize)
		{
			m_pText.resizeTextForBestFit = bFlag;
			m_pText.fontSize = iTextSize;
		}
		private Text m_pText;
	}
}
