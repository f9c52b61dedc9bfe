/*
 * Wraps a new UI object from MsUIBase with an Image component, and can set its sprite from a
 * texture in Resources.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.msui
{
	/// <summary>
	/// 图片控件
	/// </summary>
	public class MsImage :  MsUIBase
	{
		public MsImage(string sName, Transform pTransform) : base(sName, pTransform)
		{
			m_pImage = m_pObj.AddComponent<Image>();
		}

		/// <summary>
		/// 添加图片，从文件夹中读取 
		/// </summary>
		/// <param name="sFileName">文件路径.</param>
		public void addSpriteFromFile(string sFileName)
		{
			// Resources.Load takes a path relative to a Resources folder without extension; a
			// missing asset yields null, and the width read below then throws.
			Texture2D pTexture2D = (Texture2D)Resources.Load(sFileName);
			Sprite pSprite = Sprite.Create(pTexture2D, new Rect(0, 0, pTexture2D.width, pTexture2D.height), new Vector2(0.5f, 0.5f));

			m_pImage.sprite = pSprite;
			m_pImage.SetNativeSize();
		}

		public Image getImage()
		{
			return m_pImage;
		}

		private Image m_pImage;
	}
}
